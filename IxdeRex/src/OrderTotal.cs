/*
 * Packs a total's name and amount into one delimiter-joined string and splits it back, with the
 * name at position 0 and the amount at position 1.
 */
using System;

namespace IxdeRex
{
    public partial class ImpresionTicket
    {
        /// <summary>
        /// Digita un caracter separador de campos de la última factura impresa.
        /// </summary>
        public class OrderTotal
        {
            private char[] delimitador = { '?' };

            public OrderTotal(char delimit)
            {
                delimitador = new char[] { delimit };
            }

            public string GetTotalName(string totalItem)
            {
                string[] subitems = totalItem.Split(delimitador);
                return subitems[0];
            }

            public string GetTotalCantidad(string totalItem)
            {
                string[] subitems = totalItem.Split(delimitador);
                return subitems[1];
            }

            public string GenerateTotal(string totalName, string price)
            {
                // For example, with '?' as the delimiter, "TOTAL" and "30.00" become
                // "TOTAL?30.00".
                string total = totalName + delimitador[0].ToString() + price;
                return total;
            }
        }
    }
}
