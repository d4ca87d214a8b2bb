using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;

namespace MelriVik.ServicePrint.Shared
{
    /// <summary>
    /// Prints an image (a ticket, or the test page) on a named printer.
    /// </summary>
    public static class PrintHelper
    {
        /// <summary>
        /// The test page: a new image with the program's name and the time it was made.
        /// </summary>
        public static Image PaginaPrueba
        {
            get
            {
                var pagina = new Bitmap(600, 240);
                using (Graphics g = Graphics.FromImage(pagina))
                using (var titulo = new Font(FontFamily.GenericSansSerif, 28, FontStyle.Bold, GraphicsUnit.Pixel))
                using (var texto = new Font(FontFamily.GenericSansSerif, 20, GraphicsUnit.Pixel))
                {
                    g.Clear(Color.White);
                    g.DrawRectangle(Pens.Black, 0, 0, pagina.Width - 1, pagina.Height - 1);
                    g.DrawString("Prueba de impresión", titulo, Brushes.Black, 20, 30);
                    g.DrawString("Configurador Servicio Impresión", texto, Brushes.Black, 20, 100);
                    g.DrawString(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), texto, Brushes.Black, 20, 140);
                }
                return pagina;
            }
        }

        /// <summary>
        /// Prints the image on one page of the printer, scaled to the width of its printable area.
        /// Throws InvalidOperationException when no installed printer has that name.
        /// </summary>
        public static void Print(Image contenido, string impresora)
        {
            if (!PrinterSettings.InstalledPrinters.Cast<string>().Contains(impresora))
                throw new InvalidOperationException($"La impresora '{impresora}' no está instalada.");

            using (var documento = new PrintDocument())
            {
                documento.PrinterSettings.PrinterName = impresora;
                // No progress dialog: the local web server prints from a background thread.
                documento.PrintController = new StandardPrintController();
                documento.PrintPage += (sender, e) =>
                {
                    // Mono reports an empty printable area; the page's width stands in for it there.
                    float ancho = e.PageSettings.PrintableArea.Width > 0 ? e.PageSettings.PrintableArea.Width : e.PageBounds.Width;
                    float alto = ancho * contenido.Height / contenido.Width;
                    e.Graphics.DrawImage(contenido, 0, 0, ancho, alto);
                    e.HasMorePages = false;
                };
                documento.Print();
            }
        }
    }
}
