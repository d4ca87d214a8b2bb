/*
 * Imports inventory layers (serial numbers, lots and customs entries) from a spreadsheet table
 * into products that track them, then books each new layer's stock as an entry adjustment. Each
 * row is matched to a product by number and checked against the company's existing layers by an id
 * key, and only products whose stock control includes one of those three kinds accept it. A new
 * layer is created and marked with its key, then a warehouse adjustment, its detail line and a
 * layer movement record the quantity. Rows that come in a row for the same warehouse share one
 * adjustment. Progress counters and pipe-separated log strings on the progress object are updated
 * row by row, and the sync state is refreshed through `Sincronizacion.Asignar` once per row and at
 * the end.
 */
using System;
using System.Threading;
using System.Data;
using System.Linq;
using IxdeRex.Entidades;


namespace IxdeRex.LogicaNegocios.Sincronizaciones.Excel
{
    /// <summary>
    /// Holds its own cancellation source, which is the only cancellation handle passed to
    /// `Sincronizacion.Asignar`; an `OperationCanceledException` raised inside the import is
    /// swallowed by the catch below.
    /// </summary>
    internal class Capas : ICapa
    {

        /// <summary>
        /// Token de cancelacion
        /// </summary>
        public CancellationTokenSource TokenCancelacion { get; set; }

        /// <summary>
        /// Constructor.- Instanciamos el token
        /// </summary>
        public Capas()
        {
            // A fresh source per instance, so cancelling one import object does not touch another.
            TokenCancelacion = new CancellationTokenSource();
        }

        /// <summary>
        /// Capas este método realiza la sincronización de Capas
        /// según la tabla Capas del lado del Cliente
        /// con la Capas del lado del Servidor (Main) según se indique.
        /// Este es un traspaso de Capas, no requiere conexión.
        /// </summary>
        /// <param name="Token">Token de validación de seguridad.</param>/// 
        /// <param name="Sesion">Sesión de Sistema.</param>
        /// <param name="dtCapas">Localizacion del origen de las Capas.</param>
        /// <param name="ReportarProgreso">Notificación del progreso, se inicializa la propiedad TotalRegistros
        /// con el número total de registros, señaliza el número de registros en procesamientos.</param>
        public void Importar(EToken Token, ESesion Sesion, DataTable dtCapas, Progreso ReportarProgreso)
        {
            try
            {
                // This exception is caught by the general catch at the end, so a null argument is
                // only written to the error log and no progress step is added.
                if (Token == null || Sesion == null || ReportarProgreso == null)
                    throw new System.ArgumentNullException(Token == null ? "token" : "Sesión");

                // Local tallies for the closing summary; they are kept apart from the progress
                // object's counters, which also count skipped and failed rows.
                int registrosExito = 0;
                int registrosSinCambios = 0;
                // Declared outside the loop because an adjustment id is carried over from one row
                // to the next while the warehouse stays the same.
                int IdAjuste = 0;

                // A null table produces a single "Terminado" step and no log entries; an empty
                // table runs the loop zero times and still writes the zero summaries.
                if (dtCapas != null)
                {
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "ImportarDatos", "Se inició la importación de capas en la empresa: " + Sesion.IdEmpresa);
                    ReportarProgreso.TotalRegistros = dtCapas.Rows.Count;
                    // Starts empty so the first imported row always creates an adjustment;
                    // afterwards it holds the last adjustment's full row, used to compare
                    // warehouses.
                    DataTable dtAjuste = new DataTable();
                    // Loaded once and never reloaded inside the loop, so the duplicate check below
                    // only sees layers that existed before this import started.
                    DataTable dtProductoCapas = ProductosCapas.ObtenerProductosCapasPorEmpresa(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);

                    foreach (DataRow drCapa in dtCapas.Rows)
                    {
                        // Incremented before the row's outcome is known, so errors and skipped
                        // rows count as processed too.
                        ReportarProgreso.RegistrosProcesados++;
                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() +
                            " Registros.", EEstatusProgreso.Progreso, ""));
                        // Called once per row with the cancellation source, before the row's
                        // database work starts.
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);


                   
                        //Obtener el producto en función del número de producto "Clave del producto"
                        DataTable dtProducto = LNProductos.ObtenerProductoPorNumeroProducto(Token, Sesion, drCapa["Número_Producto"].ToString(), Sesion.IdEmpresa);

