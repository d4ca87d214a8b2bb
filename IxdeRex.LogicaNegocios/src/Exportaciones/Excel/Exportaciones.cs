/*
 * Fills a copy of a template workbook with exported data and stores the result. The caller's
 * workbook is saved into memory and reopened, and the selected entities are read as DataTables.
 * Each row is wrapped in an IExportable and written to a named sheet, and the finished xlsx is
 * stored as a binary whose id is cached in Redis. ExportarLayout handles catalog entities and
 * ExportarLayoutDoctos handles documents with a date range; both run the same sequence. One
 * Progreso object is shared by every step and published through Sincronizacion.Asignar with
 * TokenCancelacion.
 */
using ClosedXML.Excel;
using IxdeRex.Entidades;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using IxdeRex.LogicaNegocios.REDIS;
using IxdeRex.LogicaNegocios.Sincronizaciones;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;

namespace IxdeRex.LogicaNegocios.Exportaciones.Excel
{
    public class Exportaciones
    {
        /// <summary>
        /// Created once per instance and passed to every Sincronizacion.Asignar call in this class,
        /// so cancelling it affects any export run through the same instance; the setter lets a
        /// caller supply its own source.
        /// </summary>
        public CancellationTokenSource TokenCancelacion { get; set; }
        public Exportaciones()
        {
            TokenCancelacion = new CancellationTokenSource();
        }

