/*
 * Operations on a purchase (compra) that call the data layer with the token's license and user
 * ids. Re-applying a discount reads the purchase's detail lines, deletes every line with its taxes
 * and then adds each line back through LNDetalleCompra. Reading a purchase builds an ECompra and
 * replaces its currency with one from the owning company. The third method deletes the inventory
 * layer and characteristic movements that reference the purchase. Each method checks Token and
 * Sesion first, silently swallows the resulting ArgumentNullException, logs any other exception
 * through LNBitacoras and returns a default value.
 */
using IxdeRex.Entidades;
using System;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios
{
    public static class LNCompras
    {
        /// <summary>
        /// Returns true only when the header update and every line deletion and re-addition
        /// succeed. A failing step sets the result to false, but the remaining lines are still
        /// processed.
        /// </summary>
        public static bool ActualizarPorcDescuento(EToken Token, ESesion Sesion, int idCompra, decimal PorcDescuento)
        {
            bool Resultado = false;

            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                Resultado = Compras.ActualizarPorcDescuento(Token.IdLicencia, Token.IdUsuario, idCompra, PorcDescuento);
                if (Resultado)
                {
                    // The detail rows are read once, before anything is deleted. This in-memory
                    // table is the source used to rebuild the lines after they are gone from the
                    // database.
                    DataTable dtDetalles = DetalleCompra.ObtenerDetalleCompra(Token.IdLicencia, Token.IdUsuario, idCompra);
                    foreach (DataRow item in dtDetalles.Rows)
                    {
                        int idDetallePedido = Convert.ToInt32(item["IdDetalleCompra"]);
                        // Eliminamos primero los impuestos de dicho detalle
                        DataTable dtDetalleImpuestos = DetalleCompraImpuestos.ObtenerDetalleCompraImpuestos(Token.IdLicencia, Token.IdUsuario, idDetallePedido);
                        // A line's tax rows are removed before the line itself. The return values
                        // of these tax deletions are not checked.
                        foreach (DataRow d in dtDetalleImpuestos.Rows)
                            DetalleCompraImpuestos.EliminarDetalleCompraImpuesto(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(d["IdDetalleCompraImpuestos"]), idDetallePedido, idCompra);
                        // Ahora el detalle
                        bool result2 = DetalleCompra.EliminarDetalleCompra(Token.IdLicencia, Token.IdUsuario, idCompra, idDetallePedido);
                        if (!result2) Resultado = false;
                    }
                    // Second pass: every line deleted above is added back with the warehouse,
                    // product, quantity, IEPS, margin and observations it had before.
                    foreach (DataRow d in dtDetalles.Rows)
                    {
                        // PrecioCosto uses PrecioCostoOriginal and falls back to PrecioCosto only
                        // when the original is DBNull; for example, original 100 and current 90
                        // rebuild the line at 100. PorcDescuento is taken from the stored line
                        // value, not from the method's parameter.
                        EDetalleCompraAgregar detCompra = new EDetalleCompraAgregar
                        {
                            IdCompra = idCompra,
                            IdAlmacen = Convert.ToInt32(d["IdAlmacen"]),
                            IdProducto = Convert.ToInt32(d["IdProducto"]),
                            Cantidad = Convert.ToDecimal(d["Cantidad"]),
                            PrecioCosto = Convert.ToDecimal(d["PrecioCostoOriginal"] == DBNull.Value ? d["PrecioCosto"] : d["PrecioCostoOriginal"]),
                            PorcDescuento = Convert.ToDecimal(d["PorcDescuento"]),
                            IEPS = Convert.ToDecimal(d["IEPS"]),
                            Observaciones = d["Observaciones"].ToString(),
                            MargenUtilidad = Convert.ToDecimal(d["MargenUtilidad"])
                        };

                        // The row's DiferenciaRedondeoTipoCambio is passed along with true. A
                        // result whose Exito is false marks the whole operation as failed.
                        EResultado result = LNDetalleCompra.AgregarDetalleCompra(Token, Sesion, detCompra, true, Convert.ToDecimal(d["DiferenciaRedondeoTipoCambio"]));
                        if (!result.Exito) Resultado = false;
                    }
                }

                // The log entry is written only when every step succeeded.
                if (Resultado)
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion,  ETipoBitacoraOperacion.Operación, "LNCompras.ActualizarPorcDescuento", "se actualizo el descuento de la cotización: " +  idCompra.ToString() + " a : " +  PorcDescuento.ToString());
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCompras.ActualizarPorcDescuento");
            }

            return Resultado;
        }

        /// <summary>
        /// Returns a default ECompra when the token or session is null, when the purchase is not
        /// found, or when any exception occurs.
        /// </summary>
        public static ECompra ObtenerCompra(EToken Token, ESesion Sesion, int IdCompra)
        {
            ECompra compra = new ECompra();

            try
            {
                // Validaciones
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dt = Compras.ObtenerCompra(Token.IdLicencia, Token.IdUsuario, IdCompra);

                if (dt != null && dt.Rows.Count > 0)
                {
                    // confirmamos que la moneda exista en la empresa
                    compra = new ECompra(dt.Rows[0]);

                    // The purchase's currency is matched by Clave against the currencies of the
                    // warehouse's company. On a match, that company currency object replaces the
                    // one read with the purchase; otherwise the company's own currency is used.
                    var monedasEmpresa = LNMonedas.ObtenerPorEmpresa(Token, Sesion, compra.Almacen.Empresa.IdEmpresa);
                    var monedaEmpresa = monedasEmpresa.AsEnumerable().Where(moneda => moneda.Clave == compra.Moneda.Clave).FirstOrDefault();

                    if (monedaEmpresa != null) compra.Moneda = monedaEmpresa;
                    else
                    {
                        var miEmpresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, compra.Almacen.Empresa.IdEmpresa);
                        compra.Moneda = miEmpresa.Moneda;
                    }
                }
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCompras.ObtenerCompra");
            }

            return compra;
        }

        /// <summary>
        /// Returns true whenever no exception is thrown; the return values of the individual
        /// deletions are not checked.
        /// </summary>
        public static bool EliminarMovimientosCapasyCaracteriticasPorIdCompra(EToken Token, ESesion Sesion, int IdCompra)
        {
            bool Resultado = false;

            try
            {
                // Validaciones
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dtTipoDoc = TiposDocumentos.ObtenerTipoDocumentoPorDescripcion(Token.IdLicencia, Token.IdUsuario, "COMPRA");
                // If no document type is described as COMPRA, 0 is used as the type id and both
                // lookups below run with it.
                int idTipoDoc = dtTipoDoc.Rows.Count > 0 ? Convert.ToInt32(dtTipoDoc.Rows[0]["IdTipoDocumento"]) : 0;

                DataTable dtCapas = MovtosProductosCapas.ObtenerMovtosProductosCapasPorIdReferenciaDocumento(Token.IdLicencia, Token.IdUsuario, idTipoDoc, IdCompra);
                DataTable dtCaracteristicas = MovtosProductosCaracteristicas.ObtenerMovtosProductosCaracteristicasPorIdReferenciaDocumento(Token.IdLicencia, Token.IdUsuario, idTipoDoc, IdCompra);

                if (dtCapas.Rows.Count > 0)
                {
                    foreach (DataRow capa in dtCapas.Rows)
                        MovtosProductosCapas.EliminarMovtoProductoCapa(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(capa["IdMovtoProductoCapa"]));
                }

                if (dtCaracteristicas.Rows.Count > 0)
                {
                    foreach (DataRow caracteristica in dtCaracteristicas.Rows)
                        MovtosProductosCaracteristicas.EliminarMovtoProductoCaracteristica(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(caracteristica["IdMovtoProductoCaracteristica"]));
                }

                Resultado = true;
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPedido.EliminarMovimientosCapasyCaracteriticasPorIdCompra");
            }

            return Resultado;
        }

    }
}
