/*
 * Static helpers for checking input: one tests that a DataRow has a non-null value in a named
 * column, the other validates an RFC and reports the outcome in an EResultado. The RFC checks run
 * in a fixed order, and each failure returns at once with Exito false and a message: generic-id
 * rejection, format match, forbidden starting word, then an optional check digit. On success
 * Info.Mensaje holds "FÍSICA" or "MORAL", set by the format step.
 */
using IxdeRex.Entidades;
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace IxdeRex
{
    public class Utilerias
    {
        /// <summary>
        /// Verifica que una columa en un DataRow no sea nula y exista.
        /// </summary>
        /// <param name="dataRow">Fila a verificar</param>
        /// <param name="columna">Columna a verificar</param>
        /// <returns></returns>
        public static bool ValidaColumna(DataRow dataRow, string columna)
        {
            // Contains is evaluated first, so a missing column returns false instead of reaching
            // the DataRow indexer, which throws for unknown columns.
            return dataRow.Table.Columns.Contains(columna) && dataRow[columna] != DBNull.Value;
        }

        /// <summary>
        /// Métd. que permite verificar si un RFC cumple con el formato correcto.
        /// <br />-Si es "XAXX010101000" es "Factura de publico en general -->no tiene digito verificador"
        /// </summary>
        /// <returns></returns>
        public static EResultado ValidarRFC(string RFC, bool ValidarDigitoVerificador, bool AceptarGenerico = true)
        {
            EResultado Respuesta = new EResultado();
            // A null RFC skips every check and returns this object with an empty message and Exito
            // never set here.
            Respuesta.Info.Mensaje = "";

            if (RFC != null)
            {
                // Lowercase or space-padded input is accepted, because every later comparison,
                // including the generic ids, uses this normalized value.
                RFC = RFC.Trim().ToUpperInvariant();
                // The two patterns differ only in the leading letters, four against three. A
                // person RFC is therefore 13 characters and a company RFC 12, and no string
                // matches both. A regex timeout exception is not caught here.
                Regex Fisica = new Regex(@"^([A-ZÑ&]{4})(\d{2}(?:0[1-9]|1[0-2])(?:0[1-9]|[12]\d|3[01]))([A-Z\d]{2})([A\d])$", RegexOptions.None, TimeSpan.FromMilliseconds(500));
                Regex Moral = new Regex(@"^([A-ZÑ&]{3})(\d{2}(?:0[1-9]|1[0-2])(?:0[1-9]|[12]\d|3[01]))([A-Z\d]{2})([A\d])$", RegexOptions.None, TimeSpan.FromMilliseconds(500));
                String[] BadWord = { "BUEI", "BUEY", "CACA", "CACO", "CAGA", "CAGO", "CAKA", "CAKO", "COGE", "COJA", "COJE", "COJI", "COJO", "CULO", "FETO", "GUEY", "JOTO", "KACA", "KACO", "KAGA", "KAGO", "KOGE", "COJO", "KAKA", "KULO", "MAME", "MAMO", "MEAR", "MEAS", "MEON", "MION", "MOCO", "MULA", "PEDA", "PEDO", "PENE", "PUTA", "PUTO", "QULO", "RATA", "RUIN" };

                // Generic ids are refused only when AceptarGenerico is false; otherwise they
                // continue to the format checks.
                if (!AceptarGenerico && (RFC == "XAXX010101000" || RFC == "XEXX010101000"))
                {
                    Respuesta.Exito = false;
                    Respuesta.Info.Mensaje = "No se permite RFC genérico.\n";
                    return Respuesta;
                }
                if (!Fisica.IsMatch(RFC) && !Moral.IsMatch(RFC))
                {
                    Respuesta.Exito = false;
                    Respuesta.Info.Mensaje = "El RFC no coincide con el formato general.\n";
                    return Respuesta;
                }
                if (Fisica.IsMatch(RFC))
                    Respuesta.Info.Mensaje = "FÍSICA";
                else if (Moral.IsMatch(RFC))
                    Respuesta.Info.Mensaje = "MORAL";
                // check forbidden words
                if (BadWord.Where(Palabra => RFC.StartsWith(Palabra, StringComparison.InvariantCultureIgnoreCase)).Any())
                {
                    Respuesta.Exito = false;
                    Respuesta.Info.Mensaje = "El RFC comienza con una palabra inconveniente.\n";
                    return Respuesta;
                }
                if (ValidarDigitoVerificador == true)
                {
                    // calc / check digit
                    Char c = RFC.LastOrDefault();
                    string Data = RFC.Substring(0, RFC.Length - 1);
                    int lngDef = Data.Trim().Length;
                    string dicANSI = "0123456789ABCDEFGHIJKLMN&OPQRSTUVWXYZ Ñ";
                    int lngPos = lngDef + 1;
                    int intAux;
                    Char resDigCalcAux;
                    // A 12-character body (person RFC) starts the sum at 0; an 11-character body
                    // (company RFC) starts at 481.
                    if (lngDef == 12)
                        intAux = 0;
                    else
                        intAux = 481;

                    for (int intPos = 0; intPos < lngDef; intPos++)
                    {
                        // Each character is valued by its index in dicANSI ('0' is 0, 'A' is 10).
                        // Weights fall from lngDef+1 to 2, so in a 12-character body the first
                        // character is multiplied by 13 and the last by 2.
                        intAux += (dicANSI.IndexOf(Data[intPos]) * (lngPos - intPos));
                    }
                    // Remainder 0 gives 11, mapped to '0'; remainder 1 gives 10, mapped to 'A';
                    // remainder 4 gives 7, used as '7'.
                    string resDigCalcAux2 = (11 - (intAux % 11)).ToString().Trim();
                    if (resDigCalcAux2 == "11")
                        resDigCalcAux = '0';
                    else if (resDigCalcAux2 == "10")
                        resDigCalcAux = 'A';
                    else
                        resDigCalcAux = resDigCalcAux2[0];
                    // A mismatch fails unless generics are accepted and the RFC is exactly
                    // XAXX010101000.
                    if (c != resDigCalcAux && (AceptarGenerico == false || Data + c.ToString() != "XAXX010101000"))
                    {
                        Respuesta.Exito = false;
                        Respuesta.Info.Mensaje = "El RFC tiene un dígito verificador que no coincide, desea continuar?";
                        return Respuesta;
                    }
                }
                Respuesta.Exito = true;
            }

            return Respuesta;
        }
    }
}
