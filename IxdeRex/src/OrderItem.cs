/*
 * Packs an item's quantity, description and price into one delimiter-joined string and reads each
 * field back by splitting it. Fields are expected to contain no delimiter, since the getters rely
 * on positions 0, 1 and 2.
 */
using System;

namespace IxdeRex
{
    public partial class ImpresionTicket
    {
        /// <summary>
        /// Digita un caracter separador de campos de la última factura impresa.
        /// </summary>
        public class OrderItem
        {
            private char[] delimitador = { '?' };

            public OrderItem(char delimit)
            {
                // The constructor's character replaces the default, so writer and reader must be
                // built with the same one.
                delimitador = new char[] { delimit };
            }

            public string GetItemCantidad(string orderItem)
            {
                string[] subitems = orderItem.Split(delimitador);
                return subitems[0];
            }

            public string GetItemName(string orderItem)
            {
                string[] subitems = orderItem.Split(delimitador);
                return subitems[1];
            }

            public string GetItemPrice(string orderItem)
            {
                string[] subitems = orderItem.Split(delimitador);
                return subitems[2];
            }

            public string GenerateItem(string cantidad, string itemName, string price)
            {
                // For example, with '?' as the delimiter, "2", "Soda" and "15.00" become
                // "2?Soda?15.00".
                string item = cantidad + delimitador[0].ToString() + itemName + delimitador[0].ToString() + price;
                return item;
            }
        }
    }
}
