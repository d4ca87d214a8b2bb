/*
 * Lays out and prints a sales ticket on a named printer by drawing fixed-width text lines down one
 * page. Callers fill separate lists (header, subheader, item details, totals and footer lines)
 * through the Add and imprimeLinea methods, then call PrintTicket. The print-page handler draws
 * the optional image and then each section in a fixed order. Every drawing step shares the
 * graphics object, the font and a running line counter, from which each line's vertical position
 * is worked out. Item and total rows are packed into delimiter-joined strings by the nested
 * OrderItem and OrderTotal helpers and split again when drawn.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;

namespace IxdeRex
{
    public partial class ImpresionTicket
    {
        #region members
        /// <summary>
        /// Each list holds plain strings; items and totals hold '?'-joined records made by
        /// OrderItem and OrderTotal, not raw text.
        /// </summary>
        private ArrayList headerLines = new ArrayList();
        private ArrayList detalle2 = new ArrayList();
        private ArrayList subHeaderLines = new ArrayList();
        private ArrayList items = new ArrayList();
        private ArrayList totales = new ArrayList();
        private ArrayList footerLines = new ArrayList();
        private Image headerImage = null;
        /// <summary>
        /// Number of text lines already drawn on the current page; YPosition multiplies it by the
        /// font height, so every step that ends a line must increment it.
        /// </summary>
        private int count = 0;
        /// <summary>
        /// Column width of the ticket in characters, used for wrapping header, subheader and footer
        /// lines, for the dotted separator and for right-aligning amounts.
        /// </summary>
        private int maxChar = 35;
        /// <summary>
        /// Wrap width for item descriptions, which are indented six characters in the item section.
        /// </summary>
        private int maxCharDescription = 20;
        /// <summary>
        /// Extra vertical offset in millimetres taken up by the header image; it stays zero when no
        /// image is drawn.
        /// </summary>
        private int imageheader = 0;
        private float leftMargin = 0;
        private float topMargin = 3;
        private string fontName = "Lucida Console";
        private int fontSize = 9;
        private Font printFont = null;
        private SolidBrush myBrush = new SolidBrush(Color.Black);
        /// <summary>
        /// Set at the start of each page event and used by every Draw method and by YPosition; it
        /// is only valid during that event.
        /// </summary>
        private Graphics gfx = null;
        /// <summary>
        /// Scratch text shared by the Draw methods; it holds nothing between lines.
        /// </summary>
        private string line = null;

        public Image HeaderImage
        {
            set
            {
                if (headerImage != value) { this.headerImage = value; }
            }
            get
            {
                return headerImage;
            }
        }

        /// <summary>
        /// Changing this after items are added still affects wrapping and alignment, because both
        /// are applied only when the ticket is drawn.
        /// </summary>
        public int MaxChar
        {
            set
            {
                if (value != this.maxChar) { this.maxChar = value; }
            }
            get
            {
                return this.maxChar;
            }
        }

        public int MaxCharDescription
        {
            set
            {
                if (value != this.maxCharDescription) { this.maxCharDescription = value; }
            }
            get
            {
                return this.maxCharDescription;
            }
        }

        public int FontSize
        {
            set
            {
                if (value != this.fontSize) { this.fontSize = value; }
            }
            get
            {
                return this.fontSize;
            }
        }

        public string FontName
        {
            set
            {
                if (value != this.fontName) { this.fontName = value; }
            }
            get
            {
                return this.fontName;
            }
        }
        #endregion

        /// <summary>
        /// Encabezados del Ticket
        /// </summary>
        /// <param name="line"></param>
        public void AddEncabezado(string line)
        {
            this.headerLines.Add(line);
        }

        /// <summary>
        /// Datos Emisor Ticket
        /// </summary>
        /// <param name="line"></param>
        public void AddSubHeaderLine(string line)
        {
            this.subHeaderLines.Add(line);
        }

        /// <summary>
        /// Detalle del Ticket
        /// </summary>
        /// <param name="cantidad"></param>
        /// <param name="item"></param>
        /// <param name="price"></param>
        public void AddDetalle(string cantidad, string item, string price)
        {
            // The '?' delimiter must match the one DrawItems uses to split the record again.
            OrderItem orderItem = new OrderItem('?');
            items.Add(orderItem.GenerateItem(cantidad, item, price));
        }

        /// <summary>
        /// Totales del Ticket
        /// </summary>
        /// <param name="name"></param>
        /// <param name="price"></param>
        public void AddTotal(string name, string price)
        {
            OrderTotal orderTotal = new OrderTotal('?');
            totales.Add(orderTotal.GenerateTotal(name, price));
        }

        /// <summary>
        /// Notas de pie del Ticket
        /// </summary>
        /// <param name="line"></param>
        public void AddFooterLine(string line)
        {
            this.footerLines.Add(line);
        }

        /// <summary>
        /// Returns maxChar minus length spaces, so prefixing it pushes a text of that length
        /// against the right edge; for example, with maxChar 35 and "12.50" it gives 30 spaces. A
        /// length of maxChar or more gives an empty string.
        /// </summary>
        private string AlignRightText(int lenght)
        {
            string text = "";
            int spaces = this.maxChar - lenght;
            for (int i = 0; i < spaces; i++)
            {
                text = text + " ";
            }
            return text;
        }

        /// <summary>
        /// Builds a separator of exactly maxChar dashes so it spans the full ticket width.
        /// </summary>
        private string DottedLine()
        {
            string dottedLine = "";
            for (int i = 0; i < this.maxChar; i++)
            {
                dottedLine = dottedLine + "-";
            }
            return dottedLine;
        }

        /// <summary>
        /// Identifica las impresoras instaladas en Windows
        /// </summary>
        /// <param name="impresora"></param>
        /// <returns></returns>
        public bool PrinterExists(string impresora)
        {
            // The comparison is exact and case-sensitive against the installed printer names.
            foreach (string strPrinter in PrinterSettings.InstalledPrinters)
            {
                if (impresora == strPrinter)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Manda llamar funciones de impresión.
        /// </summary>
        /// <param name="impresora"></param>
        public void PrintTicket(string impresora)
        {
            // The font is rebuilt on each call, so FontName and FontSize changes take effect at
            // the next print.
            printFont = new Font(this.fontName, (float)this.fontSize, FontStyle.Regular);
            // Both counters are reset so a new print starts at the top margin; the content lists
            // are not cleared here, so printing again repeats the same ticket.
            count = 0;
            imageheader = 0;
            PrintDocument pd = new PrintDocument();
            pd.PrinterSettings.PrinterName = impresora;
            pd.PrintPage += new PrintPageEventHandler(this.pr_PrintPage);
            // Print raises PrintPage, and the handler draws the whole ticket in that single event;
            // HasMorePages is never set, so output is limited to one page.
            pd.Print();
        }

        private void pr_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // Millimetres become the unit for every coordinate and for the font height that
            // YPosition uses.
            e.Graphics.PageUnit = GraphicsUnit.Millimeter;
            this.gfx = e.Graphics;
            // The image is drawn first because it sets imageheader, which shifts every later line
            // down.
            DrawImage();
            DrawHeader();
            DrawSubHeader();
            DrawItems();
            DrawTotales();
            DrawFooter();
            if (this.headerImage != null)
            {
                this.HeaderImage.Dispose();
                this.headerImage.Dispose();
            }
        }

        /// <summary>
        /// Vertical position of the next line in millimetres: top margin plus lines drawn times
        /// line height plus the image offset.
        /// </summary>
        private float YPosition()
        {
            return this.topMargin + (count * printFont.GetHeight(this.gfx) + imageheader);
        }

        private void DrawImage()
        {
            if (this.headerImage != null)
            {
                try
                {
                    // The image is placed at the current position before imageheader is set, so it
                    // starts at the top margin.
                    this.gfx.DrawImage(this.headerImage, new Point((int)this.topMargin, (int)YPosition()));
                    // Scales the image's pixel height to millimetres of offset and adds 3; for
                    // example, a height of 116 gives 116/58*15 = 30, so imageheader becomes 33.
                    double imageheight = (this.headerImage.Height / 58d) * 15d;
                    imageheader = (int)Math.Round(imageheight) + 3;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Se envía por la impresora cada línea de título Ticket que viene en la Lista
        /// </summary>
        void DrawHeader()
        {
            DrawEspacio();
            foreach (string stringheader in this.headerLines)
            {
                // Longer lines are split into chunks of maxChar characters; for example, a
                // 40-character line with maxChar 35 prints characters 0 to 34, then the remaining
                // 5 on a second line.
                if (stringheader.Length > maxChar)
                {
                    int posIni = 0;  // posición inicial
                    int posLongitud = stringheader.Length;  // posición longitud
                    // recupera líneas enteras (máximo display de caracteres)
                    while (posLongitud > maxChar)
                    {
                        this.line = stringheader.Substring(posIni, maxChar);
                        this.gfx.DrawString(this.line, this.printFont, myBrush, this.leftMargin, this.YPosition(), new StringFormat());
                        count++;
                        posIni = posIni + maxChar;
                        posLongitud = posLongitud - maxChar;
                    }
                    // recupera última línea (menos de maxChar caracteres)
                    this.line = stringheader;
                    this.gfx.DrawString(this.line.Substring(posIni, this.line.Length - posIni), this.printFont, myBrush, this.leftMargin, this.YPosition(), new StringFormat());
                    count++;
                }
                else
                {
                    this.line = stringheader;
                    this.gfx.DrawString(this.line, this.printFont, myBrush, this.leftMargin, this.YPosition(), new StringFormat());
                    count++;
                }
            }
            // Each section ends with a blank line to separate it from the next.
            DrawEspacio();
        }

        /// <summary>
        /// Se envía por la impresora cada línea de datos de cliente que viene en la Lista
        /// </summary>
        void DrawSubHeader()
        {
            foreach (string stringsubheader in this.subHeaderLines)
            {
                // Wraps long client lines the same way as DrawHeader.
                if (stringsubheader.Length > maxChar)
                {
                    int posIni = 0;  // posición inicial
                    int posLongitud = stringsubheader.Length;  // posición longitud
                    // recupera líneas enteras (máximo display de caracteres)
                    while (posLongitud > maxChar)
                    {
                        this.line = stringsubheader;
                        this.gfx.DrawString(this.line.Substring(posIni, maxChar), this.printFont, myBrush, this.leftMargin, this.YPosition(), new StringFormat());
                        count++;
                        posIni = posIni + maxChar;
                        posLongitud = posLongitud - maxChar;
                    }
                    // recupera última línea (menos de maxChar caracteres)
                    this.line = stringsubheader;
                    this.gfx.DrawString(this.line.Substring(posIni, this.line.Length - posIni), this.printFont, myBrush, this.leftMargin, this.YPosition(), new StringFormat());
                    count++;
                }
                else
                {
                    this.line = stringsubheader;
                    this.gfx.DrawString(this.line, this.printFont, myBrush, this.leftMargin, this.YPosition(), new StringFormat());
                    count++;
                    // Only lines that fit without wrapping are followed by a dotted separator;
                    // wrapped lines get none.
                    this.line = DottedLine();
                    this.gfx.DrawString(this.line, this.printFont, myBrush, this.leftMargin, this.YPosition(), new StringFormat());
                    count++;
                }
            }
            DrawEspacio();
        }

        /// <summary>
        /// Se envía por la impresora cada línea del Detalle el Ticket que viene en la Lista
        /// </summary>
        void DrawItems()
        {
            OrderItem orderItem = new OrderItem('?');
            // Column titles for the item section, drawn on their own line before the items.
            this.gfx.DrawString("CANT     DESCRIPCION       IMPORTE", this.printFont, myBrush, this.leftMargin, this.YPosition(), new StringFormat());
            count++;
            DrawEspacio();
            foreach (string item in items)
            {
                // Quantity, right-aligned price and description are all drawn at the same
                // YPosition, because count is not incremented between them. They only line up in
                // columns with a fixed-width font such as the default.
                this.line = orderItem.GetItemCantidad(item);
                this.gfx.DrawString(this.line, this.printFont, this.myBrush, this.leftMargin, this.YPosition(), new StringFormat());
                this.line = orderItem.GetItemPrice(item);
                this.line = AlignRightText(this.line.Length) + this.line;
                this.gfx.DrawString(this.line, this.printFont, this.myBrush, this.leftMargin, this.YPosition(), new StringFormat());
                string itemName = orderItem.GetItemName(item);
                leftMargin = 0;
                // Descriptions longer than maxCharDescription wrap onto further lines, each
                // indented six spaces so the quantity column stays clear.
                if (itemName.Length > maxCharDescription)
                {
                    int posIni = 0;  // posición inicial
                    int posLongitud = itemName.Length;  // posición longitud
                    // recupera líneas enteras (máximo display de caracteres)
                    while (posLongitud > maxCharDescription)
                    {
                        this.line = orderItem.GetItemName(item);
                        this.gfx.DrawString("      " + this.line.Substring(posIni, maxCharDescription), this.printFont, myBrush, this.leftMargin, this.YPosition(), new StringFormat());
                        count++;
                        posIni = posIni + maxCharDescription;
                        posLongitud = posLongitud - maxCharDescription;
                    }
                    // recupera última línea (menos de maxCharDescription caracteres)
                    this.line = orderItem.GetItemName(item);
                    this.gfx.DrawString("      " + this.line.Substring(posIni, this.line.Length - posIni), this.printFont, myBrush, this.leftMargin, this.YPosition(), new StringFormat());
                    count++;
                }
                else
                {
                    this.gfx.DrawString("      " + orderItem.GetItemName(item), this.printFont, this.myBrush, this.leftMargin, this.YPosition(), new StringFormat());
                    count++;
                }
            }
            leftMargin = 0;
            DrawEspacio();
            // A dotted line closes the item section before the totals.
            this.line = DottedLine();
            this.gfx.DrawString(this.line, this.printFont, myBrush, this.leftMargin, this.YPosition(), new StringFormat());
            count++;
            DrawEspacio();
        }

        /// <summary>
        /// Se envía por la impresora cada línea de totales el Ticket que viene en la Lista
        /// </summary>
        void DrawTotales()
        {
            OrderTotal orderTotal = new OrderTotal('?');
            foreach (string total in totales)
            {
                // As with items, the right-aligned amount and the six-space-indented name share
                // one line, so count advances once per total.
                this.line = orderTotal.GetTotalCantidad(total);
                this.line = AlignRightText(this.line.Length) + this.line;
                this.gfx.DrawString(this.line, this.printFont, myBrush, this.leftMargin, this.YPosition(), new StringFormat());
                leftMargin = 0;
                this.line = "      " + orderTotal.GetTotalName(total);
                this.gfx.DrawString(this.line, this.printFont, myBrush, this.leftMargin, this.YPosition(), new StringFormat());
                count++;
            }
            leftMargin = 0;
            DrawEspacio();
            // Two blank lines separate the totals from the footer.
            DrawEspacio();
        }

        /// <summary>
        /// Se envía por la impresora cada línea de información al pie del Ticket que viene en la Lista
        /// </summary>
        void DrawFooter()
        {
            foreach (string stringfooter in this.footerLines)
            {
                // Wraps long footer lines the same way as DrawHeader.
                if (stringfooter.Length > maxChar)
                {
                    int posIni = 0;  // posición inicial
                    int posLongitud = stringfooter.Length;  // posición longitud
                    // recupera líneas enteras (máximo display de caracteres)
                    while (posLongitud > maxChar)
                    {
                        this.line = stringfooter;
                        this.gfx.DrawString(this.line.Substring(posIni, maxChar), this.printFont, myBrush, this.leftMargin, this.YPosition(), new StringFormat());
                        count++;
                        posIni = posIni + maxChar;
                        posLongitud = posLongitud - maxChar;
                    }
                    // recupera última línea (menos de maxChar caracteres)
                    this.line = stringfooter;
                    this.gfx.DrawString(this.line.Substring(posIni, this.line.Length - posIni), this.printFont, myBrush, this.leftMargin, this.YPosition(), new StringFormat());
                    count++;
                }
                else
                {
                    this.line = stringfooter;
                    this.gfx.DrawString(this.line, this.printFont, myBrush, this.leftMargin, this.YPosition(), new StringFormat());
                    count++;
                }
            }
            leftMargin = 0;
            DrawEspacio();
        }

        /// <summary>
        /// Se envía por la impresora cada línea Brinco de Línea
        /// </summary>
        void DrawEspacio()
        {
            this.line = "";
            // Drawing an empty string prints nothing; the only effect is that count moves on by
            // one line.
            this.gfx.DrawString(this.line, this.printFont, myBrush, this.leftMargin, this.YPosition(), new StringFormat());
            count++;
        }

        /// <summary>
        /// Handler para imprimir un línea que viene en un formato de posiciones fijas
        /// </summary>
        /// <param name="linea"></param>
        public void imprimeLinea(string linea)
        {
            // Reads a fixed-position record: characters 0 to 5 are the quantity, 6 to 25 the
            // description and 26 to 34 the price. For example, a 30-character line gives a
            // 6-character quantity, a 20-character description and a 4-character price. A line of
            // 6 characters or fewer yields only a quantity.
            string cantidad = linea.Substring(0, linea.Length > 6 ? 6 : linea.Length);
            string descripcion;
            if (linea.Length > 6)
            {
                descripcion = linea.Substring(6, linea.Length > 26 ? 20 : linea.Length - 6);
            }
            else
            {
                descripcion = "";
            }
            string precio;
            if (linea.Length > 26)
            {
                // The price is left-aligned and padded with spaces on the right to exactly 9
                // characters.
                precio = linea.Substring(26, linea.Length > 35 ? 9 : linea.Length - 26);
                // completa 9 espacios a la derecha del precio
                precio = "         ".Insert(0, precio).Substring(0, 9);
            }
            else
            {
                precio = "";
            }
            this.AddDetalle(cantidad, descripcion, precio);
        }

        /// <summary>
        /// Handler para imprimir un línea que viene en un formato PIPES 1|2|3
        /// </summary>
        /// <param name="Linea"></param>
        /// <param name="separador"></param>
        public void imprimeLinea(string Linea, char separador)
        {
            // Each piece between separators is parsed as its own fixed-position record, as in the
            // one-argument overload, and becomes a separate item.
            string[] lineas = Linea.Split(separador);

            foreach (string linea in lineas)
            {
                string cantidad = linea.Substring(0, linea.Length > 6 ? 6 : linea.Length);
                string descripcion;
                if (linea.Length > 6)
                {
                    descripcion = linea.Substring(6, linea.Length > 26 ? 20 : linea.Length - 6);
                }
                else
                {
                    descripcion = "";
                }
                string precio;
                if (linea.Length > 26)
                {
                    precio = linea.Substring(26, linea.Length > 35 ? 9 : linea.Length - 26);
                    // completa 9 espacios a la derecha del precio
                    precio = "         ".Insert(0, precio).Substring(0, 9);
                }
                else
                {
                    precio = "";
                }
                this.AddDetalle(cantidad, descripcion, precio);
            }
        }

        /// <summary>
        /// Handler para imprimir un línea que viene en cantidad, producto, precio unitario
        /// </summary>
        /// <param name="cantida"></param>
        /// <param name="producto"></param>
        /// <param name="precio"></param>
        public void imprimeLinea(string cantida, string producto, string precio)
        {
            this.AddDetalle(cantida, producto, precio);
        }

        /// <summary>
        /// Adds the text as a header line, not an item.
        /// </summary>
        public void imprimeLinea1(string texto)
        {
            this.AddEncabezado(texto);
        }
    }
}
