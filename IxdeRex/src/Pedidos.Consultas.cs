using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace IxdeRex
{
	public static partial class Pedidos
	{
		/// <summary>
		/// Obtiene un pedido por su id de pedido
		/// </summary>
		/// <param name="cmd">Objeto command</param>
		/// <param name="idLicencia">licencia</param>
		/// <param name="idUsuario">id del usuario</param>
		/// <param name="idPedido">id del pedido</param>
		/// <returns>Pedido</returns>
		public static DataTable ObtenerPedido(SqlCommand cmd, int idLicencia, int idUsuario, int idPedido)
		{
			DataTable dtPedido = new DataTable();
			try
			{
				cmd.Parameters.Clear();
				cmd.CommandText = "SELECT * FROM vwPedidos WITH (NOLOCK) WHERE IdPedido = @IdPedido";
				cmd.CommandType = CommandType.Text;
				cmd.Parameters.Add("@IdPedido", SqlDbType.Int).Value = idPedido;

				SqlDataReader dr = cmd.ExecuteReader();
				dtPedido.Load(dr);
				dr.Close();
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
			}

			return dtPedido;
		}


		internal static DataTable ObtenerPedidoAgil(SqlCommand cmd, int idLicencia, int idUsuario, int idPedido)
		{
			DataTable dtPedido = new DataTable();
			try
			{
				cmd.Parameters.Clear();
				cmd.CommandText = QueryObtenerPedidoAgil;
				cmd.CommandType = CommandType.Text;
				cmd.Parameters.Add("@IdPedido", SqlDbType.Int).Value = idPedido;

				SqlDataReader dr = cmd.ExecuteReader();
				dtPedido.Load(dr);
				dr.Close();
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
			}
			return dtPedido;
		}


		/// <summary>
		/// Obtiene los pedidos mediante una rango de fechas
		/// </summary>
		/// <param name="idLicencia">Licencia</param>
		/// <param name="idUsuario">Id del usuario</param>
		/// <param name="IdEmpresa">IdEmpresa</param>
		/// <param name="IdCaja">IdCaja</param>
		/// <param name="EstatusPedido">EstatusPedido</param>
		/// <param name="EsPedido">EsPedido</param>
		/// <param name="ConSaldoPendiente">ConSaldoPendiente</param>
		public static DataTable ObtenerPedidosAgil(int idLicencia, int idUsuario, int IdEmpresa,
			int IdCaja, DateTime FechaHoraInicio, DateTime FechaHoraFin,
			string EstatusPedido, bool EsPedido, bool ConSaldoPendiente, int CantidadRegistros = 0)
		{
			DataTable dtPedidos = new DataTable();
			try
			{
				var parameters = new List<Sql.Parametro>()
				{
					new Sql.Parametro("@FechaHoraInicio", SqlDbType.DateTime, FechaHoraInicio),
					new Sql.Parametro("@FechaHoraFin", SqlDbType.DateTime, FechaHoraFin),
					new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
					new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
					new Sql.Parametro("@EstatusPedido", SqlDbType.NVarChar, EstatusPedido),
					new Sql.Parametro("@EsPedido", SqlDbType.Bit, EsPedido),
					new Sql.Parametro("@ConSaldoPendiente", SqlDbType.Bit, ConSaldoPendiente),
				};

				if (CantidadRegistros > 0) parameters.Add(new Sql.Parametro("@CantidadRegistros", SqlDbType.Int, CantidadRegistros));

				dtPedidos = Sql.ObtenerDTDesdeQuery(
					idLicencia,
					CantidadRegistros == 0 ? QueryObtenerPedidosAgilPorFecha : QueryObtenerPedidosAgilPorFechaTop,
					parameters.ToArray());

			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.ObtenerPedidosAgil.cs");
			}

			return dtPedidos;
		}


		/// <summary>
		/// Obtiene un pedido ágil por su id de pedido
		/// </summary>
		/// <param name="idLicencia">licencia</param>
		/// <param name="idUsuario">id del usuario</param>
		/// <param name="idPedido">id del pedido</param>
		/// <param name="dtDetallePedido">detalle del pedido</param>
		/// <returns>Pedido</returns>
		public static DataTable ObtenerPedidoAgil(int idLicencia, int idUsuario, int idPedido, out DataTable dtDetallePedido)
		{
			DataTable dtPedido = new DataTable();
			dtDetallePedido = new DataTable();

			SqlCommand cmd = new SqlCommand();

			SqlConnection conn = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
			conn.Open();
			SqlTransaction trans;

			trans = conn.BeginTransaction("ObtenerPedidoAgil");
			cmd.Transaction = trans;
			cmd.Connection = conn;
			try
			{
				dtPedido = ObtenerPedidoAgil(cmd, idLicencia, idUsuario, idPedido);
				dtDetallePedido = DetallePedido.ObtenerDetallePedidoAgil(cmd, idLicencia, idUsuario, idPedido);

				trans.Commit();
			}
			catch (Exception ex)
			{
				trans.Rollback();
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.ObtenerPedidoAgil.cs");
			}
			finally
			{
				conn.Close();
				cmd.Dispose();
			}

			return dtPedido;
		}

		/// <summary>
		/// Obtiene el pedido por su pedido y almacen
		/// </summary>
		/// <param name="idLicencia">Id de la licencia</param>
		/// <param name="idUsuario">Id del usuario</param>
		/// <param name="IdPedido">Id del pedido</param>
		/// <param name="IdAlmacen">Id de almacen</param>
		public static DataTable ObtenerPedidoPorPedidoPorAlmacenPorFechaHora(int idLicencia, int idUsuario, int IdPedido, int IdAlmacen, DateTime FechaHoraAlta)
		{
			DataTable dtPedidos = new DataTable();
			try
			{
				dtPedidos = Sql.ObtenerDTDesdeQuery(
					idLicencia,
					"SELECT * FROM vwPedidos WHERE IdPedido = @IdPedido AND IdAlmacen = @IdAlmacen AND convert(nvarchar(19), FechaHoraAlta, 120) = convert(nvarchar(19), @FechaHoraAlta, 120)",
					new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido),
					new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
					new Sql.Parametro("@FechaHoraAlta", SqlDbType.DateTime, FechaHoraAlta)
					);
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
			}
			return dtPedidos;
		}


		/// <summary>
		/// Obtiene los pedidos por su referencia
		/// </summary>
		/// <param name="idLicencia">Id de la licencia</param>
		/// <param name="idUsuario">Id del usuario</param>
		/// <param name="referencia">Referencia del pedido</param>
		/// <returns>Listado de pedidos</returns>
		public static DataTable ObtenerPedidosPorReferencia(int idLicencia, int idUsuario, string referencia)
		{
			DataTable dtPedidos = new DataTable();
			try
			{
				dtPedidos = Sql.ObtenerDTDesdeQuery(
					idLicencia,
					"SELECT * FROM vwPedidos WHERE Referencia = @Referencia",
					new Sql.Parametro("@Referencia", SqlDbType.NVarChar, referencia)
					);
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
			}
			return dtPedidos;
		}


		/// <summary>
		/// Actualiza un pedido con la referencia al documento origen
		/// </summary>
		/// <param name="idLicencia">licencia</param>
		/// <param name="idUsuario">id del usuario</param>
		/// <param name="idPedido">id del pedido</param>
		/// <param name="idPedidoOrigen">id del pedido origen</param>
		/// <returns>true si se actualiza</returns>
		public static bool ActualizarPedidoOrigen(int idLicencia, int idUsuario, int idPedido, int idPedidoOrigen)
		{
			try
			{
				Sql.EjecutarSP(idLicencia, "ActualizarPedidoOrigen",
					new Sql.Parametro("@IdPedido", SqlDbType.NVarChar, idPedido),
					new Sql.Parametro("@IdPedidoOrigen", SqlDbType.NVarChar, idPedidoOrigen)
					);

				return true;

			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
				return false;
			}
		}

		/// <summary>
		/// Desmarca un pedido como ya enviado a COMERCIAL CONTPAQ i, sólo marca los flags del Pedido a Sin Enviar
		/// </summary>
		/// <param name="idLicencia">licencia</param>
		/// <param name="idUsuario">id del usuario</param>
		/// <param name="IdPedido">id del pedido a desmarcar</param>
		/// <returns>true si se desmarca</returns>
		/// <remarks>
		/// IdDocumentoCONTPAQ.- Obtiene/Establece el identificador del documento que genera COMERCIAL CONTPAQ i
		/// EnviadoACONTPAQ.- Obtiene/Establece el flag de que se ha enviado a COMERCIAL CONTPAQ i (0: No, 1: Sí)
		/// FechaHoraEnviadoCONTPAQ.- Obtiene/Establece la fecha y hora donde se envió a COMERCIAL CONTPAQ i
		/// </remarks>
		public static bool DesmarcarPedidoComoEnviadoComercial(int idLicencia, int idUsuario, int IdPedido)
		{
			try
			{
				Sql.EjecutarSP(idLicencia, "DesmarcarPedidoComoEnviadoComercial", 
					new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido),
					new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
					);

				return true;
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
				return false;
			}
		}


		/// <summary>
		/// Desmarca un pedido como ya enviado a COMERCIAL CONTPAQ i, marca como sin enviar el pedido, detalles y caracteristicas
		/// </summary>
		/// <param name="idLicencia">licencia</param>
		/// <param name="idUsuario">id del usuario</param>
		/// <param name="IdPedido">id del pedido a desmarcar</param>
		/// <returns>true si se desmarca</returns>
		/// <remarks>
		/// IdDocumentoPedidoCONTPAQ.- Obtiene/Establece el identificador del documento que genera COMERCIAL CONTPAQ i
		/// EnviadoPedidoACONTPAQ.- Obtiene/Establece el flag de que se ha enviado a COMERCIAL CONTPAQ i (0: No, 1: Sí)
		/// FechaHoraEnviadoPedidoCONTPAQ.- Obtiene/Establece la fecha y hora donde se envió a COMERCIAL CONTPAQ i
		/// </remarks>
		public static bool DesmarcarComoEnviadoComercialPedido(int idLicencia, int idUsuario, int IdPedido)
		{
			try
			{
				Sql.EjecutarQuery(idLicencia, @"UPDATE Pedidos SET 
		                                            IdDocumentoPedidoCONTPAQ = 0,
		                                            EnviadoPedidoACONTPAQ = 0,
		                                            FechaHoraEnviadoPedidoCONTPAQ = NULL,
		                                            IdUsuarioEnviaPedidoCONTPAQ = NULL,
		                                            FechaHoraCambio = GETDATE(),
		                                            IdUsuarioCambio = @IdUsuario,
		                                            Enviando = 0
	                                            WHERE IdPedido = @IdPedido
	
	                                            UPDATE DetallePedido SET 
		                                            IdDetalleDocumentoCONTPAQ = 0,	
		                                            FechaHoraEnviadoCONTPAQ = NULL,
		                                            IdUsuarioEnviaCONTPAQ = NULL,
		                                            FechaHoraCambio = GETDATE(),
		                                            IdUsuarioCambio = @IdUsuario,
		                                            Enviando = 0
	                                            WHERE IdPedido = @IdPedido

	                                            UPDATE MovtosProductosCaracteristicas SET
		                                            EnviadoACONTPAQ = 0,
		                                            IdMovtoProductoCaracteristicaCONTPAQ = 0,
		                                            IdUsuarioEnviaCONTPAQ = NULL,
		                                            FechaHoraEnviadoACONTPAQ = NULL
	                                            WHERE IdReferenciaDocumento = @IdPedido
	                                            AND IdTipoDocumento = (SELECT IdTipoDocumento FROM TiposDocumentos WHERE Descripcion = 'PEDIDO')",
            		                         new Sql.Parametro("@IdPedido", SqlDbType.Int, IdPedido),
                                             new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                                             );


				return true;
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
				return false;
			}
		}

		/// <summary>
		/// Crea un pedido partiendo de otro
		/// </summary>
		/// <param name="IdPedidoClonar">ID del pedido a clonar</param>
		/// <param name="DetallesSinExistencias">Lista de IdProductos del pedido a clonar que se desean guardar a pesar de no tenes existencias</param>
		/// <param name="Serie">Serie a insertar en Pedidos.Serie</param>
		/// <param name="Folio">Folio a insertar en Pedidos.Folio</param>
		/// <param name="SeriePedido">Serie a insertar en Pedidos.SeriePedido</param>
		/// <param name="FolioPedido">Folio a insertar en Pedidos.FolioPedido</param>
		/// <param name="IdAlmacen">Almacén a guardar en Pedidos.IdAlmacen</param>
		/// <param name="IdCaja">Caja a guardar en Pedidos.IdCaja, si es 0 la toma del usuario</param>
		/// <returns>ID del Pedido Insertado</returns>
		public static int ClonarPedido(int idLicencia, int idUsuario, int IdPedidoClonar, string DetallesSinExistencias, string Serie, int Folio, string SeriePedido, int FolioPedido, int IdAlmacen, int IdCaja, string Referencia, bool ClonarComoPedido)
		{
			SqlCommand cmd = new SqlCommand();

			SqlConnection conn = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
			conn.Open();
			SqlTransaction trans;

			trans = conn.BeginTransaction("ClonarPedido");
			cmd.Transaction = trans;
			cmd.Connection = conn;

			int Retorno;

			try
			{
				cmd.Parameters.Clear();
				cmd.CommandText = "ClonarPedido";
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.Parameters.Add("@IdPedidoClonar", SqlDbType.Int).Value = IdPedidoClonar;
				cmd.Parameters.Add("@DetallesSinExistencias", SqlDbType.VarChar).Value = DetallesSinExistencias;
				cmd.Parameters.Add("@Serie", SqlDbType.NVarChar).Value = Serie;
				cmd.Parameters.Add("@Folio", SqlDbType.Int).Value = Folio;
				cmd.Parameters.Add("@SeriePedido", SqlDbType.NVarChar).Value = SeriePedido;
				cmd.Parameters.Add("@FolioPedido", SqlDbType.Int).Value = FolioPedido;
				cmd.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = IdAlmacen;
				cmd.Parameters.Add("@IdCaja", SqlDbType.Int).Value = IdCaja;
				cmd.Parameters.Add("@Referencia", SqlDbType.NVarChar).Value = Referencia;
				cmd.Parameters.Add("@ClonarComoPedido", SqlDbType.Bit).Value = ClonarComoPedido;
				cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;

				Int32.TryParse(cmd.ExecuteScalar()?.ToString(), out Retorno);

				cmd.Parameters.Clear();
				cmd.CommandText = "RecalcularPedidoConfImpu";
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.Parameters.Add("@IdPedido", SqlDbType.Int).Value = Retorno;
				cmd.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;

				cmd.ExecuteNonQuery();

				trans.Commit();
			}
			catch (Exception ex)
			{
				trans.Rollback();
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
				Retorno = 0;
			}
			finally
			{
				conn.Close();
				cmd.Dispose();
			}

			return Retorno;
		}


		/// <summary>
		/// Obtiene los pedidos en base a filtros
		/// </summary>
		/// <param name="idLicencia">licencia</param>
		/// <param name="idUsuario">id del usuario</param>
		/// <param name="idPedido">id del pedido</param>
		/// <param name="fechaIni">fecha de inicio</param>
		/// <param name="fechaFin">fecha de fin</param>
		/// <param name="estatusPedido">estatus del pedido</param>
		/// <param name="IdEmpresa">identificador de la empresa</param>
		/// <returns>Listado de pedidos</returns>
		public static DataTable ObtenerPedidos(int idLicencia, int idUsuario, int idPedido, string fechaIni, string fechaFin, int estatusPedido, int IdEmpresa)
		{
			DataTable dtPedidos = new DataTable();
			try
			{
				dtPedidos = Sql.ObtenerDTDesdeSP(
					idLicencia,
					"ObtenerPedidosPorEmpresa",
					new Sql.Parametro("@idPedido", SqlDbType.Int, idPedido),
					new Sql.Parametro("@fechaIni", SqlDbType.DateTime, fechaIni),
					new Sql.Parametro("@fechaFin", SqlDbType.DateTime, fechaFin),
					new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
					new Sql.Parametro("@estatusPedido", SqlDbType.Int, estatusPedido)
					);
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
			}

			return dtPedidos;
		}

		/// <summary>
		/// Obtiene las ventas con Filtros por Rol
		/// </summary>
		/// <param name="idLicencia">Licencia</param>
		/// <param name="idUsuario">Usuario</param>
		/// <param name="idRol">Rol</param>
		/// <param name="idPedido">IdPedido</param>
		/// <param name="fechaIni">Fecha de inicio</param>
		/// <param name="fechaFin">Fecha de fin</param>
		/// <param name="estatusPedido">Estatus del pedido</param>
		/// <param name="IdEmpresa">Id Empresa</param>
		/// <param name="conIdClienteCONTPAQiCero">Si debe traer ventas con idClienteCONTPAQi igual a 0</param>
		/// <returns>Tabla de Ventas</returns>
		public static DataTable ObtenerPedidosConIdClienteCONTPAQiCeroPorPermisoOperConsulta(int idLicencia, int idUsuario, int idRol, int idPedido, DateTime fechaIni, DateTime fechaFin, int estatusPedido, bool conIdClienteCONTPAQiCero, int IdEmpresa)
		{
			DataTable dtPedidos = new DataTable();
			DataTable dtAlmacenesCajasAbiertasUsuario = new DataTable();
			int? idCaja = null, idAlmacen = null;
			try
			{
				#region Permiso Consulta de Todas las Ventas

				if (Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarTodasVentas", 2))
				{
					dtPedidos = Sql.ObtenerDTDesdeSP(
						idLicencia,
						"ObtenerPedidosConIdClienteCONTPAQiPorEmpresa",
						new Sql.Parametro("@idPedido", SqlDbType.Int, idPedido),
						new Sql.Parametro("@fechaIni", SqlDbType.DateTime, fechaIni),
						new Sql.Parametro("@fechaFin", SqlDbType.DateTime, fechaFin),
						new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
						new Sql.Parametro("@estatusPedido", SqlDbType.Int, estatusPedido),
						new Sql.Parametro("@conIdClienteCONTPAQiCero", SqlDbType.Bit, conIdClienteCONTPAQiCero)
						);
				}

				#endregion
				#region Permiso Consulta de Ventas Por Almacen

				else if (Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarPorAlmacenVentas", 2))
				{
					dtAlmacenesCajasAbiertasUsuario = Cajas.ObtenerAlmacenesEnCajasAbiertasPorUsuarioVendedor(idLicencia, idUsuario);

					if (dtAlmacenesCajasAbiertasUsuario.Rows.Count > 0)
						dtAlmacenesCajasAbiertasUsuario = dtAlmacenesCajasAbiertasUsuario.Select(string.Format("TipoCaja = 1")).CopyToDataTable();

					if (dtAlmacenesCajasAbiertasUsuario != null && dtAlmacenesCajasAbiertasUsuario.Rows.Count > 0)
						idAlmacen = Convert.ToInt32(dtAlmacenesCajasAbiertasUsuario.Rows[0]["IdAlmacen"]);

					if (idAlmacen != null)
						dtPedidos = Sql.ObtenerDTDesdeSP(
							idLicencia,
							"ObtenerPedidosConIdClienteCONTPAQiPorAlmacenPorEmpresa",
							new Sql.Parametro("@idPedido", SqlDbType.Int, idPedido),
							new Sql.Parametro("@fechaIni", SqlDbType.DateTime, fechaIni),
							new Sql.Parametro("@fechaFin", SqlDbType.DateTime, fechaFin),
							new Sql.Parametro("@estatusPedido", SqlDbType.Int, estatusPedido),
							new Sql.Parametro("@conIdClienteCONTPAQiCero", SqlDbType.Bit, conIdClienteCONTPAQiCero),
							new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
							new Sql.Parametro("@idAlmacen", SqlDbType.Int, idAlmacen)
						);
				}
				#endregion
				#region Permiso Consulta de Ventas Por Caja

				else if (Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarPorCajaVentas", 2))
				{
					dtAlmacenesCajasAbiertasUsuario = Cajas.ObtenerAlmacenesEnCajasAbiertasPorUsuarioVendedor(idLicencia, idUsuario);

					if (dtAlmacenesCajasAbiertasUsuario.Rows.Count > 0)
						dtAlmacenesCajasAbiertasUsuario = dtAlmacenesCajasAbiertasUsuario.Select(string.Format("TipoCaja = 1")).CopyToDataTable();

					if (dtAlmacenesCajasAbiertasUsuario != null && dtAlmacenesCajasAbiertasUsuario.Rows.Count > 0)
						idCaja = Convert.ToInt32(dtAlmacenesCajasAbiertasUsuario.Rows[0]["IdCaja"]);

					if (idCaja != null)
						dtPedidos = Sql.ObtenerDTDesdeSP(
							idLicencia,
							"ObtenerPedidosConIdClienteCONTPAQiPorCajaPorEmpresa",
							new Sql.Parametro("@idPedido", SqlDbType.Int, idPedido),
							new Sql.Parametro("@fechaIni", SqlDbType.DateTime, fechaIni),
							new Sql.Parametro("@fechaFin", SqlDbType.DateTime, fechaFin),
							new Sql.Parametro("@estatusPedido", SqlDbType.Int, estatusPedido),
							new Sql.Parametro("@conIdClienteCONTPAQiCero", SqlDbType.Bit, conIdClienteCONTPAQiCero),
							new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
							new Sql.Parametro("@idCaja", SqlDbType.Int, idCaja)
						);
				}
				#endregion
				#region Sin Permisos
				else
				{
					dtPedidos = Sql.ObtenerDTDesdeSP(
						idLicencia,
						"ObtenerPedidosConIdClienteCONTPAQiPorEmpresa",
						new Sql.Parametro("@idPedido", SqlDbType.Int, idPedido),
						new Sql.Parametro("@fechaIni", SqlDbType.DateTime, fechaIni),
						new Sql.Parametro("@fechaFin", SqlDbType.DateTime, fechaFin),
						new Sql.Parametro("@estatusPedido", SqlDbType.Int, estatusPedido),
						new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
						new Sql.Parametro("@conIdClienteCONTPAQiCero", SqlDbType.Bit, conIdClienteCONTPAQiCero)
						);
				}
				#endregion
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
			}

			return dtPedidos;
		}

		/// <summary>
		/// Obtiene los pedidos con filtros para exportacion
		/// </summary>
		/// <param name="idLicencia">licencia</param>
		/// <param name="idUsuario">id del usuario</param>
		/// <param name="IdPedido">id del pedido</param>
		/// <param name="FechaIni">fecha de inicio</param>
		/// <param name="FechaFin">fecha de fin</param>
		/// <param name="EstatusPedido">estatus del pedido</param>
		/// <param name="IdEmpresa">identificador de la empresa</param>
		/// <param name="ConIdClienteCONTPAQiCero">Consultar IdClienteCONTPAQi igual a cero</param>
		/// <param name="IncluirEnviadas">Incluir documentos ya enviados</param>
		/// <param name="lstIdDoctosCONTPAQi">Lista de IdDoctosCONTPAQi para filtrar</param>
		/// <returns>Listado de pedidos</returns>
		public static DataTable ObtenerVentasNoEnviados(int idLicencia, int idUsuario, int IdPedido, DateTime FechaIni, DateTime FechaFin, string EstatusPedido, Boolean ConIdClienteCONTPAQiCero, int IdEmpresa, bool IncluirEnviadas, string lstIdDoctosCONTPAQi)
		{
			DataTable dtPedidos = new DataTable();
			try
			{
				string idsDoctosCONTPAQi = lstIdDoctosCONTPAQi == null ? null : string.Join(",", lstIdDoctosCONTPAQi.Split(',').Select(id => id.Trim()).Where(id => int.TryParse(id, out int idDocto)));

				dtPedidos = Sql.ObtenerDTDesdeQuery(
					idLicencia,
					"DECLARE @sql NVARCHAR(MAX)\r\n" +
								"Set @sql='\r\n\r\n" +
					    		"   DECLARE @IdPedido INT = "+ IdPedido + "\r\n" +
								"   DECLARE @ConIdClienteCONTPAQiCero BIT = " + (ConIdClienteCONTPAQiCero? "1":"0") + "\r\n" +
					    		"   DECLARE @IdEmpresa INT = " + IdEmpresa + "\r\n" +
					    		"   DECLARE @IncluirEnviadas BIT = " + (IncluirEnviadas ? "1" : "0") + "\r\n" +
					    		"   SELECT * FROM vwPedidos\r\n" +
								"    WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) between ''' + CONVERT(nvarchar(10), @FechaIni, 112) + ''' and ''' + CONVERT(nvarchar(10), @FechaFin, 112) + '''\r\n" +
								"	and IdPedido = (case @IdPedido when 0 then IdPedido else @IdPedido end)\r\n" +
								"	and EstatusPedido = (case @EstatusPedido when '''' then EstatusPedido else @EstatusPedido end)\r\n" +
								"	and (@ConIdClienteCONTPAQiCero = 1 OR (@ConIdClienteCONTPAQiCero = 0 AND (IdClienteCONTPAQi <> 0 or IdClienteCONTPAQi <> null)))\r\n" +
								"	and ((IdDocumentoCONTPAQ = 0 and EnviadoACONTPAQ = 0) OR (@IncluirEnviadas = 1 and IdDocumentoCONTPAQ <> 0 and EnviadoACONTPAQ = 1))\r\n" +
								"    and IdPedido NOT IN(SELECT vph.IdPedido FROM vwPedidosRecibosHonorarios vph)\r\n" +
								"	AND IdEmpresa = CASE WHEN @IdEmpresa = 0 THEN IdEmpresa ELSE @IdEmpresa END\r\n" +
					    		"   AND EsPedido = 0\r\n" +
								"" + (!string.IsNullOrEmpty(idsDoctosCONTPAQi) ? " AND IdDocumentoCONTPAQ IN (' + @lstIdDoctosCONTPAQi + ')" : "") + "'\r\n" +
					    		"EXEC sp_executesql @sql, N'@EstatusPedido NVARCHAR(20)', @EstatusPedido = @EstatusPedido",
					new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
					new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
					new Sql.Parametro("@EstatusPedido", SqlDbType.NVarChar, EstatusPedido ?? ""),
					new Sql.Parametro("@lstIdDoctosCONTPAQi", SqlDbType.NVarChar, idsDoctosCONTPAQi)
					);
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
			}

			return dtPedidos;
		}

		/// <summary>
		/// Obtiene el número de ventas no enviados a COMERCIAL CONTPAQ i
		/// </summary>
		/// <param name="idLicencia">licencia</param>
		/// <param name="idUsuario">id del usuario</param>
		/// <param name="FechaIni">Fecha de inicio</param>
		/// <param name="FechaFin">Fecha de fin</param>
		/// <param name="IdEmpresa">Identificador de la empresa</param>
		public static int ObtenerNumeroVentasNoFacturadas(int idLicencia, int idUsuario, DateTime FechaIni, DateTime FechaFin, int IdEmpresa)
		{
			int NumeroVentasNoEnviadas = 0;
			try
			{
				Object Retornar = Sql.ObtenerEscalar(idLicencia,		
					                    @"SELECT Count (*)
		                FROM vwPedidos
		                WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) between @FechaIni and @FechaFin
			                and EstatusPedido = 'PAGADO'
                            and IdPedido NOT IN(SELECT vph.IdPedido FROM vwPedidosRecibosHonorarios vph)
			                AND IdEmpresa = CASE WHEN @IdEmpresa = 0 THEN IdEmpresa ELSE @IdEmpresa END
                            AND EsPedido = 0",
					CommandType.Text,
					new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
					new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
					new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));

				int.TryParse(Retornar?.ToString(), out NumeroVentasNoEnviadas);
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
			}

			return NumeroVentasNoEnviadas;
		}


		/// <summary>
		/// Obtiene los pedidos con filtros para exportacion
		/// </summary>
		/// <param name="idLicencia">licencia</param>
		/// <param name="idUsuario">id del usuario</param>
		/// <param name="IdPedido">IdPedido del Pedido</param>
		/// <param name="FechaIni">fecha de inicio</param>
		/// <param name="FechaFin">fecha de fin</param>
		/// <param name="EstatusPedido">estatus del pedido</param>
		/// <param name="IdEmpresa">identificador de la empresa</param>
		/// <param name="IncluirEnviadas">Incluir documentos ya enviados</param>
		/// <param name="lstIdDoctosCONTPAQi">Lista de IdDoctosCONTPAQi para filtrar</param>
		/// <returns>Listado de pedidos</returns>
		public static DataTable ObtenerPedidosNoEnviados(int idLicencia, int idUsuario, int IdPedido, DateTime FechaIni, DateTime FechaFin, string EstatusPedido, int IdEmpresa, bool IncluirEnviadas, string lstIdDoctosCONTPAQi)
		{
			DataTable dtPedidos = new DataTable();
			try
			{
				string idsDoctosCONTPAQi = lstIdDoctosCONTPAQi == null ? null : string.Join(",", lstIdDoctosCONTPAQi.Split(',').Select(id => id.Trim()).Where(id => int.TryParse(id, out int idDocto)));

				dtPedidos = Sql.ObtenerDTDesdeQuery(
					idLicencia,
					"DECLARE @sql NVARCHAR(MAX)\r\n" +
								"Set @sql='\r\n\r\n" +
					    		"   DECLARE @IdPedido INT = "+ IdPedido + "\r\n" +
								"   DECLARE @IdEmpresa INT = " + IdEmpresa + "\r\n" +
					    		"   DECLARE @IncluirEnviadas BIT = " + (IncluirEnviadas ? "1" : "0") + "\r\n" +
					    		"   SELECT * FROM vwPedidos\r\n" +
								"    WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) between ''' + CONVERT(nvarchar(10), @FechaIni, 112) + ''' and ''' + CONVERT(nvarchar(10), @FechaFin, 112) + '''\r\n" +
								"	and IdPedido = (case @IdPedido when 0 then IdPedido else @IdPedido end)\r\n" +
								"	and EstatusPedido = (case @EstatusPedido when '''' then EstatusPedido else @EstatusPedido end)\r\n" +
								"	and (IdClienteCONTPAQi <> 0 or IdClienteCONTPAQi <> null)\r\n" +
								"	and ((IdDocumentoPedidoCONTPAQ = 0 and EnviadoPedidoACONTPAQ = 0) OR (@IncluirEnviadas = 1 and IdDocumentoPedidoCONTPAQ <> 0 and EnviadoPedidoACONTPAQ = 1))\r\n" +
					    		"   and IdPedido NOT IN(SELECT vph.IdPedido FROM vwPedidosRecibosHonorarios vph)\r\n" +
								"	AND IdEmpresa = CASE WHEN @IdEmpresa = 0 THEN IdEmpresa ELSE @IdEmpresa END\r\n" +
					    		"   AND EsPedido = 1\r\n" +
								"" + (!string.IsNullOrEmpty(idsDoctosCONTPAQi) ? " AND IdDocumentoPedidoCONTPAQ IN (' + @lstIdDoctosCONTPAQi + ')" : "") + "'\r\n" +
					    		"EXEC sp_executesql @sql, N'@EstatusPedido NVARCHAR(20)', @EstatusPedido = @EstatusPedido",
					new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
					new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
					new Sql.Parametro("@EstatusPedido", SqlDbType.NVarChar, EstatusPedido ?? ""),
					new Sql.Parametro("@lstIdDoctosCONTPAQi", SqlDbType.NVarChar, idsDoctosCONTPAQi)
					);
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
			}

			return dtPedidos;
		}

		/// <summary>
		/// Obtiene estatus de pedidos
		/// </summary>
		/// <param name="idLicencia">licencia</param>
		/// <param name="idUsuario">id del usuario</param>
		public static DataTable ObtenerEstatusPedidos(int idLicencia, int idUsuario)
		{
			DataTable dtEstatus = new DataTable();
			try
			{
				dtEstatus = Sql.ObtenerDTDesdeQuery(
					idLicencia,
					"SELECT * FROM EstatusPedidos");
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Pedidos.cs");
			}

			return dtEstatus;
		}
	}
}
