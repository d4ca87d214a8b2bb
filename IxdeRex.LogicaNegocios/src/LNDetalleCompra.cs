/*
 * Validates a new purchase line, reads the parent purchase and the product, merges their discount,
 * tax, unit and exchange-rate values with the caller's line, and passes everything to
 * DetalleCompra.AgregarDetalleCompraRetId to store it. A positive id from that call is the only
 * success path. On success the id is logged, written back into DetalleNuevo.IdDetalleCompra and
 * returned as text in Resultado.Info.Mensaje. Validation and lookup problems are collected in one
 * message string and recorded as errors. ObtenerDetalleCompra maps the stored lines of a purchase
 * into EDetalleCompra objects.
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
    public static class LNDetalleCompra
    {
        /// <summary>
        /// On success, Exito is true and Info.Mensaje holds the new line id. On failure,
        /// Info.Mensaje carries the collected validation text or the exception message. When token
        /// or DetalleNuevo is null, the result comes back with an empty Mensaje and nothing is
        /// logged.
        /// </summary>
        public static EResultado AgregarDetalleCompra(EToken token, ESesion Sesion, EDetalleCompraAgregar DetalleNuevo, bool AgregarImpuestos, decimal DiferenciaRedondeoTipoCambio)
        {
            EResultado Resultado = new EResultado();
            Resultado.Info.Mensaje = "";
            string Mensaje = "";
            DataTable DtCompra = new DataTable();
            try
            {
                if (token == null || DetalleNuevo == null) throw new ArgumentNullException(token == null ? "token" : "DetalleNuevo");
                Type tipo = DetalleNuevo.GetType();
                var propiedades = typeof(EDetalleCompra).GetProperties(BindingFlags.Public);
                foreach (var propiedad in propiedades)
                {
                    string nombre = (Regex.Replace(propiedad.Name.Split('.').Last(), @"([A-Z])", " $1", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500))).Trim();
                    Regex rgx = new Regex(@"^(\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500));
                    if (((propiedad.GetType() == typeof(int) || propiedad.GetType() == typeof(decimal)) && !rgx.IsMatch(propiedad.GetValue(tipo).ToString())))
                    {
                        Mensaje += "El campo " + nombre + " solamente admite valores numéricos";
                    }
                }
                // Required fields are checked against their zero value. Each failing check adds
                // its own line, so several problems are reported together: IdAlmacen 0 and
                // Cantidad 0 give two lines.
                if (DetalleNuevo.IdCompra == 0) Mensaje += $"El campo Compra es obligatorio\n";
                if (DetalleNuevo.IdAlmacen == 0) Mensaje += $"El campo Almacén es obligatorio\n";
                if (DetalleNuevo.IdProducto == 0) Mensaje += $"El campo Producto es obligatorio\n";
                if (DetalleNuevo.Cantidad == decimal.Zero) Mensaje += $"El campo Cantidad es obligatorio\n";

                // Stored data is only read once no message has been collected.
                if (string.IsNullOrWhiteSpace(Mensaje))
                {
                    DataTable dtCompra = Compras.ObtenerCompra(token.IdLicencia, token.IdUsuario, DetalleNuevo.IdCompra);
                    // The product is read even when the purchase turns out to be missing. Its
                    // DesglosarImpuestos and CantidadFiscal feed the insert.
                    EProducto producto = LNProductos.ObtenerProducto(token, Sesion, DetalleNuevo.IdProducto);
                    int ResultadoIdDetalle = 0;
                    if (dtCompra.Rows.Count > 0)
                    {
                        int intIdLicencia = token.IdLicencia;
                        int intIdUsuario = token.IdUsuario;
                        int intIdCompra = DetalleNuevo.IdCompra;
                        int intIdAlmacen = DetalleNuevo.IdAlmacen;
                        int intIdProducto = DetalleNuevo.IdProducto;
                        decimal decCantidad = DetalleNuevo.Cantidad;
                        decimal decPrecioCosto = DetalleNuevo.PrecioCosto;
                        // Discount percentages are capped at 100 but have no lower bound: 120
                        // becomes 100, while -5 passes through unchanged.
                        decimal decPorcDescuento = DetalleNuevo.PorcDescuento > 100 ? 100 : DetalleNuevo.PorcDescuento;
                        // Both discounts come from the first row of the purchase. The supplier
                        // discount is later passed as the global discount, and the purchase's
                        // PorcDescuento column is passed as the line-level one.
                        decimal decPorcDescuentoProveedor = Convert.ToDecimal(dtCompra.Rows[0]["PorcDescuentoProveedor"]) > 100 ? 100 : Convert.ToDecimal(dtCompra.Rows[0]["PorcDescuentoProveedor"]);
                        decimal decPorcDescuentoDetalleCompra = Convert.ToDecimal(dtCompra.Rows[0]["PorcDescuento"]) > 100 ? 100 : Convert.ToDecimal(dtCompra.Rows[0]["PorcDescuento"]);
                        decimal decPorcDescuentoGlobalCompra = decPorcDescuentoProveedor;
                        decimal decIEPS = DetalleNuevo.IEPS;
                        string strObservaciones = DetalleNuevo.Observaciones;
                        decimal decMargenUtilidad = DetalleNuevo.MargenUtilidad;
                        bool blnAgregarImpuestos = AgregarImpuestos;
                        bool blnDesglosarImpuestosCompra = Convert.ToBoolean(dtCompra.Rows[0]["DesglosarImpuestos"]);
                        bool blnDesglosarImpuestosProducto = producto.DesglosarImpuestos;
                        // The product's CantidadFiscal is sent as the fiscal conversion factor. It
                        // is separate from the caller's FactorConversion, which is sent later for
                        // the purchase unit.
                        decimal decFactorConversion = producto.CantidadFiscal;
                        decimal decValorTipoCambio = Convert.ToDecimal(dtCompra.Rows[0]["ValorTipoCambio"]);
                        decimal decDiferenciaTipoCambio = DiferenciaRedondeoTipoCambio;
                        string strClaveUnidad = DetalleNuevo.ClaveUnidad;
                        string strClaveUnidadBase = DetalleNuevo.ClaveUnidadBase;
                        decimal decCantidadBase = DetalleNuevo.CantidadBase;
                        string strClaveUnidadCompra = strClaveUnidad;
                        string strClaveUnidadBaseCompra = strClaveUnidadBase;
                        decimal decFactorConversionCompra = DetalleNuevo.FactorConversion;
                        decimal decPrecioCostoBase = DetalleNuevo.PrecioCostoBase;
                        ResultadoIdDetalle = DetalleCompra.AgregarDetalleCompraRetId(intIdLicencia, intIdUsuario, intIdCompra, intIdAlmacen, intIdProducto, decCantidad, decPrecioCosto, decPorcDescuento, decPorcDescuentoDetalleCompra, decPorcDescuentoGlobalCompra, decIEPS, strObservaciones, decMargenUtilidad, blnAgregarImpuestos, blnDesglosarImpuestosCompra, blnDesglosarImpuestosProducto, decFactorConversion, decValorTipoCambio, decDiferenciaTipoCambio, decCantidadBase, strClaveUnidadCompra, strClaveUnidadBaseCompra, decFactorConversionCompra, decPrecioCostoBase);
                    }
                    else
                    {
                        // Without a purchase row no insert happens. ResultadoIdDetalle stays 0,
                        // and this text becomes the error message below.
                        Mensaje += $"Error al obtener la compra";
                    }

                    // A zero or negative id, including the missing-purchase case, is treated as
                    // failure.
                    if (ResultadoIdDetalle > 0)
                    {
                        // DetalleNuevo is serialized before IdDetalleCompra is assigned, so the
                        // logged JSON shows the id as the caller gave it.
                        LNBitacoras.AgregarBitacoraOperacion(token, Sesion, ETipoBitacoraOperacion.Operación, "LNDetalleCompra.AgregarDetalleCompra", $"El detalle de la compra: {DetalleNuevo.IdCompra} se agregó correctamente.\n\n {JsonConvert.SerializeObject(DetalleNuevo)}");
                        Resultado.Exito = true;
                        Resultado.Info.Estado = EstadoEntidad.Correcto;
                        Resultado.Info.Mensaje = ResultadoIdDetalle.ToString();
                        DetalleNuevo.IdDetalleCompra = ResultadoIdDetalle;
                    }
                    else
                    {
                        Resultado.Exito = false;
                        Resultado.Info.Estado = EstadoEntidad.Error;
                        Resultado.Info.Mensaje = Mensaje;
                        LNBitacoras.RegistrarError(token, Sesion, new InvalidDataException(Mensaje), "LNDetalleCompra.AgregarDetalleCompra");
                    }
                }
                else
                {
                    Resultado.Exito = false;
                    Resultado.Info.Estado = EstadoEntidad.Error;
                    Resultado.Info.Mensaje = Mensaje;
                    LNBitacoras.RegistrarError(token, Sesion, new InvalidDataException(Mensaje), "LNDetalleCompra.AgregarDetalleCompra");
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                Resultado.Exito = false;
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = Ex.Message;
                LNBitacoras.RegistrarError(token, Sesion, Ex, "LNDetalleCompra.cs");
            }
            DtCompra.Dispose();
            return Resultado;
        }

        /// <summary>
        /// Returns one EDetalleCompra per stored row of the purchase. A null token raises an
        /// exception that the general handler logs, so every failure path ends with an empty list.
        /// </summary>
        public static List<EDetalleCompra> ObtenerDetalleCompra(EToken token, ESesion Sesion, int IdCompra)
        {
            List<EDetalleCompra> Resultado = new List<EDetalleCompra>();
            try
            {
                if (token == null) throw new ArgumentNullException("token");
                DataTable dtDetalle = DetalleCompra.ObtenerDetalleCompra(token.IdLicencia, token.IdUsuario, IdCompra);
                foreach (DataRow fila in dtDetalle.Rows)
                    Resultado.Add(new EDetalleCompra(fila));
            }
            catch (Exception Ex)
            {
                // Clearing keeps a row that fails midway from leaving a partial list behind.
                Resultado.Clear();
                LNBitacoras.RegistrarError(token, Sesion, Ex, "LNDetalleCompra.ObtenerDetalleCompra");
            }
            return Resultado;
        }
    }
}
