/*
 * Builds the lists of pending records and line movements that the synchronization sends, reading
 * documents and their details through the business-logic class of each document type.
 * ObtenerDocumentosPendientesDeEnvioComercial works on document headers and
 * ObtenerMovimientosPendientesDeEnvioComercial on detail rows. For one ETipoDocumentoPOS and a
 * date range, each picks the unsent records, or also the sent ones when IncluirEnviados is true,
 * and wraps each one as an EMovimiento with a running ID. ObtenerMovimientosParaEnvioComercial
 * takes one EDocumentoComercial and turns its detail rows into EMovimientoComercial lines,
 * resolving each unit key to IdUnidadCONTPAQ. Transfers and inventory counts are split into an
 * exit record and an entry record by setting EsEntrada just before wrapping, and every method logs
 * any exception through LNBitacoras and returns an empty list.
 */
using IxdeRex.Entidades;
using IxdeRex.Entidades.Sincronizaciones;
using IxdeRex.LogicaNegocios;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Comercial
{
    /// <summary>
    /// Clase de la lógica de negocios para Documentos.
    /// </summary>
    public partial class Documentos : IDocumento
    {
        #region Consultas.
        /// <summary>
         /// Metodo para obtener todos los movimientos de un documento para enviarlos a comercial segun su tipo
         /// </summary>
         /// <param name="Token">Token de la aplicación que solicita el servicio.</param>
         /// <returns>Lista de movimientos del documento para enviar a Comercial.</returns>
        public static List<EMovimientoComercial> ObtenerMovimientosParaEnvioComercial(EToken Token, ESesion Sesion, EEmpresa Empresa, EDocumentoComercial DocumentoComercial)
        {
            // Result list; the catch block clears it, so a failure part way through never returns
            // a partial set of lines.
            List<EMovimientoComercial> Movimientos = new List<EMovimientoComercial>();

            try
            {
                // The throw happens inside the try, so a missing token is logged like any other
                // error and the caller gets an empty list rather than an exception.
                if (Token == null) 
                    throw new ArgumentNullException(nameof(Token));

                // Each case reads the detail rows of the document identified by
                // IdDocumentoDramelin and maps them into EMovimientoComercial lines. Every type
                // not listed below, Venta and Pedido included, falls to the default branch, which
                // reads order details.
                switch (DocumentoComercial.TipoDocumentoDramelin)
                {
                    case ETipoDocumentoPOS.Cotizacion:
                        List<EDetalleCotizacion> DetallesCotizacion = LNDetalleCotizacion.ObtenerDetalleCotizacionParaEnvioComercial(Token, Sesion, DocumentoComercial.IdDocumentoDramelin);
                        foreach (EDetalleCotizacion DetalleCotizacion in DetallesCotizacion)
                        {
                            // Quotation lines are built with EAfectadoInventario.Ninguno.
                            EMovimientoComercial MovimientoComercial = new EMovimientoComercial(DetalleCotizacion, EAfectadoInventario.Ninguno);
                            // Unit and quantity fields are overwritten only when the detail has a
                            // unit key; with a null or empty key they keep whatever the
                            // EMovimientoComercial constructor assigned.
                            if (!string.IsNullOrEmpty(DetalleCotizacion.ClaveUnidad))
                            {

                                EUnidadMedida UnidadMedida = LNUnidadesMedida.ObtenerConClave(Token, Sesion, Empresa.IdEmpresa, DetalleCotizacion.ClaveUnidad);
                                decimal FactorConversion = LNConversionesUnidadesMedida.ObtenerFactorConversion(Token, Sesion, DetalleCotizacion.ClaveUnidad, DetalleCotizacion.ClaveUnidadBase, Empresa.IdEmpresa);
                                // A key with no matching unit leaves UnidadMedida null, and the
                                // movement then carries unit id 0.
                                MovimientoComercial.IdUnidad = UnidadMedida?.IdUnidadCONTPAQ ?? 0;
                                // Unidades and UnidadesBase both take CantidadBase, while
                                // UnidadesCapturadas takes Cantidad; the decimal quantities are
                                // cast to double for the movement fields.
                                MovimientoComercial.Unidades = (double)DetalleCotizacion.CantidadBase;
                                MovimientoComercial.UnidadesCapturadas = (double)DetalleCotizacion.Cantidad;
                                MovimientoComercial.UnidadesBase = (double)DetalleCotizacion.CantidadBase;
                            }
                            Movimientos.Add(MovimientoComercial);
                        }
                        break;
                    case ETipoDocumentoPOS.TransferenciaGlobal:
                        List<EDetalleTransferenciaGlobal> DetallesTransferenciasGlobales = LNDetalleTransferenciaGlobal.ObtenerDetalleTransferenciasGlobalesParaEnvioComercial(Token, Sesion, DocumentoComercial.IdDocumentoDramelin, true);
                        foreach (EDetalleTransferenciaGlobal DetalleTransferenciaGlobal in DetallesTransferenciasGlobales)
                        {
                            // The document's direction is copied onto each detail because the
                            // filter below reads EsEntrada from the detail, and the detail is then
                            // handed to the constructor with that flag set.
                            DetalleTransferenciaGlobal.EsEntrada = DocumentoComercial.EsEntrada;
                            // Only lines that actually moved in this direction are sent. On an
                            // entry document a line needs CantidadRecibida above 0, and on an exit
                            // document it needs CantidadSurtida above 0. A line with 5 supplied
                            // and 0 received therefore appears only in the exit document.
                            if ((DetalleTransferenciaGlobal.EsEntrada && DetalleTransferenciaGlobal.CantidadRecibida > 0) || (!DetalleTransferenciaGlobal.EsEntrada && DetalleTransferenciaGlobal.CantidadSurtida > 0))
                            {
                                EMovimientoComercial MovimientoComercial = new EMovimientoComercial(DetalleTransferenciaGlobal, EAfectadoInventario.Ninguno);
                                if (!string.IsNullOrEmpty(DetalleTransferenciaGlobal.ClaveUnidad))
                                {

                                    EUnidadMedida UnidadMedida = LNUnidadesMedida.ObtenerConClave(Token, Sesion, Empresa.IdEmpresa, DetalleTransferenciaGlobal.ClaveUnidad);
                                    decimal FactorConversion = LNConversionesUnidadesMedida.ObtenerFactorConversion(Token, Sesion, DetalleTransferenciaGlobal.ClaveUnidad, DetalleTransferenciaGlobal.ClaveUnidadBase, Empresa.IdEmpresa);
                                    MovimientoComercial.IdUnidad = UnidadMedida?.IdUnidadCONTPAQ ?? 0;
                                    // All three quantity fields follow the direction: received
                                    // figures for an entry and supplied figures for an exit, with
                                    // the base-unit figure used for both Unidades and
                                    // UnidadesBase.
                                    MovimientoComercial.Unidades = DetalleTransferenciaGlobal.EsEntrada ? (double)DetalleTransferenciaGlobal.CantidadBaseRecibida : (double)DetalleTransferenciaGlobal.CantidadBaseSurtida;
                                    MovimientoComercial.UnidadesCapturadas = DetalleTransferenciaGlobal.EsEntrada ? (double)DetalleTransferenciaGlobal.CantidadRecibida : (double)DetalleTransferenciaGlobal.CantidadSurtida;
                                    MovimientoComercial.UnidadesBase = DetalleTransferenciaGlobal.EsEntrada ? (double)DetalleTransferenciaGlobal.CantidadBaseRecibida : (double)DetalleTransferenciaGlobal.CantidadBaseSurtida;
                                }
                                Movimientos.Add(MovimientoComercial);
                            }
                        }
                        break;
                    case ETipoDocumentoPOS.InventarioTotal:
                        // An inventory count is split by the sign of CantidadDiferencia. The entry
                        // document takes rows with a positive difference and the exit document
                        // takes rows with a negative one, so rows with a difference of exactly
                        // zero are sent in neither.
                        List<EDetalleInventarioTotal> DetallesInventariosTotales = LNDetallesInventariosTotales.ObtenerParaComercial(Token, Sesion, DocumentoComercial.IdDocumentoDramelin);
                        if (DocumentoComercial.EsEntrada)
                            DetallesInventariosTotales = DetallesInventariosTotales.Where(movimiento => movimiento.CantidadDiferencia > 0).ToList();
                        else
                            DetallesInventariosTotales = DetallesInventariosTotales.Where(movimiento => movimiento.CantidadDiferencia < 0).ToList();

                        foreach (EDetalleInventarioTotal DetalleInventarioTotal in DetallesInventariosTotales)
                        {
                            // Only the entry side is marked EAfectadoInventario.Entrada; the exit
                            // side uses Ninguno, like every other branch in this method.
                            EMovimientoComercial MovimientoComercial = new EMovimientoComercial(DetalleInventarioTotal, DocumentoComercial.EsEntrada ? EAfectadoInventario.Entrada : EAfectadoInventario.Ninguno);
                            if (!string.IsNullOrEmpty(DetalleInventarioTotal.ClaveUnidad))
                            {
                                EUnidadMedida UnidadMedida = LNUnidadesMedida.ObtenerConClave(Token, Sesion, Empresa.IdEmpresa, DetalleInventarioTotal.ClaveUnidad);
                                MovimientoComercial.IdUnidad = UnidadMedida?.IdUnidadCONTPAQ ?? 0;
                                // The sign has already chosen the direction, so all three
                                // quantities use the absolute difference. A count that is 3 short
                                // (difference -3) is sent as 3 on the exit document. This branch
                                // looks up no conversion factor.
                                MovimientoComercial.Unidades = (double)Math.Abs(DetalleInventarioTotal.CantidadDiferencia);
                                MovimientoComercial.UnidadesCapturadas = (double)Math.Abs(DetalleInventarioTotal.CantidadDiferencia);
                                MovimientoComercial.UnidadesBase = (double)Math.Abs(DetalleInventarioTotal.CantidadDiferencia);
                            }
                            Movimientos.Add(MovimientoComercial);
                        }
                        break;
                    case ETipoDocumentoPOS.Devolucion:
                        List<EDetalleDevolucion> DetallesDevoluciones = LNDetalleDevolucion.ObtenerDetalleDevolucionParaEnvioComercial(Token, Sesion, DocumentoComercial.IdDocumentoDramelin);
                        foreach (EDetalleDevolucion DetalleDevolucion in DetallesDevoluciones)
                        {
                            // Return lines are mapped the same way as quotation lines: no
                            // inventory effect, CantidadBase for Unidades and UnidadesBase, and
                            // Cantidad as captured.
                            EMovimientoComercial MovimientoComercial = new EMovimientoComercial(DetalleDevolucion, EAfectadoInventario.Ninguno);
                            if (!string.IsNullOrEmpty(DetalleDevolucion.ClaveUnidad))
                            {

                                EUnidadMedida UnidadMedida = LNUnidadesMedida.ObtenerConClave(Token, Sesion, Empresa.IdEmpresa, DetalleDevolucion.ClaveUnidad);
                                decimal FactorConversion = LNConversionesUnidadesMedida.ObtenerFactorConversion(Token, Sesion, DetalleDevolucion.ClaveUnidad, DetalleDevolucion.ClaveUnidadBase, Empresa.IdEmpresa);
                                MovimientoComercial.IdUnidad = UnidadMedida?.IdUnidadCONTPAQ ?? 0;
                                MovimientoComercial.Unidades = (double)DetalleDevolucion.CantidadBase;
                                MovimientoComercial.UnidadesCapturadas = (double)DetalleDevolucion.Cantidad;
                                MovimientoComercial.UnidadesBase = (double)DetalleDevolucion.CantidadBase;
                            }
                            Movimientos.Add(MovimientoComercial);
                        }
                        break;
                    default:
                        // Default branch: order details are read for any document type not handled
                        // above.
                        List<EDetallePedido> DetallesPedido = LNDetallePedido.ObtenerDetallePedidoParaEnvioComercial(Token, Sesion, DocumentoComercial.IdDocumentoDramelin);
                        foreach (EDetallePedido DetallePedido in DetallesPedido)
                        {
                            // EsPedido is copied from the document onto each detail before the
                            // detail is passed to the constructor, so rows from the shared
                            // order-detail query carry this document's flag.
                            DetallePedido.EsPedido = DocumentoComercial.EsPedido;
                            EMovimientoComercial MovimientoComercial = new EMovimientoComercial(DetallePedido, EAfectadoInventario.Ninguno);
                            if (!string.IsNullOrEmpty(DetallePedido.ClaveUnidad))
                            {

                                EUnidadMedida UnidadMedida = LNUnidadesMedida.ObtenerConClave(Token, Sesion, Empresa.IdEmpresa, DetallePedido.ClaveUnidad);
                                decimal FactorConversion = LNConversionesUnidadesMedida.ObtenerFactorConversion(Token, Sesion, DetallePedido.ClaveUnidad, DetallePedido.ClaveUnidadBase, Empresa.IdEmpresa);
                                MovimientoComercial.IdUnidad = UnidadMedida?.IdUnidadCONTPAQ ?? 0;
                                MovimientoComercial.Unidades = (double)DetallePedido.CantidadBase;
                                MovimientoComercial.UnidadesCapturadas = (double)DetallePedido.Cantidad;
                                MovimientoComercial.UnidadesBase = (double)DetallePedido.CantidadBase;
                            }
                            Movimientos.Add(MovimientoComercial);
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                // Clearing discards lines already added, so an error on any single detail yields
                // an empty list. Callers can tell this apart from a document without lines only
                // through the log.
                Movimientos.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.ObtenerMovimientosParaEnvioComercial");
            }

            return Movimientos;
        }

        /// <summary>
        /// Metodo para obtener los documentos pendientes por enviar a Comercial.
        /// </summary>
        /// <param name="Token">Token de la aplicación que solicita el servicio.</param>
        /// <param name="Sesion">Identificador de la sesion de la aplicación que solicita el servicio.</param>
        /// <param name="TipoDocumentoPOS">Tipo de documento POS.</param>
        /// <param name="FechaInicial">Fecha inicial del intervalo a revisar.</param>
        /// <param name="FechaFinal">Fecha final del intervalo a revisar.</param>
        /// <param name="IdEmpresa">Identificador de la empresa.</param>
        /// <param name="IncluirEnviados">Verdadero para regresar los documentos ya enviados.</param>
        /// <param name="IDInicial">Id con el que se iniciará la numeracion de los documentos regresados</param>
        /// <returns>Documentos pendientes por enviar a Comercial.</returns>
        public static List<EMovimiento> ObtenerMovimientosPendientesDeEnvioComercial(EToken Token, ESesion Sesion, ETipoDocumentoPOS TipoDocumentoPOS, DateTime FechaInicial, DateTime FechaFinal, int IdEmpresa, bool IncluirEnviados, int IDInicial = 0)
        {
            var documentos = new List<EMovimiento>();

            try
            {
                // The IDs number the result consecutively from IDInicial, so a caller can continue
                // a numbering begun by an earlier call; with IDInicial 10 and three qualifying
                // rows the IDs are 10, 11 and 12.
                int id = IDInicial;
                // Only Venta, Pedido, TransferenciaGlobal and InventarioTotal are handled here;
                // any other type returns an empty list without logging anything.
                switch (TipoDocumentoPOS)
                {
                    case ETipoDocumentoPOS.Venta:
                        // When the company setting EnviarPedidosAdminPAQCualquierEstatus is false,
                        // only sales in status Pagado are requested; when it is true, an empty
                        // status string is passed instead.
                        string estatusNuevo = !(LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, IdEmpresa, "EnviarPedidosAdminPAQCualquierEstatus")) ? "Pagado" : "";
                        List<EDetallePedido> detalleVentasNoEnviadas = LNDetallePedido.ObtenerDetalleVentasNoEnviados(Token, Sesion, 0, FechaInicial, FechaFinal, estatusNuevo, false, IdEmpresa, IncluirEnviados);
                        // A null result from the reader is treated like an empty one.
                        if (detalleVentasNoEnviadas != null)
                        {
                            foreach (EDetallePedido detalleVenta in detalleVentasNoEnviadas)
                            {
                                documentos.Add(new EMovimiento(detalleVenta) { ID = id });
                                id++;
                            }
                        }
                        break;
                    case ETipoDocumentoPOS.Pedido:
                        // Order details are always requested with the fixed status ABIERTO,
                        // whatever the company settings.
                        List<EDetallePedido> detallesPedido = LNDetallePedido.ObtenerDetallePedidosNoEnviados(Token, Sesion, 0, FechaInicial, FechaFinal, "ABIERTO", IdEmpresa, IncluirEnviados);
                        if (detallesPedido != null)
                        {
                            foreach (EDetallePedido detallePedido in detallesPedido)
                            {
                                documentos.Add(new EMovimiento(detallePedido) { ID = id });
                                id++;
                            }
                        }
                        break;
                    case ETipoDocumentoPOS.TransferenciaGlobal:
                        List<EDetalleTransferenciaGlobal> detalleTransferenciasNoEnviadas = LNDetalleTransferenciaGlobal.ObtenerDetalleTransferenciaGlobalNoEnviados(Token, Sesion, 0, FechaInicial, FechaFinal, "", IdEmpresa, IncluirEnviados);
                        if (detalleTransferenciasNoEnviadas != null)
                        {
                            foreach (EDetalleTransferenciaGlobal detalleTransferenciaGlobal in detalleTransferenciasNoEnviadas)
                            {
                                // Exit row rule: the transfer must be Surtida or Recibida, its
                                // header must have a nonzero IdDocumentoCONTPAQSalida and
                                // EnviadoACONTPAQ set, and this detail must still have
                                // IdDetalleDocumentoCONTPAQSalida 0. Otherwise the row is included
                                // only when IncluirEnviados is true and the detail already has an
                                // exit id.
                                if (((detalleTransferenciaGlobal.TransferenciaGlobal.EstatusTransferenciaGlobal.EstatusTransferenciaGlobal == "Surtida" || detalleTransferenciaGlobal.TransferenciaGlobal.EstatusTransferenciaGlobal.EstatusTransferenciaGlobal == "Recibida") && (detalleTransferenciaGlobal.TransferenciaGlobal.IdDocumentoCONTPAQSalida != 0 && detalleTransferenciaGlobal.TransferenciaGlobal.EnviadoACONTPAQ && detalleTransferenciaGlobal.IdDetalleDocumentoCONTPAQSalida == 0)) || (IncluirEnviados && detalleTransferenciaGlobal.IdDetalleDocumentoCONTPAQSalida != 0))
                                {
                                    // EsEntrada is set on the same detail object just before each
                                    // EMovimiento is built. A detail that meets both rules is
                                    // therefore added twice, first as exit and then as entry, with
                                    // consecutive IDs.
                                    detalleTransferenciaGlobal.EsEntrada = false;
                                    documentos.Add(new EMovimiento(detalleTransferenciaGlobal) { ID = id });
                                    id++;
                                }
                                // Entry row rule: the transfer must be Recibida, its header must
                                // have a nonzero IdDocumentoCONTPAQEntrada and
                                // EnviadoACONTPAQiEntrada set, and this detail must still have
                                // IdDetalleDocumentoCONTPAQEntrada 0. Otherwise the row is
                                // included only when IncluirEnviados is true and the detail
                                // already has an entry id.
                                if (((detalleTransferenciaGlobal.TransferenciaGlobal.EstatusTransferenciaGlobal.EstatusTransferenciaGlobal == "Recibida") && detalleTransferenciaGlobal.TransferenciaGlobal.IdDocumentoCONTPAQEntrada != 0 && detalleTransferenciaGlobal.TransferenciaGlobal.EnviadoACONTPAQiEntrada && detalleTransferenciaGlobal.IdDetalleDocumentoCONTPAQEntrada == 0) || (IncluirEnviados && detalleTransferenciaGlobal.IdDetalleDocumentoCONTPAQEntrada != 0))
                                {
                                    detalleTransferenciaGlobal.EsEntrada = true;
                                    documentos.Add(new EMovimiento(detalleTransferenciaGlobal) { ID = id });
                                    id++;
                                }
                            }
                        }
                        break;
                    case ETipoDocumentoPOS.InventarioTotal:
                        List<EDetalleInventarioTotalExt> detallesInventarioNoEnviados = LNDetallesInventariosTotales.ObtenerNoEnviados(Token, Sesion, 0, FechaInicial, FechaFinal, IdEmpresa, IncluirEnviados);
                        if (detallesInventarioNoEnviados != null)
                        {
                            foreach (EDetalleInventarioTotalExt detalleInventarioTotal in detallesInventarioNoEnviados)
                            {
                                // Inventory detail goes out as an exit when its difference is
                                // negative, the count's exit flag EnviadoACONTPAQiSalida is set
                                // and the detail has no exit id yet. With IncluirEnviados, it also
                                // goes out when the detail already has an exit id.
                                if (((detalleInventarioTotal.CantidadDiferencia < 0) && detalleInventarioTotal.InventarioTotal.EnviadoACONTPAQiSalida && detalleInventarioTotal.IdDetalleDocumentoCONTPAQSalida == 0) || (IncluirEnviados && detalleInventarioTotal.IdDetalleDocumentoCONTPAQSalida != 0))
                                {
                                    detalleInventarioTotal.EsEntrada = false;
                                    documentos.Add(new EMovimiento(detalleInventarioTotal) { ID = id });
                                    id++;
                                }
                                // The entry side mirrors the exit side with a positive difference
                                // and the entry flags; a zero difference qualifies for neither
                                // unless IncluirEnviados finds an existing id.
                                if (((detalleInventarioTotal.CantidadDiferencia > 0) && detalleInventarioTotal.InventarioTotal.EnviadoACONTPAQiEntrada && detalleInventarioTotal.IdDetalleDocumentoCONTPAQEntrada == 0) || (IncluirEnviados && detalleInventarioTotal.IdDetalleDocumentoCONTPAQEntrada != 0))
                                {
                                    detalleInventarioTotal.EsEntrada = true;
                                    documentos.Add(new EMovimiento(detalleInventarioTotal) { ID = id });
                                    id++;
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                documentos.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.ObtenerDocumentosParaEnvioComercial");
            }

            return documentos;
        }

        /// <summary>
        /// Metodo para obtener los documentos pendientes por enviar a Comercial.
        /// </summary>
        /// <param name="Token">Token de la aplicación que solicita el servicio.</param>
        /// <param name="Sesion">Identificador de la sesion de la aplicación que solicita el servicio.</param>
        /// <param name="TipoDocumentoPOS">Tipo de documento POS.</param>
        /// <param name="FechaInicial">Fecha inicial del intervalo a revisar.</param>
        /// <param name="FechaFinal">Fecha final del intervalo a revisar.</param>
        /// <param name="IdEmpresa">Identificador de la empresa.</param>
        /// <param name="IncluirEnviados">Verdadero para regresar los documentos ya enviados.</param>
        /// <returns>Documentos pendientes por enviar a Comercial.</returns>
        public static List<EMovimiento> ObtenerDocumentosPendientesDeEnvioComercial(EToken Token, ESesion Sesion, ETipoDocumentoPOS TipoDocumentoPOS, DateTime FechaInicial, DateTime FechaFinal, int IdEmpresa, bool IncluirEnviados, string Estatus, string lstIdDoctosCONTPAQi)
        {
            // Works on whole documents rather than detail rows, and accepts lstIdDoctosCONTPAQi, a
            // comma-separated list of ids that narrows transfers and inventory counts to specific
            // documents.
            var documentos = new List<EMovimiento>();

            try
            {
                // Numbering here always starts at 0; this method has no IDInicial parameter.
                int id = 0;

                // Venta, Pedido, TransferenciaGlobal, InventarioTotal and Pago are handled; any
                // other type returns an empty list.
                switch (TipoDocumentoPOS)
                {
                    case ETipoDocumentoPOS.Venta:
                        // The caller's Estatus is replaced by Pagado only when
                        // EnviarPedidosAdminPAQCualquierEstatus is false; when it is true, the
                        // given Estatus is passed through unchanged.
                        if (!(LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, IdEmpresa, "EnviarPedidosAdminPAQCualquierEstatus")))
                            Estatus = "Pagado";
                        List<EPedido> ventasNoEnviadas = LNPedido.ObtenerVentasNoEnviadas(Token, Sesion, FechaInicial, FechaFinal, 0, Estatus, false, IdEmpresa, IncluirEnviados, lstIdDoctosCONTPAQi);
                        if (ventasNoEnviadas != null)
                        {
                            foreach (EPedido venta in ventasNoEnviadas)
                            {
                                documentos.Add(new EMovimiento(venta) { ID = id });
                                id++;
                            }
                        }
                        break;
                    case ETipoDocumentoPOS.Pedido:
                        // Orders use the caller's Estatus as given, with no company setting
                        // involved.
                        List<EPedido> pedidosNoEnviados = LNPedido.ObtenerPedidosNoEnviados(Token, Sesion, FechaInicial, FechaFinal, 0, Estatus, IdEmpresa, IncluirEnviados, lstIdDoctosCONTPAQi);
                        if (pedidosNoEnviados != null)
                        {
                            foreach (EPedido pedido in pedidosNoEnviados)
                            {
                                documentos.Add(new EMovimiento(pedido) { ID = id });
                                id++;
                            }
                        }
                        break;
                    case ETipoDocumentoPOS.TransferenciaGlobal:
                        List<ETransferenciaGlobal> transferenciasNoEnviadas = LNTransferenciaGlobal.ObtenerTransferenciasGlobalesNoEnviadas(Token, Sesion, 0, FechaInicial, FechaFinal, "", IdEmpresa, IncluirEnviados, lstIdDoctosCONTPAQi);
                        // The transfer branch requires lstIdDoctosCONTPAQi to be non-null; when it
                        // is null, no transfer is added even if the reader returned rows.
                        if (transferenciasNoEnviadas != null && lstIdDoctosCONTPAQi != null)
                        {
                            // Splitting an empty string yields one empty element, so the Any check
                            // below turns the id filter off; "12,15" yields "12" and "15" and
                            // turns it on.
                            string[] IdsDoctoCONTPAQi = lstIdDoctosCONTPAQi.Split(',');
                            // When the filter is on, a side is kept only if its document id,
                            // turned into text, is an exact element of the list. A list written as
                            // "12, 15" would hold " 15", which does not match 15.
                            bool fActualizarPorIdDocumento = IdsDoctoCONTPAQi.Any(s => !string.IsNullOrEmpty(s));
                            foreach (ETransferenciaGlobal transferenciaGlobal in transferenciasNoEnviadas)
                            {
                                // The exit side is matched against IdDocumentoCONTPAQSalida and
                                // the entry side below against IdDocumentoCONTPAQEntrada, so a
                                // filter may select one side of a transfer and not the other.
                                if ((!fActualizarPorIdDocumento || (fActualizarPorIdDocumento && IdsDoctoCONTPAQi.Contains(transferenciaGlobal.IdDocumentoCONTPAQSalida.ToString()))))
                                {
                                    // An exit record is added for a Surtida transfer, or for any
                                    // already sent transfer when IncluirEnviados is true. It is
                                    // also added for a Recibida transfer that has neither an exit
                                    // document id nor EnviadoACONTPAQ set, so the missing exit is
                                    // produced before the entry.
                                    if (((transferenciaGlobal.EstatusTransferenciaGlobal.EstatusTransferenciaGlobal == "Surtida") || (IncluirEnviados && transferenciaGlobal.EnviadoACONTPAQ)) || (((transferenciaGlobal.EstatusTransferenciaGlobal.EstatusTransferenciaGlobal == "Recibida")) && transferenciaGlobal.IdDocumentoCONTPAQSalida == 0 && !transferenciaGlobal.EnviadoACONTPAQ))
                                    {
                                        // As in the detail method, EsEntrada is set on the same
                                        // object just before each wrap, so one transfer can
                                        // produce an exit and an entry record with consecutive
                                        // IDs.
                                        transferenciaGlobal.EsEntrada = false;
                                        documentos.Add(new EMovimiento(transferenciaGlobal) { ID = id });
                                        id++;
                                    }
                                }
                                if ((!fActualizarPorIdDocumento || (fActualizarPorIdDocumento && IdsDoctoCONTPAQi.Contains(transferenciaGlobal.IdDocumentoCONTPAQEntrada.ToString()))))
                                {
                                    // The entry side depends only on status Recibida; it does not
                                    // check any sent flag or IncluirEnviados.
                                    if (transferenciaGlobal.EstatusTransferenciaGlobal.EstatusTransferenciaGlobal == "Recibida")
                                    {
                                        transferenciaGlobal.EsEntrada = true;
                                        documentos.Add(new EMovimiento(transferenciaGlobal) { ID = id });
                                        id++;
                                    }
                                }
                            }
                        }
                        break;
                    case ETipoDocumentoPOS.InventarioTotal:
                        List<EInventarioTotal> inventariosTotalesNoEnviados = LNInventariosTotales.ObtenerNoEnviados(Token, Sesion, 0, FechaInicial, FechaFinal, IdEmpresa, IncluirEnviados, lstIdDoctosCONTPAQi);
                        // The same non-null requirement on lstIdDoctosCONTPAQi applies to
                        // inventory counts.
                        if (inventariosTotalesNoEnviados != null && lstIdDoctosCONTPAQi != null)
                        {
                            string[] IdsDoctoCONTPAQi = lstIdDoctosCONTPAQi.Split(',');
                            bool fActualizarPorIdDocumento = IdsDoctoCONTPAQi.Any(s => !string.IsNullOrEmpty(s));
                            foreach (EInventarioTotal inventarioTotal in inventariosTotalesNoEnviados)
                            {
                                if ((!fActualizarPorIdDocumento || (fActualizarPorIdDocumento && IdsDoctoCONTPAQi.Contains(inventarioTotal.IdDocumentoCONTPAQSalida.ToString()))))
                                {
                                    // An exit record is produced when CantidadFaltante is negative
                                    // and the exit has not been sent, or when IncluirEnviados is
                                    // true and it has been sent.
                                    if (((inventarioTotal.CantidadFaltante < 0) && !inventarioTotal.EnviadoACONTPAQiSalida) || (IncluirEnviados && inventarioTotal.EnviadoACONTPAQiSalida))
                                    {
                                        inventarioTotal.EsEntrada = false;
                                        documentos.Add(new EMovimiento(inventarioTotal) { ID = id });
                                        id++;
                                    }
                                }
                                if ((!fActualizarPorIdDocumento || (fActualizarPorIdDocumento && IdsDoctoCONTPAQi.Contains(inventarioTotal.IdDocumentoCONTPAQEntrada.ToString()))))
                                {
                                    // An entry record is produced when CantidadSobrante is
                                    // positive and the entry has not been sent, or when
                                    // IncluirEnviados is true and it has been sent; a count with
                                    // both a shortage and a surplus yields two records.
                                    if (((inventarioTotal.CantidadSobrante > 0) && !inventarioTotal.EnviadoACONTPAQiEntrada) || (IncluirEnviados && inventarioTotal.EnviadoACONTPAQiEntrada))
                                    {
                                        inventarioTotal.EsEntrada = true;
                                        documentos.Add(new EMovimiento(inventarioTotal) { ID = id });
                                        id++;
                                    }
                                }
                            }
                        }
                        break;
                    case ETipoDocumentoPOS.Pago:
                        // Payments have no exit/entry split; lstIdDoctosCONTPAQi is passed only to
                        // the reader, and each returned payment is wrapped once.
                        List<EPago> pagosNoEnviados = LNPagos.ObtenerPagosNoEnviados(Token, Sesion, FechaInicial, FechaFinal, IdEmpresa, IncluirEnviados, lstIdDoctosCONTPAQi);
                        if (pagosNoEnviados != null)
                        {
                            foreach (EPago pago in pagosNoEnviados)
                            {
                                documentos.Add(new EMovimiento(pago) { ID = id });
                                id++;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Partial results are discarded on any error, and the caller receives an empty
                // list with the exception recorded in the log.
                documentos.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.ObtenerDocumentosParaEnvioComercial");
            }

            return documentos;
        }
        #endregion
    }
}
