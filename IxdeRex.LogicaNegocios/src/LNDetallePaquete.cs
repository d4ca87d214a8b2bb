/*
 * Adds package-detail rows and counts a package's details by wrapping DetallePaquete data-layer
 * calls. Adding validates required ids, reads the product and the package row, then inserts using
 * the product's fiscal-quantity flag and a client RFC taken from the package, logging the
 * serialized detail on success. Failures return an EResultado with Exito false and are logged,
 * while a null token or detail returns the result as constructed.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

using Newtonsoft.Json;

using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
	public static class LNDetallePaquete
    {
		/// <summary>
		/// defineCamposExtras defaults to false and is passed unchanged to the data-layer insert.
		/// </summary>
		public static EResultado AgregarDetallePaquete(EToken token, ESesion Sesion, EDetallePaqueteAgregar DetalleNuevo, bool AgregarImpuestos, bool defineCamposExtras = false)
		{
			EResultado ResultadoRegreso = new EResultado();
			ResultadoRegreso.Info.Mensaje = "";

			string NCampo = "";
			DataTable Entrada = new DataTable();

			try
			{
				if (token == null || DetalleNuevo == null) throw new ArgumentNullException(token == null ? "token" : "DetalleNuevo");

				Type tipo = DetalleNuevo.GetType();
				PropertyInfo[] info = typeof(EDetallePaqueteAgregar).GetProperties(BindingFlags.Public);

				foreach (PropertyInfo item in info)
				{
					string campo = Regex.Replace(item.Name.Split('.').Last(), "([A-Z])", " $1", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500)).Trim();

					var reg = new Regex(@"^(\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500));
					if ((item.GetType() == typeof(int) || item.GetType() == typeof(decimal)) && !reg.IsMatch(item.GetValue(tipo).ToString()))
					{
						NCampo += "El campo " + campo + " solamente admite valores numéricos";
					}
				}

				// A zero package, product or quantity each add a line, and any text in NCampo
				// stops the insert.
				if (DetalleNuevo.IdPaquete == 0) NCampo += "El campo Paquete es obligatorio\n";
				if (DetalleNuevo.IdProducto == 0) NCampo += "El campo Producto es obligatorio\n";
				if (DetalleNuevo.Cantidad == 0) NCampo += "El campo Cantidad es obligatorio\n";

                if (string.IsNullOrWhiteSpace(NCampo))
				{

                    EProducto Producto = LNProductos.ObtenerProducto(token, Sesion, DetalleNuevo.IdProducto);
					DataTable Paquete = LNPaquetes.ObtenerPaquete(token, Sesion, DetalleNuevo.IdPaquete);

					int IdDetallePaquete = 0;

                    // The insert needs at least one package row and reads only the first; with
                    // none, the id stays 0 and the failure branch runs.
                    if (Paquete.Rows.Count > 0)
                    {
                        // Both discount percentages are capped at 100, e.g. 150 becomes 100. When
                        // the package's AplicaTodosClientes column is true the RFC argument is
                        // empty; otherwise the package's RFCCliente value is sent.
                        IdDetallePaquete = DetallePaquete.AgregarDetallePaqueteRetId(token.IdLicencia, token.IdUsuario, DetalleNuevo.IdPaquete, DetalleNuevo.IdProducto, DetalleNuevo.Cantidad, DetalleNuevo.PrecioUnitario, DetalleNuevo.PorcDescuento > 100 ? 100 : DetalleNuevo.PorcDescuento ,DetalleNuevo.PorcDescuentoCliente > 100 ? 100 : DetalleNuevo.PorcDescuentoCliente, AgregarImpuestos, Producto.CantidadFiscal, 1, DetalleNuevo.CantidadBase, DetalleNuevo.ClaveUnidad, DetalleNuevo.ClaveUnidadBase, Convert.ToBoolean(Paquete.Rows[0]["AplicaTodosClientes"]) ? "" : Paquete.Rows[0]["RFCCliente"].ToString(), DetalleNuevo.DiferenciaPrecioNeto, defineCamposExtras);
                    }
					
					if (IdDetallePaquete > 0)
					{
						LNBitacoras.AgregarBitacoraOperacion(token, Sesion, ETipoBitacoraOperacion.Operación, "LNDetallePaquete.AgregarDetallePaquete", "El detalle del paquete: " + DetalleNuevo.IdPaquete.ToString() + " se agregó correctamente.\n\n " + JsonConvert.SerializeObject(DetalleNuevo));

						ResultadoRegreso.Exito = true;
						ResultadoRegreso.Info.Estado = EstadoEntidad.Correcto;
						// On success Mensaje holds the new id as text and the same id is written
						// to DetalleNuevo.IdDetallePaquete.
						ResultadoRegreso.Info.Mensaje = IdDetallePaquete.ToString();
                        DetalleNuevo.IdDetallePaquete = IdDetallePaquete;
					}
					else
					{
						ResultadoRegreso.Exito = false;
						ResultadoRegreso.Info.Estado = EstadoEntidad.Error;
						ResultadoRegreso.Info.Mensaje = NCampo;

						LNBitacoras.RegistrarError(token, Sesion, new System.IO.InvalidDataException(NCampo), "LNDetallePaquete.AgregarDetallePaquete");
					}
				}
				else
				{
					ResultadoRegreso.Exito = false;
					ResultadoRegreso.Info.Estado = EstadoEntidad.Error;
					ResultadoRegreso.Info.Mensaje = NCampo;
					
					LNBitacoras.RegistrarError(token, Sesion, new System.IO.InvalidDataException(NCampo), "LNDetallePaquete.AgregarDetallePaquete");					
				}
			}
			catch (ArgumentNullException) { }
			catch (Exception ex)
			{
				ResultadoRegreso.Exito = false;
				ResultadoRegreso.Info.Estado = EstadoEntidad.Error;
				ResultadoRegreso.Info.Mensaje = ex.Message;
				LNBitacoras.RegistrarError(token, Sesion, ex, "LNDetallePaquete.cs");
			}

			Entrada.Dispose();

			return ResultadoRegreso;
		}

		/// <summary>
		/// Returns the data layer's count of details for the package, or 0 for a null token; any
		/// other exception propagates because only ArgumentNullException is caught.
		/// </summary>
		public static int ObtenertTotalDetallesPaquete(EToken Token, ESesion Sesion, int idPaquete)
		{
			int detalles = 0;
			try
			{
				if (Token == null) throw new ArgumentNullException("Token");
				detalles = DetallePaquete.ObtenertTotalDetallesPaquete(Token.IdLicencia, Token.IdUsuario, idPaquete);
			}
			catch (ArgumentNullException) { }
			return detalles;
		}		
	}
}
