/*
 * Imports product taxes from a DataTable of spreadsheet rows, one row at a time, for the company
 * in the session. Each row's product number is looked up first, and a missing product makes the
 * row an error. For a product that exists, its active taxes are searched for one with the same
 * type and name. That tax is left alone when every field matches, is modified when any field
 * differs, and a new tax is added when no match is found. Counters and messages build up in the
 * Progreso object, and Sincronizacion.Asignar republishes it after each change. An
 * OperationCanceledException from any call ends the import with no further messages.
 */
using System;
using System.Data;
using System.Linq;
using IxdeRex.Entidades;
using IxdeRex;
using System.Threading;

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Excel
{
    class ProductosImpuestos : IProductoImpuesto
    {
        /// <summary>
        /// Token de cancelación
        /// </summary>
        public CancellationTokenSource TokenCancelacion { get; set; }

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        public ProductosImpuestos()
        {
            // Each instance gets its own cancellation source, and that source is handed to every
            // Sincronizacion.Asignar call below.
            this.TokenCancelacion = new CancellationTokenSource();
        }

        #region IProductoImpuesto Members

        /// <summary>
        /// Inicia la importación de impuestos
        /// </summary>
        /// <param name="Token">Token con la información del emisor</param>
        /// <param name="Sesion">Información de la sesión en curso</param>
        /// <param name="dtProductosImpuestos">Datatable con la información del excel</param>
        /// <param name="ReportarProgreso">Objeto que reporta el progreso de la importación</param>
        public void Importar(EToken Token, ESesion Sesion, System.Data.DataTable dtProductosImpuestos, Progreso ReportarProgreso)
        {
            // Cancellation is swallowed here. Any other exception, including the argument check
            // below, goes to the general catch, which logs it.
            try
            {
                // Any exception thrown here reaches the catch with ReportarProgreso possibly null,
                // which is why that catch tests it before use.
                if (Token == null || Sesion == null || ReportarProgreso == null)
                    throw new ArgumentNullException((Token == null) ? "token" : "Sesión");

                // A null table and an empty table both take the "No ha agregado" branch, so
                // neither writes totals or operation log entries.
                if (dtProductosImpuestos != null && dtProductosImpuestos.Rows.Count > 0)
                {
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "ImportarDatos", "Se inició la importación de impuestos en la empresa: " + Sesion.IdEmpresa);

                    // These three counters only feed the summary lines after the loop. Rows that
                    // fail are counted on ReportarProgreso.RegistrosError instead.
                    int registrosActualizados = 0; // Se lleva el registro de los registros actualizados
                    int registrosAgregados = 0; // Se lleva el registro de los registros agregados
                    int registrosSinCambios = 0; // Se lleva el registro de los registros que no sufrieron cambios

                    ReportarProgreso.Add(new PasoProgreso("Importando " + dtProductosImpuestos.Rows.Count + " Impuestos.", EEstatusProgreso.Progreso, ""));
                    // For example, with 3 rows the step messages read against this total as
                    // "Avance: n/3".
                    ReportarProgreso.TotalRegistros = dtProductosImpuestos.Rows.Count;

                    // Publishes the starting state before any row is processed.
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);

                    // The loop has no per-row try/catch, so an exception on one row, such as a
                    // rate that won't convert, stops the remaining rows and goes to the general
                    // catch.
                    foreach (DataRow row in dtProductosImpuestos.Rows)
                    {
                        // 1. Obtengo el idProducto
                        DataTable dtProducto = LNProductos.ObtenerProductoPorNumeroProducto(Token, Sesion, row["Número_Producto"].ToString().Trim(), Sesion.IdEmpresa);

                        // When the product number doesn't match a product, control jumps to the
                        // error branch further down.
                        if (dtProducto.Rows.Count > 0)
                        {
                            // 2. Obtengo los impuestos del producto
                            DataTable dtProdImpuestos = IxdeRex.ProductosImpuestos.ObtenerProductosImpuestosPorIdProducto(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(dtProducto.Rows[0]["IdProducto"]));
                            // This is the same conversion as the argument on the line above, kept
                            // in a variable for the filter and the add and modify calls.
                            int idProd = Convert.ToInt32(dtProducto.Rows[0]["IdProducto"]);

                            // When the product has no taxes, the row goes straight to the add path
                            // at the end of this block.
                            if (dtProdImpuestos.Rows.Count > 0)
                            {
                                // Existen impuestos
                                if (dtProdImpuestos.Select(String.Format("IdProducto = '{0}' and Tipo = '{1}' and Impuesto = '{2}' and baja = 0", idProd, row["Tipo_Impuesto"].ToString().Trim(), row["Nombre_Impuesto"].ToString().Trim())).Any())
                                {
                                    // The filter matches only active rows (baja = 0) with this
                                    // product, type and name, and it quotes every value. For
                                    // product 15 with type T1 and name N1 it reads "IdProducto =
                                    // '15' and Tipo = 'T1' and Impuesto = 'N1' and baja = 0".
                                    // CopyToDataTable needs at least one row, and the Any test
                                    // above guarantees it. Only the first match is compared.
                                    dtProdImpuestos = dtProdImpuestos.Select(String.Format("IdProducto = '{0}' and Tipo = '{1}' and Impuesto = '{2}' and baja = 0", idProd, row["Tipo_Impuesto"].ToString().Trim(), row["Nombre_Impuesto"].ToString().Trim())).CopyToDataTable();
                                    // Existe al menos un registro con el mismo tipo y nombre
                                    DataRow impuesto = dtProdImpuestos.Rows[0];

                                    // The stored TasaOCuota is rounded to 6 decimals before
                                    // comparing, and decimal equality ignores scale. So a stored
                                    // 0.1600000 becomes 0.160000, which equals a spreadsheet value
                                    // of 0.16, and the row counts as unchanged.
                                    if (row["Tipo_Impuesto"].ToString().Trim() == impuesto["Tipo"].ToString() && row["Nombre_Impuesto"].ToString().Trim() == impuesto["Impuesto"].ToString() && row["Tipo_Factor"].ToString().Trim() == impuesto["TipoFactor"].ToString() && Convert.ToDecimal(row["Tasa_O_Cuota"]) == Decimal.Round(Convert.ToDecimal(impuesto["TasaOCuota"]), 6) && row["Desglosar"].ToString().Trim() == impuesto["Desglosar"].ToString() && row["Aplicar_En"].ToString().Trim() == impuesto["AplicarEn"].ToString())
                                    {
                                        // No hay nada que modificar, ya existe
                                        registrosSinCambios++;
                                        // An unchanged row still counts as a success.
                                        ReportarProgreso.RegistrosExito++;
                                        // RegistrosProcesados is only incremented after this
                                        // branch, so the first row reports "Avance: 0/3" here and
                                        // "Avance: 1/3" at the end of the loop body.
                                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Impuestos.", EEstatusProgreso.Terminado, ""));
                                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                                    }
                                    else
                                    {
                                        // The existing tax is overwritten in place by its
                                        // IdProductoImpuesto. The rate is converted from its
                                        // string form, so it is parsed with the current culture.
                                        IxdeRex.ProductosImpuestos.ModificarProductoImpuesto(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(impuesto["IdProductoImpuesto"]), idProd, row["Tipo_Impuesto"].ToString().Trim(),
                                            row["Nombre_Impuesto"].ToString().Trim(), row["Tipo_Factor"].ToString().Trim(), Convert.ToDecimal(row["Tasa_O_Cuota"].ToString()),
                                            row["Desglosar"].ToString().Trim().Trim(), row["Aplicar_En"].ToString().Trim().Trim(), "");
                                        // Los datos son diferentes, se modifica
                                        ReportarProgreso.RegistrosExito++;
                                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Impuestos.", EEstatusProgreso.Terminado, ""));
                                        // The counter changes after the modify call returns. If
                                        // that call throws, the loop ends and the counter is not
                                        // changed.
                                        registrosActualizados++;
                                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                                    }
                                }
                                else
                                {
                                    // No active tax of this type and name exists, so a new one is
                                    // added. The product's other taxes are not touched.
                                    IxdeRex.ProductosImpuestos.AgregarProductoImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, idProd, row["Tipo_Impuesto"].ToString().Trim(), row["Nombre_Impuesto"].ToString().Trim(), row["Tipo_Factor"].ToString().Trim(), Convert.ToDecimal(row["Tasa_O_Cuota"].ToString()), row["Desglosar"].ToString().Trim().Trim(), row["Aplicar_En"].ToString().Trim().Trim(), "");

                                    if (ReportarProgreso != null)
                                    {
                                        ReportarProgreso.RegistrosExito++;
                                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Impuestos.", EEstatusProgreso.Terminado, ""));
                                        registrosAgregados++;
                                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                                    }
                                }
                            }
                            else
                            {
                                // No hay impuestos del producto
                                IxdeRex.ProductosImpuestos.AgregarProductoImpuestoValidaTipo(Token.IdLicencia, Token.IdUsuario, idProd, row["Tipo_Impuesto"].ToString().Trim(), row["Nombre_Impuesto"].ToString().Trim(), row["Tipo_Factor"].ToString().Trim(), Convert.ToDecimal(row["Tasa_O_Cuota"].ToString()), row["Desglosar"].ToString().Trim().Trim(), row["Aplicar_En"].ToString().Trim().Trim(), "");

                                // ReportarProgreso was already checked for null at the start, so
                                // this block runs whenever the add call returns without throwing.
                                if (ReportarProgreso != null)
                                {
                                    registrosAgregados++;
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Impuestos.", EEstatusProgreso.Terminado, ""));
                                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                                }
                            }
                        }
                        else
                        {
                            // A missing product adds to RegistrosError and never to
                            // RegistrosExito. Its message joins BitacoraError in the same "Error|
                            // ... ||" format used elsewhere.
                            ReportarProgreso.RegistrosError++;
                            ReportarProgreso.BitacoraError += "Error| Error al importar el impuesto: El producto " + row["Número_Producto"].ToString().Trim() + " no existe. ||";
                        }

                        if (ReportarProgreso != null)
                        {
                            // Every row that gets this far is counted, whether it succeeded or
                            // failed, so after a full loop RegistrosProcesados equals
                            // TotalRegistros.
                            ReportarProgreso.RegistrosProcesados++;
                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Impuestos.", EEstatusProgreso.Terminado, ""));
                            Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                        }
                    }
                    // The summary reports only additions, updates and unchanged rows. Errors
                    // appear in BitacoraError instead.
                    ReportarProgreso.BitacoraExito += "Exito| Se agregaron: " + registrosAgregados + " Impuesto(s) ||";
                    ReportarProgreso.BitacoraExito += "Exito| Se actualizaron: " + registrosActualizados + " Impuesto(s) ||";
                    ReportarProgreso.BitacoraExito += "Exito| Sin cambios: " + registrosSinCambios + " Impuesto(s) ||";

                    ReportarProgreso.Add(new PasoProgreso("Impuestos Procesados " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado, ""));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);

                    // This closing log entry is written only when the loop completes without an
                    // exception.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "ImportarDatos", "Se finalizó la importación de impuestos en la empresa: " + Sesion.IdEmpresa);
                }
                else
                {
                    // Reports an empty import without logging start or end operations.
                    ReportarProgreso.Add(new PasoProgreso("No ha agregado ningún impuesto.", EEstatusProgreso.Terminado, ""));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                // ReportarProgreso is null here when the argument check above threw for that
                // reason.
                if (ReportarProgreso != null)
                {
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al importar los impuestos", EEstatusProgreso.Terminado, ""));
                    ReportarProgreso.BitacoraError += "Error| " + ex.Message + " ||";
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }
                // The exception is logged under a fixed source label.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Productos.AgregarImpuestosExcel.cs");
            }
        }

        #endregion
    }
}
