using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Helpers of the business logic. The service addresses and keys come from the application
    /// settings (appSettings); a setting that is missing reads as null.
    /// </summary>
    public static class Utilerias
    {
        #region Configuración

        /// <summary>
        /// Base address of the stamping, status and cancellation service (ends with "/").
        /// </summary>
        public static string UrlWebServiceISV => ConfigurationManager.AppSettings["UrlWebServiceISV"];

        /// <summary>
        /// Subscription key of the stamping service.
        /// </summary>
        public static string APIKeyTimbrado => ConfigurationManager.AppSettings["APIKeyTimbrado"];

        /// <summary>
        /// Address of the SignalR hub server.
        /// </summary>
        public static string UrlMelriVikHubs => ConfigurationManager.AppSettings["UrlMelriVikHubs"];

        /// <summary>
        /// First part of the passphrase of the stored encrypted data (the licence nickname follows).
        /// </summary>
        public static string ClaveCifrado => ConfigurationManager.AppSettings["ClaveCifrado"];

        /// <summary>
        /// End of the extension period for CFDI 3.3. Without the setting there is no extension in
        /// force.
        /// </summary>
        public static DateTime FechaHoraFinProrrogaReformaFiscal =>
            DateTime.TryParse(ConfigurationManager.AppSettings["FechaHoraFinProrrogaReformaFiscal"], CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime Fecha) ? Fecha : DateTime.MinValue;

        /// <summary>
        /// Line break of the messages shown in the web pages.
        /// </summary>
        public const string SeparadorNuevaLinea = "<br/>";

        #endregion

        #region Validaciones

        public static bool ValidaColumna(DataRow dataRow, string columna) => IxdeRex.Utilerias.ValidaColumna(dataRow, columna);

        public static EResultado ValidarRFC(string RFC, bool ValidarDigitoVerificador, bool AceptarGenerico = true) => IxdeRex.Utilerias.ValidarRFC(RFC, ValidarDigitoVerificador, AceptarGenerico);

        public static bool ValidarGUID(string Valor) => Guid.TryParse(Valor, out _);

        public static bool validarEmail(string Correo)
        {
            try
            {
                return !string.IsNullOrWhiteSpace(Correo) && new MailAddress(Correo).Address == Correo.Trim();
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// True when a text field of the row holds characters outside Latin-1; their column names
        /// are listed in Campos.
        /// </summary>
        public static bool ContieneCaracteresUnicode(DataRow Fila, out List<string> Campos)
        {
            Campos = new List<string>();
            foreach (DataColumn Columna in Fila.Table.Columns)
            {
                if (Fila[Columna] is string Texto && Texto.Any(c => c > '\u00FF'))
                    Campos.Add(Columna.ColumnName);
            }
            return Campos.Count > 0;
        }

        #endregion

        #region Texto

        public static string Truncate(string Valor, int Longitud) => string.IsNullOrEmpty(Valor) || Valor.Length <= Longitud ? Valor : Valor.Substring(0, Longitud);

        public static string getBetween(string Origen, string Inicio, string Fin) => Origen.EgetBetween(Inicio, Fin);

        public static string FixBadDateTimeFormatFromDelphi(string Origen) => Origen.EFixBadDateTimeFormatFromDelphi();

        /// <summary>
        /// The first line of the text that contains Subcadena; "" when none does.
        /// </summary>
        public static string getLineBySubstring(string Texto, string Subcadena)
        {
            using (StringReader Lector = new StringReader(Texto ?? ""))
            {
                string Linea;
                while ((Linea = Lector.ReadLine()) != null)
                    if (Linea.Contains(Subcadena))
                        return Linea;
            }
            return "";
        }

        /// <summary>
        /// Short code of a document type for file names: the first three letters of its name.
        /// </summary>
        public static string Abreviatura(ETipoDocumentoPOS TipoDocumento)
        {
            string Nombre = TipoDocumento.ToString();
            return Nombre.Substring(0, Math.Min(3, Nombre.Length)).ToUpperInvariant();
        }

        public static string ToHex(Color Color) => "#" + Color.R.ToString("X2") + Color.G.ToString("X2") + Color.B.ToString("X2");

        #endregion

        #region Fechas

        /// <summary>
        /// The Ocurrencia-th Dia of the month of Inicio (counted from its end when DesdeElFinal), at
        /// the time of day of Inicio.
        /// </summary>
        public static DateTime ObtenerFechaPorDiaConcurrente(DateTime Inicio, int Ocurrencia, DayOfWeek Dia, bool DesdeElFinal)
        {
            if (!DesdeElFinal)
            {
                DateTime Primero = new DateTime(Inicio.Year, Inicio.Month, 1) + Inicio.TimeOfDay;
                return Primero.AddDays(((int)Dia - (int)Primero.DayOfWeek + 7) % 7 + 7 * (Ocurrencia - 1));
            }
            DateTime Ultimo = new DateTime(Inicio.Year, Inicio.Month, DateTime.DaysInMonth(Inicio.Year, Inicio.Month)) + Inicio.TimeOfDay;
            return Ultimo.AddDays(-(((int)Ultimo.DayOfWeek - (int)Dia + 7) % 7) - 7 * (Ocurrencia - 1));
        }

        /// <summary>
        /// Day of the week from its Spanish name, with or without accents.
        /// </summary>
        public static DayOfWeek ObtenerDiaDeSemana(string NombreDia)
        {
            CultureInfo Cultura = new CultureInfo("es-MX");
            for (int i = 0; i < 7; i++)
                if (string.Compare(Cultura.DateTimeFormat.DayNames[i], NombreDia?.Trim(), Cultura, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) == 0)
                    return (DayOfWeek)i;
            throw new ArgumentException("Día de la semana desconocido: " + NombreDia);
        }

        #endregion

        #region Datos

        /// <summary>
        /// Splits a sequence into consecutive lists of Tamanio items, in order; the last list holds
        /// the rest.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> ToChunks<T>(this IEnumerable<T> Elementos, int Tamanio)
        {
            List<T> Lote = new List<T>(Tamanio);
            foreach (T Elemento in Elementos)
            {
                Lote.Add(Elemento);
                if (Lote.Count == Tamanio)
                {
                    yield return Lote;
                    Lote = new List<T>(Tamanio);
                }
            }
            if (Lote.Count > 0)
                yield return Lote;
        }

        public static T FromXml<T>(string Xml)
        {
            using (StringReader Lector = new StringReader(Xml))
                return (T)new XmlSerializer(typeof(T)).Deserialize(Lector);
        }

        public static bool HasProperty<T>(T Objeto, string Propiedad) => Objeto?.GetType().GetProperty(Propiedad) != null;

        public static void SetValueProperty<T>(T Objeto, string Propiedad, string Valor) => Objeto.GetType().GetProperty(Propiedad).SetValue(Objeto, Valor, null);

        /// <summary>
        /// The image in the format of the extension (jpg, png, gif, bmp), as bytes.
        /// </summary>
        public static byte[] BinarizarImg(byte[] Imagen, string Extension)
        {
            ImageFormat Formato;
            switch ((Extension ?? "").Trim('.').ToLowerInvariant())
            {
                case "png": Formato = ImageFormat.Png; break;
                case "gif": Formato = ImageFormat.Gif; break;
                case "bmp": Formato = ImageFormat.Bmp; break;
                default: Formato = ImageFormat.Jpeg; break;
            }
            using (MemoryStream Entrada = new MemoryStream(Imagen))
            using (Image Origen = Image.FromStream(Entrada))
            using (MemoryStream Salida = new MemoryStream())
            {
                Origen.Save(Salida, Formato);
                return Salida.ToArray();
            }
        }

        /// <summary>
        /// Name and addresses of the machine that runs the process.
        /// </summary>
        public static string ObtenerDatosServidor()
        {
            IEnumerable<string> Direcciones = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(a => a.Address.ToString());
            return "Servidor: " + Environment.MachineName + Environment.NewLine + "IP: " + string.Join(", ", Direcciones);
        }

        #endregion

        #region Cifrado de referencias

        /// <summary>
        /// The numbers joined by "|", encrypted with ClaveCifrado, as a string of digits (three per
        /// byte), so it fits a numeric barcode.
        /// </summary>
        public static string EncryptNumbers(List<int> Valores)
        {
            string Cifrado = Seguridad.Cifrar(string.Join("|", Valores), ClaveCifrado);
            return string.Concat(Convert.FromBase64String(Cifrado).Select(b => b.ToString("D3")));
        }

        /// <summary>
        /// Inverse of EncryptNumbers.
        /// </summary>
        public static string DecryptFromNumbers(string Cadena)
        {
            byte[] Bytes = new byte[Cadena.Length / 3];
            for (int i = 0; i < Bytes.Length; i++)
                Bytes[i] = byte.Parse(Cadena.Substring(i * 3, 3), CultureInfo.InvariantCulture);
            return Seguridad.Descifrar(Convert.ToBase64String(Bytes), ClaveCifrado);
        }

        #endregion
    }
}
