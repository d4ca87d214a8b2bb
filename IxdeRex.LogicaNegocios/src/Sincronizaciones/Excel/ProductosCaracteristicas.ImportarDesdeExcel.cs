/*
 * Imports product–characteristic combinations from a table read out of a spreadsheet. Each row
 * carries a product number and up to three characteristic type/key pairs. Importar resolves each
 * row's product and characteristic ids, removes the product's existing combinations whose slot
 * types differ from the imported ones, then adds the combination or updates the one that already
 * matches. ObtenerIdCaracteristica does the type-name and key lookup against a types table that is
 * loaded once per import. Both methods write steps, counters and error text into the caller's
 * Progreso, and Importar passes that object to Sincronizacion.Asignar for each row and again at
 * the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;

using IxdeRex.Entidades;

using IxdeRex.LogicaNegocios;

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Excel
{
    /// <summary>
    /// Holds only a cancellation source, so one instance can run several imports that all share the
    /// same TokenCancelacion.
    /// </summary>
    public class ProductoCaracteristica : IProductoCaracteristica
    {
        /// <summary>
        /// Created in the constructor and handed to every Sincronizacion.Asignar call; replacing it
        /// changes the source that later calls receive.
        /// </summary>
        public CancellationTokenSource TokenCancelacion { get; set; }

        public ProductoCaracteristica()
        {
            this.TokenCancelacion = new CancellationTokenSource();
        }

        /// <summary>
        /// Processes rows one at a time and continues past per-row problems. Each failing row adds
        /// one to RegistrosError and appends a "Error| ...||" entry to BitacoraError. A failure
        /// outside those checks, such as a missing column, ends the whole import through the
        /// general catch. A null table does nothing: no log entries and no progress steps.
        /// </summary>
        public void Importar(EToken Token, ESesion Sesion, DataTable dtProductosCaracteristicas, Progreso ReportarProgreso)
        {
            try
            {
                // A null ReportarProgreso is rejected as well, because every later step writes to
                // it; the exception goes to the general catch below.
                if (Token == null || Sesion == null || ReportarProgreso == null) throw new ArgumentNullException(Token == null ? "token" : "Sesión");
                int RegistrosAgregados = 0;
                int RegistrosModificados = 0;
                if (dtProductosCaracteristicas != null)
                {
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación,
                       "ImportarDatos", "Se inició la importación de productos características en la empresa: " + Sesion.IdEmpresa);

                    ReportarProgreso.Add(new PasoProgreso("Importando " + dtProductosCaracteristicas.Rows.Count + " Productos Características.", EEstatusProgreso.Progreso, ""));
                    // TotalRegistros and RegistrosProcesados together form the "Avance: n/total"
                    // text, so TotalRegistros is set before the first row is counted.
                    ReportarProgreso.TotalRegistros = dtProductosCaracteristicas.Rows.Count;
                    // Loaded once for the whole import, so each row's type names are matched in
                    // memory by ObtenerIdCaracteristica instead of being queried again.
                    DataTable dtTiposCaracteristicasPOS = TiposCaracteristicas.ObtenerTiposCaracteristicas(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);

                    foreach (DataRow row in dtProductosCaracteristicas.Rows)
                    {
                        // Counted before any check, so a row that is skipped or fails still
                        // advances the processed count.
                        ReportarProgreso.RegistrosProcesados += 1;
                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Registros.", EEstatusProgreso.Progreso, ""));

                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);

                        // Reading a column that does not exist throws ArgumentException, which
                        // aborts the entire import rather than just this row.
                        DataTable dtProductos = LNProductos.ObtenerProductoPorNumeroProducto(Token, Sesion, row["Número_Producto"].ToString(), Sesion.IdEmpresa);
                        ECaracteristica Caracteristica3, Caracteristica2, Caracteristica1;
                        // All three variables start as the same placeholder instance. Slots 2 and
                        // 3 keep it when their keys are blank, and an IdCaracteristica of 0 is
                        // later passed on as null.
                        Caracteristica3 = Caracteristica2 = Caracteristica1 = new ECaracteristica();
                        if (dtProductos.Rows.Count > 0)
                        {
                            // ControlExistencia is a flag set, so HasFlag passes whenever the
                            // Caracteristicas bit is present, even if other bits are set too.
                            EControlExistencia ControlExistencia = (EControlExistencia)Convert.ToInt32(dtProductos.Rows[0]["ControlExistencia"]);
                            if (ControlExistencia.HasFlag(EControlExistencia.Caracteristicas))
                            {
                                // Characteristics may only be replaced on a product that has
                                // neither dependencies nor characteristic movements; if either
                                // exists, the row goes to the error branch further down.
                                bool TieneDependencias = LNProductos.TieneDependencia(Token, Sesion, Convert.ToInt32(dtProductos.Rows[0]["IdProducto"]), Sesion.IdEmpresa, true).Exito;
                                bool TieneMovimientosProductosCaracteristicas = MovtosProductosCaracteristicas.TieneMovimientosPorProducto(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(dtProductos.Rows[0]["IdProducto"]));
                                if (!TieneDependencias && !TieneMovimientosProductosCaracteristicas)
                                {
                                    Caracteristica1 = ObtenerIdCaracteristica(Token, Sesion, ReportarProgreso, row["Clave_Característica_1"].ToString(), row["Tipo_Característica_1"].ToString().Trim(), dtTiposCaracteristicasPOS);
                                    // When the lookup fails, ObtenerIdCaracteristica has already
                                    // counted and logged the error, so the row is just skipped
                                    // here and no second error is recorded.
                                    if (Caracteristica1.IdCaracteristica == 0) continue;
                                    // Slot 3 is read only when slot 2 has a key, so a row with
                                    // keys in slots 1 and 3 but not 2 is imported with slot 1
                                    // only.
                                    if (row["Clave_Característica_2"].ToString().Trim() != "")
                                    {
                                        Caracteristica2 = ObtenerIdCaracteristica(Token, Sesion, ReportarProgreso, row["Clave_Característica_2"].ToString(), row["Tipo_Característica_2"].ToString().Trim(), dtTiposCaracteristicasPOS);
                                        if (Caracteristica2.IdCaracteristica == 0) continue;
                                        if (row["Clave_Característica_3"].ToString().Trim() != "")
                                        {
                                            Caracteristica3 = ObtenerIdCaracteristica(Token, Sesion, ReportarProgreso, row["Clave_Característica_3"].ToString(), row["Tipo_Característica_3"].ToString().Trim(), dtTiposCaracteristicasPOS);
                                            if (Caracteristica3.IdCaracteristica == 0) continue;
                                        }
                                    }
                                    List<EProductoCaracteristica> ec = LNCaracteristicas.ObtenerCaracteristicasProducto(Token, Sesion, Convert.ToInt32(dtProductos.Rows[0]["IdProducto"]));
                                    // Selects existing combinations whose slot type differs from
                                    // the imported one. Because of the null-conditional operators,
                                    // a null slot gives null != 0 and null != type, both true, so
                                    // it is selected as well. Example: importing type 5 in slot 1
                                    // removes combinations whose slot 1 has type 7 and keeps those
                                    // whose slot 1 has type 5.
                                    List<EProductoCaracteristica> listaCaracteristicas1 = ec.Where(tc => tc.Caracteristica1?.IdCaracteristica != 0 && tc.Caracteristica1?.TipoCaracteristica?.IdTipoCaracteristica != Caracteristica1.TipoCaracteristica.IdTipoCaracteristica).ToList();
                                    List<EProductoCaracteristica> listaCaracteristicas2 = ec.Where(tc => tc.Caracteristica2?.IdCaracteristica != 0 && tc.Caracteristica2?.TipoCaracteristica?.IdTipoCaracteristica != Caracteristica2.TipoCaracteristica.IdTipoCaracteristica).ToList();
                                    List<EProductoCaracteristica> listaCaracteristicas3 = ec.Where(tc => tc.Caracteristica3?.IdCaracteristica != 0 && tc.Caracteristica3?.TipoCaracteristica?.IdTipoCaracteristica != Caracteristica3.TipoCaracteristica.IdTipoCaracteristica).ToList();

                                    // Removals run before the exact-match lookup, so only
                                    // combinations whose slot types are compatible with the
                                    // imported row can remain to be matched.
                                    foreach (EProductoCaracteristica lpc in listaCaracteristicas1)
                                    {
                                        LNCaracteristicas.BajaProductoCaracteristica(Token, Sesion,lpc.IdProductoCaracteristica);
                                    }
                                    foreach (EProductoCaracteristica lpc in listaCaracteristicas2)
                                    {
                                        LNCaracteristicas.BajaProductoCaracteristica(Token, Sesion, lpc.IdProductoCaracteristica);
                                    }
                                    foreach (EProductoCaracteristica lpc in listaCaracteristicas3)
                                    {
                                        LNCaracteristicas.BajaProductoCaracteristica(Token, Sesion, lpc.IdProductoCaracteristica);
                                    }
                                    // Looks for a combination with exactly these ids, where a 0 id
                                    // is passed as null; the result decides between adding and
                                    // updating.
                                    DataTable dtProductoCaracteristica = ProductosCaracteristicas.ObtenerProductosCaracteristicasPorIdCaracteristicas(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(dtProductos.Rows[0]["IdProducto"]), 
                                        Caracteristica1.IdCaracteristica == 0 ? (int?)null : Caracteristica1.IdCaracteristica, 
                                        Caracteristica2.IdCaracteristica == 0 ? (int?)null : Caracteristica2.IdCaracteristica,
                                        Caracteristica3.IdCaracteristica == 0 ? (int?)null : Caracteristica3.IdCaracteristica);

                                    if(dtProductoCaracteristica.Rows.Count == 0)
                                    {
                                        // The extra 0 and empty-string arguments are passed as
                                        // they stand. Only a true result counts toward the added
                                        // total and the success count.
                                        if (ProductosCaracteristicas.AgregarProductoCaracteristica(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(dtProductos.Rows[0]["IdProducto"]), Caracteristica1.IdCaracteristica == 0 ? (int?)null : Caracteristica1.IdCaracteristica, Caracteristica2.IdCaracteristica == 0 ? (int?)null : Caracteristica2.IdCaracteristica, Caracteristica3.IdCaracteristica == 0 ? (int?)null : Caracteristica3.IdCaracteristica, 0, ""))
                                        {
                                            RegistrosAgregados++;
                                            ReportarProgreso.RegistrosExito += 1;
                                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " registros.", EEstatusProgreso.Progreso, ""));
                                        }
                                        else
                                        {
                                            ReportarProgreso.RegistrosError += 1;
                                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " registros.", EEstatusProgreso.Progreso, ""));
                                            ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Ocurrió un error al asociar el producto característica al producto: " + row["Número_Producto"].ToString().Trim() + ", revisar la bitácora de errores.||";
                                        }
                                    }
                                    else
                                    {
                                        // Updates the first matching row and keeps that row's own
                                        // IdProducto and NumeroProducto, changing only the
                                        // characteristic ids.
                                        if (ProductosCaracteristicas.ModificarProductoCaracteristica(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(dtProductoCaracteristica.Rows[0]["IdProductoCaracteristica"]), Convert.ToInt32(dtProductoCaracteristica.Rows[0]["IdProducto"]), 
                                            Caracteristica1.IdCaracteristica == 0 ? (int?)null : Caracteristica1.IdCaracteristica, Caracteristica2.IdCaracteristica == 0 ? (int?)null : Caracteristica2.IdCaracteristica, Caracteristica3.IdCaracteristica == 0 ? (int?)null : Caracteristica3.IdCaracteristica, 0, dtProductoCaracteristica.Rows[0]["NumeroProducto"].ToString()))
                                        {
                                            RegistrosModificados++;
                                            ReportarProgreso.RegistrosExito += 1;
                                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " registros.", EEstatusProgreso.Progreso, ""));
                                        }
                                        else
                                        {
                                            ReportarProgreso.RegistrosError += 1;
                                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " registros.", EEstatusProgreso.Progreso, ""));
                                            ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Ocurrió un error al asociar el producto característica al producto: " + row["Número_Producto"].ToString().Trim() + ", revisar la bitácora de errores.||";
                                        }
                                    }

                                }
                                else
                                {
                                    // Dependencies and movements share this single message, so the
                                    // log does not say which of the two blocked the row.
                                    ReportarProgreso.RegistrosError += 1;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " registros.", EEstatusProgreso.Progreso, ""));
                                    ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Error al importar productos características: No se pueden modificar las características del producto " + row["Número_Producto"].ToString().Trim() + " porque ya tiene movimientos||";
                                }
                            }
                            else
                            {
                                ReportarProgreso.RegistrosError += 1;
                                ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " registros.", EEstatusProgreso.Progreso, ""));
                                ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Error al importar productos características: El control de existencias del producto " + row["Número_Producto"].ToString().Trim() + " no incluye características||";
                            }
                        }
                        else
                        {
                            ReportarProgreso.RegistrosError += 1;
                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " registros.", EEstatusProgreso.Progreso, ""));
                            ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Error al importar productos características: El producto " + row["Número_Producto"].ToString().Trim() + " no existe||";
                        }
                    }
                    // The totals are appended after the loop. Rows that failed appear only in
                    // BitacoraError, so added plus updated can be less than TotalRegistros.
                    ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Se agregaron: " + RegistrosAgregados + " Registro(s) ||";
                    ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Se actualizaron: " + RegistrosModificados + " Registro(s) ||";
                    ReportarProgreso.Add(new PasoProgreso("Registros Procesados " + ReportarProgreso.TotalRegistros.ToString() + "", EEstatusProgreso.Terminado, ""));
                    // Called after the Terminado step so the final state is passed along with the
                    // completed counts.
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación,
                       "ImportarDatos", "Se finalizó la importación de productos características en la empresa: " + Sesion.IdEmpresa);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                // ReportarProgreso is checked again because the argument check above throws into
                // this block when it is null.
                if (ReportarProgreso != null)
                {
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al importar los Productos Características", EEstatusProgreso.Terminado, ""));
                    ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| " + ex.Message + " ||";
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }
                // The error is logged whether or not progress could be reported, carrying the full
                // exception text rather than only its message.
                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar los Productos Características.", ex.ToString(), "Sincronizaciones.ProductosCaracteristicas.ImportarDesdeExcel.cs");
            }
        }
        /// <summary>
        /// Resolves a type name and key to a characteristic. On any miss it adds one error to
        /// ReportarProgreso and returns an object the caller treats as "not found" through its
        /// IdCaracteristica of 0. Blank cells reach here as empty strings, because an empty DataRow
        /// cell's ToString gives "".
        /// </summary>
        public static ECaracteristica ObtenerIdCaracteristica(EToken Token, ESesion Sesion, Progreso ReportarProgreso, string ClaveCaracteristica, string TipoCaracteristica, DataTable dtTiposCaracteristicasPOS)
        {
            ECaracteristica oECaracteristica = new ECaracteristica();
            // Only the incoming name is trimmed; the table value is compared exactly as stored and
            // is case-sensitive, so stored spacing or casing that differs causes a miss.
            var TiposCaracteristica = dtTiposCaracteristicasPOS.AsEnumerable().Where(r => r["TipoCaracteristica"].ToString() == TipoCaracteristica.Trim()).FirstOrDefault();
            if (TiposCaracteristica != null)
            {
                // The key is trimmed and must match ClaveCaracteristica exactly; when several
                // characteristics share the key, FirstOrDefault takes the first one.
                oECaracteristica = LNCaracteristicas.ObtenerCaracteristicasPorIdTipoCaracteristica(Token, Sesion, Convert.ToInt32(TiposCaracteristica["IdTipoCaracteristica"])).AsEnumerable().Where(r => r.ClaveCaracteristica == ClaveCaracteristica.Trim()).FirstOrDefault();
                // FirstOrDefault returns null when nothing matches, and that case is caught here
                // together with a returned id of 0.
                if (oECaracteristica == null || oECaracteristica.IdCaracteristica == 0)
                {
                    ReportarProgreso.RegistrosError += 1;
                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " registros.", EEstatusProgreso.Progreso, ""));
                    ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Error al importar productos características: No se encontró la característica con clave " + ClaveCaracteristica?.Trim() + "||";
                }
            }
            else
            {
                ReportarProgreso.RegistrosError += 1;
                ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " registros.", EEstatusProgreso.Progreso, ""));
                ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Error al importar productos características: No se encontró el tipo característica " + TipoCaracteristica?.Trim() + "||";
            }
            // Replaces a null from the lookup with a fresh object, so the caller can always read
            // IdCaracteristica without a null check.
            return oECaracteristica ?? new ECaracteristica();
        }
    }
}
