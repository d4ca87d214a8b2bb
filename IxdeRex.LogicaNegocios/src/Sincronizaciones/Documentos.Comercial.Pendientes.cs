/*
 * Turns point-of-sale data into lists for sending to the external commercial system. One method
 * expands a single document into per-line movements, picking the detail loader and quantity fields
 * by document type. The other two gather pending items in a date range, one per detail line and
 * one per document header. All three share one pattern: a switch on the document type fills a
 * list, and any exception clears what was added, logs through LNBitacoras and returns the empty
 * list, so callers get either the full result or nothing. In the two pending lists a transfer can
 * yield two entries, outgoing and incoming, told apart by the EsEntrada flag set on the shared
 * object just before each entry is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IxdeRex.Entidades;
using IxdeRex.Entidades.Sincronizaciones;
using IxdeRex.LogicaNegocios;
using Newtonsoft.Json;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
    public static partial class Documentos
    {
        public static partial class Comercial
        {
            /// <summary>
            /// Expands one document into commercial movements, one per qualifying detail line.
            /// TipoDocumentoDramelin picks the detail loader, and each loader receives the
            /// document's IdDocumentoDramelin. Any type without its own case is loaded as order
            /// detail. On any failure, including a null Token, the caller gets an empty list rather
            /// than an exception.
            /// </summary>
            public static List<EMovimientoComercial> ObtenerMovimientosParaEnvioComercial(EToken Token, ESesion Sesion, EEmpresa Empresa, EDocumentoComercial DocumentoComercial)
            {
                List<EMovimientoComercial> movimientos = new List<EMovimientoComercial>();
                try
                {
                    // The null check throws inside the try, so the exception is caught below: the
                    // caller sees an empty list and the error is logged, not propagated.
                    if (Token == null)
                        throw new ArgumentNullException("Token");

                    // A null DocumentoComercial fails when this property is read and, like any
                    // other error, ends in the logged empty list.
                    switch (DocumentoComercial.TipoDocumentoDramelin)
                    {
                        case ETipoDocumentoPOS.Cotizacion:
                            var detalles_cotizacion = LNDetalleCotizacion.ObtenerDetalleCotizacionParaEnvioComercial(Token, Sesion, DocumentoComercial.IdDocumentoDramelin);
                            foreach (var detalle in detalles_cotizacion)
                            {
                                // Quotation lines are always built with the Salida effect,
                                // whatever the document's EsEntrada says.
                                EMovimientoComercial movimiento = new EMovimientoComercial(detalle, EAfectadoInventario.Salida);

                                //si hay unidad de medida
                                if (!string.IsNullOrEmpty(detalle.ClaveUnidad))
                                {
                                    // Unit fields are filled only when the line has a unit key;
                                    // otherwise the movement keeps what its constructor set. A key
                                    // with no matching unit leaves IdUnidad at 0 through the
                                    // null-conditional fallback.
                                    var unidad = LNUnidadesMedida.ObtenerConClave(Token, Sesion, Empresa.IdEmpresa, detalle.ClaveUnidad);
                                    decimal factor_unidad = LNConversionesUnidadesMedida.ObtenerFactorConversion(Token, Sesion, detalle.ClaveUnidad, detalle.ClaveUnidadBase, Empresa.IdEmpresa);

                                    movimiento.IdUnidad = unidad?.IdUnidadCONTPAQ ?? 0;
                                    // Unidades and UnidadesBase take the base-unit quantity and
                                    // UnidadesCapturadas the quantity as entered; for example
                                    // Cantidad 2 with CantidadBase 24 gives 24, 2 and 24.
                                    movimiento.Unidades = (double)detalle.CantidadBase;
                                    movimiento.UnidadesCapturadas = (double)detalle.Cantidad;
                                    movimiento.UnidadesBase = (double)detalle.CantidadBase;
                                }

                                movimientos.Add(movimiento);
                            }

                            break;
                        case ETipoDocumentoPOS.TransferenciaGlobal:

                            // The transfer loader is called with true as its last argument for
                            // every document here, incoming or outgoing.
                            var detalles_transferencia = LNDetalleTransferenciaGlobal.ObtenerDetalleTransferenciasGlobalesParaEnvioComercial(Token, Sesion, DocumentoComercial.IdDocumentoDramelin, true);
                            foreach (var detalle in detalles_transferencia)
                            {
                                // The document decides the direction of every line; the filter
                                // below and the quantity choices further down read this flag.
                                detalle.EsEntrada = DocumentoComercial.EsEntrada;
                                // Lines with nothing received on an incoming document, or nothing
                                // supplied on an outgoing one, are skipped. A line with
                                // CantidadSurtida 5 and CantidadRecibida 0 therefore produces a
                                // movement only when the document is outgoing.
                                if ((detalle.EsEntrada && detalle.CantidadRecibida > 0) || (!detalle.EsEntrada && detalle.CantidadSurtida > 0))
                                {
                                    // The effect passed here is Salida for both directions;
                                    // direction reaches the movement only through EsEntrada and
                                    // the quantity columns chosen below.
                                    EMovimientoComercial movimiento = new EMovimientoComercial(detalle, EAfectadoInventario.Salida);


                                    if (!string.IsNullOrEmpty(detalle.ClaveUnidad))
                                    {
                                        // Same unit lookup and null fallback as in the quotation
                                        // branch.
                                        var unidad = LNUnidadesMedida.ObtenerConClave(Token, Sesion, Empresa.IdEmpresa, detalle.ClaveUnidad);
                                        decimal factor_unidad = LNConversionesUnidadesMedida.ObtenerFactorConversion(Token, Sesion, detalle.ClaveUnidad, detalle.ClaveUnidadBase, Empresa.IdEmpresa);

                                        movimiento.IdUnidad = unidad?.IdUnidadCONTPAQ ?? 0;
                                        // Each quantity field picks the received or supplied
                                        // column by direction: the base quantity for Unidades and
                                        // UnidadesBase, the entered quantity for
                                        // UnidadesCapturadas.
                                        movimiento.Unidades = detalle.EsEntrada ? (double)detalle.CantidadBaseRecibida : (double)detalle.CantidadBaseSurtida;
                                        movimiento.UnidadesCapturadas = detalle.EsEntrada ? (double)detalle.CantidadRecibida : (double)detalle.CantidadSurtida;
                                        movimiento.UnidadesBase = detalle.EsEntrada ? (double)detalle.CantidadBaseRecibida : (double)detalle.CantidadBaseSurtida;
                                    }

                                    movimientos.Add(movimiento);
                                }
                            }
                            break;
                        case ETipoDocumentoPOS.InventarioTotal:
                            var detalles_diferencias_inventario = LNDetallesInventariosTotales.ObtenerParaComercial(Token, Sesion, DocumentoComercial.IdDocumentoDramelin);
                            // Each line carries a signed difference: an incoming document keeps
                            // the surpluses and an outgoing one the shortages. A line with a zero
                            // difference is dropped either way.
                            if (DocumentoComercial.EsEntrada) //si es entrada, filtramos solo los positivos
                                detalles_diferencias_inventario = detalles_diferencias_inventario.Where(movimiento => movimiento.CantidadDiferencia > 0).ToList();
                            else//si no, los negativos
                                detalles_diferencias_inventario = detalles_diferencias_inventario.Where(movimiento => movimiento.CantidadDiferencia < 0).ToList();


                            foreach (var detalle_diferencia in detalles_diferencias_inventario)
                            {
                                // Unlike the other branches, the inventory effect follows the
                                // document: Entrada when it is incoming, Salida otherwise.
                                EMovimientoComercial movimiento = new EMovimientoComercial(detalle_diferencia, DocumentoComercial.EsEntrada ? EAfectadoInventario.Entrada : EAfectadoInventario.Salida);
                                if (!string.IsNullOrEmpty(detalle_diferencia.ClaveUnidad))
                                {
                                    var unidad = LNUnidadesMedida.ObtenerConClave(Token, Sesion, Empresa.IdEmpresa, detalle_diferencia.ClaveUnidad);

                                    movimiento.IdUnidad = unidad?.IdUnidadCONTPAQ ?? 0;
                                    // Shortages are negative, so the absolute value is taken; a
                                    // difference of -3 gives 3 in all three quantity fields. No
                                    // unit conversion is applied, so the captured and base
                                    // quantities are equal.
                                    movimiento.Unidades = (double)Math.Abs(detalle_diferencia.CantidadDiferencia);
                                    movimiento.UnidadesCapturadas = (double)Math.Abs(detalle_diferencia.CantidadDiferencia);
                                    movimiento.UnidadesBase = (double)Math.Abs(detalle_diferencia.CantidadDiferencia);
                                }

                                movimientos.Add(movimiento);
                            }
                            break;
                        case ETipoDocumentoPOS.Devolucion:
                            // Returns use the same mapping as quotations: the Salida effect, the
                            // base quantity for Unidades and UnidadesBase, and the entered
                            // quantity for UnidadesCapturadas.
                            var detalles_devolucion = LNDetalleDevolucion.ObtenerDetalleDevolucionParaEnvioComercial(Token, Sesion, DocumentoComercial.IdDocumentoDramelin);
                            foreach (var detalle in detalles_devolucion)
                            {
                                EMovimientoComercial movimiento = new EMovimientoComercial(detalle, EAfectadoInventario.Salida);
                                if (!string.IsNullOrEmpty(detalle.ClaveUnidad))
                                {
                                    var unidad = LNUnidadesMedida.ObtenerConClave(Token, Sesion, Empresa.IdEmpresa, detalle.ClaveUnidad);
                                    decimal factor_unidad = LNConversionesUnidadesMedida.ObtenerFactorConversion(Token, Sesion, detalle.ClaveUnidad, detalle.ClaveUnidadBase, Empresa.IdEmpresa);

                                    movimiento.IdUnidad = unidad?.IdUnidadCONTPAQ ?? 0;
                                    movimiento.Unidades = (double)detalle.CantidadBase;
                                    movimiento.UnidadesCapturadas = (double)detalle.Cantidad;
                                    movimiento.UnidadesBase = (double)detalle.CantidadBase;
                                }

                                movimientos.Add(movimiento);
                            }
                            break;
                        // Every type without its own case, Venta and Pedido among them, falls
                        // through to order detail.
                        default:
                            //Enlace con pedidos
                            var detalles_pedido = LNDetallePedido.ObtenerDetallePedidoParaEnvioComercial(Token, Sesion, DocumentoComercial.IdDocumentoDramelin);
                            foreach (var detalle in detalles_pedido)
                            {
                                // EsPedido is copied from the document onto each line before the
                                // movement is built from it.
                                detalle.EsPedido = DocumentoComercial.EsPedido;
                                EMovimientoComercial movimiento = new EMovimientoComercial(detalle, EAfectadoInventario.Salida);
                                if (!string.IsNullOrEmpty(detalle.ClaveUnidad))
                                {
                                    var unidad = LNUnidadesMedida.ObtenerConClave(Token, Sesion, Empresa.IdEmpresa, detalle.ClaveUnidad);
                                    decimal factor_unidad = LNConversionesUnidadesMedida.ObtenerFactorConversion(Token, Sesion, detalle.ClaveUnidad, detalle.ClaveUnidadBase, Empresa.IdEmpresa);

                                    movimiento.IdUnidad = unidad?.IdUnidadCONTPAQ ?? 0;
                                    movimiento.Unidades = (double)detalle.CantidadBase;
                                    movimiento.UnidadesCapturadas = (double)detalle.Cantidad;
                                    movimiento.UnidadesBase = (double)detalle.CantidadBase;
                                }

                                movimientos.Add(movimiento);
                            }

                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Clearing discards lines added before the failure, so a partly built list is
                    // never returned. Callers cannot tell a failure from a document with no
                    // qualifying lines.
                    movimientos.Clear();
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.ObtenerMovimientosParaEnvioComercial");
                }
                return movimientos;
            }
            /// <summary>
            /// Collects pending detail-level entries of one document type for a company and date
            /// range. Each entry gets a sequential ID starting at IDInicial; for example, IDInicial
            /// 10 and three sale lines give IDs 10, 11 and 12, so numbering can continue from an
            /// earlier list. IncluirEnviados is passed to each loader and also widens the transfer
            /// checks below.
            /// </summary>
            public static List<EMovimiento> ObtenerMovimientosPendientesDeEnvioComercial(EToken Token, ESesion Sesion, ETipoDocumentoPOS TipoDocumentoPOS, DateTime FechaInicial, DateTime FechaFinal, int IdEmpresa, bool IncluirEnviados, int IDInicial = 0)
            {
                List<EMovimiento> movimientos = new List<EMovimiento>();

                try
                {
                    int cont = IDInicial;
                    switch (TipoDocumentoPOS)
                    {
                        // When the company setting EnviarPedidosAdminPAQCualquierEstatus is off,
                        // only sales with status Pagado are requested. When it is on, an empty
                        // status string is passed instead.
                        case ETipoDocumentoPOS.Venta:
                            //enviamos los pagados
                            string estatus_pedido = !LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, IdEmpresa, "EnviarPedidosAdminPAQCualquierEstatus") ? "Pagado" : "";
                            // A null result is treated as no sales rather than as an error.
                            var pedidos = LNDetallePedido.ObtenerDetalleVentasNoEnviados(Token, Sesion, 0, FechaInicial, FechaFinal, estatus_pedido, false, IdEmpresa, IncluirEnviados);
                            if(pedidos!=null)
                            {
                                foreach (var pedido in pedidos)
                                {
                                    movimientos.Add(new EMovimiento(pedido) { ID = cont });
                                    cont++;
                                }
                            }
                            break;
                        case ETipoDocumentoPOS.Pedido:
                            // Orders are requested with status ABIERTO only.
                            var detalles_cotizacion = LNDetallePedido.ObtenerDetallePedidosNoEnviados(Token, Sesion, 0, FechaInicial, FechaFinal, "ABIERTO", IdEmpresa, IncluirEnviados);
                            if (detalles_cotizacion != null)
                            {
                                foreach (var detalle in detalles_cotizacion)
                                {
                                    movimientos.Add(new EMovimiento(detalle) { ID = cont });
                                    cont++;
                                }
                            }
                            break;
                        case ETipoDocumentoPOS.TransferenciaGlobal:
                            // Each transfer line is checked for two independent entries, so one
                            // line can add zero, one or two movements, with the outgoing one
                            // first.
                            var transferencias_globales = LNDetalleTransferenciaGlobal.ObtenerDetalleTransferenciaGlobalNoEnviados(Token, Sesion, 0, FechaInicial, FechaFinal, "", IdEmpresa, IncluirEnviados);

                            if (transferencias_globales != null)
                            {
                                foreach (var transferencia in transferencias_globales)
                                {
                                    // An outgoing entry is due when the header is Surtida or
                                    // Recibida, its outgoing commercial document id is nonzero and
                                    // the header is marked sent, but this line has no outgoing
                                    // detail id yet. With IncluirEnviados set, lines that already
                                    // carry that detail id are listed as well.
                                    if (
                                            ((transferencia.TransferenciaGlobal.EstatusTransferenciaGlobal.EstatusTransferenciaGlobal == "Surtida"
                                            || transferencia.TransferenciaGlobal.EstatusTransferenciaGlobal.EstatusTransferenciaGlobal == "Recibida")
                                            && transferencia.TransferenciaGlobal.IdDocumentoCONTPAQSalida != 0
                                            && transferencia.TransferenciaGlobal.EnviadoACONTPAQ
                                            && transferencia.IdDetalleDocumentoCONTPAQSalida == 0)
                                            || (IncluirEnviados && transferencia.IdDetalleDocumentoCONTPAQSalida != 0)
                                            )
                                    {
                                        // The same detail object is reused for both entries, so
                                        // EsEntrada is set just before each EMovimiento is built
                                        // to match that entry.
                                        transferencia.EsEntrada = false;
                                        movimientos.Add(new EMovimiento(transferencia) { ID = cont });
                                        cont++;
                                    }

                                    // An incoming entry needs the header to be Recibida, with a
                                    // nonzero incoming document id and its sent flag set, and no
                                    // incoming detail id on the line; IncluirEnviados again adds
                                    // lines already linked. Without IncluirEnviados, a Surtida
                                    // transfer therefore gives only an outgoing entry.
                                    if (
                                            (transferencia.TransferenciaGlobal.EstatusTransferenciaGlobal.EstatusTransferenciaGlobal == "Recibida"
                                            && transferencia.TransferenciaGlobal.IdDocumentoCONTPAQEntrada != 0
                                            && transferencia.TransferenciaGlobal.EnviadoACONTPAQiEntrada
                                            && transferencia.IdDetalleDocumentoCONTPAQEntrada == 0)
                                            || (IncluirEnviados && transferencia.IdDetalleDocumentoCONTPAQEntrada != 0)
                                        )
                                    {
                                        transferencia.EsEntrada = true;
                                        movimientos.Add(new EMovimiento(transferencia) { ID = cont });
                                        cont++;
                                    }
                                }
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // A failure in any branch empties the list, including entries already
                    // numbered, and logs the error.
                    movimientos.Clear();
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.ObtenerDocumentosParaEnvioComercial");
                }
                return movimientos;
            }
            /// <summary>
            /// Header-level counterpart of the method above: one entry per pending document instead
            /// of per line, always numbered from 0. Payments have their own case here, while
            /// CompraDevolucion and types with no case return an empty list.
            /// </summary>
            public static List<EMovimiento> ObtenerDocumentosPendientesDeEnvioComercial(EToken Token, ESesion Sesion, ETipoDocumentoPOS TipoDocumentoPOS, DateTime FechaInicial, DateTime FechaFinal, int IdEmpresa, bool IncluirEnviados)
            {
                List<EMovimiento> movimientos = new List<EMovimiento>();

                try
                {
                    int cont = 0;
                    switch (TipoDocumentoPOS)
                    {
                        // Same status rule as the line-level sale query: Pagado only, unless the
                        // company setting allows any status.
                        case ETipoDocumentoPOS.Venta:
                            //enviamos los pagados
                            string estatus_pedido = !LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, IdEmpresa, "EnviarPedidosAdminPAQCualquierEstatus") ? "Pagado" : "";
                            var pedidos = LNPedido.ObtenerVentasNoEnviadas(Token, Sesion, FechaInicial, FechaFinal, 0, estatus_pedido, false, IdEmpresa, IncluirEnviados, null);
                            if (pedidos != null)
                            {
                                foreach (var pedido in pedidos)
                                {
                                    movimientos.Add(new EMovimiento(pedido) { ID = cont });
                                    cont++;
                                }
                            }
                            break;
                        case ETipoDocumentoPOS.Pedido:
                            // Order headers are requested with status ABIERTO only; a null result
                            // adds nothing.
                            var detalles_cotizacion = LNPedido.ObtenerPedidosNoEnviados(Token, Sesion, FechaInicial, FechaFinal, 0, "ABIERTO", IdEmpresa, IncluirEnviados, null);
                            if (detalles_cotizacion != null)
                            {
                                foreach (var detalle in detalles_cotizacion)
                                {
                                    movimientos.Add(new EMovimiento(detalle) { ID = cont });
                                    cont++;
                                }
                            }
                            break;
                        case ETipoDocumentoPOS.TransferenciaGlobal:
                            var transferencias_globales = LNTransferenciaGlobal.ObtenerTransferenciasGlobalesNoEnviadas(Token, Sesion, 0, FechaInicial, FechaFinal, "", IdEmpresa, IncluirEnviados, null);

                            if (transferencias_globales != null)
                            {
                                foreach (var transferencia in transferencias_globales)
                                {
                                    // An outgoing entry is added for a Surtida transfer, for any
                                    // transfer already marked sent when IncluirEnviados is set, or
                                    // for a Recibida transfer that has neither an outgoing
                                    // document id nor the sent flag. A Recibida transfer whose
                                    // outgoing side was already sent gets no outgoing entry unless
                                    // IncluirEnviados is set.
                                    if (transferencia.EstatusTransferenciaGlobal.EstatusTransferenciaGlobal == "Surtida"
                                            || (IncluirEnviados && transferencia.EnviadoACONTPAQ)
                                            || (transferencia.EstatusTransferenciaGlobal.EstatusTransferenciaGlobal == "Recibida"
                                            && transferencia.IdDocumentoCONTPAQSalida == 0
                                            && !transferencia.EnviadoACONTPAQ)
                                            )
                                    {
                                        transferencia.EsEntrada = false;
                                        movimientos.Add(new EMovimiento(transferencia) { ID = cont });
                                        cont++;
                                    }

                                    // Every Recibida transfer also adds an incoming entry, with no
                                    // sent check here. A Recibida transfer not yet sent on its
                                    // outgoing side therefore yields two entries, outgoing then
                                    // incoming, with consecutive IDs.
                                    if (transferencia.EstatusTransferenciaGlobal.EstatusTransferenciaGlobal == "Recibida")
                                    {
                                        transferencia.EsEntrada = true;
                                        movimientos.Add(new EMovimiento(transferencia) { ID = cont });
                                        cont++;
                                    }
                                }
                            }
                            break;


                        case ETipoDocumentoPOS.Pago:
                            // No direction or status filter is applied to payments here; each
                            // EPago returned becomes one entry.
                            var repartidor_liquidaciones = LNPagos.ObtenerPagosNoEnviados(Token, Sesion, FechaInicial, FechaFinal, IdEmpresa, IncluirEnviados, null);
                            if (repartidor_liquidaciones != null)
                            {
                                foreach (EPago liquidacion in repartidor_liquidaciones)
                                {
                                    movimientos.Add(new EMovimiento(liquidacion) { ID = cont });
                                    cont++;
                                }
                            }
                            break;
                        // CompraDevolucion is listed but adds nothing, so it returns an empty list
                        // just like a type with no case.
                        case ETipoDocumentoPOS.CompraDevolucion:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // As in the other methods, entries added before the failure are discarded and
                    // the error is logged.
                    movimientos.Clear();
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.ObtenerDocumentosParaEnvioComercial");
                }
                return movimientos;
            }
        }
    }
}
