/*
 * Imports inventory layers from a spreadsheet table for products whose stock control uses series,
 * lots or pedimentos, one row at a time. Each row is matched to a product by number and checked
 * against the layers already on record. A new layer is created and tagged with its accounting id,
 * then booked as stock in the named warehouse through an inventory adjustment detail line and a
 * layer movement tied to it. The shared Progreso object carries the running counters, the per-row
 * progress steps and the success and error logs back to the caller.
 */
using IxdeRex.Entidades;
using System;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
    public static class Capas
    {
        /// <summary>
        /// Expects dtCapas columns such as Número_Producto, Identificador_Capa,
        /// Identificador_Serie, Almacén and Existencia. Problems found in a single row are reported
        /// through ReportarProgreso, and any exception is logged and not rethrown.
        /// </summary>
        public static void ImportarDesdeExcel(EToken Token, ESesion Sesion, DataTable dtCapas, Progreso ReportarProgreso)
        {
            try
            {
                // The throw happens inside the try, so the catch below logs it and it never
                // reaches the caller.
                if (Token == null || Sesion == null || ReportarProgreso == null)
                    throw new ArgumentNullException(Token == null ? "token" : "Sesión");

                // lNuevos counts rows fully booked and lDuplicados counts rows skipped as already
                // on record; both only feed the summary written after the loop.
                int lNuevos = 0;
                int lDuplicados = 0;
                // Holds the id of the adjustment that new detail lines are added to; it carries
                // over between rows.
                int idAjuste = 0;

                if (dtCapas != null)
                {
                    // Set before the loop so every progress message can show processed/total.
                    ReportarProgreso.TotalRegistros = dtCapas.Rows.Count;

                    // Starts with no rows, so the first row that reaches a warehouse always
                    // creates a new adjustment.
                    DataTable dtAjuste = new DataTable();
                    // Read once for the session's company; the duplicate check below searches only
                    // this snapshot.
                    DataTable dtProductosCapasAgregados = ProductosCapas.ObtenerProductosCapasPorEmpresa(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);

                    foreach (DataRow Row in dtCapas.Rows)
                    {
                        // Incremented before any check, so failed rows count as processed too;
                        // each outcome branch then adds a second progress step.
                        ReportarProgreso.RegistrosProcesados++;
                        ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} Registros.", EEstatusProgreso.Progreso));

                        // If the product number has no match in the session's company, the row
                        // goes to the "does not exist" branch at the end.
                        DataTable dtProducto = LNProductos.ObtenerProductoPorNumeroProducto(Token, Sesion, Row["Número_Producto"].ToString(), Sesion.IdEmpresa);                                  

                        if (dtProducto.Rows.Count > 0)
                        {
                            // The stored integer is cast to a flags enum so the HasFlag tests
                            // below can match any combination.
                            EControlExistencia eControlExistencia = (EControlExistencia)Convert.ToInt32(dtProducto.Rows[0]["ControlExistencia"]);

                            int cIdCapa = Convert.ToInt32(Row["Identificador_Capa"]);
                            int cIdSerie = Convert.ToInt32(Row["Identificador_Serie"]);

                            // A layer counts as already on record when the stored accounting id
                            // equals the row's serial id, or its layer id when the serial id is 0.
                            // The list is read once before the loop, so layers added in this run
                            // are not in it, and repeated spreadsheet rows are not caught as
                            // duplicates.
                            DataRow DrCapaDuplicada = dtProductosCapasAgregados.AsEnumerable()
                                .Where(c => (c["IdCapaCONTPAQ"] != DBNull.Value && c["IdCapaCONTPAQ"].ToString() == (cIdSerie != 0 ? cIdSerie : cIdCapa).ToString())).FirstOrDefault();

                            if (DrCapaDuplicada == null)
                            {
                                // Products with none of these three flags get an error entry and
                                // no data is written for the row.
                                if (eControlExistencia.HasFlag(EControlExistencia.Series) ||
                                        eControlExistencia.HasFlag(EControlExistencia.Lotes) ||
                                        eControlExistencia.HasFlag(EControlExistencia.Pedimentos))
                                {
                                    DateTime dtFechaHoraPedimento;
                                    // A blank or unreadable cell makes TryParse leave
                                    // DateTime.MinValue, and that value is still passed on when
                                    // the layer is created.
                                    DateTime.TryParse(Row["FechaHora_Pedimento"].ToString().Trim(), out dtFechaHoraPedimento);

                                    DateTime dtFechaHoraFabricacion;
                                    DateTime.TryParse(Row["FechaHora_Fabricación"].ToString().Trim(), out dtFechaHoraFabricacion);

                                    DateTime dtFechaHoraCaducidad;
                                    DateTime.TryParse(Row["FechaHora_Caducidad"].ToString().Trim(), out dtFechaHoraCaducidad);

                                    int iNumeroAduana;
                                    // An unreadable customs number becomes 0.
                                    int.TryParse(Row["Número_Aduana"].ToString().Trim(), out iNumeroAduana);

                                    int idProductoCapaAgregado = ProductosCapas.AgregarProductoCapaRetId(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(dtProducto.Rows[0]["IdProducto"]), Row["Número_Serie"].ToString().Trim(), Row["Número_Lote"].ToString().Trim(),
                                        Row["Número_Pedimento"].ToString().Trim(), dtFechaHoraPedimento, dtFechaHoraFabricacion, dtFechaHoraCaducidad, iNumeroAduana, Row["Aduana"].ToString().Trim(), Row["Clave_SAT"].ToString().Trim());

                                    // A returned id of zero or less is treated as failure to
                                    // create the layer.
                                    if (idProductoCapaAgregado > 0)
                                    {
                                        // Stores the same id the duplicate check compares against:
                                        // serial 0 and layer 57 give 57, while serial 12 gives 12.
                                        ProductosCapas.MarcarProductoCapaEnviadoACONTPAQ(Token.IdLicencia, Token.IdUsuario, idProductoCapaAgregado, cIdSerie != 0 ? cIdSerie : cIdCapa, true);

                                        // The warehouse is matched by name and the first result is
                                        // used. If no warehouse matches, the layer created and
                                        // tagged above remains without a stock movement.
                                        DataTable dtAlmacenes = IxdeRex.Almacenes.ObtenerAlmacenesPorNombre(Token.IdLicencia, Token.IdUsuario, Row["Almacén"].ToString());

                                        if (dtAlmacenes.Rows.Count > 0)
                                        {
                                            int iIdAlmacen = Convert.ToInt32(dtAlmacenes.Rows[0]["IdAlmacen"]);

                                            // A non-blank serial number always books 1 unit.
                                            // Otherwise the Existencia cell is used, so a lot row
                                            // with Existencia 25 books 25.
                                            decimal dCantidad = !string.IsNullOrWhiteSpace(Row["Número_Serie"].ToString()) ? 1 : Convert.ToDecimal(Row["Existencia"]);

                                            // The current adjustment is reused only when its
                                            // warehouse equals this row's warehouse. Rows for
                                            // warehouses A, A, B, A therefore create three
                                            // adjustments.
                                            if (dtAjuste.Rows.Count > 0 && Convert.ToInt32(dtAjuste.Rows[0]["IdAlmacen"]) == iIdAlmacen)
                                                idAjuste = Convert.ToInt32(dtAjuste.Rows[0]["IdAjuste"]);
                                            else
                                            {
                                                // The first cell of the returned table is the new
                                                // id. The full adjustment is then re-read so
                                                // dtAjuste has the IdAlmacen column that the
                                                // comparison above reads for the next row.
                                                dtAjuste = Ajustes.AgregarAjuste(Token.IdLicencia, Token.IdUsuario, iIdAlmacen, "E", "", "");
                                                idAjuste = Convert.ToInt32(dtAjuste.Rows[0][0]);
                                                dtAjuste = Ajustes.ObtenerAjuste(Token.IdLicencia, Token.IdUsuario, idAjuste);
                                            }

                                            // Quantity is passed both as amount and as converted
                                            // amount, with the product's unit as both units.
                                            if (DetalleAjuste.AgregarDetalleAjuste(Token.IdLicencia, Token.IdUsuario, idAjuste, iIdAlmacen, Convert.ToInt32(dtProducto.Rows[0]["IdProducto"]), dCantidad, "E", 1, dtProducto.Rows[0]["Unidad"].ToString(), dtProducto.Rows[0]["Unidad"].ToString(), dCantidad))
                                            {
                                                // The detail id is found by reloading the
                                                // adjustment's lines and taking the first one with
                                                // this product id. First throws if there is none,
                                                // which ends the loop through the catch.
                                                int iDetalleAjuste = DetalleAjuste.ObtenerDetalleAjuste(Token.IdLicencia, Token.IdUsuario, idAjuste).AsEnumerable()
                                                    .Where(r => r["IdProducto"].ToString() == dtProducto.Rows[0]["IdProducto"].ToString()).Select(r => Convert.ToInt32(r["IdDetalleAjuste"])).First();

                                                // Links the new layer to the warehouse, quantity,
                                                // adjustment and detail line so the layer's stock is
                                                // traceable to the adjustment.
                                                MovtosProductosCapas.AgregarMovtoProductoCapa(Token.IdLicencia, Token.IdUsuario, idProductoCapaAgregado, iIdAlmacen, 'E', dCantidad, 6, idAjuste, iDetalleAjuste);

                                                lNuevos++;
                                                ReportarProgreso.RegistrosExito++;
                                                ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} registros.", EEstatusProgreso.Progreso));
                                            }
                                            else
                                            {
                                                // Reached when the detail line could not be added;
                                                // the layer and the adjustment already exist at this
                                                // point.
                                                ReportarProgreso.RegistrosError++;
                                                ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} registros.", EEstatusProgreso.Progreso));
                                                ReportarProgreso.BitacoraError += $"Error| Error al importar capas: Ocurrió un error al agregar movimientos al producto {Row["Número_Producto"]}, para mas información, consultar la bitácora de errores||";
                                            }
                                        }
                                        else
                                        {
                                            ReportarProgreso.RegistrosError++;
                                            ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} registros.", EEstatusProgreso.Progreso));
                                            ReportarProgreso.BitacoraError += $"Error| Error al importar capas: El almacén: {Row["Almacén"]} no existe||";
                                        }
                                    }
                                    else
                                    {
                                        ReportarProgreso.RegistrosError++;
                                        ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} registros.", EEstatusProgreso.Progreso));
                                        ReportarProgreso.BitacoraError += $"Error| Error al importar capas: Ocurrió un error al agregar la capa del producto {Row["Número_Producto"]}, para mas información, consultar la bitácora de errores||";
                                    }
                                }
                                else
                                {
                                    ReportarProgreso.RegistrosError++;
                                    ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} registros.", EEstatusProgreso.Progreso));
                                    ReportarProgreso.BitacoraError += $"Error| Error al importar capas: El control de existencias del producto {Row["Número_Producto"].ToString().Trim()} no incluye series, lotes o pedimentos||";
                                }
                            }
                            else
                            {
                                // Rows already on record count toward RegistrosExito and write
                                // nothing, so the success total includes both new and unchanged
                                // rows.
                                lDuplicados++;
                                ReportarProgreso.RegistrosExito++;
                                ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} registros.", EEstatusProgreso.Progreso));
                            }
                        }
                        else
                        {
                            ReportarProgreso.RegistrosError++;
                            ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} registros.", EEstatusProgreso.Progreso));
                            ReportarProgreso.BitacoraError += $"Error| Error al importar capas: El producto {Row["Número_Producto"].ToString().Trim()} no existe||";
                        }
                    }

                    // Appended only after every row has been processed; BitacoraError entries are
                    // added per row instead, in the same "Tipo| message||" format.
                    ReportarProgreso.BitacoraExito += $"Exito| Se agregaron: {lNuevos} Registro(s) ||";
                    ReportarProgreso.BitacoraExito += $"Exito| Sin Cambios: {lDuplicados} Registro(s) ||";
                    ReportarProgreso.Add(new PasoProgreso($"Registros Procesados {ReportarProgreso.TotalRegistros.ToString()}", EEstatusProgreso.Terminado));
                }
                else
                    ReportarProgreso.Add(new PasoProgreso("No ha agregado ninguna capa.", EEstatusProgreso.Terminado));
            }
            catch (Exception ex)
            {
                // Any exception stops the remaining rows. The full exception text is logged, and
                // the caller gets no Terminado step, only the counters reached so far.
                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, $"Fallo al importar las Capas.", ex.ToString(), "Sincronizaciones.Capas.ImportarDesdeExcel.cs");
            }

        }
    }
}
