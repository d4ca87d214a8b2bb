/*
 * Business operations for quotation lines. Adding a line merges values from the quotation and the
 * product. Deleting a line first removes its tax rows. Modifying a line can optionally recalculate
 * taxes. A line can also be linked to an external document id, and several read methods map rows
 * into entity objects. Each data-layer call receives the token's IdLicencia and IdUsuario, while
 * the token and ESesion are also handed to LNBitacoras for operation and error logging. Most
 * methods silently return their default value on ArgumentNullException, and log other exceptions
 * before returning a default or cleared result. ValidarDetalleConPromocion builds on
 * ObtenerDetalleCotizacionPorIdDetalle.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using IxdeRex.Entidades;
using Newtonsoft.Json;

namespace IxdeRex.LogicaNegocios
{
    public static class LNDetalleCotizacion
    {
        /// <summary>
        /// Follows the same flow as AgregarDetalleCompra. On success it returns the new id in
        /// Info.Mensaje and in DetalleNuevo.IdDetalleCotizacion; on failure it returns the
        /// collected text or the exception message. CantidadProductosGratis is passed straight to
        /// the insert, and defineCamposExtras only relaxes the product requirement.
        /// </summary>
        public static EResultado AgregarDetalleCotizacion(EToken token, ESesion Sesion, EDetalleCotizacionAgregar DetalleNuevo, bool AgregarImpuestos, decimal CantidadProductosGratis = 0, bool defineCamposExtras = false)
        {
            EResultado Resultado = new EResultado();
            string Mensaje = "";
            DataTable DtCotizacion = new DataTable();
            try
            {
                if (token == null || DetalleNuevo == null) throw new ArgumentNullException(token == null ? "token" : "DetalleNuevo");
                Type tipo = DetalleNuevo.GetType();
                var propiedades = typeof(EPedido).GetProperties(BindingFlags.Public);
                foreach (var propiedad in propiedades)
                {
                    string nombre = (Regex.Replace(propiedad.Name.Split('.').Last(), @"([A-Z])", " $1", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500))).Trim();
                    Regex rgx = new Regex(@"^(\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500));
                    if (((propiedad.GetType() == typeof(int) || propiedad.GetType() == typeof(decimal)) && !rgx.IsMatch(propiedad.GetValue(tipo).ToString())))
                    {
                        Mensaje += "El campo " + nombre + " solamente admite valores numéricos";
                    }
                }
                if (DetalleNuevo.IdCotizacion == 0) Mensaje += $"El campo Cotización es obligatorio\n";
                if (DetalleNuevo.IdAlmacen == 0) Mensaje += $"El campo Almacén es obligatorio\n";
                // With defineCamposExtras true, a line may have IdProducto 0. The product lookup
                // below still runs with that id.
                if (DetalleNuevo.IdProducto == 0 && !defineCamposExtras) Mensaje += $"El campo Producto es obligatorio\n";
                if (DetalleNuevo.Cantidad == decimal.Zero) Mensaje += $"El campo Cantidad es obligatorio\n";

                if (string.IsNullOrWhiteSpace(Mensaje))
                {
                    // The quotation is read through LNCotizaciones, which receives the token and
                    // session rather than the raw license and user ids.
                    DataTable dtCotizacion = LNCotizaciones.ObtenerCotizacioRetDT(token, Sesion, DetalleNuevo.IdCotizacion);
                    EProducto producto = LNProductos.ObtenerProducto(token, Sesion, DetalleNuevo.IdProducto);
                    int ResultadoIdDetalle = 0;
                    if (dtCotizacion.Rows.Count > 0)
                    {
                        int intIdLicencia = token.IdLicencia;
                        int intIdUsuario = token.IdUsuario;
                        int intIdCotizacion = DetalleNuevo.IdCotizacion;
                        int intIdAlmacen = DetalleNuevo.IdAlmacen;
                        int intIdProducto = DetalleNuevo.IdProducto;
                        decimal decCantidad = DetalleNuevo.Cantidad;
                        decimal decPrecioUnitario = DetalleNuevo.PrecioUnitario;
                        // Caps at 100 like the purchase discounts, with no lower bound. The client
                        // discount from the quotation is sent as the global discount.
                        decimal decPorcDescuento = DetalleNuevo.PorcDescuento > 100 ? 100 : DetalleNuevo.PorcDescuento;
                        decimal decPorcDescuentoCliente = Convert.ToDecimal(dtCotizacion.Rows[0]["PorcDescuentoCliente"]) > 100 ? 100 : Convert.ToDecimal(dtCotizacion.Rows[0]["PorcDescuentoCliente"]);
                        decimal decPorcDescuentoDetalleCotizacion = Convert.ToDecimal(dtCotizacion.Rows[0]["PorcDescuento"]) > 100 ? 100 : Convert.ToDecimal(dtCotizacion.Rows[0]["PorcDescuento"]);
                        decimal decPorcDescuentoGlobalCotizacion = decPorcDescuentoCliente;
                        decimal decIEPS = DetalleNuevo.IEPS;
                        string strObservaciones = DetalleNuevo.Observaciones;
                        int intIdPaquete = DetalleNuevo.IdPaquete;
                        bool blnAgregarImpuestos = AgregarImpuestos;
                        bool blnDesglosarImpuestosCotizacion = Convert.ToBoolean(dtCotizacion.Rows[0]["DesglosarImpuestos"]);
                        bool blnDesglosarImpuestosProducto = producto.DesglosarImpuestos;
                        decimal decFactorConversion = producto.CantidadFiscal;
                        decimal decValorTipoCambio = Convert.ToDecimal(dtCotizacion.Rows[0]["ValorTipoCambio"]);
                        string strClaveUnidad = DetalleNuevo.ClaveUnidad;
                        string strClaveUnidadBase = DetalleNuevo.ClaveUnidadBase;
                        decimal decCantidadBase = DetalleNuevo.CantidadBase;
                        string strClaveUnidadCotizacion = strClaveUnidad;
                        string strClaveUnidadBaseCotizacion = strClaveUnidadBase;
                        decimal decFactorConversionCotizacion = DetalleNuevo.FactorConversion;
                        // The caller's price exchange rate travels separately from the quotation's
                        // own ValorTipoCambio.
                        decimal decValorTipoCambioPrecioProducto = DetalleNuevo.ValorTipoCambioPrecioProducto;
                        // The client RFC is read as text from the first quotation row and sent
                        // with the line.
                        string strRFCCliente = dtCotizacion.Rows[0]["RFCCliente"].ToString();
                        decimal decDiferenciaPrecioNeto = DetalleNuevo.DiferenciaPrecioNeto;
                        string strPromocionesAplicadas = DetalleNuevo.PromocionesAplicadas;
                        decimal decCantidadProductosGratis = CantidadProductosGratis;
                        ResultadoIdDetalle = DetalleCotizacion.AgregarDetalleCotizacionRetId(intIdLicencia, intIdUsuario, intIdCotizacion, intIdAlmacen, intIdProducto, decCantidad, decPrecioUnitario, decPorcDescuento, decPorcDescuentoDetalleCotizacion, decPorcDescuentoGlobalCotizacion, decIEPS, strObservaciones, intIdPaquete, blnAgregarImpuestos, blnDesglosarImpuestosCotizacion, blnDesglosarImpuestosProducto, decFactorConversion, decValorTipoCambio, decCantidadBase, strClaveUnidadCotizacion, strClaveUnidadBaseCotizacion, decFactorConversionCotizacion, decValorTipoCambioPrecioProducto, strRFCCliente, decDiferenciaPrecioNeto, strPromocionesAplicadas, decCantidadProductosGratis);
                    }
                    else if (!(dtCotizacion.Rows.Count > 0))
                    {
                        // No insert was attempted, so ResultadoIdDetalle is still 0 and this text
                        // becomes the error message below.
                        Mensaje += $"Error al obtener la cotización";
                    }

                    if (ResultadoIdDetalle > 0)
                    {
                        // The JSON is written before IdDetalleCotizacion is assigned on the next
                        // lines, so it shows the id as received.
                        LNBitacoras.AgregarBitacoraOperacion(token, Sesion, ETipoBitacoraOperacion.Operación, "LNDetalleCotizacion.AgregarDetalleCotizacion", $"El detalle de la cotización: {DetalleNuevo.IdCotizacion} se agregó correctamente.\n\n {JsonConvert.SerializeObject(DetalleNuevo)}");
                        Resultado.Exito = true;
                        Resultado.Info.Estado = EstadoEntidad.Correcto;
                        DetalleNuevo.IdDetalleCotizacion = ResultadoIdDetalle;
                        Resultado.Info.Mensaje = ResultadoIdDetalle.ToString();
                    }
                    else
                    {
                        Resultado.Exito = false;
                        Resultado.Info.Estado = EstadoEntidad.Error;
                        Resultado.Info.Mensaje = Mensaje;
                        LNBitacoras.RegistrarError(token, Sesion, new InvalidDataException(Mensaje), "LNDetalleCotizacion.AgregarDetalleCotizacion");
                    }
                }
                else
                {
                    Resultado.Exito = false;
                    Resultado.Info.Estado = EstadoEntidad.Error;
                    Resultado.Info.Mensaje = Mensaje;
                    LNBitacoras.RegistrarError(token, Sesion, new InvalidDataException(Mensaje), "LNDetalleCotizacion.AgregarDetalleCotizacion");
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                Resultado.Exito = false;
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = Ex.Message;
                LNBitacoras.RegistrarError(token, Sesion, Ex, "LNDetalleCotizacion.cs");
            }
            DtCotizacion.Dispose();
            return Resultado;
        }

        /// <summary>
        /// Deletes the line's tax rows one by one, then the line itself. The return value reflects
        /// only the final line deletion. An exception in any tax deletion skips the line deletion,
        /// is logged, and returns false. A null Token or Sesion returns false without logging.
        /// </summary>
        public static bool EliminarDetalleCotizacion(EToken Token, ESesion Sesion, int IdDetalleCotizacion, int IdCotizacion)
        {
            bool Resultado = false;
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                //validar si tiene impuestos
                DataTable dtImpuestos = DetalleCotizacionImpuestos.ObtenerDetalleCotizacionImpuestos(Token.IdLicencia,Token.IdUsuario,IdDetalleCotizacion);
                foreach (DataRow fila in dtImpuestos.Rows)
                {
                    // The tax row id is converted from the IdDetalleCotizacionImpuestos column of
                    // each row.
                    DetalleCotizacionImpuestos.EliminarDetalleCotizacionImpuesto(Token.IdLicencia,Token.IdUsuario,Convert.ToInt32(fila["IdDetalleCotizacionImpuestos"]),IdDetalleCotizacion,IdCotizacion);
                }
                // The data layer takes IdCotizacion before IdDetalleCotizacion, the reverse of
                // this method's parameter order.
                Resultado = DetalleCotizacion.EliminarDetalleCotizacion(Token.IdLicencia, Token.IdUsuario, IdCotizacion, IdDetalleCotizacion);
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                Resultado = false;
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNDetalleCotizacion.EliminarDetalleCotizacio");
            }
            return Resultado;
        }

        /// <summary>
        /// Updates quantity, price, discount, notes, units and applied promotions of a line. The
        /// tax-related values are gathered only when RecalcularImpuestos is true. Otherwise they
        /// stay false or zero, and the data layer receives those defaults together with
        /// RecalcularImpuestos false. Returns the data layer's result, or false on a null argument
        /// or any exception.
        /// </summary>
        public static bool ModificarDetalleCotizacionPromocion(EToken Token, ESesion Sesion, int IdDetalleCotizacion, int IdCotizacion, decimal Cantidad, decimal PrecioUnitario, decimal PorcDescuento, string Observaciones, decimal CantidadBase, string ClaveUnidad, string ClaveUnidadBase, string PromocionesAplicadas = "", bool RecalcularImpuestos = false, decimal CantidadAplicaImpuestos = 0, decimal CantidadBaseAplicaImpuestos = 0, decimal ValorTipoCambioPrecioPrecioProducto = 0)
        {
            bool Resultado = false;
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                bool blnDesglosarImpuestosCotizacion = false;
                bool blnDesglosarImpuestosProducto = false;
                decimal decCantidadFiscal = default;
                decimal decTipoCambioCotizacion = default;
                decimal decPorcDescuentoDetalle = default;
                decimal decPorcDescuentoGlobalCotizacion = default;
                int intIdProducto = 0;
                // The quotation row is always read because RFCCliente is always sent. If the
                // quotation is missing, Rows[0] throws, the exception is logged, and the method
                // returns false.
                DataRow CotizacionRow = LNCotizaciones.ObtenerCotizacioRetDT(Token, Sesion, IdCotizacion).Rows[0];
                if (RecalcularImpuestos)
                {
                    DataRow DetallteCotizacionRow = DetalleCotizacion.ObtenerDetalleCotizacionPorIdDetalle(Token.IdLicencia,Token.IdUsuario,IdDetalleCotizacion).Rows[0];
                    DataRow ProductoRow = LNProductos.ObtenerDTProducto(Token, Sesion, Convert.ToInt32(DetallteCotizacionRow["IdProducto"])).Rows[0];
                    // A positive new price exchange rate is saved by its own call before the main
                    // update.
                    if (ValorTipoCambioPrecioPrecioProducto > decimal.Zero)
                        DetalleCotizacion.ActualizarTipoCambioPrecio(Token.IdLicencia,Token.IdUsuario,IdDetalleCotizacion,ValorTipoCambioPrecioPrecioProducto);
                    intIdProducto = Convert.ToInt32(DetallteCotizacionRow["IdProducto"]);
                    blnDesglosarImpuestosCotizacion = Convert.ToBoolean(CotizacionRow["DesglosarImpuestos"]);
                    blnDesglosarImpuestosProducto = Convert.ToBoolean(ProductoRow["DesglosarImpuestos"]);
                    // These discounts are passed as stored, without the 100 cap applied in
                    // AgregarDetalleCotizacion.
                    decPorcDescuentoDetalle = Convert.ToDecimal(CotizacionRow["PorcDescuento"]);
                    decPorcDescuentoGlobalCotizacion = Convert.ToDecimal(CotizacionRow["PorcDescuentoCliente"]);
                    decTipoCambioCotizacion = Convert.ToDecimal(CotizacionRow["ValorTipoCambio"]);
                    // Zero means keep the line's stored ValorTipoCambioPrecio. Passing 0 sends the
                    // stored value, while passing 18.5 sends 18.5, which was already saved above.
                    ValorTipoCambioPrecioPrecioProducto = ValorTipoCambioPrecioPrecioProducto == decimal.Zero
                        ? Convert.ToDecimal(DetallteCotizacionRow["ValorTipoCambioPrecio"])
                        : ValorTipoCambioPrecioPrecioProducto;
                    decCantidadFiscal = Convert.ToDecimal(ProductoRow["CantidadFiscal"]);
                }

                // The argument order here differs from this method's parameters: IdCotizacion
                // comes before IdDetalleCotizacion, and the global discount comes between
                // PorcDescuento and Observaciones.
                Resultado = DetalleCotizacion.ModificarDetalleCotizacionPromocion(Token.IdLicencia, Token.IdUsuario, IdCotizacion, IdDetalleCotizacion, Cantidad, PrecioUnitario, PorcDescuento, decPorcDescuentoGlobalCotizacion, Observaciones, CantidadBase, ClaveUnidad, ClaveUnidadBase, decPorcDescuentoDetalle, blnDesglosarImpuestosCotizacion, blnDesglosarImpuestosProducto, decCantidadFiscal, decTipoCambioCotizacion, ValorTipoCambioPrecioPrecioProducto, intIdProducto, CotizacionRow["RFCCliente"].ToString(), PromocionesAplicadas, RecalcularImpuestos, CantidadAplicaImpuestos, CantidadBaseAplicaImpuestos);
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNDetalleCotizacion.ModificarDetalleCotizacionPromocion");
            }
            return Resultado;
        }

        /// <summary>
        /// Maps each stored line of the quotation into an EDetalleCotizacion. A null or empty table
        /// gives an empty list. A null Token or Sesion also gives an empty list, without logging.
        /// </summary>
        public static List<EDetalleCotizacion> Obtener(EToken Token, ESesion Sesion, int IdCotizacion)
        {
            List<EDetalleCotizacion> Resultado = new List<EDetalleCotizacion>();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                DataTable dtDetalle = DetalleCotizacion.ObtenerDetalleCotizacion(Token.IdLicencia, Token.IdUsuario, IdCotizacion);
                if (dtDetalle != null && dtDetalle.Rows.Count > 0)
                {
                    foreach (DataRow fila in dtDetalle.Rows)
                        Resultado.Add(new EDetalleCotizacion(fila));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                // Clearing keeps a failure in one row from returning a partial list.
                Resultado.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNDetalleCotizacion.cs.Obtener");
            }
            return Resultado;
        }

        /// <summary>
        /// Always returns an object. When the line is missing or the read fails, the result is a
        /// freshly constructed EDetalleCotizacion rather than null. A null Token is logged through
        /// the general handler.
        /// </summary>
        public static EDetalleCotizacion ObtenerDetalleCotizacionPorIdDetalle(EToken Token, ESesion Sesion, int IdDetalleCotizacion)
        {
            EDetalleCotizacion Resultado = new EDetalleCotizacion();
            try
            {
                if (Token == null) throw new ArgumentNullException("Token");
                DataTable dtDetalle = DetalleCotizacion.ObtenerDetalleCotizacionPorIdDetalle(Token.IdLicencia, Token.IdUsuario, IdDetalleCotizacion);
                if (dtDetalle != null && dtDetalle.Rows.Count > 0) Resultado = new EDetalleCotizacion(dtDetalle.Rows[0]);
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNDetalleCotizacion.ObtenerDetalleCotizacion");
            }
            return Resultado;
        }

        /// <summary>
        /// Same mapping and error handling as Obtener, over the data layer's
        /// ObtenerDetalleCotizacionParaEnvioComercial query.
        /// </summary>
        public static List<EDetalleCotizacion> ObtenerDetalleCotizacionParaEnvioComercial(EToken Token, ESesion Sesion, int IdCotizacion)
        {
            List<EDetalleCotizacion> Resultado = new List<EDetalleCotizacion>();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                DataTable dtDetalle = DetalleCotizacion.ObtenerDetalleCotizacionParaEnvioComercial(Token.IdLicencia, Token.IdUsuario, IdCotizacion);
                if (dtDetalle != null && dtDetalle.Rows.Count > 0)
                {
                    foreach (DataRow fila in dtDetalle.Rows)
                        Resultado.Add(new EDetalleCotizacion(fila));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                Resultado.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNDetalleCotizacion.cs.ObtenerDetallePedidoParaEnvioComercial");
            }
            return Resultado;
        }

        /// <summary>
        /// Stores IdDetalleDocumentoCONTPAQ against the line. The operation is logged only when the
        /// data layer reports true, and false is returned on null arguments or exceptions.
        /// </summary>
        public static bool ActualizarIdDetalleDocumentoCONTPAQ(EToken Token, ESesion Sesion, int IdDetalleCotizacion, int IdDetalleDocumentoCONTPAQ)
        {
            bool Resultado = false;
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                Resultado = DetalleCotizacion.ActualizarIdDetalleDocumentoCONTPAQ(Token.IdLicencia,Token.IdUsuario,IdDetalleCotizacion,IdDetalleDocumentoCONTPAQ);
                if (Resultado)
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNDetalleCotizacion.ActualizarIdDetalleDocumentoCONTPAQ", $"El detalle : {IdDetalleCotizacion} se ligó al IdDetalleDocumento de Comercial: {IdDetalleDocumentoCONTPAQ} correctamente.\n\n");
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNDetalleCotizacion.ActualizarIdDetalleDocumentoCONTPAQ");
            }
            return Resultado;
        }

        /// <summary>
        /// Validar si el detalle tiene un producto con promoción
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="IdDetalleCotizacion"></param>
        /// <returns></returns>
        public static bool ValidarDetalleConPromocion(EToken Token, ESesion Sesion, int IdDetalleCotizacion)
        {
            // Only ArgumentNullException is caught here. Any other exception from the lookups
            // below propagates to the caller.
            bool Resultado = false;
            try
            {
                if (Token == null) throw new ArgumentNullException("Token");
                EDetalleCotizacion detalle = ObtenerDetalleCotizacionPorIdDetalle(Token, Sesion, IdDetalleCotizacion);
                if (detalle != null)
                {
                    // Two more lookups follow: the quotation gives the client, and the client
                    // gives the catalogue price of the line's product.
                    ECotizacion Cotizacion = LNCotizaciones.ObtenerCotizacion(Token, Sesion, detalle.IdCotizacion);
                    decimal PrecioCatálogo = LNProductos.ObtenerPrecioProductoPorCliente(Token, Sesion, detalle.Producto.IdProducto, Cotizacion.Cliente.IdCliente);
                    // True when the line has notes or an IdPaquete above zero, or when its unit
                    // price differs from the client's catalogue price. With empty notes, IdPaquete
                    // 0 and a price of 100 against a catalogue 90, the result is true. The same
                    // line priced at 90 gives false.
                    if (!(string.IsNullOrEmpty(detalle.Observaciones) && detalle.IdPaquete <= 0) || detalle.PrecioUnitario != PrecioCatálogo)
                        Resultado = true;
                }
            }
            catch (ArgumentNullException) { }
            return Resultado;
        }

        /// <summary>
        /// Maps each printable line of the quotation into EDetalleCotizacionImprimir. A null token
        /// goes through the general handler, so any failure logs the error and returns an empty
        /// list.
        /// </summary>
        public static List<EDetalleCotizacionImprimir> ObtenerDetalleCotizacionParaImprimir(EToken Token, ESesion Sesion, int IdCotizacion)
        {
            List<EDetalleCotizacionImprimir> Resultado = new List<EDetalleCotizacionImprimir>();
            try
            {
                if (Token == null) throw new ArgumentNullException("Token");
                DataTable dtDetalle = DetalleCotizacion.ObtenerDetalleCotizacionParaImprimir(Token.IdLicencia, Token.IdUsuario, IdCotizacion);
                if (dtDetalle != null && dtDetalle.Rows.Count > 0)
                {
                    foreach (DataRow fila in dtDetalle.Rows)
                        Resultado.Add(new EDetalleCotizacionImprimir(fila));
                }
            }
            catch (Exception Ex)
            {
                Resultado.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNDetalleCotizacion.ObtenerDetalleCotizacionParaImprimir");
            }
            return Resultado;
        }
    }
}
