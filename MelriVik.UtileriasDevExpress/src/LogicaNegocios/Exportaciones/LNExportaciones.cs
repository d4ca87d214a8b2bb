/*
 * Turns a filtered grid's data into one exported file, in two calls. PrepararDatos loads every row
 * that matches the grid's filter for one of three entity kinds and groups the rows with
 * ToChunks(20000). For products it also fills ten net-price columns. Exportar renders each group
 * through a fresh grid and ASPxGridViewExporter, then joins the results into a single xlsx or pdf
 * byte array. Both methods share one Progreso: PrepararDatos adds to TotalRegistros the steps it
 * expects, and each later step raises RegistrosProcesados, adds a PasoProgreso and calls
 * Sincronizacion.Asignar with the cancellation source. The caller passes the returned groups and
 * the same TipoDocumento to Exportar, because the step budget depends on both.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using DevExpress.XtraPrinting;
using DevExpress.XtraPrintingLinks;
using DevExpress.Web;
using DevExpress.Web.Bootstrap;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Spreadsheet;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.Export;
using DevExpress.Utils;
using IxdeRex;
using IxdeRex.Entidades;
using IxdeRex.LogicaNegocios;
using MelriVik.UtileriasDevExpress.Entidades;
using Sincronizaciones = IxdeRex.LogicaNegocios.Sincronizaciones;

namespace MelriVik.UtileriasDevExpress.LogicaNegocios.Exportaciones
{
    public static class LNExportaciones
    {
        /// <summary>
        /// Returns the matching rows for entidad as groups of DataRow objects from the loaded
        /// table. For Productos the price columns are written into those same rows, so whoever
        /// enumerates the result sees them. TodasEmpresas is read only by the Productos branch.
        /// </summary>
        public static IEnumerable<IEnumerable<Object>> PrepararDatos(EToken Token, ESesion Sesion,
            Progreso ReportarProgreso, BootstrapGridView Grid, EntidadesExportar entidad, string TipoDocumento,
            CancellationTokenSource TokenCancelacion, bool TodasEmpresas = false)
        {
            IEnumerable<IEnumerable<object>> Listas = null;
            // The grid's FilterExpression is parsed once. Each branch converts it to a dataset
            // WHERE string, so the export applies the filter the user set on screen.
            CriteriaOperator Criteria = CriteriaOperator.Parse(Grid.FilterExpression);

            switch (entidad)
            {
                case EntidadesExportar.ClientesComercial:
                    string Filtro = CriteriaToWhereClauseHelper.GetDataSetWhere(Criteria);
                    // The code counts first, then requests rows from offset 0 with that count, so
                    // every matching record is loaded in one call instead of one page.
                    int cantidatarealc = Sincronizaciones.Comercial.Clientes.ObtenerCantidadClientes(Token, Sesion,
                        Filtro);
                    DataTable dtcte = Sincronizaciones.Comercial.Clientes.ObtenerClientes(Token, Sesion, false,
                        Filtro, 0, cantidatarealc, "[idcliente]");
                    // Each group produced here becomes its own worksheet or PDF section in
                    // Exportar.
                    Listas = dtcte.AsEnumerable().ToChunks(20000);
                    break;
                case EntidadesExportar.Productos:
                    string Filtrop = CriteriaToWhereClauseHelper.GetDataSetWhere(Criteria);
                    int cantidatarealp = LNProductos.ObtenerCantidadEnCatalogoP(Token, Sesion,
                        Sesion.IdEmpresa, TodasEmpresas, Filtrop);
                    DataTable dtpro = LNProductos.ObtenerCatalogoP(Token, Sesion, Sesion.IdEmpresa,
                        TodasEmpresas, Filtrop, 0, cantidatarealp, "");
                    Listas = dtpro.AsEnumerable().ToChunks(20000);
                    break;
                case EntidadesExportar.ProductosComercial:
                    // Both settings go through Convert.ToBoolean, so they must hold a value that
                    // converts to bool; a null value converts to false.
                    var Conf_TodosLosProductosEnCONTPAQiTienenIVA =
                        LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa,
                            "TodosLosProductosEnCONTPAQiTienenIVA");
                    var Conf_AsumirIvaAlImportarProductosCompraZero =
                        LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa,
                            "Asumir16PorcIVAAlIportarProductos");
                    string Filtropc = CriteriaToWhereClauseHelper.GetDataSetWhere(Criteria);
                    int cantidatarealpc =
                        Sincronizaciones.Comercial.Productos.ObtenerCantidadProductosYServicios(Token, Sesion,
                            Filtropc);
                    DataTable dtprocon = Sincronizaciones.Comercial.Productos.ObtenerProductosYServicios(Token, Sesion, null,
                        Convert.ToBoolean(Conf_TodosLosProductosEnCONTPAQiTienenIVA), Convert.ToBoolean(Conf_AsumirIvaAlImportarProductosCompraZero),
                        Filtropc, 0, cantidatarealpc, "[idproducto]");
                    Listas = dtprocon.AsEnumerable().ToChunks(20000);
                    break;
            }

            // entidad must be one of the three cases above. Otherwise Listas is still null and
            // Count throws ArgumentNullException. For the default entities the budget matches the
            // steps Exportar reports. For example, 3 groups exported to excel give 2*3+1 = 7:
            // three in the per-group loop, three in the sheet-styling loop and one after
            // SaveDocument. For pdf, 3+2 = 5: three per group, one after CreateDocument and one
            // after ExportToPdf. Productos reserves more steps per group for its price pass.
            switch (entidad)
            {
                case EntidadesExportar.Productos:
                    ReportarProgreso.TotalRegistros += (TipoDocumento == "excel"
                        ? Listas.Count() * 3
                        : Listas.Count() * 2 + 1);
                    break;
                default:
                    ReportarProgreso.TotalRegistros += (TipoDocumento == "excel"
                        ? Listas.Count() * 2 + 1
                        : Listas.Count() + 2);
                    break;
            }

            // Every progress report in both methods pairs Add with Sincronizacion.Asignar, passing
            // the same token, session, progress object and cancellation source.
            ReportarProgreso.Add(new PasoProgreso(
                "Preparando Información (Favor de no recargar la página)", EEstatusProgreso.Progreso, ""));
            Sincronizaciones.Sincronizacion.Asignar(Token, Sesion, ReportarProgreso,
                TokenCancelacion);

            switch (entidad)
            {
                case EntidadesExportar.Productos:
                    ReportarProgreso.Add(new PasoProgreso(
                        "Preparando Información (Favor de no recargar la página)", EEstatusProgreso.Progreso, ""));
                    Sincronizaciones.Sincronizacion.Asignar(Token, Sesion, ReportarProgreso,
                        TokenCancelacion);
                    if (Listas != null)
                    {
                        // The tax table is loaded once and reused for every group. When
                        // TodasEmpresas is true it is not narrowed to the session's company.
                        DataTable dtImpuestos = new DataTable();
                        if (TodasEmpresas)
                            dtImpuestos = ProductosImpuestos.ObtenerProductosImpuestos(Token.IdLicencia, Token.IdUsuario);
                        else
                            dtImpuestos = ProductosImpuestos.ObtenerProductosImpuestos(Token.IdLicencia, Token.IdUsuario,Sesion.IdEmpresa);
                        foreach (var item in Listas)
                        {
                            // Rows are cast back to DataRow because the groups are typed as
                            // object.
                            var collection = from item2 in item.Cast<DataRow>()
                                select item2;
                            collection.ToList().ForEach(drProducto =>
                            {
                                // A missing NumeroDecimales falls back to 2 decimals, and a
                                // missing PorcentajeDescuento falls back to a 0 discount.
                                int NumeroDecimales = drProducto["NumeroDecimales"] != DBNull.Value
                                    ? Convert.ToInt32(drProducto["NumeroDecimales"])
                                    : 2;
                                int descuento = drProducto["PorcentajeDescuento"] != DBNull.Value
                                    ? Convert.ToInt32(drProducto["PorcentajeDescuento"])
                                    : 0;
                                // This selects the product's tax rows by comparing IdProducto as
                                // integers. The whole tax table is scanned for each product.
                                var dt2 = (from dr in dtImpuestos.AsEnumerable()
                                    where Convert.ToInt32(dr["IdProducto"]) == Convert.ToInt32(drProducto["IdProducto"])
                                    select dr);


                                // Creo un DataTable con los mismos campos del original
                                DataTable TablaConImp = new DataTable();
                                // CopyToDataTable throws InvalidOperationException on an empty
                                // sequence. A product with no tax rows therefore gets an empty
                                // clone that still has the tax table's columns.
                                if (dt2.Any())
                                {
                                    TablaConImp = dt2.CopyToDataTable();
                                }
                                else
                                {
                                    TablaConImp = dtImpuestos.Clone();
                                }
                                // Adding a column with a DefaultValue writes that value into rows
                                // already in the table. Each tax row passed to CalCularPrecioNeto
                                // therefore carries the product's decimal count.
                                TablaConImp.Columns.Add(new DataColumn
                                    ("NumeroDecimales", typeof(int)) {DefaultValue = NumeroDecimales});
                                // Math.Round on a decimal rounds half to even, so 2.345 at 2
                                // decimals becomes 2.34 and 2.355 becomes 2.36. NumeroDecimales
                                // must lie between 0 and 28, or Math.Round throws.
                                // Convert.ToDecimal throws on DBNull, so PrecioUnitario, Precio2
                                // to Precio10 and CantidadFiscal must be set on every row.
                                drProducto["PrecioNeto1"] = Math.Round(LNProductos.CalCularPrecioNeto(Token, Sesion,
                                    Convert.ToDecimal(drProducto["PrecioUnitario"]), (decimal) descuento,
                                    Convert.ToDecimal(drProducto["CantidadFiscal"]), TablaConImp, 0, false), NumeroDecimales);

                                drProducto["PrecioNeto2"] = Math.Round(LNProductos.CalCularPrecioNeto(Token, Sesion,
                                    Convert.ToDecimal(drProducto["Precio2"]), (decimal) descuento,
                                    Convert.ToDecimal(drProducto["CantidadFiscal"]), TablaConImp, 0, false), NumeroDecimales);

                                drProducto["PrecioNeto3"] = Math.Round(LNProductos.CalCularPrecioNeto(Token, Sesion,
                                    Convert.ToDecimal(drProducto["Precio3"]), (decimal) descuento,
                                    Convert.ToDecimal(drProducto["CantidadFiscal"]), TablaConImp, 0, false), NumeroDecimales);

                                drProducto["PrecioNeto4"] = Math.Round(LNProductos.CalCularPrecioNeto(Token, Sesion,
                                    Convert.ToDecimal(drProducto["Precio4"]), (decimal) descuento,
                                    Convert.ToDecimal(drProducto["CantidadFiscal"]), TablaConImp, 0, false), NumeroDecimales);

                                drProducto["PrecioNeto5"] = Math.Round(LNProductos.CalCularPrecioNeto(Token, Sesion,
                                    Convert.ToDecimal(drProducto["Precio5"]), (decimal) descuento,
                                    Convert.ToDecimal(drProducto["CantidadFiscal"]), TablaConImp, 0, false), NumeroDecimales);

                                drProducto["PrecioNeto6"] = Math.Round(LNProductos.CalCularPrecioNeto(Token, Sesion,
                                    Convert.ToDecimal(drProducto["Precio6"]), (decimal) descuento,
                                    Convert.ToDecimal(drProducto["CantidadFiscal"]), TablaConImp, 0, false), NumeroDecimales);

                                drProducto["PrecioNeto7"] = Math.Round(LNProductos.CalCularPrecioNeto(Token, Sesion,
                                    Convert.ToDecimal(drProducto["Precio7"]), (decimal) descuento,
                                    Convert.ToDecimal(drProducto["CantidadFiscal"]), TablaConImp, 0, false), NumeroDecimales);

                                drProducto["PrecioNeto8"] = Math.Round(LNProductos.CalCularPrecioNeto(Token, Sesion,
                                    Convert.ToDecimal(drProducto["Precio8"]), (decimal) descuento,
                                    Convert.ToDecimal(drProducto["CantidadFiscal"]), TablaConImp, 0, false), NumeroDecimales);

                                drProducto["PrecioNeto9"] = Math.Round(LNProductos.CalCularPrecioNeto(Token, Sesion,
                                    Convert.ToDecimal(drProducto["Precio9"]), (decimal) descuento,
                                    Convert.ToDecimal(drProducto["CantidadFiscal"]), TablaConImp, 0, false), NumeroDecimales);

                                drProducto["PrecioNeto10"] = Math.Round(LNProductos.CalCularPrecioNeto(Token, Sesion,
                                    Convert.ToDecimal(drProducto["Precio10"]), (decimal) descuento,
                                    Convert.ToDecimal(drProducto["CantidadFiscal"]), TablaConImp, 0, false), NumeroDecimales);
                            });
                            // One step is counted per group, after all of that group's rows are
                            // priced.
                            ReportarProgreso.RegistrosProcesados++;

                            ReportarProgreso.Add(new PasoProgreso(
                                "Preparando Información (Favor de no recargar la página)", EEstatusProgreso.Progreso,
                                ""));
                            Sincronizaciones.Sincronizacion.Asignar(Token, Sesion, ReportarProgreso,
                                TokenCancelacion);
                        }
                    }

                    break;
            }

            // The groups are returned for every handled entity. For Productos their rows now hold
            // the rounded net prices.
            return Listas;
        }

        /// <summary>
        /// Each group in Listas gets its own grid and exporter. For excel the code merges per-group
        /// workbooks into one xlsx; for pdf it joins per-group links into one PDF. ContainerGrid
        /// receives one grid and one exporter per group. CustomColumnDisplayText, when given, is
        /// attached to every group's grid.
        /// </summary>
        public static Byte[] Exportar(EToken Token, ESesion Sesion, Progreso ReportarProgreso,
            PlaceHolder ContainerGrid,
            IEnumerable<IEnumerable<Object>> Listas, BootstrapGridView GridExp, string TipoDocumento,
            string NombreArchivo, PaperKind PaperKind, CancellationTokenSource TokenCancelacion,
            BootstrapGridViewColumnDisplayTextEventHandler CustomColumnDisplayText = null)
        {
            // One printing system and one landscape composite link collect every group's PDF link,
            // so all groups print as a single document in order.
            PrintingSystemBase TmpPrintingSystemBase = new PrintingSystemBase();
            var Link = new CompositeLinkBase(TmpPrintingSystemBase) {Landscape = true};

            var wb = new Workbook();
            // Arrays pairs each group's workbook with its 1-based position from pdx. That position
            // later names and orders the sheets.
            List<(int, Workbook)> Arrays = new List<(int, Workbook)>();
            Byte[] bytes = null;
            int pdx = 1;

            foreach (var item in Listas)
            {
                // Columns are read from GridExp again for each group. Only visible data columns
                // are exported.
                IEnumerable<BootstrapGridViewDataColumn> Columnas = new List<BootstrapGridViewDataColumn>();
                Columnas = GridExp.VisibleColumns.OfType<BootstrapGridViewDataColumn>();

                // Replace removes every "gv" in the ID, not only a prefix. The last GUID segment
                // is appended so each group's grid gets a distinct ID in ContainerGrid, and the
                // exporter's GridViewID refers to that ID.
                var Idgrid = GridExp.ID.Replace("gv", "");
                var Grid = new BootstrapGridView
                {
                    ID = Idgrid + Guid.NewGuid().ToString().Split('-').Last(),
                    KeyFieldName = GridExp.KeyFieldName
                };
                if (CustomColumnDisplayText != null)
                    Grid.CustomColumnDisplayText += CustomColumnDisplayText;

                // Only FieldName, PropertiesEdit, DataItemTemplate, Caption and Name are carried
                // over. A text column stays a text column; every other column becomes a plain data
                // column. Select is lazy, so the copies are created by ToArray below.
                var Columnas2 = Columnas.Select(ColumnaOriginal =>
                {
                    if (ColumnaOriginal is BootstrapGridViewTextColumn ColumnaOriginalConCaptionEXtra)
                    {
                        BootstrapGridViewTextColumn ColumnaNueva = new BootstrapGridViewTextColumn
                        {
                            FieldName = ColumnaOriginalConCaptionEXtra.FieldName,
                            PropertiesEdit = ColumnaOriginalConCaptionEXtra.PropertiesEdit,
                            DataItemTemplate = ColumnaOriginalConCaptionEXtra.DataItemTemplate,
                            Caption = ColumnaOriginalConCaptionEXtra.Caption,
                            Name = ColumnaOriginalConCaptionEXtra.Name
                        };

                        return ColumnaNueva;
                    }

                    BootstrapGridViewDataColumn ColumnaNuevaGeneral = new BootstrapGridViewDataColumn
                    {
                        FieldName = ColumnaOriginal.FieldName,
                        PropertiesEdit = ColumnaOriginal.PropertiesEdit,
                        DataItemTemplate = ColumnaOriginal.DataItemTemplate,
                        Caption = ColumnaOriginal.Caption,
                        Name = ColumnaOriginal.Name
                    };

                    return ColumnaNuevaGeneral;
                });

                Grid.Columns.AddRange(Columnas2.ToArray());
                DataTable dt = null;
                // Cast throws when an element is not a DataRow, and CopyToDataTable throws on an
                // empty group. In both cases dt stays null.
                try
                {
                    dt = item.Cast<DataRow>().CopyToDataTable();
                }
                catch (Exception ex)
                {
                    var d = ex.Message;
                }

                // When no table could be built, the group itself is bound as the data source.
                if (dt == null)
                    Grid.DataSource = item;
                else
                {
                    Grid.DataSource = dt;
                }

                Grid.DataBind();

                // Margins are zero. For pdf, the header shows DevExpress's printed date and time
                // fields on the right and NombreArchivo in the center, and the footer shows the
                // page number. Other types get blank headers and footers.
                ASPxGridViewExporter Exporter = new ASPxGridViewExporter
                {
                    TopMargin = 0,
                    LeftMargin = 0,
                    RightMargin = 0,
                    BottomMargin = 0,
                    PageHeader =
                    {
                        Right = TipoDocumento == "pdf" ? "[Date Printed] [Time Printed]" : "",
                        Center = TipoDocumento == "pdf"
                            ? NombreArchivo
                            : ""
                    },
                    PageFooter = {Right = TipoDocumento == "pdf" ? "[Page #]" : ""},
                    GridViewID = Grid.ID
                };

                // Both controls go into the same container, so the exporter can find its grid by
                // GridViewID.
                ContainerGrid.Controls.Add(Grid);
                ContainerGrid.Controls.Add(Exporter);

                if (TipoDocumento == "excel")
                {
                    // Each group is written to xlsx on its own, in WYSIWYG mode with values
                    // exported as text. It is then reloaded as a Workbook so its sheet can be
                    // styled and copied later.
                    var Opt = new XlsxExportOptionsEx();
                    Opt.ExportType = ExportType.WYSIWYG;
                    Opt.TextExportMode = TextExportMode.Text;
                    Stream megamorirsa = new MemoryStream();
                    Exporter.WriteXlsx(megamorirsa, Opt);
                    // The stream is rewound to its start after writing, so LoadDocument reads the
                    // xlsx from its first byte.
                    megamorirsa.Seek(0, SeekOrigin.Begin);
                    Workbook workbookaux = new Workbook();
                    workbookaux.LoadDocument(megamorirsa);
                    Arrays.Add((pdx, workbookaux));
                    pdx++;
                }
                else
                {
                    // When TipoDocumento is neither excel nor pdf, nothing is collected per group.
                    // The extension is still set to pdf and the default branch below runs on an
                    // empty composite link.
                    if (TipoDocumento == "pdf")
                    {
                        // Wrapping header and cell text and capping column width at 100 keep wide
                        // grids readable in the PDF.
                        Exporter.Styles.Header.Wrap = DefaultBoolean.True;
                        Exporter.Styles.Cell.Wrap = DefaultBoolean.True;
                        Exporter.MaxColumnWidth = 100;
                       
                        // Each group's exporter becomes one link in the composite, in the order of
                        // Listas.
                        PrintableComponentLinkBase link1 =
                            new PrintableComponentLinkBase(TmpPrintingSystemBase) {Component = Exporter};
                        Link.Links.Add(link1);
                    }
                }

                ReportarProgreso.RegistrosProcesados++;
                ReportarProgreso.Add(new PasoProgreso(
                    "Generando Archivo (Puede tardar algunos minutos)", EEstatusProgreso.Progreso, ""));
                Sincronizaciones.Sincronizacion.Asignar(Token, Sesion, ReportarProgreso,
                    TokenCancelacion);
            }

            ReportarProgreso.ExtensionArchivo = TipoDocumento == "excel" ? "xlsx" : "pdf";

            switch (TipoDocumento)
            {
                case "excel":
                    List<(int, Worksheet)> Arfr = new List<(int, Worksheet)>();
                    foreach (var WorkbookForSheets in Arrays)
                    {
                        // Only the first worksheet of each per-group workbook is used.
                        Worksheet sheet = WorkbookForSheets.Item2.Worksheets[0];

                        sheet.Cells.Borders.SetAllBorders(Color.White, BorderLineStyle.None);
                        // Within this method, PaperKind.A3 resolves to the enum member, because a
                        // parameter and its type share the same name. Sheets are therefore always
                        // A3, and the PaperKind argument affects only the PDF path.
                        sheet.ActiveView.PaperKind = PaperKind.A3;
                        sheet.ActiveView.Orientation = PageOrientation.Landscape;
                        sheet.ActiveView.Margins.Left = 0;
                        sheet.ActiveView.Margins.Top = 0;
                        sheet.ActiveView.Margins.Right = 0;
                        sheet.ActiveView.Margins.Bottom = 0;
                        sheet.ActiveView.ShowGridlines = false;

                        CellRange TableRange = sheet.GetUsedRange();
                        TableRange.Font.Name = "Calibri";
                        TableRange.Font.Size = 10;
                        // The A1-style header range is built from the used range's first row,
                        // adding 1 to turn the 0-based index into a row number. A used range
                        // spanning B3:F50 has TopRowIndex 2, giving "B3:F3".
                        CellRange HeaderRange =
                            sheet.Range[
                                sheet.Columns[TableRange.LeftColumnIndex].Heading + (TableRange.TopRowIndex + 1) +
                                ":" +
                                sheet.Columns[TableRange.RightColumnIndex].Heading + (TableRange.TopRowIndex + 1)];
                        HeaderRange.FillColor = ColorTranslator.FromHtml("#808080");
                        HeaderRange.Font.Color = Color.White;
                        HeaderRange.Font.Bold = true;
                        // Rows are frozen at the header's row index, and the autofilter is applied
                        // to the header cells only.
                        sheet.FreezeRows(TableRange.TopRowIndex);
                        sheet.AutoFilter.Apply(HeaderRange);
                        // AutoFit starts at column 0, not at the used range's left column, and
                        // spans ColumnCount columns.
                        sheet.Columns.AutoFit(0, TableRange.ColumnCount);

                        Arfr.Add((WorkbookForSheets.Item1, sheet));

                        ReportarProgreso.RegistrosProcesados++;
                        ReportarProgreso.Add(new PasoProgreso("Generando Archivo (Puede tardar algunos minutos)",
                            EEstatusProgreso.Progreso, ""));
                        Sincronizaciones.Sincronizacion.Asignar(Token, Sesion, ReportarProgreso,
                            TokenCancelacion);
                    }

                    // Sorting by the stored position keeps the sheets in the same order as the
                    // groups.
                    var ArSort = Arfr.OrderBy(H => H.Item1);

                    foreach (var Sheet in ArSort)
                    {
                        // Sheets are named NombreArchivo followed by the group position, so
                        // "Clientes" gives "Clientes1", "Clientes2" and so on. CopyFrom brings
                        // over the styled content.
                        var NewSheet = wb.Worksheets.Add(NombreArchivo + Sheet.Item1);
                        NewSheet.CopyFrom(Sheet.Item2);
                    }

                    // A new Workbook starts with one default sheet. It is removed only when
                    // copies were added, so the workbook never drops to zero sheets.
                    if (Arfr.Count > 0)
                        wb.Worksheets.RemoveAt(0);

                    ReportarProgreso.Add(new PasoProgreso(
                        $"Preparando para exportar (Puede tardar algunos minutos)",
                        EEstatusProgreso.Progreso, ""));
                    Sincronizaciones.Sincronizacion.Asignar(Token, Sesion, ReportarProgreso,
                        TokenCancelacion);

                    // The merged workbook is saved to a byte array in xlsx format.
                    bytes = wb.SaveDocument(DevExpress.Spreadsheet.DocumentFormat.Xlsx);
                    ReportarProgreso.RegistrosProcesados++;
                    break;
                default:

                    ReportarProgreso.Add(new PasoProgreso(
                        $"Preparando para exportar (Puede tardar algunos minutos)",
                        EEstatusProgreso.Progreso, ""));
                    Sincronizaciones.Sincronizacion.Asignar(Token, Sesion, ReportarProgreso,
                        TokenCancelacion);

                    // CreateDocument builds the pages from every link collected in the loop.
                    Link.CreateDocument();
                    ReportarProgreso.RegistrosProcesados++;
                    Link.PrintingSystemBase.Document.AutoFitToPagesWidth = 1;
                    Link.PaperKind = PaperKind;
                    // The chained assignment sets all four page margins to 20.
                    Link.PrintingSystemBase.PageSettings.TopMargin = Link.PrintingSystemBase.PageSettings
                        .LeftMargin = Link.PrintingSystemBase.PageSettings.RightMargin =
                        Link.PrintingSystemBase.PageSettings.BottomMargin = 20;

                    Link.PrintingSystemBase.ExportOptions.Pdf.Compressed = true;
                    Link.PrintingSystemBase.ExportOptions.Pdf.NeverEmbeddedFonts = "*";

                    ReportarProgreso.Add(new PasoProgreso(
                        $"Preparando para exportar (Puede tardar algunos minutos)",
                        EEstatusProgreso.Progreso, ""));
                    Sincronizaciones.Sincronizacion.Asignar(Token, Sesion, ReportarProgreso,
                        TokenCancelacion);

                    // The PDF is written to an in-memory stream, and its bytes are copied out
                    // before the stream is disposed.
                    using (MemoryStream OutStream = new MemoryStream())
                    {
                        Link.PrintingSystemBase.ExportToPdf(OutStream);
                        bytes = OutStream.ToArray();
                    }

                    ReportarProgreso.RegistrosProcesados++;
                    break;
            }
            return bytes;
        }
    }
}
