/*
 * Reads global transfers and applies their inventory effects, using the licence and user from the
 * token. ObtenerTransferenciaGlobal loads one transfer and sets its currency to the MXN currency
 * of the origin warehouse's company. ObtenerTransferenciasGlobalesNoEnviadas maps the pending-send
 * query into entities. AfetarInventarioTransferenciaGlobal first runs the stored inventory update
 * and then rewrites the characteristic and layer movements tied to the transfer, signed by
 * movement type. DesmarcarTransferenciaComoEnviadaComercial clears the sent mark. Errors are
 * logged through LNBitacoras and turned into default results instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNTransferenciaGlobal
    {
        public static ETransferenciaGlobal ObtenerTransferenciaGlobal(EToken Token, ESesion Sesion, int IdTransferenciaGlobal)
        {
            // The method returns this empty entity, never null, when no row exists or a query
            // throws, so callers must check its fields rather than test for null.
            ETransferenciaGlobal transferenciaGlobal = new ETransferenciaGlobal();
            try
            {
                // Only the general catch below handles this, so a null token is logged as an error
                // and the empty entity is returned.
                if (Token == null) throw new ArgumentNullException("Token");

                DataTable dtTransferenciaGlobal = TransferenciasGlobales.ObtenerTransferenciaGlobal(Token.IdLicencia, Token.IdUsuario, IdTransferenciaGlobal);
                if (dtTransferenciaGlobal != null && dtTransferenciaGlobal.Rows.Count > 0)
                {
                    transferenciaGlobal = new ETransferenciaGlobal(dtTransferenciaGlobal.Rows[0]);
                    
                    // Obtiene la moneda de MXN
                    var listMonedas = LNMonedas.ObtenerPorEmpresa(Token, Sesion, transferenciaGlobal.AlmacenOrigen.Empresa.IdEmpresa);
                    // Looks up the currency whose Clave is "MXN" for the company reached through
                    // the origin warehouse. If that company has none, Moneda keeps whatever the
                    // row-based constructor set. A null AlmacenOrigen or Empresa would throw and
                    // be logged, and the entity already built from the row would still be
                    // returned.
                    EMoneda monedaDefaultTransferenciaGlobal = listMonedas.Where(moneda => moneda.Clave == "MXN").FirstOrDefault();

                    if (monedaDefaultTransferenciaGlobal != null)
                        transferenciaGlobal.Moneda = monedaDefaultTransferenciaGlobal;
                }
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNTransferenciaGlobal.ObtenerTransferenciaGlobal");
            }
            return transferenciaGlobal;
        }

        /// <summary>
        /// Obtiene las transferencias globales que no se han enviado a CONTPAQi Comercial
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="IdTransferenciaGlobal">Filtra por una transferencia global en específico (no necesariamente tiene que cumplir la condición de no enviada)</param>
        /// <param name="FechaIni">FechaHoraGeneracion</param>
        /// <param name="FechaFin">FechaHoraGeneracion</param>
        /// <param name="EstatusTransferenciaGlobal"></param>
        /// <returns></returns>
        public static List<ETransferenciaGlobal> ObtenerTransferenciasGlobalesNoEnviadas(EToken Token, ESesion Sesion, int IdTransferenciaGlobal, DateTime FechaIni, DateTime FechaFin, string EstatusTransferenciaGlobal, int IdEmpresa, bool IncluirEnviadas, string lstIdDoctosCONTPAQi)
        {
            // Rows added before a failing row stay in the list, since the catch does not clear it.
            // A null table from the data layer throws at the loop and yields an empty list.
            List<ETransferenciaGlobal> transferenciasGlobales = new List<ETransferenciaGlobal>();
            try
            {
                if (Token == null) throw new ArgumentNullException("Token");

                DataTable dtTransferenciasGlobales = TransferenciasGlobales.ObtenerTransferenciasGlobalesNoEnviadas(Token.IdLicencia, Token.IdUsuario, IdTransferenciaGlobal, FechaIni, FechaFin, EstatusTransferenciaGlobal, IdEmpresa, IncluirEnviadas, lstIdDoctosCONTPAQi);
                foreach (DataRow dr in dtTransferenciasGlobales.Rows)
                    transferenciasGlobales.Add(new ETransferenciaGlobal(dr));
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNTransferenciaGlobal.ObtenerTransferenciasGlobalesNoEnviadas");
            }
            return transferenciasGlobales;
        }

        /// <summary>
        /// Realiza la afectación del Inventario para las salidas o entradas de la Transferencia Global
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="IdTransferenciaGlobal"></param>
        /// <param name="IdAlmacen"></param>
        /// <param name="TipoMovto"></param>
        /// <returns></returns>
        public static EResultado AfetarInventarioTransferenciaGlobal(EToken Token, ESesion Sesion, int IdTransferenciaGlobal, int IdAlmacen, char TipoMovto)
        {
            // Exito starts true and is set false only for an invalid TipoMovto or a caught
            // exception. When the stored inventory update returns false, the method therefore
            // returns success without touching any movements.
            EResultado resultado = new EResultado() { Exito = true };
            try
            {
                if (Token == null) throw new ArgumentNullException("Token");

                // Only 'S' (salida) and 'E' (entrada) are accepted; any other char returns at once
                // with Exito false and the message, before anything is written.
                if (TipoMovto != 'S' && TipoMovto != 'E')
                {
                    resultado.Info.Mensaje = "Se esperaba el valor 'S' (Salida) o 'E' (Entrada) para el parámetro TipoMovto";
                    resultado.Exito = false;
                    return resultado;
                }
                else if (TransferenciasGlobales.AfetarInventarioTransferenciaGlobal(Token.IdLicencia, Token.IdUsuario, IdTransferenciaGlobal, IdAlmacen, TipoMovto))
                {
                    // The detail rows supply the quantities; when there are none, the
                    // characteristic and layer movements are left as they are.
                    DataTable dtDetallesTransferencia = DetalleTransferenciasGlobales.ObtenerDetalleTransferenciasGlobalesPorIdTransferenciaGlobal(Token.IdLicencia, Token.IdUsuario, IdTransferenciaGlobal, false);
                    if (dtDetallesTransferencia.Rows.Count > 0)
                    {
                        // The quantity column depends on direction: an 'S' transfer uses the
                        // surtida quantity, an 'E' transfer the recibida quantity.
                        string nombreCantidad = TipoMovto == 'S' ? "CantidadBaseSurtida" : "CantidadBaseRecibida";
                        // The document type id is looked up by description, and 0 is passed when
                        // no row matches. Both branches below keep only movements whose
                        // IdTipoDocumento is "13".
                        DataTable dtTipoDocumento = TiposDocumentos.ObtenerTipoDocumentoPorDescripcion(Token.IdLicencia, Token.IdUsuario, "TRANSFERENCIA GLOBAL");
                        int idTipoDocumentoTransferencia;
                        List<DataRow> lstMovtosCaracteristicasPorIdReferenciaDocumento = new List<DataRow>();
                        if (dtTipoDocumento.Rows.Count > 0)
                        {
                            idTipoDocumentoTransferencia = Convert.ToInt32(dtTipoDocumento.Rows[0]["IdTipoDocumento"]);

                            lstMovtosCaracteristicasPorIdReferenciaDocumento = MovtosProductosCaracteristicas.ObtenerMovtosProductosCaracteristicasPorIdReferenciaDocumento(Token.IdLicencia, Token.IdUsuario, idTipoDocumentoTransferencia, IdTransferenciaGlobal)
                            .AsEnumerable().Where(m => m["IdTipoDocumento"].ToString() == "13")
                            .ToList();
                        }
                        else
                        {
                            idTipoDocumentoTransferencia = 0;
                            lstMovtosCaracteristicasPorIdReferenciaDocumento = MovtosProductosCaracteristicas.ObtenerMovtosProductosCaracteristicasPorIdReferenciaDocumento(Token.IdLicencia, Token.IdUsuario, idTipoDocumentoTransferencia, IdTransferenciaGlobal)
                            .AsEnumerable().Where(m => m["IdTipoDocumento"].ToString() == "13")
                            .ToList();
                        }

                        foreach (DataRow drMovtoCaracteristica in lstMovtosCaracteristicasPorIdReferenciaDocumento)
                        {

                            // Validación de parseo de valor de característica
                            decimal cantCaracteristica;
                            // Finds the detail row whose IdDetalleTransferenciaGlobal equals the
                            // movement's IdReferenciaDetalleDocumento and parses its quantity. No
                            // match gives null and a DBNull gives an empty string, so TryParse
                            // fails and the movement is skipped.
                            if (decimal.TryParse(dtDetallesTransferencia.AsEnumerable()
                                                    .Where(w => Convert.ToInt32(w["IdDetalleTransferenciaGlobal"]) == Convert.ToInt32(drMovtoCaracteristica["IdReferenciaDetalleDocumento"]))
                                                    .Select(s => s[nombreCantidad]).FirstOrDefault()?.ToString(), out cantCaracteristica))
                            {
                                // Worked example: a surtida of 5 on an 'S' transfer is recorded as
                                // -5, while a recibida of 5 on an 'E' transfer stays 5.
                                if (TipoMovto == 'S') cantCaracteristica *= (-1);
                                MovtosProductosCaracteristicas.AgregarMovtoProductoCaracteristica(
                                    Token.IdLicencia,
                                    Token.IdUsuario,
                                    Convert.ToInt32(drMovtoCaracteristica["IdProductoCaracteristica"]),
                                    IdAlmacen,
                                    TipoMovto,
                                    cantCaracteristica,
                                    13,
                                    IdTransferenciaGlobal,
                                    Convert.ToInt32(drMovtoCaracteristica["IdReferenciaDetalleDocumento"])
                                );
                                // For a salida, the new negative movement is written first and the
                                // original characteristic movement is deleted afterwards by its
                                // IdMovtoProductoCaracteristica. Entradas keep the original
                                // movement.
                                if (TipoMovto == 'S') MovtosProductosCaracteristicas.EliminarMovtoProductoCaracteristica(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(drMovtoCaracteristica["IdMovtoProductoCaracteristica"]));
                            }
                        }

                        //Itera movimientos de capas
                        List<DataRow> lstMovtosCapasPorIdReferenciaDocumento = MovtosProductosCapas.ObtenerMovtosProductosCapasPorIdReferenciaDocumento(Token.IdLicencia, Token.IdUsuario, idTipoDocumentoTransferencia, IdTransferenciaGlobal)
                            .AsEnumerable().Where(m => m["IdTipoDocumento"].ToString() == "13")
                            .ToList();

                        // Solo realiza la afectación si existen movimientos de capas
                        if (lstMovtosCapasPorIdReferenciaDocumento.Count > 0)
                        {
                            foreach (DataRow drMovtoCapas in lstMovtosCapasPorIdReferenciaDocumento)
                            {
                                // The detail table is fetched again for every layer movement,
                                // filtered by that movement's product, so the match below only
                                // sees details of the same product.
                                DataTable dtDetalles_ = DetalleTransferenciasGlobales.ObtenerDetallesTransferenciaGlobalConCapasPorIdProducto(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(drMovtoCapas["IdProducto"]), IdTransferenciaGlobal);

                                // Validación de parseo de valor de capa
                                decimal cantCapa;
                                if (decimal.TryParse(dtDetalles_.AsEnumerable()
                                                        .Where(w => Convert.ToInt32(w["IdDetalleTransferenciaGlobal"]) == Convert.ToInt32(drMovtoCapas["IdReferenciaDetalleDocumento"]))
                                                        .Select(s => s[nombreCantidad]).FirstOrDefault()?.ToString(), out cantCapa))
                                {
                                    // The same sign rule and add-then-delete order as for
                                    // characteristics apply here to layer movements, by
                                    // IdProductoCapa and IdMovtoProductoCapa.
                                    if (TipoMovto == 'S') cantCapa *= (-1);
                                    MovtosProductosCapas.AgregarMovtoProductoCapa(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(drMovtoCapas["IdProductoCapa"]), IdAlmacen, TipoMovto, cantCapa, 13, IdTransferenciaGlobal, Convert.ToInt32(drMovtoCapas["IdReferenciaDetalleDocumento"]));
                                    if (TipoMovto == 'S') MovtosProductosCapas.EliminarMovtoProductoCapa(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(drMovtoCapas["IdMovtoProductoCapa"]));
                                }
                            }

                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from a null Token, marks failure with a generic
                // message. Movements already added or deleted before the failure are not undone
                // here.
                resultado.Exito = false;
                resultado.Info.Mensaje = "Ocurrió un error al afectar el inventario, para más información revisar la bitácora de errores";
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNTransferenciaGlobal.AfetarSalidasTransferenciaGlobal");
            }
            return resultado;
        }

        public static bool DesmarcarTransferenciaComoEnviadaComercial(EToken Token, ESesion Sesion, int IdTransferenciaGlobal, bool EsDoctoEntrada)
        {
            // res starts true, so a null Token or Sesion (swallowed silently below) and a logged
            // exception from the data layer both return true. Only the data layer's own return
            // value can yield false.
            bool res = true;
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException((Token == null) ? "Token" : "Sesion");

                res = TransferenciasGlobales.DesmarcarTransferenciaComoEnviadaComercial(Token.IdLicencia, Token.IdUsuario, IdTransferenciaGlobal, EsDoctoEntrada);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex) 
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNTransferenciaGlobal.DesmarcarTransferenciaComoEnviadaComercial");
            }
            return res;
        }
    }
}