                        // No match for the product number sends the row to the error branch at the
                        // bottom.
                        if (dtProducto.Rows.Count > 0)
                        {
                            EControlExistencia ControlExistencia = (EControlExistencia)Convert.ToInt32(dtProducto.Rows[0]["ControlExistencia"]);
                            // There is no per-row try here: an empty or non-numeric id cell makes
                            // `Convert.ToInt32` throw, and the outer catch then ends the whole
                            // import for the remaining rows.
                            int cIdCapa = Convert.ToInt32(drCapa["Identificador_Capa"]);
                            int cIdSerie = Convert.ToInt32(drCapa["Identificador_Serie"]);

                            //Verificamos si el lote ya ha sido importado.
                            DataRow drProductoCapa = dtProductoCapas.AsEnumerable().Where(c => (c["IdCapaCONTPAQ"] != DBNull.Value && c["IdCapaCONTPAQ"].ToString() == (cIdSerie != 0 ? cIdSerie : cIdCapa).ToString())).FirstOrDefault();
                            // An existing layer is neither updated nor moved: it counts as a
                            // success and as unchanged.
                            if (drProductoCapa == null)
                            {

                                // The layer is accepted if stock control has at least one of these
                                // three flags set.
                                if (ControlExistencia.HasFlag(EControlExistencia.Lotes) || ControlExistencia.HasFlag(EControlExistencia.Series) || ControlExistencia.HasFlag(EControlExistencia.Pedimentos))
                                {

                                    #region Validamos la información de la capa

                                    // Cells that fail to parse leave `DateTime.MinValue`, and the
                                    // customs number below becomes 0. In both cases the row is
                                    // still imported.
                                    DateTime dtPedimento; DateTime.TryParse(drCapa["FechaHora_Pedimento"].ToString().Trim(), out dtPedimento);
                                    DateTime dtFabricacion; DateTime.TryParse(drCapa["FechaHora_Fabricación"].ToString().Trim(), out dtFabricacion);
                                    DateTime dtCaducidad; DateTime.TryParse(drCapa["FechaHora_Caducidad"].ToString().Trim(), out dtCaducidad);

                                    int iNumeroAduana; int.TryParse(drCapa["Número_Aduana"].ToString().Trim(), out iNumeroAduana);

                                    // A returned id of zero or less is treated as a failure to
                                    // create the layer.
                                    int idProductoCapa = ProductosCapas.AgregarProductoCapaRetId(Token.IdLicencia, Token.IdUsuario,
                                        Convert.ToInt32(dtProducto.Rows[0]["IdProducto"]),
                                        drCapa["Número_Serie"].ToString().Trim(),
                                        drCapa["Número_Lote"].ToString().Trim(),
                                        drCapa["Número_Pedimento"].ToString().Trim(),
                                        dtPedimento, dtFabricacion, dtCaducidad, iNumeroAduana,
                                        drCapa["Aduana"].ToString().Trim(),
                                        drCapa["Clave_SAT"].ToString().Trim());

                                    if (idProductoCapa > 0)
                                    {
                                        // Stores the same key used in the duplicate check, so a
                                        // later import finds this layer and skips it.
                                        ProductosCapas.MarcarProductoCapaEnviadoACONTPAQ(Token.IdLicencia, Token.IdUsuario, idProductoCapa, cIdSerie != 0 ? cIdSerie : cIdCapa, true);

                                        // The layer was already created and marked above. If the
                                        // warehouse name is not found, the layer stays without a
                                        // movement and later runs will still treat it as already
                                        // imported.
                                        DataTable dtAlmacen = IxdeRex.Almacenes.ObtenerAlmacenesPorNombre(Token.IdLicencia, Token.IdUsuario, drCapa["Almacén"].ToString());
                                        if (dtAlmacen.Rows.Count > 0)
                                        {
                                            /*TERMINA SECCIÓN DE CAPAS*/

                                            int iIdAlmacen = Convert.ToInt32(dtAlmacen.Rows[0]["IdAlmacen"]);
                                            // A row with a serial number always moves exactly one
                                            // unit; otherwise the `Existencia` cell is used.
                                            // Example: serie "ABC" gives 1, while a blank serie
                                            // with `Existencia` 12.5 gives 12.5.
                                            decimal dmExistencia = !String.IsNullOrWhiteSpace(drCapa["Número_Serie"].ToString()) ? Decimal.One : Convert.ToDecimal(drCapa["Existencia"]);

                                            // Only the last adjustment is compared, so the
                                            // warehouse order A, A, B, A creates three
                                            // adjustments: A, B and a new A.
                                            if (dtAjuste.Rows.Count > 0 && Convert.ToInt32(dtAjuste.Rows[0]["IdAlmacen"]) == iIdAlmacen)
                                                IdAjuste = Convert.ToInt32(dtAjuste.Rows[0]["IdAjuste"]);
                                            else
                                            {
                                                dtAjuste = Ajustes.AgregarAjuste(Token.IdLicencia, Token.IdUsuario, iIdAlmacen, "E", "", "");
                                                // The new id is read from the first cell that
                                                // `AgregarAjuste` returns.
                                                IdAjuste = Convert.ToInt32(dtAjuste.Rows[0][0]);
                                                // The adjustment is reloaded so its `IdAlmacen`
                                                // column is available for the comparison on the next
                                                // row.
                                                dtAjuste = Ajustes.ObtenerAjuste(Token.IdLicencia, Token.IdUsuario, IdAjuste);
                                            }


                                            /*INICIA SECCIÓN DE MOVIMIENTOS DE CAPAS*/

                                            /*Agregamos un detalle al ajuste con el movimiento que se va a realizar dentro de la capa.*/
                                            if (DetalleAjuste.AgregarDetalleAjuste(Token.IdLicencia, Token.IdUsuario, IdAjuste, iIdAlmacen, Convert.ToInt32(dtProducto.Rows[0]["IdProducto"]), dmExistencia, "E", Decimal.One, dtProducto.Rows[0]["Unidad"].ToString(), dtProducto.Rows[0]["Unidad"].ToString(), dmExistencia))
                                            {

                                                /*Obtenemos el detalle de ajuste correspondiente a la capa que se está importando.*/
                                                var dtDetalleAjusteProducto = DetalleAjuste.ObtenerDetalleAjuste(Token.IdLicencia, Token.IdUsuario, IdAjuste).AsEnumerable().Where(r => r["IdProducto"].ToString() == dtProducto.Rows[0]["IdProducto"].ToString()).Select(r => Convert.ToInt32(r["IdDetalleAjuste"])).First();

                                                /*Agregamos un movimiento a la capa mediante el idDetalleAjuste que obtuvimos. De esta manera actualizamos la existencia de cada capa.*/
                                                MovtosProductosCapas.AgregarMovtoProductoCapa(Token.IdLicencia, Token.IdUsuario, idProductoCapa, iIdAlmacen, 'E', dmExistencia, 6/*cNumConceptoPorMovimiento*/, IdAjuste, dtDetalleAjusteProducto);
                                                // Only this path adds to "Se agregaron" in the
                                                // summary.
                                                registrosExito++;

                                                ReportarProgreso.RegistrosExito++;
                                                ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() +
                                                    " registros.", EEstatusProgreso.Progreso, ""));
                                            }
                                            else
                                            {
                                                ReportarProgreso.RegistrosError++;
                                                ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() +
                                                   " registros.", EEstatusProgreso.Progreso, ""));
                                                // Log entries use "Error|" as a prefix and "||" as a
                                                // terminator, and are appended to the accumulated
                                                // text.
                                                ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + String.Format("Error| Error al importar capas: Ocurrió un error al agregar movimientos al producto {0}, para mas información, consultar la bitácora de errores||", drCapa["Número_Producto"]);
                                            }
                                        }
                                        else
                                        {
                                            ReportarProgreso.RegistrosError++;
                                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() +
                                                   " registros.", EEstatusProgreso.Progreso, ""));
                                            // The warehouse name is reported as it appears in the
                                            // cell, without trimming.
                                            ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + String.Format("Error| Error al importar capas: El almacén: {0} no existe||", drCapa["Almacén"]);
                                        }
                                    }
                                    else
                                    {
                                        //Ocurrió un error al agregar la capa.
                                        ReportarProgreso.RegistrosError++;
                                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() +
                                                   " registros.", EEstatusProgreso.Progreso, ""));
                                        // Reached when the layer insert returned an id of zero or
                                        // less; no adjustment or movement is attempted.
                                        ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + String.Format("Error| Error al importar capas: Ocurrió un error al agregar la capa del producto {0}, para mas información, consultar la bitácora de errores||", drCapa["Número_Producto"]);
                                    }
                                    /*TERMINA SECCIÓN DE MOVIMIENTOS DE CAPAS*/
                                    #endregion
                                }
                                else
                                {
                                    //El control de existencias no incluye series, lotes o pedimentos
                                    ReportarProgreso.RegistrosError++;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() +
                                                   " registros.", EEstatusProgreso.Progreso, ""));
                                    // The row is rejected before anything is written for it.
                                    ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Error al importar capas: El control de existencias del producto " + drCapa["Número_Producto"].ToString().Trim() + " no incluye series, lotes o pedimentos||";
                                }
                            }
                            else
                            {
                                //El lote ya ha sido importado
                                registrosSinCambios++;

                                //No modificamos el registro porque ya esta registrado.
                                ReportarProgreso.RegistrosExito++;
                                // The step is added without a new message that would say the row
                                // was skipped.
                                ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() +
                                                " registros.", EEstatusProgreso.Progreso, ""));
                            }
                        }
                        else
                        {
                            //No existe el producto con el número de producto indicado
                            ReportarProgreso.RegistrosError++;
                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() +
                                                   " registros.", EEstatusProgreso.Progreso, ""));
                            // The product number is trimmed in the message, although the lookup
                            // above used the raw cell value.
                            ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Error al importar capas: El producto " + drCapa["Número_Producto"].ToString().Trim() + " no existe||";
                        }
                    }

                    // "Se agregaron" counts only rows that got a movement; errors show up only
                    // through the progress object's counters.
                    ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Se agregaron: " + registrosExito.ToString() + " Registro(s) ||";
                    ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Sin Cambios: " + registrosSinCambios.ToString() + " Registro(s) ||";
                    ReportarProgreso.Add(new PasoProgreso("Registros Procesados " + ReportarProgreso.TotalRegistros.ToString(), EEstatusProgreso.Terminado, ""));
                    // Closing operation log entry. It is written only when a table was supplied.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "ImportarDatos", "Se finalizó la importación de capas en la empresa: " + Sesion.IdEmpresa);
                }
                else
                    ReportarProgreso.Add(new PasoProgreso("No ha agregado ninguna capa.", EEstatusProgreso.Terminado, ""));

                // Runs on both paths, including when the table is null.
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);

            }

            catch (OperationCanceledException)
            {
                //Se descarta esta excepción.            
            }

            catch (Exception ex)
            {
                // Unlike the characteristics import, no progress step or error text is added here,
                // so the progress object keeps whatever it held when the exception happened.
                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar las Capas.", ex.ToString(), "Sincronizaciones.Capas.ImportarDesdeExcel.cs");
            }
        }
    }
}
