/*
 * Backs up a licence's database tables as delimited text and restores them. ObtenerRespaldo reads
 * the licence's table list, drops the names in TablasExcluidas, turns each remaining table into
 * its own text blob and stores it through BinariosExportaciones. ImportarRespaldo takes one such
 * blob per table, clears the licence, rebuilds each table with its column types, adjusts Usuarios,
 * Productos and Categorias rows, and inserts the rows in batches. Both methods write into the
 * caller's Progreso object and pass it, with the shared TokenCancelacion, to
 * Sincronizacion.Asignar after each step. The import parser reads exactly the format the export
 * loop writes, so the two must change together.
 */
using System.Collections.Generic;
using System.Text;
using System.Data;
using IxdeRex.Entidades;
using System;
using System.Threading;
using System.Text.Json;
using System.Linq;
using IxdeRex.LogicaNegocios.Sincronizaciones;

namespace IxdeRex.LogicaNegocios.Exportaciones.CSV
{
    /// <summary>
    /// Holds one CancellationTokenSource per instance, so an export and an import run on the same
    /// instance share it.
    /// </summary>
    public class Respaldos
    {
        /// <summary>
        /// Token para la sincronizacion
        /// </summary>
        public CancellationTokenSource TokenCancelacion { get; set; }

        /// <summary>
        /// Inicializa una nueva instancia
        /// </summary>
        public Respaldos()
        {
            TokenCancelacion = new CancellationTokenSource();
        }

        /// <summary>
        /// Tables left out of the export, matched by exact, case-sensitive name against TABLE_NAME;
        /// a new list is built on every read.
        /// </summary>
        internal List<string> TablasExcluidas
        {
            get
            {
                return new List<string>() {
                    "AccionesNotificacion",
                    "EstatusAjustes",
                    "EstatusCajas",
                    "EstatusClientes",
                    "EstatusCompras",
                    "EstatusCotizaciones",
                    "EstatusDevoluciones",
                    "EstatusNotasCredito",
                    "EstatusNotificacion",
                    "EstatusPagos",
                    "EstatusPedidos",
                    "EstatusProductos",
                    "EstatusPromociones",
                    "EstatusProspectos",
                    "EstatusProveedores",
                    "EstatusRutas",
                    "EstatusRutasAgenda",
                    "EstatusTokens",
                    "EstatusTransferencias",
                    "EstatusTransferenciasGlobales",
                    "TipoBitacoraOperacion",
                    "TiposPromociones",
                    "BinariosExportaciones",
                    "BinariosAppVR",
                    "BinariosConceptos",
                    "BinariosConfiguracionTicket",
                    "BinariosEmpresas",
                    "BinariosGastos",
                    "BinariosNotaRutaVisita",
                    "BinariosUsuarios",
                    "EntidadesNotificacion",
                    "GruposSuscriptoresNotificaciones",
                    "MetodosPago",
                    "BitacoraErrores",
                    "BitacoraOperacion",
                    "BitacoraSW",
                    "Roles",
                    "DetallePermisos",
                    "Permisos",
                    "TiposBitacoraOperaciones",
                    "NominasTiposIncapacidad",
                    "NominasTiposIncapacidad",
                    "NominasTiposDeduccion",
                    "NominasTiposPercepcion",
                    "NominasBancos",
                    "StatusUsuarios",
                    "NominasRegimenesContratacion",
                    "TiposSistema",
                    "TiposPermisos",
                    "NominasRiesgosPuesto",
                    "TiposTerminal",
                    "TiposPromocionAplica",
                    "TiposCFDs",
                    "NominasPeriodicidadesPago",
                    "OpcionesBuscarProducto",
                    "TiposSkim",
                    "TiposNotificacion",
                    "PrioridadesNotificacion",
                    "TiposCategoriasProductos"};
            }
        }

