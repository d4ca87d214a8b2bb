/*
 * Extension and helper methods for entity code. They check DataRow columns, build a pipe-separated
 * log string and strip slashes from string properties through reflection, map ticket and POS
 * document enums to report types, and repair malformed "FechaHora" timestamps inside serialized
 * text. They also parse dates from Unix seconds or fixed formats and shuffle lists with a
 * cryptographic random generator. Most methods stand alone: EFixBadDateTimeFormatFromDelphi relies
 * on EgetBetween, and ConvertFromMultiplePossibleFormats relies on FromUnixTime.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using IxdeRex.Entidades.Sincronizaciones.Atributos;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;

namespace IxdeRex.Entidades
{
    public static class Utilerias
    {
        /// <summary>
        /// Public, mutable static lists of CSS class names, shared by every caller in the process.
        /// </summary>
        public static List<string> Fondos = new List<string>() { "bg-black-darker", "bg-gradient-black", "bg-gradient-green", "bg-gradient-blue", "bg-gradient-indigo", "bg-gradient-pink",
                                            "bg-gradient-purple", "bg-gradient-teal", "bg-gradient-blue", "bg-gradient-red" };
        public static List<string> BotonesOutLine = new List<string>() { "btn-outline-danger", "btn-outline-dark", "btn-outline-gradient-indigo", "btn-outline-info", "btn-outline-primary",
                                            "btn-outline-secondary", "btn-outline-success", "btn-outline-warning" };
        #region Funciones
        /// <summary>
        /// True only when the column exists and either holds a non-DBNull value or permitirNull is
        /// set; any exception, such as a null row, yields false.
        /// </summary>
        public static bool ValidaColumna(DataRow dataRow, string columna, bool permitirNull = false)
        {
            try
            {
                return dataRow.Table.Columns.Contains(columna) && (!(dataRow[columna] == DBNull.Value) || permitirNull);
            }
            catch { return false; }
        }

        /// <summary>
        /// Appends "|Name : value" for each public property not marked NoBitacorable, in the order
        /// reflection returns them; a null value leaves the text after the colon empty, e.g. Id=5,
        /// Nombre=null gives "|Id : 5|Nombre : ".
        /// </summary>
        public static string ToEBitacora<T>(this T Entidad) where T : IBitacorable
        {
            string Bitacora = "";

            IEnumerable<PropertyInfo> PropiedadesBitacorables = Entidad.GetType().GetProperties().Where(Propiedad => !Propiedad.IsDefined(typeof(NoBitacorable)));
            foreach (PropertyInfo Propiedad in PropiedadesBitacorables)
                Bitacora += "|" + Propiedad.Name + " : " + Propiedad.GetValue(Entidad, null)?.ToString();

            return Bitacora;
        }

        public static void ERemoveDiagonals<T>(this T Entidad) where T : IRemovableDiagonals
        {
            // Only writable properties whose type name is "String" are touched; null values stay
            // null because of the null-conditional call, and "a/b/c" becomes "abc".
            IEnumerable<PropertyInfo> PropiedadesDiagonales = Entidad.GetType().GetProperties().Where(Propiedad => Propiedad.PropertyType.Name.Equals("String") && Propiedad.CanWrite);
            foreach (PropertyInfo Propiedad in PropiedadesDiagonales)
                Propiedad.SetValue(Entidad, Propiedad.GetValue(Entidad, null)?.ToString().Replace("/", ""), null);
        }

        /// <summary>
        /// Values not listed in the switch map to Desconocido.
        /// </summary>
        public static TipoDramelinReport ToTipoDramelinReport(this ETipoImpresionTicket TipoImpresionTicket)
        {
            switch (TipoImpresionTicket)
            {
                case ETipoImpresionTicket.RetiroDeposito:
                    return TipoDramelinReport.Skim;
                case ETipoImpresionTicket.Venta:
                    return TipoDramelinReport.TicketVenta;
                case ETipoImpresionTicket.Devolucion:
                    return TipoDramelinReport.TicketDevolucion;
                case ETipoImpresionTicket.Cotizacion:
                    return TipoDramelinReport.TicketCotizacion;
                case ETipoImpresionTicket.Pedido:
                    return TipoDramelinReport.TicketPedido;
                case ETipoImpresionTicket.Pago:
                    return TipoDramelinReport.TicketCompPago;
                case ETipoImpresionTicket.InventarioSelectivo:
                    return TipoDramelinReport.TicketInventarioSelectivo;
                case ETipoImpresionTicket.InventarioTotal:
                    return TipoDramelinReport.TicketInventarioTotal;
            }

            return TipoDramelinReport.Desconocido;
        }

        /// <summary>
        /// Cotizacion ignores EsDocumentoTimbrado; every other listed type picks the CFDI or Docto
        /// variant from it.
        /// </summary>
        public static TipoDramelinReport ToTipoDramelinReport(this ETipoDocumentoPOS TipoDocumentoPOS, Boolean EsDocumentoTimbrado)
        {
            switch (TipoDocumentoPOS)
            {
                case ETipoDocumentoPOS.Venta:
                    return EsDocumentoTimbrado ? TipoDramelinReport.VentaCFDI : TipoDramelinReport.VentaDocto;
                case ETipoDocumentoPOS.NotaCredito:
                    return EsDocumentoTimbrado ? TipoDramelinReport.NotaCreditoCFDI : TipoDramelinReport.NotaCreditoDocto;
                case ETipoDocumentoPOS.ReciboHonorario:
                    return EsDocumentoTimbrado ? TipoDramelinReport.ReciboHonorarioCFDI : TipoDramelinReport.ReciboHonorarioDocto;
                case ETipoDocumentoPOS.REP:
                    return EsDocumentoTimbrado ? TipoDramelinReport.RepCFDI : TipoDramelinReport.RepDocto;
                case ETipoDocumentoPOS.Cotizacion:
                    return TipoDramelinReport.Cotizacion;
                case ETipoDocumentoPOS.FacturaGlobal:
                    return EsDocumentoTimbrado ? TipoDramelinReport.GlobalCFDI : TipoDramelinReport.GlobalDocto;
            }

            return TipoDramelinReport.Desconocido;
        }

        public static string EgetBetween(this string strSource, string strStart, string strEnd)
        {
            // Returns "" unless both markers occur; the result starts right after the first
            // strStart, and strEnd is searched only from there, e.g. "x[ab]y" with "[" and "]"
            // gives Start 2, End 4, "ab".
            if (strSource?.Contains(strStart) == true && strSource?.Contains(strEnd) == true)
            {
                int Start = strSource.IndexOf(strStart, 0, StringComparison.InvariantCulture) + strStart?.Length ?? 0;
                int End = strSource.IndexOf(strEnd, Start, StringComparison.InvariantCulture);

                return strSource.Substring(Start, End - Start);
            }
            else return "";
        }

        public static string EFixBadDateTimeFormatFromDelphi(this string strSource)
        {
            try
            {
                // Text without ".ffffff" or "--" is treated as already well formed and returned
                // unchanged.
                if (strSource?.Contains(".ffffff") != true && strSource?.Contains("--") != true)
                    return strSource;

                // Takes the quoted value of the "FechaHora" key; when it is absent or blank, the
                // text is returned as is.
                string strFechaHora = EgetBetween(strSource, "\"FechaHora\":\"", "\"");
                if (string.IsNullOrWhiteSpace(strFechaHora))
                    return strSource;

                var DTString = strFechaHora.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (DTString.Length == 0)
                    return strSource;

                // The first token must hold ten date characters followed by five time characters;
                // a shorter token makes Substring throw, and the outer catch returns the original
                // text.
                string FechaHoraCompleta = (DTString[0].Substring(0, 10).Trim() + " " + DTString[0].Substring(10, 5).Trim()).PadRight(15, '0');

                DateTime? DT = null;
                try
                {
                    // A parse failure leaves DT null, so the input is returned untouched.
                    DT = DateTime.ParseExact(FechaHoraCompleta, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                }
                catch { }

                if (DT != null)
                {
                    // Rewrites the value with fractional seconds and the local UTC offset, then
                    // recurses on the result. The new value no longer parses at offset 10 because
                    // a "T" sits there, so the recursion stops.
                    string FechaHoraReal = DT.Value.ToString("yyyy-MM-ddTHH:mm:ss.ffffffzzz");
                    return EFixBadDateTimeFormatFromDelphi(strSource.Replace(strFechaHora, FechaHoraReal));
                }

                return strSource;
            }
            catch
            {
                return strSource;
            }
        }

        public static DateTime ConvertFromMultiplePossibleFormats(this string FechaOrigen)
        {
            CultureInfo culture = CultureInfo.InvariantCulture;
            // An all-digit string is read as Unix seconds rather than as a formatted date.
            if (Int64.TryParse(FechaOrigen, out Int64 NowMilliseconds))
                return NowMilliseconds.FromUnixTime();
            else
            {
                // The formats are tried with the invariant culture; if none matches, a
                // FormatException is thrown instead of returning a default.
                string[] formats = { "MM/dd/yyyy HH:mm:ss tt", "yyyy-MM-dd HH:mm:ss tt", "MM/dd/yyyy HH:mm:ss", "yyyy-MM-dd HH:mm:ss" };
                if (DateTime.TryParseExact(FechaOrigen, formats, culture, DateTimeStyles.None, out DateTime MyDateTime))
                    return MyDateTime;
                else
                    throw new FormatException("Don't know how to parse...");
            }
        }

        public static DateTime FromUnixTime(this Int64 unixTime)
        {
            // Seconds are added to the UTC epoch, so the result has Kind Utc; 60 gives one minute
            // past the epoch.
            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return epoch.AddSeconds(unixTime);
        }

        /// <summary>
        /// Fisher–Yates shuffle in place: each pass picks k in [0, n-1], swaps list[k] with
        /// list[n-1] and shrinks n. Lists with fewer than two items are left unchanged.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            var provider = new RNGCryptoServiceProvider();
            int n = list.Count;
            while (n > 1)
            {
                var box = new byte[4];
                // Rejection sampling keeps the modulo unbiased. Draws at or above n*(MaxValue/n)
                // are redrawn; for n=3 that limit is 4294967295, so only MaxValue itself is
                // rejected.
                do provider.GetBytes(box);
                while (!(BitConverter.ToUInt32(box, 0) < n * (UInt32.MaxValue / n)));

                var k = (int)(BitConverter.ToUInt32(box, 0) % n);
                // After the decrement, n indexes the last unshuffled slot, which receives the
                // chosen element.
                n--;
                var value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
        #endregion
    }
}
