/*
 * Imports sales documents from spreadsheet tables into orders, together with their line movements,
 * per-line taxes and per-line characteristics. The caller passes four DataTables linked by a
 * document id column and a movement id column, plus four Progreso reporters, one per table, which
 * receive each row's success or error and a closing summary. For each document row, the warehouse
 * and client are matched against lists loaded once, the order is created, and then each matching
 * movement becomes an order detail whose taxes and characteristics are found by movement id. When
 * a document or movement cannot be created, its dependent rows are still reported as errors so the
 * tallies cover them.
 */
using IxdeRex.Entidades;
using IxdeRex.LogicaNegocios;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
    public static partial class Documentos
    {
        public static partial class Migrador
        {
            /// <summary>
            /// Entry point for the whole import. Documents drive the run: with no document table
            /// nothing is imported and every reporter is closed with a "nothing added" step. Only
            /// documents of type Pedido create records.
            /// </summary>
            public static void ImportarDesdeExcel(EToken Token, ESesion Sesion, DataTable dtDocumentos, DataTable dtMovimientos, DataTable dtMovimientosImpuestos, DataTable dtMovimientosCaracteristicas, Progreso ReportarProgresoDocumentos, Progreso ReportarProgresoMovimientos, Progreso ReportarProgresoMovimientosImp, Progreso ReportarProgresoMovimientosCar, ETipoDocumentoPOS TipoDocumento, Dictionary<string, int> dcAsociacionVendedores, Dictionary<string, int> dcAsociacionCajas)
            {
                //Validaciones
                if (Token == null || Sesion == null)
                {
                    // When both are null the message names the token, because it is checked first.
                    throw new ArgumentNullException(Token == null ? "token" : "Sesión");
                }
                // All four reporters are used unconditionally further down, even for tables that
                // were not supplied, so each must exist before any work starts.
                if (ReportarProgresoDocumentos == null || ReportarProgresoMovimientos == null || ReportarProgresoMovimientosImp == null || ReportarProgresoMovimientosCar == null)
                {
                    // The nested conditional reports the first null reporter in parameter order:
                    // documents, movements, taxes, characteristics.
                    throw new ArgumentNullException(ReportarProgresoDocumentos == null ? "ReportarProgresoDocumentos" : (ReportarProgresoMovimientos == null ? "ReportarProgresoMovimientos" : (ReportarProgresoMovimientosImp == null ? "ReportarProgresoMovimientosImp" : "ReportarProgresoMovimientosCar")));
                }
                // The dictionaries translate the seller and cash-register text found in each
                // document row into ids; TryGetValue is later called on them directly, so null has
                // to be rejected here.
                if (dcAsociacionVendedores == null || dcAsociacionCajas == null)
                {
                    throw new ArgumentNullException(dcAsociacionVendedores == null ? "Asociación Vendedores" : "Asociación Cajas");
                }
                // A null document table skips the whole import and goes to the else branch at the
                // end, which only closes the reporters.
                if (dtDocumentos != null)
                {
                    // The opening step reports the row count, and TotalRegistros is set to the
                    // same count so the reporter can relate later success and error marks to the
                    // total.
                    ReportarProgresoDocumentos.Add(new PasoProgreso("Importando " + dtDocumentos.Rows.Count.ToString() + " Documentos.", EEstatusProgreso.Progreso, ""));
                    ReportarProgresoDocumentos.TotalRegistros = dtDocumentos.Rows.Count;
                    // With no movement table none of the three child reporters will get real work,
                    // so each is closed right away. The tax and characteristic reporters still
                    // receive another step from the checks that follow.
                    if (dtMovimientos == null)
                    {
                        ReportarProgresoMovimientos.Add(new PasoProgreso("No ha agregado ningún movimiento.", EEstatusProgreso.Terminado, ""));
                        ReportarProgresoMovimientosImp.Add(new PasoProgreso("No ha agregado ningún movimiento.", EEstatusProgreso.Terminado, ""));
                        ReportarProgresoMovimientosCar.Add(new PasoProgreso("No ha agregado ningún movimiento.", EEstatusProgreso.Terminado, ""));
                    }
                    else
                    {
                        ReportarProgresoMovimientos.Add(new PasoProgreso("Importando " + dtMovimientos.Rows.Count.ToString() + " Movimientos.", EEstatusProgreso.Progreso, ""));
                        ReportarProgresoMovimientos.TotalRegistros = dtMovimientos.Rows.Count;
                    }
                    // The tax table is independent of the movement table here: a tax table can be
                    // announced even when movements are null, although its rows are only processed
                    // through movements.
                    if (dtMovimientosImpuestos == null)
                    {
                        ReportarProgresoMovimientosImp.Add(new PasoProgreso("No ha agregado ningún movimiento impuesto.", EEstatusProgreso.Terminado, ""));
                    }
                    else
                    {
                        ReportarProgresoMovimientosImp.Add(new PasoProgreso("Importando " + dtMovimientosImpuestos.Rows.Count.ToString() + " Movimientos Impuestos.", EEstatusProgreso.Progreso, ""));
                        ReportarProgresoMovimientosImp.TotalRegistros = dtMovimientosImpuestos.Rows.Count;
                    }
                    if (dtMovimientosCaracteristicas == null)
                    {
                        ReportarProgresoMovimientosCar.Add(new PasoProgreso("No ha agregado ningún movimiento característica.", EEstatusProgreso.Terminado, ""));
                    }
                    else
                    {
                        ReportarProgresoMovimientosCar.Add(new PasoProgreso("Importando " + dtMovimientosCaracteristicas.Rows.Count.ToString() + " Movimientos Características.", EEstatusProgreso.Progreso, ""));
                        ReportarProgresoMovimientosCar.TotalRegistros = dtMovimientosCaracteristicas.Rows.Count;
                    }

                    // Warehouses and clients are loaded once, before the loop, so each document
                    // row is matched in memory instead of with a query per row.
                    List<EAlmacen> listaAlmacenes = LNAlmacen.ObtenerAlmacenes(Token, Sesion, Sesion.IdEmpresa);
                    List<EClienteAgil> listaClientes = LNCliente.ObtenerPorEmpresa(Token, Sesion, Sesion.IdEmpresa);
                    foreach (DataRow drDocumento in dtDocumentos.Rows)
                    {
                        // Names are trimmed on both sides before comparing, and the first match
                        // wins. No match leaves Almacen null, which sends the document to the
                        // error branch below.
                        EAlmacen Almacen = (from r in listaAlmacenes.AsEnumerable()
                                            where r.Almacen.Trim() == drDocumento["Almacén"].ToString().Trim()
                                            select r).FirstOrDefault();
                        // Clients are matched by client number against the document's client code
                        // column, trimmed on both sides. A missing client yields null.
                        EClienteAgil Cliente = (from r in listaClientes.AsEnumerable()
                                            where r.NumeroCliente.Trim() == drDocumento["Código_Cliente"].ToString().Trim()
                                            select r).FirstOrDefault();
                        // The empty table is the default, so the movement loops below simply run
                        // zero times when the document has no movements or no movement table was
                        // given.
                        DataTable dtMovimientosDocumento = new DataTable();
                        if (dtMovimientos != null)
                        {
                            // Selects this document's movements by comparing both id columns as
                            // integers. A value that cannot be converted, such as an empty cell,
                            // throws and stops the whole import.
                            var queryMovimientosDocumento = dtMovimientos.AsEnumerable().Where(r => Convert.ToInt32(r["IdDocumento_CONTPAQi"]) == Convert.ToInt32(drDocumento["IdDocumento_CONTPAQi"]));
                            // CopyToDataTable throws on an empty sequence, so it is called only
                            // when at least one movement matched.
                            if (queryMovimientosDocumento.Any())
                            {
                                dtMovimientosDocumento = queryMovimientosDocumento.CopyToDataTable();
                            }
                        }
                        // A document is created only when both the warehouse and the client were
                        // found with positive ids; otherwise the document and all its dependent
                        // rows are reported as errors.
                        if (Almacen != null && Almacen.IdAlmacen > 0 && Cliente != null && Cliente.IdCliente > 0)
                        {
                            // Documents of any other type neither create records nor get a success
                            // or error mark.
                            if (TipoDocumento == ETipoDocumentoPOS.Pedido)
                            {
                                int IdVendedor;
                                // TryGetValue sets the out value to 0 when the key is absent, so a
                                // seller missing from the mapping gives the order seller id 0
                                // rather than an exception. The register lookup on the next lines
                                // works the same way.
                                dcAsociacionVendedores.TryGetValue(drDocumento["Vendedor"].ToString().Trim(), out IdVendedor);
                                int IdCaja;
                                dcAsociacionCajas.TryGetValue(drDocumento["Caja"].ToString().Trim(), out IdCaja);
                                // The reference joins a fixed prefix, the series and folio with no
                                // space between them, then a space and the source reference. For
                                // example, series "A", folio "15" and reference "X1" give the
                                // prefix followed by "A15 X1". Folio must convert to an integer
                                // and the exchange-rate value to a decimal, or the conversion
                                // throws.
                                EPedidoAgregar elPedido = new EPedidoAgregar()
                                {
                                    IdAlmacen = Almacen.IdAlmacen,
                                    IdCliente = Cliente.IdCliente,
                                    IdEstatusPedido = 1,
                                    Referencia = "PVCQi:" + drDocumento["Serie"].ToString().Trim() + drDocumento["Folio"].ToString().Trim() + " " + drDocumento["Referencia"].ToString().Trim(),
                                    IdVendedor = IdVendedor,
                                    ClaveMonedaExtranjera = drDocumento["Moneda"].ToString().Trim(),
                                    ValorTipoCambio = Convert.ToDecimal(drDocumento["Valor_Tipo_Cambio"]),
                                    IdCaja = IdCaja,
                                    CorteCaja = true,
                                    Serie = drDocumento["Serie"].ToString().Trim(),
                                    Folio = Convert.ToInt32(drDocumento["Folio"])
                                };
                                // The returned table is the only success signal checked: one or
                                // more rows means the order was created, and its first cell holds
                                // the new order id.
                                DataTable dtResultado = LNPedido.AgregarPedidoRetDT(Token, Sesion, elPedido);
                                if (dtResultado.Rows.Count > 0)
                                {
                                    // The document is counted as a success as soon as the order
                                    // exists, before its observations, status, payment mode and
                                    // movements are written.
                                    MarcarRegistroComoExito(ReportarProgresoDocumentos, "Documentos");
                                    int IdPedido = Convert.ToInt32(dtResultado.Rows[0][0]);
                                    // These three follow-up updates run in sequence on the new id
                                    // and their results are not checked, so a failure in any of
                                    // them still leaves the document marked as a success.
                                    LNPedido.ActualizarObservaciones(Token, Sesion, IdPedido, drDocumento["Observaciones"].ToString().Trim());
                                    LNPedido.ActualizarEstatusPedido(Token, Sesion, IdPedido, drDocumento["Estatus"].ToString().Trim());
                                    // The payment-mode text is mapped to a code: exactly "CONTADO"
                                    // after trimming gives "2", and any other value, including an
                                    // empty cell, gives "1".
                                    LNPedido.ActualizarModalidadPago(Token, Sesion, IdPedido, drDocumento["Modalidad_Pago"].ToString().Trim() == "CONTADO" ? "2" : "1");
                                    //Ya con el pedido dentro insertamos los movimientos
                                    foreach (DataRow drMovimiento in dtMovimientosDocumento.Rows)
                                    {
                                        //Variable que nos sirve para saber si el detalle pedido tiene caracteristicas
                                        Boolean TieneCaracteristicas = false;
                                        //Buscamos el producto en el detalle del pedido
                                        DataTable dtProducto = LNProductos.ObtenerProductoPorNumeroProducto(Token, Sesion, drMovimiento["Código_Producto"].ToString().Trim(), Sesion.IdEmpresa);
                                        // The conversion factor is quantity divided by base
                                        // quantity, with a base of zero treated as 1 to avoid
                                        // division by zero. For example, quantity 12 with base 1
                                        // gives 12, quantity 3 with base 0 gives 3, and quantity 2
                                        // with base 4 gives 0.5.
                                        decimal valorConversionDetallePedido = Convert.ToDecimal(drMovimiento["Cantidad"]) / (Convert.ToDecimal(drMovimiento["Cantidad_Base"]) == 0 ? 1 : Convert.ToDecimal(drMovimiento["Cantidad_Base"]));

                                        //Si el producto existe entonces agregamos sus detalles
                                        if (dtProducto.Rows.Count > 0)
                                        {
                                            // Characteristics are folded into the detail's
                                            // observations text, so this string stays empty when
                                            // the movement has none.
                                            String strCaracteristicas = "";
                                            // Each movement scans the whole characteristics table
                                            // for its movement id; the integer conversion throws
                                            // on an unconvertible id cell, just as in the movement
                                            // lookup.
                                            if (dtMovimientosCaracteristicas != null && dtMovimientosCaracteristicas.Rows.Count > 0)
                                            {

                                                var queryCaracteristicasDetalle = dtMovimientosCaracteristicas.AsEnumerable().Where(r => Convert.ToInt32(r["IdMovimiento_CONTPAQi"]) == Convert.ToInt32(drMovimiento["IdMovimiento_CONTPAQi"]));
                                                if (queryCaracteristicasDetalle.Any())
                                                {
                                                    // Only the first matching characteristics row is
                                                    // read; any further rows for the same movement are
                                                    // ignored.
                                                    DataTable dtCaracteristicasDetalle = queryCaracteristicasDetalle.CopyToDataTable();
                                                    String strCaracteristicasDetalle = "";
                                                    //Validamos que venga informada y le quitamos los espacios
                                                    String Caracteristica = String.IsNullOrWhiteSpace(dtCaracteristicasDetalle.Rows[0]["Descripción_Característica_1"].ToString()) ? "" : dtCaracteristicasDetalle.Rows[0]["Descripción_Característica_1"].ToString().Trim();

                                                    // Blank or whitespace-only descriptions become empty
                                                    // strings and the rest are trimmed, the same rule as
                                                    // for the first description.
                                                    String Caracteristica2 = String.IsNullOrWhiteSpace(dtCaracteristicasDetalle.Rows[0]["Descripción_Característica_2"].ToString()) ? "" : dtCaracteristicasDetalle.Rows[0]["Descripción_Característica_2"].ToString().Trim();

                                                    String Caracteristica3 = String.IsNullOrWhiteSpace(dtCaracteristicasDetalle.Rows[0]["Descripción_Característica_3"].ToString()) ? "" : dtCaracteristicasDetalle.Rows[0]["Descripción_Característica_3"].ToString().Trim();

                                                    // The three descriptions are joined with "/", and
                                                    // the separator is added whenever the text built so
                                                    // far is not empty, even if the next part is empty.
                                                    // For example, "", "Azul", "G" gives "Azul/G", and
                                                    // "Rojo", "M", "" gives "Rojo/M/".
                                                    strCaracteristicasDetalle = Caracteristica;
                                                    strCaracteristicasDetalle = strCaracteristicasDetalle + (strCaracteristicasDetalle == "" ? Caracteristica2 : "/" + Caracteristica2);
                                                    strCaracteristicasDetalle = strCaracteristicasDetalle + (strCaracteristicasDetalle == "" ? Caracteristica3 : "/" + Caracteristica3);
                                                    strCaracteristicas = strCaracteristicasDetalle;
                                                    // The flag is set whenever a matching
                                                    // characteristics row exists, even if all three
                                                    // descriptions were blank. It later decides whether
                                                    // a characteristic success is counted.
                                                    TieneCaracteristicas = true;
                                                }
                                            }
                                            // The detail is built from the movement row with IEPS,
                                            // package id and exchange rate fixed at 0, 0 and 1.
                                            // Observations put the characteristic text before the
                                            // movement's own observations, separated by a space,
                                            // and trimmed so an empty side leaves no stray space.
                                            EDetallePedidoAgregar EntidadDetallePedido = new EDetallePedidoAgregar()
                                            {
                                                IdPedido = IdPedido,
                                                IdAlmacen = Almacen.IdAlmacen,
                                                IdProducto = Convert.ToInt32(dtProducto.Rows[0]["IdProducto"]),
                                                Cantidad = Convert.ToDecimal(drMovimiento["Cantidad"]),
                                                PrecioUnitario = Convert.ToDecimal(drMovimiento["Precio_Unitario"]),
                                                PorcDescuento = Convert.ToDecimal(drMovimiento["Porcentaje_Descuento"]),
                                                IEPS = 0,
                                                Observaciones = (strCaracteristicas + " " + drMovimiento["Observaciones"].ToString()).Trim(),
                                                IdPaquete = 0,
                                                FactorConversion = valorConversionDetallePedido,
                                                ClaveUnidad = drMovimiento["Clave_Unidad"].ToString().Trim(),
                                                ClaveUnidadBase = drMovimiento["Clave_Unidad_Base"].ToString().Trim(),
                                                CantidadBase = Convert.ToDecimal(drMovimiento["Cantidad_Base"]),
                                                ValorTipoCambioPrecioProducto = 1,
                                                PromocionesAplicadas = ""
                                            };
                                            //El detallepedido va dentro del pedido
                                            Boolean exito = LNDetallePedido.AgregarDetallePedido(Token, Sesion, EntidadDetallePedido, false, 0).Exito;
                                            // Only the Exito flag of the result is checked. When
                                            // it is false, every dependent row of this movement is
                                            // reported as an error in the else branch.
                                            if (exito)
                                            {
                                                //El detalle pedido si se agrego
                                                MarcarRegistroComoExito(ReportarProgresoMovimientos, "Movimientos");
                                                // After the detail exists, this extra update is
                                                // passed the product's category and id, the
                                                // warehouse, the base quantity, the unit keys and
                                                // the same conversion factor used when the detail
                                                // was built.
                                                DetallePedido.ActualizarDetallePedidoPVContpaq(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(dtProducto.Rows[0]["IdTipoCategoriaProducto"]), Convert.ToInt32(dtProducto.Rows[0]["IdProducto"]), Almacen.IdAlmacen, Convert.ToDecimal(drMovimiento["Cantidad_Base"]), IdPedido, drMovimiento["Clave_Unidad"].ToString().Trim(), drMovimiento["Clave_Unidad_Base"].ToString().Trim(), valorConversionDetallePedido);
                                                // A characteristics success is counted only when the
                                                // detail was created and a characteristics row was
                                                // found; no separate characteristic insert happens
                                                // here, since the text already went into the
                                                // observations.
                                                if (TieneCaracteristicas)
                                                {
                                                    MarcarRegistroComoExito(ReportarProgresoMovimientosCar, "Movimientos Características");
                                                }
                                                // Aqui sigue la importacion de los movimientos impuestos
                                                if (dtMovimientosImpuestos != null && dtMovimientosImpuestos.Rows.Count > 0)
                                                {
                                                    // Taxes are read only when the detail was created.
                                                    // Every matching tax row is processed, unlike
                                                    // characteristics, where only the first row is used.
                                                    var queryMovimientosImpuestosMovimiento = dtMovimientosImpuestos.AsEnumerable().Where(r => Convert.ToInt32(r["IdMovimiento_CONTPAQi"]) == Convert.ToInt32(drMovimiento["IdMovimiento_CONTPAQi"]));
                                                    if (queryMovimientosImpuestosMovimiento.Any())
                                                    {
                                                        DataTable dtMovimientosImpuestosMovimiento = queryMovimientosImpuestosMovimiento.CopyToDataTable();
                                                        foreach (DataRow drMovimientoImpuesto in dtMovimientosImpuestosMovimiento.Rows)
                                                        {
                                                            // Each tax row is passed with its base, tax, factor
                                                            // type, rate, amount, breakdown, apply-on, order and
                                                            // identifier values, together with the detail id and
                                                            // order id taken from the detail entity.
                                                            Boolean Exito = DetallePedidoImpuestos.AgregarDetallePedidoImpuestoConfigImpu(
                                                                Token.IdLicencia,
                                                                Token.IdUsuario,
                                                                EntidadDetallePedido.IdDetallePedido,
                                                                drMovimientoImpuesto["Tipo"].ToString().Trim(),
                                                                Convert.ToDecimal(drMovimientoImpuesto["Base"]),
                                                                drMovimientoImpuesto["Impuesto"].ToString().Trim(),
                                                                drMovimientoImpuesto["TipoFactor"].ToString().Trim(),
                                                                drMovimientoImpuesto["TipoFactor"].ToString().Trim() == "Tasa" ? Convert.ToDecimal(drMovimientoImpuesto["TasaOCuota"]) / 100 : Convert.ToDecimal(drMovimientoImpuesto["TasaOCuota"]),
                                                                Convert.ToDecimal(drMovimientoImpuesto["Importe"]),
                                                                drMovimientoImpuesto["Desglosar"].ToString().Trim(),
                                                                drMovimientoImpuesto["AplicarEn"].ToString().Trim(),
                                                                Convert.ToInt32(drMovimientoImpuesto["Orden"]),
                                                                drMovimientoImpuesto["Identificador"].ToString().Trim(),
                                                                EntidadDetallePedido.IdPedido);
                                                            // Each tax row is counted on its own, so one
                                                            // movement can add both successes and errors to the
                                                            // tax reporter.
                                                            if (!Exito)
                                                            {
                                                                // The error message identifies the movement number
                                                                // together with the document's series and folio.
                                                                MarcarRegistroComoError(ReportarProgresoMovimientosImp, "Movimientos Impuestos", string.Format("Ocurrió un error al agregar el movimiento impuesto del movimiento {0} de la venta {1} {2}", drMovimiento["Número_Movimiento"], drDocumento["Serie"], drDocumento["Folio"]));

                                                            }
                                                            else
                                                            {
                                                                // One success is counted per tax row inserted, not
                                                                // per movement.
                                                                MarcarRegistroComoExito(ReportarProgresoMovimientosImp, "Movimientos Impuestos");
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                //El detalle pedido no se agrego entonces no se puede procesar su detalle
                                                MarcarRegistroComoError(ReportarProgresoMovimientos, "Movimientos", string.Format("Ocurrió un error agregar el movimiento {0}", drMovimiento["Número_Movimiento"]));
                                                // When the detail failed, its characteristics are
                                                // reported as one error if any matching row exists,
                                                // mirroring the single success counted on the
                                                // success path.
                                                if (dtMovimientosCaracteristicas != null && dtMovimientosCaracteristicas.Rows.Count > 0)
                                                {
                                                    var queryMovimientosCaracteristicasMovimiento = dtMovimientosCaracteristicas.AsEnumerable().Where(r => Convert.ToInt32(r["IdMovimiento_CONTPAQi"]) == Convert.ToInt32(drMovimiento["IdMovimiento_CONTPAQi"]));
                                                    if (queryMovimientosCaracteristicasMovimiento.Any())
                                                    {
                                                        MarcarRegistroComoError(ReportarProgresoMovimientosCar, "Movimientos Características", string.Format("No es posible agregar el movimiento característica: No se fue posible agregar el movimiento característica {0} de la venta {1} {2} ", drMovimiento["Número_Movimiento"], drDocumento["Serie"], drDocumento["Folio"]));
                                                    }
                                                }
                                                // Every tax row of the failed movement is reported
                                                // as its own error, so the tax reporter's counts
                                                // match the number of tax rows rather than the
                                                // number of movements.
                                                if (dtMovimientosImpuestos != null && dtMovimientosImpuestos.Rows.Count > 0)
                                                {
                                                    var queryMovimientosImpuestosMovimientoNoAgregados = dtMovimientosImpuestos.AsEnumerable().Where(r => Convert.ToInt32(r["IdMovimiento_CONTPAQi"]) == Convert.ToInt32(drMovimiento["IdMovimiento_CONTPAQi"]));
                                                    if (queryMovimientosImpuestosMovimientoNoAgregados.Any())
                                                    {
                                                        DataTable dtMovimientosImpuestosMovimiento = queryMovimientosImpuestosMovimientoNoAgregados.CopyToDataTable();
                                                        foreach (DataRow drMovimientoImpuesto in dtMovimientosImpuestosMovimiento.Rows)
                                                        {
                                                            MarcarRegistroComoError(ReportarProgresoMovimientosImp, "Movimientos Impuestos", string.Format("No es posible agregar el movimiento impuesto: No se fue posible agregar el movimiento {0} de la venta {1} {2}", drMovimiento["Número_Movimiento"], drDocumento["Serie"], drDocumento["Folio"]));
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            //En el caso de que un producto no exista se registra en la bitacora y el ciclo continua
                                            LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, string.Format("No se importo el movimiento {0} del documento: {1} {2} porque el producto {3} no existe.", drMovimiento["Número_Movimiento"], drDocumento["Serie"], drDocumento["Folio"], drMovimiento["Código_Producto"]), "", "Sincronizaciones.Documentos.Migrador.ImportarDesdeExcel");
                                        }
                                    }
                                }
                                else
                                {
                                    // When the order could not be created, every movement of the
                                    // document and each of their characteristic and tax rows are
                                    // reported as errors, so no dependent row goes unaccounted
                                    // for.
                                    MarcarRegistroComoError(ReportarProgresoDocumentos, "Documentos", string.Format("Ocurrió un error al agregar el documento {0} {1}", drDocumento["Serie"], drDocumento["Folio"]));
                                    // This loop repeats the per-movement error reporting used for
                                    // failed details: one movement error, at most one
                                    // characteristics error, and one error per tax row.
                                    foreach (DataRow drMovimiento in dtMovimientosDocumento.Rows)
                                    {
                                        MarcarRegistroComoError(ReportarProgresoMovimientos, "Movimientos", string.Format(" No es posible agregar el movimiento {0}: No se fue posible agregar la venta {1} {2}", drMovimiento["Número_Movimiento"], drDocumento["Serie"], drDocumento["Folio"]));
                                        if (dtMovimientosCaracteristicas != null && dtMovimientosCaracteristicas.Rows.Count > 0)
                                        {
                                            var queryMovimientosCaracteristicasMovimiento = dtMovimientosCaracteristicas.AsEnumerable().Where(r => Convert.ToInt32(r["IdMovimiento_CONTPAQi"]) == Convert.ToInt32(drMovimiento["IdMovimiento_CONTPAQi"]));
                                            if (queryMovimientosCaracteristicasMovimiento.Any())
                                            {
                                                MarcarRegistroComoError(ReportarProgresoMovimientosCar, "Movimientos Características", string.Format("No es posible agregar el movimiento característica: No se fue posible agregar el movimiento característica {0} de la venta {1} {2}", drMovimiento["Número_Movimiento"], drDocumento["Serie"], drDocumento["Folio"]));
                                            }
                                        }
                                        if (dtMovimientosImpuestos != null && dtMovimientosImpuestos.Rows.Count > 0)
                                        {
                                            var queryMovimientosImpuestosMovimiento = dtMovimientosImpuestos.AsEnumerable().Where(r => Convert.ToInt32(r["IdMovimiento_CONTPAQi"]) == Convert.ToInt32(drMovimiento["IdMovimiento_CONTPAQi"]));
                                            if (queryMovimientosImpuestosMovimiento.Any())
                                            {
                                                DataTable dtMovimientosImpuestosMovimiento = queryMovimientosImpuestosMovimiento.CopyToDataTable();
                                                foreach (DataRow drMovimientoImpuesto in dtMovimientosImpuestosMovimiento.Rows)
                                                {
                                                    MarcarRegistroComoError(ReportarProgresoMovimientosImp, "Movimientos Impuestos", string.Format("No es posible agregar el movimiento impuesto: No se fue posible agregar el movimiento {0} de la venta {1} {2}", drMovimiento["Número_Movimiento"], drDocumento["Serie"], drDocumento["Folio"]));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            //Almacén/cliente no existe entonces documento con error
                            // y todos sus movimientos también

                            string Mensaje = "";
                            // The message names the warehouse only when the client was found. If
                            // the client is missing, or both are missing, the client is named.
                            if (Cliente != null && Cliente.IdCliente > 0)
                            {
                                Mensaje = "Error al importar el documento: " + drDocumento["Serie"].ToString().Trim() + " " + drDocumento["Folio"].ToString().Trim() + ", El Almacén: " + drDocumento["Almacén"].ToString().Trim() + " no existe";
                            }
                            else
                            {
                                Mensaje = "Error al importar el documento: " + drDocumento["Serie"].ToString().Trim() + " " + drDocumento["Folio"].ToString().Trim() + ", El Cliente: " + drDocumento["Código_Cliente"].ToString().Trim() + " no existe";
                            }
                            // The document error is followed by the same cascade of movement,
                            // characteristic and tax errors used when the order insert fails.
                            MarcarRegistroComoError(ReportarProgresoDocumentos, "Documentos", Mensaje);
                            foreach (DataRow drMovimiento in dtMovimientosDocumento.Rows)
                            {
                                MarcarRegistroComoError(ReportarProgresoMovimientos, "Movimientos", string.Format(" No es posible agregar el movimiento {0}: No se fue posible agregar la venta {1} {2}", drMovimiento["Número_Movimiento"], drDocumento["Serie"], drDocumento["Folio"]));
                                if (dtMovimientosCaracteristicas != null && dtMovimientosCaracteristicas.Rows.Count > 0)
                                {
                                    var queryMovimientosCaracteristicasMovimiento = dtMovimientosCaracteristicas.AsEnumerable().Where(r => Convert.ToInt32(r["IdMovimiento_CONTPAQi"]) == Convert.ToInt32(drMovimiento["IdMovimiento_CONTPAQi"]));
                                    if (queryMovimientosCaracteristicasMovimiento.Any())
                                    {
                                        MarcarRegistroComoError(ReportarProgresoMovimientosCar, "Movimientos Características", string.Format("No es posible agregar el movimiento característica: No se fue posible agregar el movimiento característica {0} de la venta {1} {2}", drMovimiento["Número_Movimiento"], drDocumento["Serie"], drDocumento["Folio"]));
                                    }
                                }
                                if (dtMovimientosImpuestos != null && dtMovimientosImpuestos.Rows.Count > 0)
                                {
                                    var queryMovimientosImpuestosMovimiento = dtMovimientosImpuestos.AsEnumerable().Where(r => Convert.ToInt32(r["IdMovimiento_CONTPAQi"]) == Convert.ToInt32(drMovimiento["IdMovimiento_CONTPAQi"]));
                                    if (queryMovimientosImpuestosMovimiento.Any())
                                    {
                                        DataTable dtMovimientosImpuestosMovimiento = queryMovimientosImpuestosMovimiento.CopyToDataTable();
                                        foreach (DataRow drMovimientoImpuesto in dtMovimientosImpuestosMovimiento.Rows)
                                        {
                                            MarcarRegistroComoError(ReportarProgresoMovimientosImp, "Movimientos Impuestos", string.Format("No es posible agregar el movimiento impuesto: No se fue posible agregar el movimiento {0} de la venta {1} {2}", drMovimiento["Número_Movimiento"], drDocumento["Serie"], drDocumento["Folio"]));
                                        }
                                    }
                                }
                            }
                        }
                        // The per-document movement table is released before the next document row
                        // is handled.
                        dtMovimientosDocumento.Dispose();
                    }
                    // Each reporter's success log is extended with the count of rows it marked as
                    // successes during this run, appended after any text it already held.
                    ReportarProgresoDocumentos.BitacoraExito = ReportarProgresoDocumentos.BitacoraExito + "Exito| Se agregaron: " + ReportarProgresoDocumentos.RegistrosExito.ToString() + " Documento(s) ||";
                    ReportarProgresoMovimientos.BitacoraExito = ReportarProgresoMovimientos.BitacoraExito + "Exito| Se agregaron: " + ReportarProgresoMovimientos.RegistrosExito.ToString() + " Movimiento(s) ||";
                    ReportarProgresoMovimientosImp.BitacoraExito = ReportarProgresoMovimientosImp.BitacoraExito + "Exito| Se agregaron: " + ReportarProgresoMovimientosImp.RegistrosExito.ToString() + " Movimientos Impuestos ||";
                    ReportarProgresoMovimientosCar.BitacoraExito = ReportarProgresoMovimientosCar.BitacoraExito + "Exito| Se agregaron: " + ReportarProgresoMovimientosCar.RegistrosExito.ToString() + " Movimientos Características ||";
                    // The closing steps report TotalRegistros, the totals set at the start, rather
                    // than the success counts. A reporter whose table was null reports whatever
                    // total it already held.
                    ReportarProgresoDocumentos.Add(new PasoProgreso("Documentos Procesados " + ReportarProgresoDocumentos.TotalRegistros.ToString(), EEstatusProgreso.Terminado, ""));
                    ReportarProgresoMovimientos.Add(new PasoProgreso("Movimientos Procesados " + ReportarProgresoMovimientos.TotalRegistros.ToString(), EEstatusProgreso.Terminado, ""));
                    ReportarProgresoMovimientosImp.Add(new PasoProgreso("Movimientos Impuestos Procesados " + ReportarProgresoMovimientosImp.TotalRegistros.ToString(), EEstatusProgreso.Terminado, ""));
                    ReportarProgresoMovimientosCar.Add(new PasoProgreso("Movimientos Características Procesados " + ReportarProgresoMovimientosCar.TotalRegistros.ToString(), EEstatusProgreso.Terminado, ""));
                }
                else
                {
                    // With no document table, all four reporters get only this "nothing added"
                    // step, and no tables or lookups are touched.
                    ReportarProgresoDocumentos.Add(new PasoProgreso("No ha agregado ningún documento.", EEstatusProgreso.Terminado, ""));
                    ReportarProgresoMovimientos.Add(new PasoProgreso("No ha agregado ningún documento.", EEstatusProgreso.Terminado, ""));
                    ReportarProgresoMovimientosImp.Add(new PasoProgreso("No ha agregado ningún documento.", EEstatusProgreso.Terminado, ""));
                    ReportarProgresoMovimientosCar.Add(new PasoProgreso("No ha agregado ningún documento.", EEstatusProgreso.Terminado, ""));
                }
            }
        }
    }
}