        /// <summary>
        /// Fills the catalog sheets and stores the xlsx. Names not handled in ObtenerDatosExportar
        /// are ignored. Sheets are filled in a fixed order (Almacenes, UnidadesMedida,
        /// ConversionesUnidades, Productos, ProductosImpuestos, Clientes), whatever the order of
        /// lstEntidades.
        /// </summary>
        public void ExportarLayout(EToken Token, ESesion Sesion, List<string> lstEntidades, Progreso ReportarProgreso, XLWorkbook WB)
        {
            try
            {
                // The check throws inside the try, so a null argument goes to the general catch
                // below: an error step is added if ReportarProgreso is not null, and the error is
                // logged.
                if (Token == null || Sesion == null || ReportarProgreso == null || WB == null || lstEntidades == null)
                    throw new ArgumentNullException((Token == null) ? "token" : "Sesión");

                XLWorkbook wbLayoutPlantilla;
                using (MemoryStream memoryStreamLayout = new MemoryStream())
                {
                    WB.SaveAs(memoryStreamLayout);

                    // Rows are written into this reloaded workbook, so WB itself is only read by
                    // this method.
                    wbLayoutPlantilla = new XLWorkbook(memoryStreamLayout);

                    // Publishes the progress state before the first data query, so the client sees
                    // that the export has started.
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion); //Se actualiza progreso

                    // A name repeated in lstEntidades makes Dictionary.Add throw inside
                    // ObtenerDatosExportar, which ends the whole export through the general catch.
                    Dictionary<string, DataTable> dictDatos = ObtenerDatosExportar(Token, Sesion, lstEntidades, ReportarProgreso);

                    // For example, Almacenes with 3 rows and Clientes with 5 gives 8. This
                    // replaces the entity count set during retrieval, so the Avance messages in
                    // LlenarHoja read 1/8 through 8/8.
                    int iTotalRegistros = dictDatos.Values.Sum(dt => dt.Rows.Count);

                    ReportarProgreso.Add(new PasoProgreso($"Exportando {iTotalRegistros} Registros.", EEstatusProgreso.Progreso));

                    ReportarProgreso.TotalRegistros = iTotalRegistros;
                    ReportarProgreso.RegistrosProcesados = 0;

                    // Each block runs only if the entity was requested and recognized. The wrapper
                    // type decides the sheet's columns, because LlenarHoja writes one column per
                    // public property of that type.
                    if (dictDatos.ContainsKey("Almacenes"))
                    {
                        DataTable dt = dictDatos["Almacenes"];
                        List<IExportable> lstAlmacenesExportar = dt.AsEnumerable().Select(dr => new EAlmacenExportar(dr)).Cast<IExportable>().ToList();
                        LlenarHoja(Token, Sesion, wbLayoutPlantilla.Worksheets.Worksheet("LayoutAlmacenes"), lstAlmacenesExportar, ReportarProgreso);
                    }


                    if (dictDatos.ContainsKey("UnidadesMedida"))
                    {
                        DataTable dt = dictDatos["UnidadesMedida"];
                        List<IExportable> lstUnidadesMedidaExportar = dt.AsEnumerable().Select(dr => new EUnidadMedidaExportar(dr)).Cast<IExportable>().ToList();
                        LlenarHoja(Token, Sesion, wbLayoutPlantilla.Worksheets.Worksheet("LayoutUnidadesMedida"), lstUnidadesMedidaExportar, ReportarProgreso);
                    }

                    if (dictDatos.ContainsKey("ConversionesUnidades"))
                    {
                        DataTable dt = dictDatos["ConversionesUnidades"];
                        List<IExportable> lstConversionesUnidadesMedidaExportar = dt.AsEnumerable().Select(dr => new EConversionUnidadMedidaExportar(dr)).Cast<IExportable>().ToList();
                        LlenarHoja(Token, Sesion, wbLayoutPlantilla.Worksheets.Worksheet("LayoutConversionesUnidades"), lstConversionesUnidadesMedidaExportar, ReportarProgreso);
                    }

                    if (dictDatos.ContainsKey("Productos"))
                    {
                        DataTable dt = dictDatos["Productos"];
                        List<IExportable> lstProductosExportar = dt.AsEnumerable().Select(dr => new EProductoExportar(dr)).Cast<IExportable>().ToList();
                        LlenarHoja(Token, Sesion, wbLayoutPlantilla.Worksheets.Worksheet("LayoutProductos"), lstProductosExportar, ReportarProgreso);
                    }

                    if (dictDatos.ContainsKey("ProductosImpuestos"))
                    {
                        DataTable dt = dictDatos["ProductosImpuestos"];
                        List<IExportable> lstProductosImpuestosExportar = dt.AsEnumerable().Select(dr => new EProductoImpuestoExportar(dr)).Cast<IExportable>().ToList();
                        LlenarHoja(Token, Sesion, wbLayoutPlantilla.Worksheets.Worksheet("LayoutImpuestos"), lstProductosImpuestosExportar, ReportarProgreso);
                    }

                    if (dictDatos.ContainsKey("Clientes"))
                    {
                        DataTable dt = dictDatos["Clientes"];
                        List<IExportable> lstClientesExportar = dt.AsEnumerable().Select(dr => new EClienteExportar(dr)).Cast<IExportable>().ToList();
                        LlenarHoja(Token, Sesion, wbLayoutPlantilla.Worksheets.Worksheet("LayoutClientes"), lstClientesExportar, ReportarProgreso);
                    }

                    // TotalRegistros here is the number of rows fetched, set before any sheet was
                    // written, not a count of cells actually filled.
                    ReportarProgreso.BitacoraExito += $"Exito| Se exportaron: " + ReportarProgreso.TotalRegistros + " Registros ||";

                    ReportarProgreso.Add(new PasoProgreso("Registros Procesados " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion); //Se actualiza progreso

                    // The filled workbook is saved into the same memory stream that was used to
                    // load the template, and ToArray takes that stream's whole content for
                    // storage.
                    wbLayoutPlantilla.SaveAs(memoryStreamLayout);
                    byte[] byLayout = memoryStreamLayout.ToArray();
                    // The stored binary's id is kept on ReportarProgreso so whoever reads the
                    // progress can locate the file; ReportarProgreso.Entidad is passed as the
                    // entity label.
                    ReportarProgreso.IdBinarioArchivo = BinariosExportaciones.AgregarBinarioExportacion(Token.IdLicencia, Token.IdUsuario, TiposBinarios.Excel, ReportarProgreso.Entidad, "xlsx", byLayout);
                    // The key joins licence, company and a fixed suffix, so licence 7 and company
                    // 3 give 7_3_IdBinarioLayoutImportarDatos. The TimeSpan of 14400 seconds is
                    // four hours. Both export methods use this same key.
                    RedisCache.Key.Asignar(Token.IdLicencia.ToString() + "_" + Sesion.IdEmpresa.ToString() + "_IdBinarioLayoutImportarDatos", ReportarProgreso.IdBinarioArchivo, new TimeSpan(0, 0, 14400));
                }

            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                // The error step is added with status Terminado. The error message is appended to
                // BitacoraError, and progress is published so the client can see the failure.
                if (ReportarProgreso != null) { ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al exportar el layout", EEstatusProgreso.Terminado)); ReportarProgreso.BitacoraError += $"Error| " + ex.Message + " ||"; Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion); }
                // A cancellation is swallowed by the empty catch above and is never logged. Every
                // other exception, including the null-argument check, reaches this call.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Almacenes.ImportarDesdeExcel.cs");
            }
        }

        /// <summary>
        /// Runs the same sequence as ExportarLayout for documents. FechaIni and FechaFin are
        /// forwarded to every document query, and the sheets are filled in the order Ventas,
        /// DetalleVenta, DetalleVentaImpuesto, Pagos.
        /// </summary>
        public void ExportarLayoutDoctos(EToken Token, ESesion Sesion, List<string> lstEntidades, Progreso ReportarProgreso, XLWorkbook WB, DateTime FechaIni, DateTime FechaFin)
        {
            try
            {
                if (Token == null || Sesion == null || ReportarProgreso == null || WB == null || lstEntidades == null)
                    throw new ArgumentNullException((Token == null) ? "token" : "Sesión");

                XLWorkbook wbLayoutPlantilla;
                using (MemoryStream memoryStreamLayout = new MemoryStream())
                {
                    WB.SaveAs(memoryStreamLayout);

                    wbLayoutPlantilla = new XLWorkbook(memoryStreamLayout);

                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion); //Se actualiza progreso

                    Dictionary<string, DataTable> dictDatos = ObtenerDatosDoctosExportar(Token, Sesion, lstEntidades, ReportarProgreso, FechaIni, FechaFin);

                    int iTotalRegistros = dictDatos.Values.Sum(dt => dt.Rows.Count);

                    ReportarProgreso.Add(new PasoProgreso($"Exportando {iTotalRegistros} Registros.", EEstatusProgreso.Progreso));

                    ReportarProgreso.TotalRegistros = iTotalRegistros;
                    ReportarProgreso.RegistrosProcesados = 0;

                    // Sheet names differ from the entity keys: Ventas goes to LayoutDocumentos and
                    // DetalleVenta goes to LayoutMovimientos. A renamed template sheet must be
                    // renamed here too.
                    if (dictDatos.ContainsKey("Ventas"))
                    {
                        DataTable dt = dictDatos["Ventas"];
                        List<IExportable> lstAlmacenesExportar = dt.AsEnumerable().Select(dr => new EPedidoExportar(dr)).Cast<IExportable>().ToList();
                        LlenarHoja(Token, Sesion, wbLayoutPlantilla.Worksheets.Worksheet("LayoutDocumentos"), lstAlmacenesExportar, ReportarProgreso);
                    }


                    if (dictDatos.ContainsKey("DetalleVenta"))
                    {
                        DataTable dt = dictDatos["DetalleVenta"];
                        List<IExportable> lstUnidadesMedidaExportar = dt.AsEnumerable().Select(dr => new EDetallePedidoExpotar(dr)).Cast<IExportable>().ToList();
                        LlenarHoja(Token, Sesion, wbLayoutPlantilla.Worksheets.Worksheet("LayoutMovimientos"), lstUnidadesMedidaExportar, ReportarProgreso);
                    }

                    if (dictDatos.ContainsKey("DetalleVentaImpuesto"))
                    {
                        DataTable dt = dictDatos["DetalleVentaImpuesto"];
                        List<IExportable> lstConversionesUnidadesMedidaExportar = dt.AsEnumerable().Select(dr => new EDetallePedidoImpuestoExpotar(dr)).Cast<IExportable>().ToList();
                        LlenarHoja(Token, Sesion, wbLayoutPlantilla.Worksheets.Worksheet("LayoutMovimientosImpuestos"), lstConversionesUnidadesMedidaExportar, ReportarProgreso);
                    }

                    if (dictDatos.ContainsKey("Pagos"))
                    {
                        DataTable dt = dictDatos["Pagos"];
                        List<IExportable> lstClientesExportar = dt.AsEnumerable().Select(dr => new EPagoExpotar(dr)).Cast<IExportable>().ToList();
                        LlenarHoja(Token, Sesion, wbLayoutPlantilla.Worksheets.Worksheet("LayoutPagos"), lstClientesExportar, ReportarProgreso);
                    }

                    ReportarProgreso.BitacoraExito += $"Exito| Se exportaron: " + ReportarProgreso.TotalRegistros + " Registros ||";

                    ReportarProgreso.Add(new PasoProgreso("Registros Procesados " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion); //Se actualiza progreso

                    wbLayoutPlantilla.SaveAs(memoryStreamLayout);
                    byte[] byLayout = memoryStreamLayout.ToArray();
                    ReportarProgreso.IdBinarioArchivo = BinariosExportaciones.AgregarBinarioExportacion(Token.IdLicencia, Token.IdUsuario, TiposBinarios.Excel, ReportarProgreso.Entidad, "xlsx", byLayout);
                    RedisCache.Key.Asignar(Token.IdLicencia.ToString() + "_" + Sesion.IdEmpresa.ToString() + "_IdBinarioLayoutImportarDatos", ReportarProgreso.IdBinarioArchivo, new TimeSpan(0, 0, 14400));
                }

            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                if (ReportarProgreso != null) { ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al exportar el layout", EEstatusProgreso.Terminado)); ReportarProgreso.BitacoraError += $"Error| " + ex.Message + " ||"; Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion); }
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Almacenes.ImportarDesdeExcel.cs");
            }
        }

        /// <summary>
        /// Runs one query per requested entity, scoped by the token's licence and user and the
        /// session's company. Each DataTable is keyed by the entity name so ExportarLayout can look
        /// it up.
        /// </summary>
        internal Dictionary<string, DataTable> ObtenerDatosExportar(EToken Token, ESesion Sesion, List<string> lstEntidades, Progreso ReportarProgreso)
        {
            Dictionary<string, DataTable> dictDatos = new Dictionary<string, DataTable>();
            // Here TotalRegistros counts entities, not rows. RegistrosProcesados is not reset, so
            // it is incremented from whatever value the Progreso already held.
            ReportarProgreso.TotalRegistros = lstEntidades.Count;

            //Obtenemos la informacion segun la entidad a exportar
            foreach (string strEntidad in lstEntidades)
            {
                DataTable dtInfoExportar;

                // There is no default case, so an unknown name adds no table but still advances
                // the counter. For example, Almacenes plus an unknown name reports 1/2 then 2/2,
                // and only Almacenes is exported.
                switch (strEntidad)
                {
                    case "Almacenes":
                        dtInfoExportar = Almacenes.ObtenerAlmacenes(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
                        dictDatos.Add(strEntidad, dtInfoExportar);
                        break;

                    case "UnidadesMedida":
                        dtInfoExportar = UnidadesMedida.ObtenerUnidadesMedida(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
                        dictDatos.Add(strEntidad, dtInfoExportar);
                        break;

                    case "ConversionesUnidades":
                        dtInfoExportar = ConversionesUnidadesMedida.ObtenerPorIdEmpresa(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
                        dictDatos.Add(strEntidad, dtInfoExportar);
                        break;

                    case "Productos":
                        dtInfoExportar = Productos.ObtenerProductos(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
                        dictDatos.Add(strEntidad, dtInfoExportar);
                        break;

                    case "ProductosImpuestos":
                        dtInfoExportar = ProductosImpuestos.ObtenerProductosImpuestos(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
                        dictDatos.Add(strEntidad, dtInfoExportar);
                        break;

                    case "Clientes":
                        dtInfoExportar = Clientes.ObtenerClientes(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
                        dictDatos.Add(strEntidad, dtInfoExportar);
                        break;
                }

                ReportarProgreso.RegistrosProcesados++;
                ReportarProgreso.Add(new PasoProgreso($"Obteniendo informacion: {ReportarProgreso.RegistrosProcesados.ToString()}/{ReportarProgreso.TotalRegistros.ToString()} Registros.", EEstatusProgreso.Progreso));
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion); //Se actualiza progreso
            }

            return dictDatos;
        }

        /// <summary>
        /// Document counterpart of ObtenerDatosExportar. The same entity counting, duplicate-name
        /// exception and unknown-name behaviour apply, with the date range passed to each query.
        /// </summary>
        internal Dictionary<string, DataTable> ObtenerDatosDoctosExportar(EToken Token, ESesion Sesion, List<string> lstEntidades, Progreso ReportarProgreso, DateTime FechaInicio, DateTime FechaFin)
        {
            Dictionary<string, DataTable> dictDatos = new Dictionary<string, DataTable>();
            ReportarProgreso.TotalRegistros = lstEntidades.Count;

            //Obtenemos la informacion segun la entidad a exportar
            foreach (string strEntidad in lstEntidades)
            {
                DataTable dtInfoExportar;

                switch (strEntidad)
                {
                    case "Ventas":
                        dtInfoExportar = Pedidos.ObtenerPedidoPorEsPedidoPorRangoFechas(Token.IdLicencia, Token.IdUsuario, false, FechaInicio, FechaFin, 0, Sesion.IdEmpresa, 0);
                        dictDatos.Add(strEntidad, dtInfoExportar);
                        break;

                    case "DetalleVenta":
                        dtInfoExportar = DetallePedido.ObtenerDetallePedidoRangoFechas(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, FechaInicio, FechaFin);
                        dictDatos.Add(strEntidad, dtInfoExportar);
                        break;

                    case "DetalleVentaImpuesto":
                        dtInfoExportar = DetallePedidoImpuestos.ObtenerDetallePedidoImpuestosRangoFechas(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, FechaInicio, FechaFin);
                        dictDatos.Add(strEntidad, dtInfoExportar);
                        break;

                    case "Pagos":
                        dtInfoExportar = Pagos.ObtenerPagosPorFechas(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, FechaInicio, FechaFin);
                        dictDatos.Add(strEntidad, dtInfoExportar);
                        break;
                }

                ReportarProgreso.RegistrosProcesados++;
                ReportarProgreso.Add(new PasoProgreso($"Obteniendo informacion: {ReportarProgreso.RegistrosProcesados.ToString()}/{ReportarProgreso.TotalRegistros.ToString()} Registros.", EEstatusProgreso.Progreso));
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion); //Se actualiza progreso
            }

            return dictDatos;
        }

        /// <summary>
        /// Writes one worksheet row per item, starting at row 2 and leaving row 1 untouched. The
        /// columns come from the item's public properties, in the order reflection returns them.
        /// </summary>
        internal void LlenarHoja(EToken Token, ESesion Sesion, IXLWorksheet Hoja, List<IExportable> lstDatos, Progreso ReportarProgreso)
        {
            int iRenglon = 2;

            // A null sheet skips the entity entirely. Its rows are never added to
            // RegistrosProcesados, so the Avance count then ends below TotalRegistros.
            if (Hoja == null) return;

            foreach (IExportable objRow in lstDatos)
            {
                int iColumna = 1;

                // GetType gives the runtime wrapper type, so adding or reordering a public
                // property on a wrapper such as EProductoExportar shifts every later column of its
                // sheet.
                foreach (var prop in objRow.GetType().GetProperties())
                {
                    // Booleans become the text SI or NO. Other values are written as their
                    // ToString text, so numbers and dates land as strings, and a null property
                    // gives a null cell value.
                    if (prop.PropertyType == typeof(bool)) Hoja.Cell(iRenglon, iColumna).Value = System.Convert.ToBoolean(prop.GetValue(objRow)) ? "SI" : "NO";
                    else Hoja.Cell(iRenglon, iColumna).Value = prop.GetValue(objRow)?.ToString();

                    iColumna++;
                }

                // Each row counts as both a success and a processed record. Progress is then
                // published once per row, so a 1000-row table makes 1000 Sincronizacion.Asignar
                // calls.
                iRenglon++;
                ReportarProgreso.RegistrosExito++;
                ReportarProgreso.RegistrosProcesados++;
                ReportarProgreso.Add(new PasoProgreso($"Avance: {ReportarProgreso.RegistrosProcesados.ToString()}/{ReportarProgreso.TotalRegistros.ToString()} Registros.", EEstatusProgreso.Progreso));
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion); //Se actualiza progreso
            }

        }
    }
}
