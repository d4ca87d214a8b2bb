/*
 * Reads and writes purchase records ("compras") in the database chosen by idLicencia. Each public
 * static method passes its arguments as typed parameters to a stored procedure or a parameterized
 * query through the Sql helper. Writes report a bool. Reads return a DataTable, a decimal or a
 * string. When an exception is thrown inside a method's try block, the method logs it through
 * Sql.RegistrarError and returns a fallback value (false, 0, an empty table or ""). Callers
 * therefore see failures only through these return values. ActualizarPorcDescuento is the only
 * method that opens its own connection, running two procedures in one transaction. The EnUso /
 * IdUsuarioEnUso fields and the Marcar/DesMarcar methods store a per-purchase in-use flag in the
 * database, set and cleared by separate calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
	/// <summary>
	/// Declares no fields, so calls share no in-memory state. The database is the only thing one
	/// call leaves for the next.
	/// </summary>
	public static class Compras
	{
		/// <summary>
		/// Inserts a purchase through the AgregarCompra procedure. Success means the procedure
		/// returned at least one row, so a procedure that inserts but selects nothing still yields
		/// false. The three Agregar methods send identical parameters and differ only in what they
		/// hand back.
		/// </summary>
		public static bool AgregarCompra(int idLicencia, int idUsuario, int IdEstatusCompra, int IdAlmacen, int IdProveedor, DateTime FechaCompra, string Referencia, string UUIDFactura, string FolioFactura, string SerieFactura, decimal ImporteTotal, decimal SubTotal, decimal Descuento, string Observaciones, int IdUsuarioIngresoAlmacen, DateTime FechaHoraIngresoAlmacen, DateTime FechaEntrega, int IdMoneda, decimal ValorTipoCambio, decimal PorcDescuento, string ClaveMonedaExtranjera, bool InventarioAfectado, decimal MargenUtilidad, bool EnUso, int IdUsuarioEnUso)
		{
			try
			{
				// ValorTipoCambio is declared as Money here and in the other writes, while the
				// other amounts are Decimal. The server's money type keeps four decimal places.
				DataTable dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarCompra",
					new Sql.Parametro("@IdEstatusCompra", SqlDbType.Int, IdEstatusCompra),
					new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
					new Sql.Parametro("@IdProveedor", SqlDbType.Int, IdProveedor),
					new Sql.Parametro("@FechaCompra", SqlDbType.DateTime, FechaCompra),
					new Sql.Parametro("@Referencia", SqlDbType.NVarChar, Referencia),
					new Sql.Parametro("@UUIDFactura", SqlDbType.NVarChar, UUIDFactura),
					new Sql.Parametro("@FolioFactura", SqlDbType.NVarChar, FolioFactura),
					new Sql.Parametro("@SerieFactura", SqlDbType.NVarChar, SerieFactura),
					new Sql.Parametro("@ImporteTotal", SqlDbType.Decimal, ImporteTotal),
					new Sql.Parametro("@SubTotal", SqlDbType.Decimal, SubTotal),
					new Sql.Parametro("@Descuento", SqlDbType.Decimal, Descuento),
					new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
					new Sql.Parametro("@IdUsuarioIngresoAlmacen", SqlDbType.Int, IdUsuarioIngresoAlmacen),
					new Sql.Parametro("@FechaHoraIngresoAlmacen", SqlDbType.DateTime, FechaHoraIngresoAlmacen),
					new Sql.Parametro("@FechaEntrega", SqlDbType.DateTime, FechaEntrega),
					new Sql.Parametro("@IdMoneda", SqlDbType.Int, IdMoneda),
					new Sql.Parametro("@ValorTipoCambio", SqlDbType.Money, ValorTipoCambio),
					new Sql.Parametro("@PorcDescuento", SqlDbType.Decimal, PorcDescuento),
					new Sql.Parametro("@ClaveMonedaExtranjera", SqlDbType.NVarChar, ClaveMonedaExtranjera),
					new Sql.Parametro("@InventarioAfectado", SqlDbType.Bit, InventarioAfectado),
					new Sql.Parametro("@MargenUtilidad", SqlDbType.Decimal, MargenUtilidad),
					new Sql.Parametro("@EnUso", SqlDbType.Bit, EnUso),
					new Sql.Parametro("@IdUsuarioEnUso", SqlDbType.Int, IdUsuarioEnUso),
					new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                // Only the row count is checked here; no column of the returned row is read.
                if (dt.Rows.Count > 0) return true;

                return false;
			}
			catch (Exception ex)
			{
				// Logs the short message, the full exception text including the stack, and
				// "Compras.cs" as the source tag. The false returned here cannot be told apart
				// from the no-row result above.
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
				return false;
			}
		}

		/// <summary>
		/// Same insert as AgregarCompra, but returns the new purchase's IdCompra taken from the
		/// first returned row. A result of 0 means either no row came back or the call failed.
		/// </summary>
		public static int AgregarCompraRetId(int idLicencia, int idUsuario, int IdEstatusCompra, int IdAlmacen, int IdProveedor, DateTime FechaCompra, string Referencia, string UUIDFactura, string FolioFactura, string SerieFactura, decimal ImporteTotal, decimal SubTotal, decimal Descuento, string Observaciones, int IdUsuarioIngresoAlmacen, DateTime FechaHoraIngresoAlmacen, DateTime FechaEntrega, int IdMoneda, decimal ValorTipoCambio, decimal PorcDescuento, string ClaveMonedaExtranjera, bool InventarioAfectado, decimal MargenUtilidad, bool EnUso, int IdUsuarioEnUso)
		{
			// Starts at 0, so an empty result and a caught exception both fall through to return
			// 0.
			int resultado = 0;
			try
			{
				DataTable dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarCompra",
					new Sql.Parametro("@IdEstatusCompra", SqlDbType.Int, IdEstatusCompra),
					new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
					new Sql.Parametro("@IdProveedor", SqlDbType.Int, IdProveedor),
					new Sql.Parametro("@FechaCompra", SqlDbType.DateTime, FechaCompra),
					new Sql.Parametro("@Referencia", SqlDbType.NVarChar, Referencia),
					new Sql.Parametro("@UUIDFactura", SqlDbType.NVarChar, UUIDFactura),
					new Sql.Parametro("@FolioFactura", SqlDbType.NVarChar, FolioFactura),
					new Sql.Parametro("@SerieFactura", SqlDbType.NVarChar, SerieFactura),
					new Sql.Parametro("@ImporteTotal", SqlDbType.Decimal, ImporteTotal),
					new Sql.Parametro("@SubTotal", SqlDbType.Decimal, SubTotal),
					new Sql.Parametro("@Descuento", SqlDbType.Decimal, Descuento),
					new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
					new Sql.Parametro("@IdUsuarioIngresoAlmacen", SqlDbType.Int, IdUsuarioIngresoAlmacen),
					new Sql.Parametro("@FechaHoraIngresoAlmacen", SqlDbType.DateTime, FechaHoraIngresoAlmacen),
					new Sql.Parametro("@FechaEntrega", SqlDbType.DateTime, FechaEntrega),
					new Sql.Parametro("@IdMoneda", SqlDbType.Int, IdMoneda),
					new Sql.Parametro("@ValorTipoCambio", SqlDbType.Money, ValorTipoCambio),
					new Sql.Parametro("@PorcDescuento", SqlDbType.Decimal, PorcDescuento),
					new Sql.Parametro("@ClaveMonedaExtranjera", SqlDbType.NVarChar, ClaveMonedaExtranjera),
					new Sql.Parametro("@InventarioAfectado", SqlDbType.Bit, InventarioAfectado),
					new Sql.Parametro("@MargenUtilidad", SqlDbType.Decimal, MargenUtilidad),
					new Sql.Parametro("@EnUso", SqlDbType.Bit, EnUso),
					new Sql.Parametro("@IdUsuarioEnUso", SqlDbType.Int, IdUsuarioEnUso),
					new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

				// If the procedure returns IdCompra 125 in its first row, the method returns 125.
				// A DBNull value or a missing IdCompra column throws here, is caught below, and
				// leaves resultado at 0.
				if (dt.Rows.Count > 0) resultado = Convert.ToInt32(dt.Rows[0]["IdCompra"]);

			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
			}

			return resultado;
		}

		/// <summary>
		/// Same insert again, but returns the whole table the procedure produced, for callers that
		/// need more columns than the id.
		/// </summary>
		public static DataTable AgregarCompraRetDT(int idLicencia, int idUsuario, int IdEstatusCompra, int IdAlmacen, int IdProveedor, DateTime FechaCompra, string Referencia, string UUIDFactura, string FolioFactura, string SerieFactura, decimal ImporteTotal, decimal SubTotal, decimal Descuento, string Observaciones, int IdUsuarioIngresoAlmacen, DateTime FechaHoraIngresoAlmacen, DateTime FechaEntrega, int IdMoneda, decimal ValorTipoCambio, decimal PorcDescuento, string ClaveMonedaExtranjera, bool InventarioAfectado, decimal MargenUtilidad, bool EnUso, int IdUsuarioEnUso)
		{
			// Pre-created so the catch path returns an empty table instead of null. Callers can
			// test Rows.Count without a null check.
			DataTable dt = new DataTable();

			try
			{
				dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarCompra",
					new Sql.Parametro("@IdEstatusCompra", SqlDbType.Int, IdEstatusCompra),
					new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
					new Sql.Parametro("@IdProveedor", SqlDbType.Int, IdProveedor),
					new Sql.Parametro("@FechaCompra", SqlDbType.DateTime, FechaCompra),
					new Sql.Parametro("@Referencia", SqlDbType.NVarChar, Referencia),
					new Sql.Parametro("@UUIDFactura", SqlDbType.NVarChar, UUIDFactura),
					new Sql.Parametro("@FolioFactura", SqlDbType.NVarChar, FolioFactura),
					new Sql.Parametro("@SerieFactura", SqlDbType.NVarChar, SerieFactura),
					new Sql.Parametro("@ImporteTotal", SqlDbType.Decimal, ImporteTotal),
					new Sql.Parametro("@SubTotal", SqlDbType.Decimal, SubTotal),
					new Sql.Parametro("@Descuento", SqlDbType.Decimal, Descuento),
					new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
					new Sql.Parametro("@IdUsuarioIngresoAlmacen", SqlDbType.Int, IdUsuarioIngresoAlmacen),
					new Sql.Parametro("@FechaHoraIngresoAlmacen", SqlDbType.DateTime, FechaHoraIngresoAlmacen),
					new Sql.Parametro("@FechaEntrega", SqlDbType.DateTime, FechaEntrega),
					new Sql.Parametro("@IdMoneda", SqlDbType.Int, IdMoneda),
					new Sql.Parametro("@ValorTipoCambio", SqlDbType.Money, ValorTipoCambio),
					new Sql.Parametro("@PorcDescuento", SqlDbType.Decimal, PorcDescuento),
					new Sql.Parametro("@ClaveMonedaExtranjera", SqlDbType.NVarChar, ClaveMonedaExtranjera),
					new Sql.Parametro("@InventarioAfectado", SqlDbType.Bit, InventarioAfectado),
					new Sql.Parametro("@MargenUtilidad", SqlDbType.Decimal, MargenUtilidad),
					new Sql.Parametro("@EnUso", SqlDbType.Bit, EnUso),
					new Sql.Parametro("@IdUsuarioEnUso", SqlDbType.Int, IdUsuarioEnUso),
					new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
			}
			return dt;
		}
		
		/// <summary>
		/// Overwrites every editable field of purchase IdCompra through the ModificarCompra
		/// procedure. It does not inspect anything EjecutarSP might report, so true means only that
		/// no exception was thrown, not that a row with this IdCompra existed.
		/// </summary>
		public static bool ModificarCompra(int idLicencia , int idUsuario, int IdCompra, int IdEstatusCompra, int IdAlmacen, int IdProveedor, DateTime FechaCompra, string Referencia, string UUIDFactura, string FolioFactura, string SerieFactura, decimal ImporteTotal, decimal SubTotal, decimal Descuento, string Observaciones, int IdUsuarioIngresoAlmacen, DateTime FechaHoraIngresoAlmacen, DateTime FechaEntrega, int IdMoneda, decimal ValorTipoCambio, decimal PorcDescuento, string ClaveMonedaExtranjera, bool InventarioAfectado, decimal MargenUtilidad, bool EnUso, int IdUsuarioEnUso)
		{
			try
			{
				Sql.EjecutarSP(idLicencia, "ModificarCompra",
					new Sql.Parametro("@IdCompra", SqlDbType.Int, IdCompra),
					new Sql.Parametro("@IdEstatusCompra", SqlDbType.Int, IdEstatusCompra),
					new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
					new Sql.Parametro("@IdProveedor", SqlDbType.Int, IdProveedor),
					new Sql.Parametro("@FechaCompra", SqlDbType.DateTime, FechaCompra),
					new Sql.Parametro("@Referencia", SqlDbType.NVarChar, Referencia),
					new Sql.Parametro("@UUIDFactura", SqlDbType.NVarChar, UUIDFactura),
					new Sql.Parametro("@FolioFactura", SqlDbType.NVarChar, FolioFactura),
					new Sql.Parametro("@SerieFactura", SqlDbType.NVarChar, SerieFactura),
					new Sql.Parametro("@ImporteTotal", SqlDbType.Decimal, ImporteTotal),
					new Sql.Parametro("@SubTotal", SqlDbType.Decimal, SubTotal),
					new Sql.Parametro("@Descuento", SqlDbType.Decimal, Descuento),
					new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
					new Sql.Parametro("@IdUsuarioIngresoAlmacen", SqlDbType.Int, IdUsuarioIngresoAlmacen),
					new Sql.Parametro("@FechaHoraIngresoAlmacen", SqlDbType.DateTime, FechaHoraIngresoAlmacen),
					new Sql.Parametro("@FechaEntrega", SqlDbType.DateTime, FechaEntrega),
					new Sql.Parametro("@IdMoneda", SqlDbType.Int, IdMoneda),
					new Sql.Parametro("@ValorTipoCambio", SqlDbType.Money, ValorTipoCambio),
					new Sql.Parametro("@PorcDescuento", SqlDbType.Decimal, PorcDescuento),
					new Sql.Parametro("@ClaveMonedaExtranjera", SqlDbType.NVarChar, ClaveMonedaExtranjera),
					new Sql.Parametro("@InventarioAfectado", SqlDbType.Bit, InventarioAfectado),
					new Sql.Parametro("@MargenUtilidad", SqlDbType.Decimal, MargenUtilidad),
					new Sql.Parametro("@EnUso", SqlDbType.Bit, EnUso),
					new Sql.Parametro("@IdUsuarioEnUso", SqlDbType.Int, IdUsuarioEnUso),
					new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

				return true;
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
				return false;
			}
		}
		
		/// <summary>
		/// Changes only the status id of one purchase and leaves all other fields untouched.
		/// </summary>
		public static bool ModificarEstatusCompra(int idLicencia, int idUsuario, int IdCompra, int IdEstatusCompra)
		{
			try
			{
				Sql.EjecutarSP(idLicencia, "ModificarEstatusCompra",
					new Sql.Parametro("@IdCompra", SqlDbType.Int, IdCompra),
					new Sql.Parametro("@IdEstatusCompra", SqlDbType.Int, IdEstatusCompra),
					new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
				
				return true;
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
				return false;
			}
		}
		
		/// <summary>
		/// Replaces only the Observaciones text of one purchase.
		/// </summary>
		public static bool ActualizarObservaciones(int idLicencia, int idUsuario, int IdCompra, string Observaciones)
		{
			try
			{
				Sql.EjecutarSP(idLicencia, "ActualizarObservacionesCompra",
					new Sql.Parametro("@IdCompra", SqlDbType.Int, IdCompra),
					new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
					new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones));

				return true;
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
				return false;
			}
		}
		
		/// <summary>
		/// Replaces only the MargenUtilidad value of one purchase. Unlike ActualizarPorcDescuento,
		/// no recalculation is run afterwards.
		/// </summary>
		public static bool ActualizarMargenUtilidad(int idLicencia, int idUsuario, int IdCompra, decimal MargenUtilidad)
		{
			try
			{
				Sql.EjecutarSP(idLicencia, "ActualizarMargenUtilidadCompra",
					new Sql.Parametro("@IdCompra", SqlDbType.Int, IdCompra),
					new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
					new Sql.Parametro("@MargenUtilidad", SqlDbType.Decimal, MargenUtilidad));

				return true;
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
				return false;
			}
		}
		
		/// <summary>
		/// Unlike the other updates, the result comes from the scalar returned by the
		/// ActualizarInventarioEnCompra procedure, passed through Convert.ToBoolean. A numeric 0 or
		/// a bit 0 gives false, and any other number gives true. A null reference also gives false.
		/// DBNull throws, is logged, and also ends as false.
		/// </summary>
		public static bool ActualizarInventario(int idLicencia, int idUsuario, int IdCompra)
		{
			try
			{
				return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ActualizarInventarioEnCompra", CommandType.StoredProcedure,
					new Sql.Parametro("@IdCompra", SqlDbType.Int, IdCompra),
					new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)));
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
				return false;
			}
		}

		/// <summary>
		/// Sets the InventarioAfectado flag directly through its own procedure.
		/// ActualizarInventario is the method that calls the inventory procedure.
		/// </summary>
		public static bool ModificarInventarioAfectado(int idLicencia, int idUsuario, int IdCompra, bool InventarioAfectado)
		{
			try
			{
				Sql.EjecutarSP(idLicencia, "ModificarInventarioAfectadoCompra",
					new Sql.Parametro("@IdCompra", SqlDbType.Int, IdCompra),
					new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
					new Sql.Parametro("@InventarioAfectado", SqlDbType.Bit, InventarioAfectado));

				return true;
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
				return false;
			}
		}

		/// <summary>
		/// Stores a new discount percentage, then runs RecalcularCompraConfImpu for the same
		/// purchase. Both commands share one connection and one transaction, so the commit happens
		/// only when both succeed. If either throws, both are rolled back, so a changed percentage
		/// is never kept without its recalculation.
		/// </summary>
		public static bool ActualizarPorcDescuento(int idLicencia, int idUsuario, int IdCompra, decimal PorcDescuento)
		{
			SqlCommand command = new SqlCommand();
			SqlTransaction objTrans;
			// Builds the connection from the same per-license connection string the Sql helper
			// provides, so it targets the same database as the other methods.
			SqlConnection objConn = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
			
			// Open and BeginTransaction sit before the try block. An exception from either goes
			// straight to the caller instead of being logged and turned into false.
			objConn.Open();
			objTrans = objConn.BeginTransaction("ActualizarPorcDescuentoCom");
			// SqlClient refuses to execute a command on a connection that has a pending local
			// transaction unless the command is enlisted in that transaction, so this assignment
			// is required.
			command.Transaction = objTrans;
			command.Connection = objConn;

			try
			{
				// Parameters are cleared before each procedure so the second call does not also
				// carry @PorcDescuento from the first.
				command.Parameters.Clear();
				command.CommandText = "ActualizarPorcDescuentoCompra";
				command.CommandType = CommandType.StoredProcedure;
				command.Parameters.Add("@IdCompra", SqlDbType.Int).Value = IdCompra;
				command.Parameters.Add("@PorcDescuento", SqlDbType.Decimal).Value = PorcDescuento;
				command.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
				// The affected-row count is ignored, so a nonexistent IdCompra does not cause a
				// rollback by itself.
				command.ExecuteNonQuery();
				command.Parameters.Clear();
				// Runs after the update and inside the same transaction, so the recalculation sees
				// the new, not-yet-committed percentage.
				command.CommandText = "RecalcularCompraConfImpu";
				command.CommandType = CommandType.StoredProcedure;
				command.Parameters.Add("@IdCompra", SqlDbType.Int).Value = IdCompra;
				command.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
				command.ExecuteNonQuery();
				
				objTrans.Commit();
				return true;
			}
			catch (Exception ex)
			{
				// Undoes the percentage update whenever either procedure threw, then logs the
				// error the same way the other methods do.
				objTrans.Rollback();
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
				return false;
			}
			finally
			{
				// Runs on both success and failure, closing the connection this method opened and
				// disposing the command.
				objConn.Close();
				command.Dispose();
				command = null;
			}
		}

		/// <summary>
		/// Replaces only the Referencia text of one purchase.
		/// </summary>
		public static bool ActualizarReferencia(int idLicencia, int idUsuario, int IdCompra, string Referencia)
		{
			try
			{
				Sql.EjecutarSP(idLicencia, "ActualizarReferenciaCompra",
					new Sql.Parametro("@IdCompra", SqlDbType.Int, IdCompra),
					new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
					new Sql.Parametro("@Referencia", SqlDbType.NVarChar, Referencia));

				return true;
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
				return false;
			}
		}
		
		/// <summary>
		/// Replaces only the exchange rate of one purchase. It uses the Money type, matching the
		/// insert and full-update methods.
		/// </summary>
		public static bool ActualizarValorTipoCambio(int idLicencia, int idUsuario, int IdCompra, decimal ValorTipoCambio)
		{
			try
			{
				Sql.EjecutarSP(idLicencia, "ActualizarValorTipoCambioCompra",
					new Sql.Parametro("@IdCompra", SqlDbType.Int, IdCompra),
					new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
					new Sql.Parametro("@ValorTipoCambio", SqlDbType.Money, ValorTipoCambio));

				return true;
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
				return false;
			}
		}
		
		/// <summary>
		/// Sends only IdCompra to the procedure. idUsuario is used here solely for error logging,
		/// so the procedure receives no information about who is clearing the flag.
		/// </summary>
		public static bool DesMarcarCompraEnUso(int idLicencia, int idUsuario, int IdCompra)
		{
			try
			{
				Sql.EjecutarSP(idLicencia, "DesMarcarCompraEnUso",
					new Sql.Parametro("@IdCompra", SqlDbType.Int, IdCompra));

				return true;
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
				return false;
			}
		}
		
		/// <summary>
		/// Clears in-use marks by user rather than by purchase. The user whose marks are targeted
		/// (idUsuarioEnUso) and the acting user (idUsuario) are sent as separate parameters.
		/// </summary>
		public static bool DesMarcarComprasEnUsoPorUsuario(int idLicencia, int idUsuario, int idUsuarioEnUso)
		{
			try
			{
				Sql.EjecutarSP(idLicencia, "DesMarcarComprasEnUsoPorUsuario",
					new Sql.Parametro("@IdUsuarioEnUso", SqlDbType.Int, idUsuarioEnUso),
					new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

				return true;
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
				return false;
			}
		}
		
		/// <summary>
		/// Marks one purchase as in use on behalf of the calling user. The mark is stored in the
		/// database and stays set until one of the two DesMarcar methods clears it.
		/// </summary>
		public static bool MarcarCompraEnUso(int idLicencia, int idUsuario, int IdCompra)
		{
			try
			{
				Sql.EjecutarSP(idLicencia, "MarcarCompraEnUso",
					new Sql.Parametro("@IdCompra", SqlDbType.Int, IdCompra),
					new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

				return true;
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
				return false;
			}
		}
		
		/// <summary>
		/// Runs the RecalcularCompra procedure for one purchase on its own, outside any
		/// transaction. ActualizarPorcDescuento instead calls the RecalcularCompraConfImpu
		/// procedure.
		/// </summary>
		public static bool RecalcularCompra(int idLicencia, int idUsuario, int IdCompra)
		{
			try
			{
				Sql.EjecutarSP(idLicencia, "RecalcularCompra",
					new Sql.Parametro("@IdCompra", SqlDbType.NVarChar, IdCompra),
					new Sql.Parametro("@IdUsuario", SqlDbType.NVarChar, idUsuario));
				
				return true;
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
				return false;
			}
		}
		
		/// <summary>
		/// Reads one purchase from the vwCompras view by id. The same empty table is returned for
		/// an unknown id and for a failed query.
		/// </summary>
		public static DataTable ObtenerCompra(int idLicencia , int idUsuario, int IdCompra)
		{
			DataTable dt = new DataTable();

			try
			{
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCompras WHERE IdCompra = @IdCompra",
					new Sql.Parametro("@IdCompra", SqlDbType.Int, IdCompra));
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
			}
			
			return dt;
		}

		/// <summary>
		/// Returns open purchases by comparing the view's EstatusCompra text to 'ABIERTA', rather
		/// than comparing a status id.
		/// </summary>
		public static DataTable ObtenerCompras(int idLicencia , int idUsuario)
		{
			DataTable dt = new DataTable();

			try
			{
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCompras WHERE EstatusCompra = 'ABIERTA'");
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
			}
			
			return dt;
		}
		
		/// <summary>
		/// Filters by creation date range, optional id, optional status id, and a required company
		/// id. A value of 0 for IdCompra or EstatusCompra disables that filter.
		/// </summary>
		public static DataTable ObtenerCompras(int idLicencia , int idUsuario, int IdCompra, string FechaIni, string FechaFin, int EstatusCompra, int IdEmpresa)
		{
			DataTable dt = new DataTable();

			try
			{
				// The CONVERT with style 112 produces yyyymmdd, and the CAST turns it back into
				// midnight of that day. A purchase created at 18:45 on the FechaFin day therefore
				// falls within BETWEEN, which is inclusive at both ends. Passing IdCompra 0 makes
				// the CASE return the row's own IdCompra, so every non-null id matches, while 57
				// matches only purchase 57.
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCompras WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) between @fechaIni and @fechaFin and IdCompra = (case @IdCompra when 0 then IdCompra else @IdCompra end) and IdEstatusCompra = (case @EstatusCompra when  0 then IdEstatusCompra else @EstatusCompra end)AND IdEmpresa = @IdEmpresa",
							new Sql.Parametro("@IdCompra", SqlDbType.Int, IdCompra),
							new Sql.Parametro("@fechaIni", SqlDbType.DateTime, FechaIni),
							new Sql.Parametro("@fechaFin", SqlDbType.DateTime, FechaFin),
							new Sql.Parametro("@EstatusCompra", SqlDbType.Int, EstatusCompra),
							new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
			}
			
			return dt;
		}
		
		/// <summary>
		/// Reads from the separate view vwComprasEnUso for one IdCompra. Which rows that view
		/// exposes is decided by the view itself.
		/// </summary>
		public static DataTable ObtenerComprasEnUso(int idLicencia , int idUsuario, int IdCompra)
		{
			DataTable dt = new DataTable();

			try
			{
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwComprasEnUso WHERE IdCompra = @IdCompra",
					new Sql.Parametro("@IdCompra", SqlDbType.Int, IdCompra));
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
			}
			
			return dt;
		}
		
		/// <summary>
		/// Returns open purchases only when the provider and the warehouse both match exactly,
		/// using the same 'ABIERTA' text test as ObtenerCompras.
		/// </summary>
		public static DataTable ObtenerComprasAbiertasPorProveedorPorAlmacen(int idLicencia , int idUsuario, int IdProveedor, int IdAlmacen)
		{
			DataTable dt = new DataTable();

			try
			{
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCompras WHERE IdProveedor = @IdProveedor AND IdAlmacen = @IdAlmacen AND EstatusCompra = 'ABIERTA'", 
					new Sql.Parametro("@IdProveedor", SqlDbType.Int, IdProveedor),
					new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen));
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
			}

			return dt;
		}

		/// <summary>
		/// Takes the same kind of filters as the date-range ObtenerCompras overload, but with a
		/// warehouse instead of a company. The filtering, including any treatment of 0, is done by
		/// the ObtenerComprasPorAlmacen procedure.
		/// </summary>
		public static DataTable ObtenerComprasPorAlmacen(int idLicencia , int idUsuario, int IdCompra, string FechaIni, string FechaFin, int IdEstatusCompra, int IdAlmacen)
		{
			DataTable dt = new DataTable();

			try
			{
				dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerComprasPorAlmacen",
							new Sql.Parametro("@IdCompra", SqlDbType.Int, IdCompra),
							new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
							new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
							new Sql.Parametro("@IdEstatusCompra", SqlDbType.Int, IdEstatusCompra),
							new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen));
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
			}
			
			return dt;
		}
		
		/// <summary>
		/// Returns every purchase for one provider, with no status or date filter.
		/// </summary>
		public static DataTable ObtenerComprasPorIdProveedor(int idLicencia , int idUsuario, int IdProveedor)
		{
			DataTable dt = new DataTable();

			try
			{
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCompras WHERE IdProveedor = @IdProveedor", 
					new Sql.Parametro("@IdProveedor", SqlDbType.Int, IdProveedor));
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
			}
			
			return dt;
		}

		/// <summary>
		/// Search overload. A null or 0 IdProveedor matches any provider, and an empty
		/// NumeroProveedor matches any number. RazonSocialProveedor is a substring match: "Sur"
		/// becomes LIKE '%Sur%', and a null value becomes '%%', which matches any non-null name.
		/// Characters such as % or _ typed into the name act as LIKE wildcards.
		/// </summary>
		public static DataTable ObtenerComprasPorIdProveedor(int idLicencia , int idUsuario, int? IdProveedor, string NumeroProveedor, string RazonSocialProveedor)
		{
			DataTable dt = new DataTable();

			try
			{
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCompras WHERE IdProveedor = (CASE WHEN @IdProveedor IS NULL THEN IdProveedor WHEN @IdProveedor = 0 THEN IdProveedor ELSE @IdProveedor END)" +
								" AND NumeroProveedor = (CASE WHEN @NumeroProveedor = '' THEN NumeroProveedor ELSE @NumeroProveedor END) AND RazonSocialProveedor LIKE '%' + ISNULL(@RazonSocialProveedor, '') + '%'",
								new Sql.Parametro("@IdProveedor", SqlDbType.Int, IdProveedor),
								new Sql.Parametro("@NumeroProveedor", SqlDbType.NVarChar, NumeroProveedor),
								new Sql.Parametro("@RazonSocialProveedor", SqlDbType.NVarChar, RazonSocialProveedor));
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
			}
			
			return dt;
		}

		/// <summary>
		/// Exact match on Referencia, which may return several purchases if they share a reference.
		/// </summary>
		public static DataTable ObtenerComprasPorReferencia(int idLicencia , int idUsuario, string Referencia)
		{
			DataTable dt = new DataTable();

			try
			{
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCompras WHERE Referencia = @Referencia",
				new Sql.Parametro("@Referencia", SqlDbType.NVarChar, Referencia));
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
			}
			
			return dt;
		}
		
		/// <summary>
		/// Style 120 renders both sides as 'yyyy-mm-dd hh:mi:ss', 19 characters, so milliseconds
		/// are dropped before comparing. A stored time ending in .997 still matches a parameter at
		/// the same second with .000.
		/// </summary>
		public static DataTable ObtenerCompraPorAlmacenPorFechaHora(int idLicencia , int idUsuario, int IdCompra, int IdAlmacen, DateTime FechaHoraAlta)
		{
			DataTable dt = new DataTable();

			try
			{
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCompras WHERE IdCompra = @IdCompra AND IdAlmacen = @IdAlmacen AND convert(nvarchar(19), FechaHoraAlta, 120) = convert(nvarchar(19), @FechaHoraAlta, 120)", 
				new Sql.Parametro("@IdCompra", SqlDbType.Int, IdCompra), 
				new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen), 
				new Sql.Parametro("@FechaHoraAlta", SqlDbType.DateTime, FechaHoraAlta));
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
			}
			
			return dt;
		}
		
		/// <summary>
		/// Matches on the view's Serie and Folio columns together. Folio is compared as an integer,
		/// Serie as text.
		/// </summary>
		public static DataTable ObtenerCompraPorSerieFolio(int idLicencia , int idUsuario, string Serie, int Folio)
		{
			DataTable dt = new DataTable();

			try
			{
				dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCompras WHERE Serie = @Serie AND Folio = @Folio",
				new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
				new Sql.Parametro("@Folio", SqlDbType.Int, Folio));
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
			}
			
			return dt;
		}
		
		/// <summary>
		/// Returns the scalar from the ObtenerImporteDescuentoTotalCompra procedure as a decimal. A
		/// null result converts to 0, while DBNull throws and is caught, so a real zero, a null
		/// result and a failure all come back as 0.
		/// </summary>
		public static decimal ObtenerImporteDescuentoTotal(int idLicencia , int idUsuario, int IdCompra, int IdAlmacen)
		{
			decimal importe = 0;

			try
			{
				importe = Convert.ToDecimal(Sql.ObtenerEscalar(idLicencia, "ObtenerImporteDescuentoTotalCompra", CommandType.StoredProcedure, 
								new Sql.Parametro("IdCompra", SqlDbType.Int, IdCompra), 
								new Sql.Parametro("IdAlmacen", SqlDbType.Int, IdAlmacen)));

				return importe;
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
				return importe;
			}
		}

		/// <summary>
		/// Same pattern as ObtenerImporteDescuentoTotal, but for the total amount from
		/// ObtenerImporteTotalCompra. The error path again returns 0.
		/// </summary>
		public static decimal ObtenerImporteTotal(int idLicencia , int idUsuario, int IdCompra, int IdAlmacen)
		{
			decimal importe = 0;

			try
			{
				importe = Convert.ToDecimal(Sql.ObtenerEscalar(idLicencia, "ObtenerImporteTotalCompra", CommandType.StoredProcedure, 
								new Sql.Parametro("IdCompra", SqlDbType.Int, IdCompra), 
								new Sql.Parametro("IdAlmacen", SqlDbType.Int, IdAlmacen)));

				return importe;
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
				return importe;
			}
		}

		/// <summary>
		/// Reads the first column of the first matching row as text. A missing row, a null
		/// Observaciones value and a failed query all return "", since Convert.ToString turns null
		/// and DBNull into an empty string.
		/// </summary>
		public static string ObtenerObservaciones(int idLicencia , int idUsuario, int IdCompra)
		{
			string Observaciones = "";

			try
			{
				Observaciones = Convert.ToString(Sql.ObtenerEscalar(idLicencia, "SELECT Observaciones FROM vwCompras WHERE IdCompra = @IdCompra", CommandType.Text, 
								new Sql.Parametro("IdCompra", SqlDbType.Int, IdCompra)));
			}
			catch (Exception ex)
			{
				Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Compras.cs");
			}
			return Observaciones;
		}
	}
}