        /// <summary>
        /// Obtiene el respaldo de la licencia por medio de archivos csv
        /// </summary>
        public void ObtenerRespaldo(EToken Token, ESesion Sesion, Progreso ReportarProgreso)
        {
            try
            {
                // A null Token or ReportarProgreso is caught by the empty ArgumentNullException
                // handler below, so the call returns silently and nothing is reported or logged.
                if (Token == null || ReportarProgreso == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "ReportarProgreso");
                                
                // Publishes the progress state before any work, and again after each table, so the
                // caller sees each step as it happens.
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);

                DataTable dtResult = Sql.ObtenerTablas(Token.IdLicencia, Token.NickName);

                if (dtResult != null && dtResult.Rows.Count > 0)
                {
                    // The list is viewed as IEnumerable<object> so Contains can take the
                    // object-typed cell; string equality still applies through Equals.
                    // CopyToDataTable throws on an empty sequence, so if every table is excluded
                    // the generic catch reports the failure.
                    dtResult = dtResult.AsEnumerable().Where(dr => !((IEnumerable<object>)TablasExcluidas).Contains(dr["TABLE_NAME"])).CopyToDataTable();

                    ReportarProgreso.Add(new PasoProgreso($"Exportando {dtResult.Rows.Count} Tablas.", EEstatusProgreso.Progreso));
                    // TotalRegistros and RegistrosProcesados count tables here, not rows.
                    ReportarProgreso.TotalRegistros = dtResult.Rows.Count;
                    ReportarProgreso.RegistrosProcesados = 0;

                    foreach (DataRow row in dtResult.Rows)
                    {
                        StringBuilder stbCSV = new StringBuilder();
                        // Loads the whole table into memory; the text for one table is built,
                        // stored and released before the next table is read.
                        DataTable dtTabla = Sql.ObtenerDTDesdeQuery(Token.IdLicencia, $"SELECT * FROM {row["TABLE_NAME"]}");
                        stbCSV.Append(row["TABLE_NAME"].ToString());
                        stbCSV.Append("|");
                        for (int i = 0; i < dtTabla.Columns.Count; i++)
                        {
                            // Header cells are "name$type", for example "IdProducto$System.Int32",
                            // so the import can rebuild the column with Type.GetType. The table
                            // name comes first, so the header reads "Tabla|col1$T1|col2$T2".
                            stbCSV.Append(dtTabla.Columns[i]?.ToString() + "$" + dtTabla.Columns[i].DataType.ToString());
                            if (i < dtTabla.Columns.Count - 1) stbCSV.Append("|");
                        }
                        // "|$" ends the header and, below, each row; the import splits the blob on
                        // this pair.
                        stbCSV.Append("|$");


                        foreach (DataRow row1 in dtTabla.Rows)
                        {
                            for (int j = 0; j < dtTabla.Columns.Count; j++)
                            {
                                // Byte arrays are written as dashed hex, for example {10, 255}
                                // becomes "0A-FF", which the import splits on '-' and parses in
                                // base 16. An empty array becomes "" and so reads back as DBNull.
                                if (dtTabla.Columns[j].DataType == Type.GetType("System.Byte[]") && row1[j] != DBNull.Value)
                                    stbCSV.Append(BitConverter.ToString((byte[])row1[j]));
                                else
                                    stbCSV.Append(row1[j].ToString().Replace("|", "~"));

                                // Other values use ToString, so DBNull becomes "". A literal '|'
                                // is written as '~' so it can't split the field, and the import
                                // turns every '~' back into '|'.
                                if (j < dtTabla.Columns.Count - 1) stbCSV.Append("|");
                            }

                            stbCSV.Append("|$");
                        }
                        // Uses the platform's default encoding, so the reader must decode with the
                        // same one.
                        byte[] byteCSV = Encoding.Default.GetBytes(stbCSV.ToString());
                        // Each table becomes a separate stored file named
                        // "Respaldo<NickName>_<Tabla>" with a "csv" extension; a result above zero
                        // counts as success.
                        int result = BinariosExportaciones.AgregarBinarioExportacion(Token.IdLicencia, Token.IdUsuario, TiposBinarios.Archivo, $"Respaldo{Token.NickName}_{row["TABLE_NAME"]}", "csv", byteCSV);

                        if (result > 0)
                            ReportarProgreso.RegistrosExito++;
                        else
                        {
                            ReportarProgreso.RegistrosError++;
                            ReportarProgreso.BitacoraError += $"Error| Error al generar el respaldo de la tabla {row["TABLE_NAME"]} ||";
                        }

                        // Drops the references so the large builder and byte array for this table
                        // can be reclaimed before the next one is built.
                        stbCSV = null;
                        byteCSV = null;
                        ReportarProgreso.RegistrosProcesados++;
                        ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} Tablas.", EEstatusProgreso.Progreso));
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                    }
                    // The final summary still reports the full table count, even when some tables
                    // failed and are counted in RegistrosError.
                    ReportarProgreso.IdBinarioArchivo = 1;
                    ReportarProgreso.ExtensionArchivo = "csv";
                    ReportarProgreso.BitacoraExito += "Exito| Se exportaron: " + ReportarProgreso.TotalRegistros + " Tablas ||";
                    ReportarProgreso.Add(new PasoProgreso("Tablas Procesadas " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }
                else
                {
                    // Reached when the table list is null or empty.
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al exportar el respaldo", EEstatusProgreso.Terminado));
                    ReportarProgreso.BitacoraError += "Error| Ocurrió un error al generar el respaldo ||";
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                // ReportarProgreso is checked again because the catch also receives failures
                // thrown before any progress was set up.
                if (ReportarProgreso != null)
                {
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al exportar el respaldo", EEstatusProgreso.Terminado));
                    ReportarProgreso.BitacoraError += $"Error| {ex.Message} ||";
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }

                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNLicencias.ObtenerRespaldo");
            }
        }

        /// <summary>
        /// Importa los datos del respaldo
        /// </summary>
        public void ImportarRespaldo(EToken Token, ESesion Sesion, Progreso ReportarProgreso, List<string> lstCSV)
        {
            // Created before the try so the finally block always has a table to dispose; it ends
            // up holding the last table parsed.
            DataTable dtTabla = new DataTable();
            try
            {
                // Any null argument ends the call silently through the empty ArgumentNullException
                // handler.
                if (Token == null || ReportarProgreso == null || lstCSV == null)
                    throw new ArgumentNullException(Token == null ? "Token" : ReportarProgreso == null ? "ReportarProgreso" : "lstCSV");

                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                ReportarProgreso.Add(new PasoProgreso($"Importando {lstCSV.Count} Tablas.", EEstatusProgreso.Progreso));
                ReportarProgreso.TotalRegistros = lstCSV.Count;
                ReportarProgreso.RegistrosProcesados = 0;
                // Takes a copy of the current users before the licence is cleared; after all
                // tables load, this copy is inserted again so existing accounts survive the
                // restore.
                DataTable dtUsuarios = Sql.ObtenerDTDesdeQuery(Token.IdLicencia, "SELECT * FROM Usuarios");
                // Names of the tables that exist in this licence; a backup table missing from this
                // set is skipped and counted as an error.
                DataTable dtTablasLicencia = Sql.ObtenerTablas(Token.IdLicencia, Token.NickName);
                HashSet<string> tablasLicencia = new HashSet<string>(StringComparer.Ordinal);
                if (dtTablasLicencia != null)
                {
                    foreach (DataRow drTabla in dtTablasLicencia.Rows)
                        tablasLicencia.Add(drTabla["TABLE_NAME"].ToString());
                }

                // Clears the licence's data before anything is inserted. If clearing fails, the
                // import stops without loading any table.
                bool resultadoLimpiar = IxdeRex.Respaldos.LimpiarLicencia(Token.IdLicencia, Token.IdUsuario);

                if(!resultadoLimpiar)
                {
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al limpiar la licencia", EEstatusProgreso.Terminado));
                    ReportarProgreso.BitacoraError += $"Error| Ocurrió un error al limpiar la licencia ||";
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                    return;
                }

                if (lstCSV.Count > 0)
                {
                    foreach (string str in lstCSV)
                    {
                        string tablaCSV = str;

                        // Removes carriage returns so CRLF line endings don't stick to the last
                        // field of a row.
                        tablaCSV = tablaCSV.Replace("\r", "");
                        dtTabla = new DataTable();

                        string[] datos = tablaCSV.Split(new string[] { "|$" }, StringSplitOptions.None);

                        // Drops blank pieces, such as the empty one after the final "|$".
                        datos = datos.Where(r => !string.IsNullOrWhiteSpace(r)).ToArray();

                        // One blob without content stops the whole import, even after earlier
                        // tables have already loaded.
                        if (datos.Length == 0)
                        {
                            ReportarProgreso.Add(new PasoProgreso("El respaldo no tiene el formato correcto", EEstatusProgreso.Terminado));
                            ReportarProgreso.BitacoraError += $"Error| El respaldo no tiene el formato correcto ||";
                            Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                            return;
                        }

                        // First piece is the header: the table name, then one "name$type" cell per
                        // column.
                        string[] cols = datos[0].Split(new string[] { "|" }, StringSplitOptions.None);
                        string nombreTabla = cols[0].ToString().Trim();

                        for (int i = 1; i < cols.Length; i++)
                        {
                            string[] col = cols[i].Split('$');
                            // Type.GetType resolves full names such as "System.String" or
                            // "System.Byte[]", which is what the export writes for these columns.
                            dtTabla.Columns.Add(new DataColumn(col[0].ToString().Trim(), Type.GetType(col[1].ToString().Trim())));
                        }

                        datos = datos.Skip(1).ToArray();
                        foreach (var row in datos)
                        {
                            DataRow dr = dtTabla.NewRow();
                            string[] columns = row.Split(new string[] { "|" }, StringSplitOptions.None);

                            // Fields are read by position, so a row must list its values in the
                            // same order as the header's columns.
                            for (int i = 0; i < dtTabla.Columns.Count; i++)
                            {
                                // Dashed hex is turned back into bytes: "0A-FF" becomes {10, 255}.
                                if (dtTabla.Columns[i].DataType == Type.GetType("System.Byte[]") && !string.IsNullOrWhiteSpace(columns[i].ToString()))
                                {
                                    string[] arrS = columns[i].ToString().Split('-');
                                    byte[] data = new byte[arrS.Length];
                                    for (int j = 0; j < arrS.Length; j++)
                                        data[j] = Convert.ToByte(arrS[j], 16);
                                    dr[i] = data;
                                }
                                else if (!string.IsNullOrWhiteSpace(columns[i].ToString()))
                                    dr[i] = columns[i].Replace("~", "|");
                                else if (dtTabla.Columns[i].DataType == typeof(string))
                                    dr[i] = "";
                                else
                                    dr[i] = DBNull.Value;
                            }
                            dtTabla.Rows.Add(dr);
                        }

                        // Stays false when the table isn't in this licence or auto-increment can't
                        // be switched off, and the table is then counted as an error.
                        bool isExito = false;

                        // Auto-increment is turned off before inserting so the backed-up key
                        // values are kept, and turned back on after.
                        if (tablasLicencia.Contains(nombreTabla) && Sql.ModificarAutoIncremento(Token.IdLicencia, Token.IdUsuario, nombreTabla, false))
                        {
                            if (nombreTabla == "Usuarios")
                            {
                                // Drops the importing user from the backup's Usuarios, since that
                                // account is restored from the snapshot taken before clearing. If
                                // no other user remains, CopyToDataTable throws and the generic
                                // catch ends the import.
                                dtTabla = dtTabla.AsEnumerable().Where(dr => Convert.ToInt32(dr["IdUsuario"]) != Token.IdUsuario).CopyToDataTable();

                                DataTable dtRol = Roles.ObtenerRoles(Token.IdLicencia, Token.IdUsuario, true);
                                // Uses the first role returned, or 0 when there is none.
                                int rolDefault = dtRol.AsEnumerable().Select(dr => Convert.ToInt32(dr["IdRol"])).FirstOrDefault();
                                foreach (DataRow row in dtTabla.Rows)
                                {
                                    row["IdRol"] = rolDefault;
                                    row["IdStatusUsuario"] = (int)EEstatusUsuario.Eliminado;
                                    // Restored backup users are marked Eliminado and renamed with
                                    // "_" plus the absolute hash of the current time string, cut
                                    // to 50 characters. For example, "ana" might become
                                    // "ana_123456789".
                                    row["Usuario"] = Utilerias.Truncate(row["Usuario"].ToString() + "_" + Math.Abs(DateTime.Now.ToString().GetHashCode()), 50);
                                }

                            }
                            else if (nombreTabla == "Productos")
                            {
                                // Skips products with no IdEmpresa; in Categorias, the row with
                                // IdCategoria 1 is skipped.
                                dtTabla = dtTabla.AsEnumerable().Where(dr => dr["IdEmpresa"] != DBNull.Value).CopyToDataTable();
                            }
                            else if (nombreTabla == "Categorias")
                            {
                                dtTabla = dtTabla.AsEnumerable().Where(dr => Convert.ToInt32(dr["IdCategoria"]) != 1).CopyToDataTable();
                            }

                            // Inserts in batches of 10000 rows. isExito keeps only the result of
                            // the last batch, so an earlier failed batch is not reflected in the
                            // count.
                            IEnumerable<IEnumerable<DataRow>> lotes = Utilerias.ToChunks(dtTabla.AsEnumerable(), 10000);

                            if (lotes.Any())
                            {
                                foreach (IEnumerable<DataRow> rows in lotes)
                                {
                                    if (rows.Any())
                                        isExito = IxdeRex.Respaldos.InsertarDatos(Token.IdLicencia, Token.IdUsuario, nombreTabla, rows.CopyToDataTable(), false);
                                    else
                                        isExito = true;
                                }
                            }
                            else
                                isExito = true;

                            // Runs whether or not the insert succeeded, so auto-increment is
                            // turned back on once it has been turned off.
                            Sql.ModificarAutoIncremento(Token.IdLicencia, Token.IdUsuario, nombreTabla, true);
                        }

                        if (isExito)
                            ReportarProgreso.RegistrosExito++;
                        else
                        {
                            ReportarProgreso.RegistrosError++;
                            ReportarProgreso.BitacoraError += $"Error| Error al insertar los datos a la tabla {nombreTabla} ||";
                        }


                        ReportarProgreso.RegistrosProcesados++;
                        ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados}/{ReportarProgreso.TotalRegistros} Tablas.", EEstatusProgreso.Progreso));
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                    }

                    // Pre-import users other than the importing user; they go back in after all
                    // tables load.
                    var userActual = dtUsuarios.AsEnumerable().Where(dr => !(Convert.ToInt32(dr["IdUsuario"]) == Token.IdUsuario));

                    if (userActual.Any())
                    {
                        dtUsuarios = userActual.CopyToDataTable();
                        // Unlike the per-table inserts, this passes true as the last flag.
                        bool isUsuario = IxdeRex.Respaldos.InsertarDatos(Token.IdLicencia, Token.IdUsuario, "Usuarios", dtUsuarios, true);

                        if (isUsuario)
                        {
                            // Reloads users after the insert. Of those not marked Eliminado,
                            // "SUPER" (any case), Administrador-role users and owners are linked
                            // to the company by AgregarUsuarioEmpresa.
                            dtUsuarios = Sql.ObtenerDTDesdeQuery(Token.IdLicencia, "SELECT * FROM Usuarios");
                            dtUsuarios = dtUsuarios.AsEnumerable().Where(dr => !(Convert.ToInt32(dr["IdStatusUsuario"]) == (int)EEstatusUsuario.Eliminado)).CopyToDataTable();
                            foreach (DataRow usuario in dtUsuarios.Rows)
                            {
                                if (usuario["Usuario"].ToString().ToUpperInvariant() == "SUPER"
                                    || Convert.ToInt32(usuario["IdRol"]) == (int)EKumbiaIDRoles.Administrador
                                    || Convert.ToBoolean(usuario["EsPropietario"]))
                                    Usuarios.AgregarUsuarioEmpresa(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(usuario["IdUsuario"]), null);
                            }
                        }
                        else
                            ReportarProgreso.BitacoraError += $"Error| Error al agregar usuarios ||";
                    }

                }
                else
                {
                    // With an empty list the licence has still been cleared above, and execution
                    // then carries on to the company step and the final success summary.
                    ReportarProgreso.Add(new PasoProgreso($"El respaldo no tiene el formato correcto", EEstatusProgreso.Terminado));
                    ReportarProgreso.BitacoraError += $"Error| El respaldo no tiene el formato correcto ||";
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }

                // Assumes at least one company exists after the restore; FirstOrDefault returning
                // null would throw here and end in the generic catch.
                List<EEmpresa> lstEmpresa = LNEmpresa.Obtener(Token, Sesion);
                EEmpresa empresa = lstEmpresa.FirstOrDefault();
                // Points the session user's company in use to the first company found, and sends
                // its id back through the progress object.
                Usuarios.ModificarIdEmpresaEnUsoUsuario(Token.IdLicencia, Sesion.IdUsuario, Sesion.IdUsuario, empresa.IdEmpresa);
                ReportarProgreso.IdEmpresa = empresa.IdEmpresa;

                ReportarProgreso.BitacoraExito += $"Exito| Se importaron: {ReportarProgreso.TotalRegistros} Tablas ||";
                ReportarProgreso.Add(new PasoProgreso("Tablas Procesadas " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado));
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                if (ReportarProgreso != null)
                {
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al importar el respaldo", EEstatusProgreso.Terminado));
                    ReportarProgreso.BitacoraError += $"Error| {ex.Message} ||";
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }

                // The import logs its errors under the same context name as the export.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNLicencias.ObtenerRespaldo");
            }
            finally
            {
                // Disposes only the table parsed last; earlier ones were replaced on each pass.
                dtTabla.Dispose();
            }
        }
    }
}
