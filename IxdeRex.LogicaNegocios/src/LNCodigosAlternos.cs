/*
 * Decodes a scanned scale barcode into a product code and, when the matching configuration says
 * so, a weight, a unit and per-unit prices. Validar loads the warehouse's scale configurations and
 * keeps those whose barcode type, length, prefix and trailing verifier fit the code. It then
 * slices the code at the positions of 'C', 'W' and '$' in that configuration's mask. The product
 * found by the sliced code is rejected if any of five ControlExistencia flags is set. Any failure
 * returns an ECodigoAlterno whose Valido is false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNCodigosAlternos
    {
        public static ECodigoAlterno Validar(EToken Token, ESesion Sesion, string Codigo, int IdAlmacen)
        {
            ECodigoAlterno CodigoAlterno = new() { Valido = false };

            try
            {
                // Null arguments are thrown and then swallowed, unlogged, by the first catch. That
                // catch also hides any ArgumentNullException thrown by the calls below.
                if (Token == null || Sesion == null || Codigo == null) throw new ArgumentNullException(Token == null ? nameof(Token) : Sesion == null ? "Sesion" : "Código");

                List<EConfiguracionBascula> Configuraciones = LNConfiguracionBascula.Obtener(Token, Sesion, IdAlmacen, 0);

                bool ProductosConIvaPorPeso = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "TodosLosProductosEnCONTPAQiTienenIVA");

                if (Configuraciones.Any())
                {
                    // The loop does not stop at a match, so a later matching configuration
                    // overwrites the fields an earlier one set.
                    foreach (EConfiguracionBascula Configuracion in Configuraciones)
                    {
                        // && binds tighter than ||, so each type is paired with its own length.
                        // Only Desconocido ties the code length to the mask length.
                        if (Configuracion.TipoCodigoBarras.TipoCodigoBarras == "EAN-13" && Codigo.Length == 13 
                            || Configuracion.TipoCodigoBarras.TipoCodigoBarras == "UPC-12" && Codigo.Length == 12 
                            || Configuracion.TipoCodigoBarras.TipoCodigoBarras == "Desconocido" && Codigo.Length == Configuracion.Mascara.Length)
                        {
                            // A blank prefix or verifier accepts any code. Otherwise both are
                            // compared as literal leading and trailing text.
                            if ((String.IsNullOrWhiteSpace(Configuracion.Prefijo) || Codigo.StartsWith(Configuracion.Prefijo)) && (String.IsNullOrWhiteSpace(Configuracion.DigitoVerificador) || Codigo.EndsWith(Configuracion.DigitoVerificador)))
                            {
                                // The product code spans from the first to the last 'C' of the
                                // mask: mask PPCCCCCWWWWWV on code 2012345001509 gives index 2,
                                // length 5 and product code 12345. A mask with no 'C' gives index
                                // -1, so Substring throws and the general catch logs it.
                                int IndiceCodigo = Configuracion.Mascara.IndexOf('C');
                                int LongitudCodigo = Configuracion.Mascara.LastIndexOf('C') - IndiceCodigo + 1;
                                string CodigoProducto = Codigo.Substring(IndiceCodigo, LongitudCodigo);

                                EProductoVenta Producto = LNProductos.ObtenerProductoAgil(Token, Sesion, CodigoProducto, 1);

                                if (Producto != null && Producto.IdProducto > 0)
                                {
                                    if (!Producto.ControlExistencia.HasFlag(EControlExistencia.Lotes) && !Producto.ControlExistencia.HasFlag(EControlExistencia.Pedimentos) && !Producto.ControlExistencia.HasFlag(EControlExistencia.Caracteristicas) && !Producto.ControlExistencia.HasFlag(EControlExistencia.Series) && !Producto.ControlExistencia.HasFlag(EControlExistencia.CambioDePresentacion))
                                    {
                                        if (Configuracion.ImprimePeso)
                                        {
                                            int IndicePeso = Configuracion.Mascara.IndexOf('W');
                                            int LongitudPeso = Configuracion.Mascara.LastIndexOf('W') - IndicePeso + 1;
                                            string Peso = Codigo.Substring(IndicePeso, LongitudPeso);

                                            // The point goes NumeroDecimalesPeso digits from the
                                            // right, so W digits 00150 with 3 decimals become
                                            // 00.150. A failed parse leaves VPeso at 0.
                                            Peso = Peso.Insert((Peso.Length - Configuracion.NumeroDecimalesPeso), ".");

                                            Decimal.TryParse(Peso, out Decimal VPeso);

                                            CodigoAlterno.Peso = VPeso;
                                            CodigoAlterno.Unidad = Configuracion.UnidadMedida;
                                        }

                                        if (Configuracion.ImprimePrecio)
                                        {
                                            DataTable ProductosImpuestos = IxdeRex.ProductosImpuestos.ObtenerProductosImpuestosGeneral(Token.IdLicencia, Token.IdUsuario, Producto.IdProducto, "");

                                            int IndicePrecio = Configuracion.Mascara.IndexOf('$');
                                            int LongitudPrecio = Configuracion.Mascara.LastIndexOf('$') - IndicePrecio + 1;
                                            string Precio = Codigo.Substring(IndicePrecio, LongitudPrecio);

                                            Precio = Precio.Insert((Precio.Length - Configuracion.NumeroDecimalesPrecio), ".");

                                            Decimal.TryParse(Precio, out Decimal VPrecio);

                                            decimal Subtotal = LNProductos.CalCularPrecioUnitario(Token, Sesion, VPrecio, 0, Producto.CantidadFiscal, ProductosImpuestos, 0);

                                            // With no encoded weight, the weight is the encoded
                                            // amount divided by the product's unit price, and the
                                            // company setting chooses the raw price or Subtotal as
                                            // that amount. For example, price 25.00 and unit price
                                            // 50.00 with the setting on give 0.5.
                                            if (CodigoAlterno.Peso == 0) CodigoAlterno.Peso = (ProductosConIvaPorPeso ? VPrecio : Subtotal) / Producto.PrecioUnitario;

                                            // Continuing the example, PrecioNeto is 25.00 / 0.5 =
                                            // 50.00. A zero weight or zero unit price throws
                                            // DivideByZeroException, which is logged.
                                            CodigoAlterno.Precio = Subtotal / CodigoAlterno.Peso;
                                            CodigoAlterno.PrecioNeto = VPrecio / CodigoAlterno.Peso;

                                            // Products that use units take their own unit instead
                                            // of the configuration's.
                                            if (Producto.UsaUnidades) CodigoAlterno.Unidad = LNUnidadesMedida.ObtenerConClave(Token, Sesion, Sesion.IdEmpresa, Producto.Unidad);
                                        }

                                        CodigoAlterno.CodigoProducto = CodigoProducto;
                                        CodigoAlterno.Valido = true;
                                    }
                                    else
                                    {
                                        CodigoAlterno.Info.Mensaje = "La captura de códigos alternos no esta disponible para productos con capas o características";
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCodigosAlternos.Validar");
            }

            return CodigoAlterno;
        }
    }
}
