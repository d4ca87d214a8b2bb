using System;
using System.Globalization;

namespace IxdeRex
{
    /// <summary>
    /// Amounts written in Spanish words, as printed on invoices and tickets (see
    /// LNFuncionesXtraReports.ImporteALetra).
    /// </summary>
    public class Conv
    {
        private static readonly string[] Unidades = { "", "UN", "DOS", "TRES", "CUATRO", "CINCO", "SEIS", "SIETE", "OCHO", "NUEVE",
            "DIEZ", "ONCE", "DOCE", "TRECE", "CATORCE", "QUINCE", "DIECISEIS", "DIECISIETE", "DIECIOCHO", "DIECINUEVE",
            "VEINTE", "VEINTIUN", "VEINTIDOS", "VEINTITRES", "VEINTICUATRO", "VEINTICINCO", "VEINTISEIS", "VEINTISIETE", "VEINTIOCHO", "VEINTINUEVE" };
        private static readonly string[] Decenas = { "", "", "", "TREINTA", "CUARENTA", "CINCUENTA", "SESENTA", "SETENTA", "OCHENTA", "NOVENTA" };
        private static readonly string[] Centenas = { "", "CIENTO", "DOSCIENTOS", "TRESCIENTOS", "CUATROCIENTOS", "QUINIENTOS", "SEISCIENTOS", "SETECIENTOS", "OCHOCIENTOS", "NOVECIENTOS" };

        /// <summary>
        /// The amount, in the number format of the current culture, rounded to cents: "1234.56" gives
        /// "MIL DOSCIENTOS TREINTA Y CUATRO PESOS 56/100 MN" and "0.50" gives "CERO PESOS 50/100 MN".
        /// The words PESOS and MN are always written, because the templates replace them with the
        /// customer's currency (plural description and key).
        /// </summary>
        public string enletras(string Importe)
        {
            decimal Cantidad = Math.Round(decimal.Parse(Importe, NumberStyles.Any, CultureInfo.CurrentCulture), 2, MidpointRounding.AwayFromZero);
            string Signo = Cantidad < 0 ? "MENOS " : "";
            Cantidad = Math.Abs(Cantidad);
            long Enteros = (long)Math.Truncate(Cantidad);
            int Centavos = (int)((Cantidad - Enteros) * 100);
            // Whole millions take "DE": "UN MILLON DE PESOS".
            string De = Enteros >= 1000000 && Enteros % 1000000 == 0 ? " DE" : "";
            return $"{Signo}{(Enteros == 0 ? "CERO" : Letras(Enteros))}{De} PESOS {Centavos:00}/100 MN";
        }

        private static string Letras(long Numero)
        {
            if (Numero >= 1000000)
                return Grupo(Numero / 1000000, "UN MILLON", " MILLONES", Numero % 1000000);
            if (Numero >= 1000)
                return Grupo(Numero / 1000, "MIL", " MIL", Numero % 1000);
            if (Numero == 100)
                return "CIEN";
            if (Numero > 100)
                return Centenas[Numero / 100] + (Numero % 100 == 0 ? "" : " " + Letras(Numero % 100));
            if (Numero < 30)
                return Unidades[Numero];
            return Decenas[Numero / 10] + (Numero % 10 == 0 ? "" : " Y " + Unidades[Numero % 10]);
        }

        private static string Grupo(long Cuantos, string Uno, string Varios, long Resto)
        {
            string Texto = Cuantos == 1 ? Uno : Letras(Cuantos) + Varios;
            return Resto == 0 ? Texto : Texto + " " + Letras(Resto);
        }
    }
}
