/*
 * Runs LNExportaciones.Exportar over a three-row product table split into chunks of two and reads
 * the bytes back with ClosedXML for Excel and PdfPig for PDF. In Excel each chunk becomes its own
 * worksheet holding only the grid's visible columns, with their captions as headers and the price
 * as the grid's display text. The PDF holds the same words on a landscape page. An empty table
 * still gives a workbook with one sheet. Progress goes to Redis at the address set in the static
 * constructor.
 */
using System.Data;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web.UI.WebControls;
using ClosedXML.Excel;
using DevExpress.Web.Bootstrap;
using IxdeRex.Entidades;
using IxdeRex.LogicaNegocios;
using IxdeRex.LogicaNegocios.REDIS;
using MelriVik.UtileriasDevExpress.LogicaNegocios.Exportaciones;
using UglyToad.PdfPig;
using Xunit;

namespace MelriVik.UtileriasDevExpress.Tests
{
    /// <summary>
    /// Exportar reports its progress to Redis after every chunk: needs the local redis-server.
    /// </summary>
    public class ExportacionesTests
    {
        /// <summary>
        /// Set before any test runs, because Exportar writes progress to Redis after each chunk.
        /// </summary>
        static ExportacionesTests() { RedisCache.CadenaConexion = "127.0.0.1:6379"; }

        /// <summary>
        /// The product export of three rows in chunks of two, as PrepararDatos splits them, from a
        /// grid with three visible columns and a hidden one; the price is displayed through the
        /// grid's CustomColumnDisplayText, as the product export passes it.
        /// </summary>
        static byte[] Exportar(string TipoDocumento)
        {
            var tabla = new DataTable();
            // IdProducto is the key and also a hidden grid column, so the tests can check that
            // hidden columns are left out.
            tabla.Columns.Add("IdProducto", typeof(int)); tabla.Columns.Add("Codigo"); tabla.Columns.Add("Producto"); tabla.Columns.Add("PrecioUnitario", typeof(decimal));
            tabla.Rows.Add(1, "A-01", "Café molido", 95.5m);
            tabla.Rows.Add(2, "B-02", "Azúcar", 30m);
            tabla.Rows.Add(3, "C-03", "Té limón", 12.25m);
            var grid = new BootstrapGridView { ID = "gvProductos", KeyFieldName = "IdProducto" };
            grid.Columns.AddRange(new[] {
                new BootstrapGridViewTextColumn { FieldName = "Codigo", Caption = "Código" },
                new BootstrapGridViewTextColumn { FieldName = "Producto", Caption = "Descripción" },
                new BootstrapGridViewDataColumn { FieldName = "PrecioUnitario", Caption = "Precio" },
                new BootstrapGridViewDataColumn { FieldName = "IdProducto", Caption = "Clave interna", Visible = false } });

            // The handler formats the price as $#,0.00 with the invariant culture, so 95.5 shows
            // as $95.50 whatever the machine's culture is.
            return LNExportaciones.Exportar(new EToken { IdLicencia = 1, IdUsuario = 1 }, new ESesion { IdEmpresa = 1, IdUsuario = 1 },
                new Progreso("Productos_" + TipoDocumento), new PlaceHolder(), tabla.AsEnumerable().ToChunks(2), grid, TipoDocumento,
                "Productos", PaperKind.A3Extra, new CancellationTokenSource(),
                (s, e) => { if (e.Column.FieldName == "PrecioUnitario") e.DisplayText = ((decimal)e.Value).ToString("$#,0.00", CultureInfo.InvariantCulture); });
        }

        [Fact]
        public void Excel_UnaHojaPorBloqueConTitulosYRenglonesVisibles()
        {
            using (var libro = new XLWorkbook(new MemoryStream(Exportar("excel"))))
            {
                // Three rows in chunks of two give two sheets, named Productos followed by the
                // chunk number counted from 1.
                Assert.Equal(new[] { "Productos1", "Productos2" }, libro.Worksheets.Select(H => H.Name));
                IXLWorksheet hoja = libro.Worksheet(1);
                Assert.Equal(new[] { "Código", "Descripción", "Precio" }, Renglon(hoja, 1));
                Assert.Equal(new[] { "A-01", "Café molido", "$95.50" }, Renglon(hoja, 2));
                Assert.Equal(new[] { "B-02", "Azúcar", "$30.00" }, Renglon(hoja, 3));
                // The used range ends at C3: a header and two rows over three columns, with
                // nothing from the hidden column.
                Assert.Equal("C3", hoja.RangeUsed().RangeAddress.LastAddress.ToString());
                // The header row keeps the format Exportar gives it on the chunk's own workbook.
                Assert.True(hoja.Cell("A1").Style.Font.Bold);
                // The autofilter covers only the three header cells, and the view is split below
                // row 1.
                Assert.Equal("A1:C1", hoja.AutoFilter.Range.RangeAddress.ToString());
                Assert.Equal(1, hoja.SheetView.SplitRow);
                // The second sheet has its own header row and only the third product, with nothing
                // after it.
                Assert.Equal(new[] { "C-03", "Té limón", "$12.25" }, Renglon(libro.Worksheet(2), 2));
                Assert.True(libro.Worksheet(2).Row(3).IsEmpty());
            }
        }

        [Fact]
        public void Pdf_TitulosYValoresDeCadaBloque()
        {
            using (PdfDocument pdf = PdfDocument.Open(Exportar("pdf")))
            {
                string[] palabras = pdf.GetPages().SelectMany(P => P.GetWords()).Select(P => P.Text).ToArray();
                // Subset needs every listed word among the extracted words, and PdfPig splits on
                // spaces, so values with several words are listed word by word.
                Assert.Subset(palabras.ToHashSet(), new[] { "Productos", "Código", "Descripción", "Precio", "A-01", "Café", "molido", "$95.50", "B-02", "Azúcar", "C-03", "Té", "limón", "$12.25" }.ToHashSet());
                // interna comes only from the hidden column's caption, Clave interna, so its
                // absence shows that the column was left out.
                Assert.DoesNotContain("interna", palabras);
                // A page wider than it is tall shows that the A3Extra paper is laid out in
                // landscape.
                Assert.True(pdf.GetPage(1).Width > pdf.GetPage(1).Height);
            }
        }

        // A filter that matches no rows leaves no chunks to export.
        [Fact]
        public void Excel_SinRenglonesDaUnLibroConUnaHoja()
        {
            var grid = new BootstrapGridView { ID = "gvProductos", KeyFieldName = "IdProducto" };
            grid.Columns.Add(new BootstrapGridViewTextColumn { FieldName = "Codigo", Caption = "Código" });

            // No chunks at all and a one-column grid; no display-text handler is passed.
            byte[] datos = LNExportaciones.Exportar(new EToken { IdLicencia = 1, IdUsuario = 1 }, new ESesion { IdEmpresa = 1, IdUsuario = 1 },
                new Progreso("Productos_vacio"), new PlaceHolder(), new DataTable().AsEnumerable().ToChunks(2), grid, "excel",
                "Productos", PaperKind.A3Extra, new CancellationTokenSource());

            using (var libro = new XLWorkbook(new MemoryStream(datos)))
                Assert.Single(libro.Worksheets);
        }

        /// <summary>
        /// Reads columns A to C of a row as text, so anything past C is checked through RangeUsed
        /// instead.
        /// </summary>
        static string[] Renglon(IXLWorksheet hoja, int renglon) => Enumerable.Range(1, 3).Select(C => hoja.Cell(renglon, C).GetString()).ToArray();
    }
}
