/*
 * Adds, reads and updates return-detail rows by wrapping DetalleDevolucion data-layer calls with
 * token checks, logging and error capture, and passes the token's license and user ids to every
 * data call. Adding a detail validates required ids, then reads the return header and the product,
 * and inserts using values from the detail, the header and the product, logging the serialized
 * detail on success. The read methods turn DataTable rows into entity objects; the list readers
 * clear their list on failure, so callers get either every row or none. ValidarDetalleConPromocion
 * combines the single-detail read with header and price lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

using Newtonsoft.Json;

using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
	public static class LNDetalleDevolucion
    {
		/// <summary>
		/// Validates and inserts one return detail, returning an EResultado whose Mensaje carries
		/// the new id on success or the validation text on failure.
		/// </summary>
		public static EResultado AgregarDetalleDevolucion(EToken token, ESesion Sesion, EDetalleDevolucionAgregar DetalleNuevo, bool AgregarImpuestos, bool ProductoInventariable)
		{
			EResultado ResultadoRegreso = new EResultado();
			ResultadoRegreso.Info.Mensaje = "";

			string NCampo = "";
			System.Data.DataTable Entrada = new System.Data.DataTable();

			try
			{
				// A null token or detail throws here and is swallowed by the empty catch below, so
				// the caller gets the result as constructed, with an empty Mensaje and nothing
				// logged.
				if (token == null || DetalleNuevo == null) throw new ArgumentNullException(token == null ? "token" : "DetalleNuevo");

				Type tipo = DetalleNuevo.GetType();
				PropertyInfo[] info = typeof(EPedido).GetProperties(BindingFlags.Public);

				foreach (PropertyInfo item in info)
				{
					string campo = Regex.Replace(item.Name.Split('.').Last(), "([A-Z])", " $1", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500)).Trim();

					var reg = new Regex(@"^(\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500));
					if ((item.GetType() == typeof(int) || item.GetType() == typeof(decimal)) && !reg.IsMatch(item.GetValue(tipo).ToString()))
					{
						NCampo += "El campo " + campo + " solamente admite valores numéricos";
					}
				}


				// Each missing required value appends its own line, so a detail with IdAlmacen 0
				// and Cantidad 0 yields two messages; zero counts as missing, and any text at all
				// in NCampo blocks the insert.
				if (DetalleNuevo.IdDevolucion == 0) NCampo += "El campo Devolución es obligatorio\n";
				if (DetalleNuevo.IdAlmacen == 0) NCampo += "El campo Almacén es obligatorio\n";
				if (DetalleNuevo.IdProducto == 0) NCampo += "El campo Producto es obligatorio\n";
				if (DetalleNuevo.Cantidad == 0) NCampo += "El campo Cantidad es obligatorio\n";

                if (string.IsNullOrWhiteSpace(NCampo))
				{
					// The header supplies the general discount, exchange rate and the client's tax
					// settings and RFC, and the product supplies its tax and fiscal-quantity
					// flags, so both are read before the insert.
					EDevolucion DevolucionEncabezado = LNDevolucion.ObtenerDevolucion(token, Sesion, DetalleNuevo.IdDevolucion);
                    EProducto Producto = LNProductos.ObtenerProducto(token, Sesion, DetalleNuevo.IdProducto);

					int IdDetalleDevolucion = 0;

					// The insert runs only when the header exists with a positive id; otherwise
					// IdDetalleDevolucion stays 0 and the failure branch below is taken.
					if (DevolucionEncabezado != null && DevolucionEncabezado.IdDevolucion > 0)
					{
						// The line discount and the header discount are capped at 100, e.g. 120
						// becomes 100 while 35 passes unchanged; the client discount and values
						// below zero are passed as given.
						IdDetalleDevolucion = DetalleDevolucion.AgregarDetalleDevolucionRetId(token.IdLicencia, token.IdUsuario, DetalleNuevo.IdDevolucion, DetalleNuevo.IdAlmacen, DetalleNuevo.IdProducto, DetalleNuevo.Cantidad, DetalleNuevo.PrecioUnitario, DetalleNuevo.PorcDescuento > 100 ? 100 : DetalleNuevo.PorcDescuento, DetalleNuevo.PorcDescuentoCliente, DevolucionEncabezado.PorcDescuento > 100 ? 100 : DevolucionEncabezado.PorcDescuento, DetalleNuevo.ImporteDescuento, DetalleNuevo.SubTotal, DetalleNuevo.Importe, DetalleNuevo.Observaciones, DetalleNuevo.IdDetalleDocumentoCONTPAQ, DetalleNuevo.IdUsuarioEnviaCONTPAQ, DetalleNuevo.FechaHoraEnviadoCONTPAQ, DetalleNuevo.IdRazonDevolucion, DetalleNuevo.IdDetallePedido, AgregarImpuestos, DevolucionEncabezado.Cliente.DesglosarImpuestos, Producto.DesglosarImpuestos, Producto.CantidadFiscal, ProductoInventariable, DetalleNuevo.CantidadBase, DetalleNuevo.FactorConversion, DetalleNuevo.ClaveUnidad, DetalleNuevo.ClaveUnidadBase, DetalleNuevo.ValorTipoCambioPrecioProducto, DevolucionEncabezado.ValorTipoCambio, DevolucionEncabezado.Cliente.RFC);
					}
					else
					{
						ResultadoRegreso.Info.Mensaje += "Error al obtener la devolución";
					}

					// A positive id from the data layer is the only success signal.
					if (IdDetalleDevolucion > 0)
					{
						LNBitacoras.AgregarBitacoraOperacion(token, Sesion, ETipoBitacoraOperacion.Operación, "LNDetalleDevolucion.AgregarDetalleDevolucion", "El detalle de la devolución: " + DetalleNuevo.IdDevolucion.ToString() + " se agregó correctamente.\n\n " + JsonConvert.SerializeObject(DetalleNuevo));

						ResultadoRegreso.Exito = true;
						ResultadoRegreso.Info.Estado = EstadoEntidad.Correcto;
						// Mensaje carries the new id as text, e.g. 57 becomes "57", and the same
						// id is written back onto DetalleNuevo so the caller's object matches the
						// stored row.
						ResultadoRegreso.Info.Mensaje = IdDetalleDevolucion.ToString();
                        DetalleNuevo.IdDetalleDevolucion = IdDetalleDevolucion;
                    }
					else
					{
						ResultadoRegreso.Exito = false;
						ResultadoRegreso.Info.Estado = EstadoEntidad.Error;
						ResultadoRegreso.Info.Mensaje = NCampo;
						
						LNBitacoras.RegistrarError(token, Sesion, new System.IO.InvalidDataException(NCampo), "LNDetalleDevolucion.AgregarDetalleDevolucion");
					}
				}
				else
				{
					ResultadoRegreso.Exito = false;
					ResultadoRegreso.Info.Estado = EstadoEntidad.Error;
					ResultadoRegreso.Info.Mensaje = NCampo;
					LNBitacoras.RegistrarError(token, Sesion, new System.IO.InvalidDataException(NCampo), "LNDetalleDevolucion.AgregarDetalleDevolucion");					
				}
			}
			catch (ArgumentNullException) { }
			catch (Exception ex)
			{
				// Any other failure, including one raised by the header or product reads, is
				// logged and its message returned to the caller.
				ResultadoRegreso.Exito = false;
				ResultadoRegreso.Info.Estado = EstadoEntidad.Error;
				ResultadoRegreso.Info.Mensaje = ex.Message;
				LNBitacoras.RegistrarError(token, Sesion, ex, "LNDetalleDevolucion.cs");
			}

			Entrada.Dispose();

			return ResultadoRegreso;
		}

		/// <summary>
		/// Returns the first row for the id as an entity, or a default-constructed
		/// EDetalleDevolucion when no row comes back or an error is logged, so this method never
		/// returns null.
		/// </summary>
		public static EDetalleDevolucion ObtenerDetalleDevolucionPorIdDetalle(EToken Token, ESesion Sesion, int IdDetalleDevolucion)
		{
			EDetalleDevolucion Detalles = new EDetalleDevolucion();

			try
			{
				// Unlike the add path, a null token here reaches the general catch and is logged.
				if (Token == null) throw new ArgumentNullException("Token");

				System.Data.DataTable detalles = DetalleDevolucion.ObtenerDetalleDevolucionPorIdDetalle(Token.IdLicencia, Token.IdUsuario, IdDetalleDevolucion);
				if (detalles != null && detalles.Rows.Count > 0)
				{
					Detalles = new EDetalleDevolucion(detalles.Rows[0]);
				}
			}
			catch (Exception ex)
			{
				LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetalleDevolucion.ObtenerDetalleDevolucionPorIdDetalle");
			}

			return Detalles;
		}

		/// <summary>
		/// Builds one entity per row of the return's detail set used for sending to Comercial, or
		/// an empty list when there are none.
		/// </summary>
		public static List<EDetalleDevolucion> ObtenerDetalleDevolucionParaEnvioComercial(EToken Token, ESesion Sesion, int IdDevolucion)
		{
			List<EDetalleDevolucion> Detalles = new List<EDetalleDevolucion>();
			try
			{
				if (Token == null) throw new ArgumentNullException("Token");
				System.Data.DataTable detalles = DetalleDevolucion.ObtenerDetalleDevolucionParaEnvioComercial(Token.IdLicencia, Token.IdUsuario, IdDevolucion);

				if (detalles != null && detalles.Rows.Count > 0)
				{
					foreach (System.Data.DataRow fila in detalles.Rows)
					{
						Detalles.Add(new EDetalleDevolucion(fila));
					}
				}
			}
			catch (Exception ex)
			{
				// Clearing on error discards rows already converted, so callers get either the
				// full set or an empty list.
				Detalles.Clear();
				LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetalleDevolucion.ObtenerDetalleDevolucionParaEnvioComercial");
			}
			return Detalles;
		}

		/// <summary>
		/// Stores the Comercial detail-document id on a return detail and returns whether the data
		/// layer reported success; a null token or session returns false without logging.
		/// </summary>
		public static bool ActualizarIdDetalleDocumentoCONTPAQ(EToken Token, ESesion Sesion, int IdDetalleDevolucion, int IdDetalleDocumentoCONTPAQ)
		{
			bool Exito = false;
			try
			{
				if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

				Exito = DetalleDevolucion.ActualizarIdDetalleDocumentoCONTPAQDev(Token.IdLicencia, Token.IdUsuario, IdDetalleDevolucion, IdDetalleDocumentoCONTPAQ);

				// The link is recorded in the operation log only when the update succeeded.
				if (Exito) LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNDetalleDevolucion.ActualizarIdDetalleDocumentoCONTPAQ", "El detalle : " + IdDetalleDevolucion.ToString() + " se ligó al IdDetalleDocumento de Comercial: " + IdDetalleDocumentoCONTPAQ.ToString() + " correctamente.\n\n");
			}
			catch (ArgumentNullException) { }
			catch (Exception ex)
			{
				LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetalleDevolucion.ActualizarIdDetalleDocumentoCONTPAQ");
			}

			return Exito;
		}

		/// <summary>
		/// Returns true when the stored detail has non-empty observations or its unit price differs
		/// from the client's current price for that product, e.g. stored 90 against expected 100
		/// gives true, while no observations and equal prices give false.
		/// </summary>
		public static bool ValidarDetalleConPromocion(EToken Token, ESesion Sesion, int IdDetalleDevolucion)
		{
			bool Exito = false;
			try
			{
				// Only ArgumentNullException is caught in this method, so a null token returns
				// false while failures in the reads below propagate to the caller.
				if (Token == null) throw new ArgumentNullException("Token");

				EDetalleDevolucion Detalle = LNDetalleDevolucion.ObtenerDetalleDevolucionPorIdDetalle(Token, Sesion, IdDetalleDevolucion);
				if (Detalle != null)
				{
					EDevolucion Devolucion = LNDevolucion.ObtenerDevolucion(Token, Sesion, Detalle.IdDevolucion);
					decimal PrecioEsperado = LNProductos.ObtenerPrecioProductoPorCliente(Token, Sesion, Detalle.Producto.IdProducto, Devolucion.Cliente.IdCliente);
					if (!string.IsNullOrEmpty(Detalle.Observaciones) || Detalle.PrecioUnitario != PrecioEsperado) Exito = true;
				}
			}
			catch (ArgumentNullException) { }

			return Exito;
		}

		public static List<EDetalleDevolucionImprimir> ObtenerDetalleDevolucionParaImprimir(EToken Token, ESesion Sesion, int IdDevolucion)
		{
			List<EDetalleDevolucionImprimir> Detalles = new List<EDetalleDevolucionImprimir>();
			try
			{
				// A null token or session returns an empty list without logging; any other error
				// clears the list and is logged.
				if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
				System.Data.DataTable detalles = DetalleDevolucion.ObtenerDetalleDevolucionParaImprimir(Token.IdLicencia, Token.IdUsuario, IdDevolucion);

				if (detalles != null && detalles.Rows.Count > 0)
				{
					foreach (System.Data.DataRow fila in detalles.Rows)
					{
						Detalles.Add(new EDetalleDevolucionImprimir(fila));
					}
				}
			}
			catch (ArgumentNullException) { }
			catch (Exception ex)
			{
				Detalles.Clear();
				LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetalleDevolucion.ObtenerDetalleDevolucionParaImprimir");
			}
			return Detalles;
		}
	}
}
