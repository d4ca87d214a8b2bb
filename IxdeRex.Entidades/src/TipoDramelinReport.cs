/*
 * Represents a report type as a text tag with a fixed set of named values and a numeric code for
 * each. The static properties build instances from fixed strings, and the Dic table pairs each one
 * with a code from 0 to 19. The int constructor looks a code up in Dic, and ToInt searches Dic by
 * the text to get the code back. The DataRow constructor reads the tag from a column. Equality and
 * hashing depend only on the text, so two separately built instances with the same tag compare
 * equal.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class TipoDramelinReport : IEquatable<TipoDramelinReport>
    {
        /// <summary>
        /// This field is the only state. Equality, hashing, ToString and ToInt all read it, and the
        /// JsonProperty attribute makes this private field part of the JSON.
        /// </summary>
        [JsonProperty]
        readonly string Tipo;

        /// <summary>
        /// Each getter builds a new instance on every call, so code must compare these values with
        /// == or Equals, which compare the text, and never by reference.
        /// </summary>
        public static TipoDramelinReport Desconocido { get => new TipoDramelinReport("Desconocido"); }

        public static TipoDramelinReport TicketVenta { get => new TipoDramelinReport("Ticket-Venta"); }
        public static TipoDramelinReport TicketPedido { get => new TipoDramelinReport("Ticket-Pedido"); }
        public static TipoDramelinReport TicketCotizacion { get => new TipoDramelinReport("Ticket-Cotizacion"); }
        public static TipoDramelinReport TicketDevolucion { get => new TipoDramelinReport("Ticket-Devolucion"); }
        public static TipoDramelinReport TicketCompPago { get => new TipoDramelinReport("Ticket-CompPago"); }
        public static TipoDramelinReport Skim { get => new TipoDramelinReport("Skim"); }
        public static TipoDramelinReport TicketInventarioSelectivo { get => new TipoDramelinReport("Ticket-InventarioSelectivo"); }
        public static TipoDramelinReport TicketInventarioTotal { get => new TipoDramelinReport("Ticket-InventarioTotal"); }

        public static TipoDramelinReport VentaCFDI { get => new TipoDramelinReport("Venta-CFDI"); }
        public static TipoDramelinReport VentaDocto { get => new TipoDramelinReport("Venta-Documento"); }
        public static TipoDramelinReport NotaCreditoCFDI { get => new TipoDramelinReport("NotaCredito-CFDI"); }
        public static TipoDramelinReport NotaCreditoDocto { get => new TipoDramelinReport("NotaCredito-Documento"); }
        public static TipoDramelinReport GlobalCFDI { get => new TipoDramelinReport("Global-CFDI"); }
        public static TipoDramelinReport GlobalDocto { get => new TipoDramelinReport("Global-Documento"); }
        public static TipoDramelinReport ReciboHonorarioCFDI { get => new TipoDramelinReport("ReciboHonorarios-CFDI"); }
        public static TipoDramelinReport ReciboHonorarioDocto { get => new TipoDramelinReport("ReciboHonorarios-Documento"); }
        public static TipoDramelinReport RepCFDI { get => new TipoDramelinReport("REP-CFDI"); }
        public static TipoDramelinReport RepDocto { get => new TipoDramelinReport("REP-Documento"); }
        public static TipoDramelinReport Cotizacion { get => new TipoDramelinReport("Cotizacion"); }

        internal TipoDramelinReport(string Tipo)
        {
            this.Tipo = Tipo;
        }

        /// <summary>
        /// A code missing from Dic, for example 20, leaves Tipo null. ToString then returns null
        /// and ToInt maps it back to 0.
        /// </summary>
        public TipoDramelinReport(int Tipo)
        {
            if (Dic.ContainsKey(Tipo))
                this.Tipo = Dic[Tipo].ToString();
        }

        public TipoDramelinReport(DataRow dr, string PosFijo = "")
        {
            // The column name is "Tipo" plus PosFijo; for example, PosFijo "Dest" reads column
            // "TipoDest". The cell text is kept as it is, even when it matches no entry in Dic.
            Tipo = Utilerias.ValidaColumna(dr, "Tipo" + PosFijo) == false ? "Desconocido" : dr["Tipo" + PosFijo].ToString() ;
        }

        public bool Equals(TipoDramelinReport other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // String == is an ordinal, case-sensitive comparison, so a tag of "skim" does not
            // equal Skim.
            if (Tipo != other.Tipo)
                return false;

            return true;
        }

        public static bool operator ==(TipoDramelinReport x, TipoDramelinReport y)
        {
            // Two null operands count as equal. A null left operand with a non-null right one
            // counts as unequal.
            if (x is null)
                return y is null;

            return x.Equals(y);
        }

        public static bool operator !=(TipoDramelinReport x, TipoDramelinReport y)
        {
            return !(x == y);
        }

        public override int GetHashCode()
        {
            // A null Tipo hashes to 0, which keeps the hash consistent with Equals, where two null
            // tags compare equal.
            return Tipo?.GetHashCode() ?? 0;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as TipoDramelinReport);
        }

        public override string ToString()
        {
            return Tipo;
        }

        public int ToInt()
        {
            // No match gives the default pair, whose Key is 0, the same code as Desconocido. For
            // example, "REP-CFDI" returns 17, while a null or unlisted tag returns 0.
            return Dic.FirstOrDefault(D => D.Value.ToString() == Tipo).Key;
        }

        /// <summary>
        /// The text of each entry must stay unique, or ToInt's search by text would return
        /// whichever code comes first.
        /// </summary>
        static Dictionary<int, TipoDramelinReport> Dic = new Dictionary<int, TipoDramelinReport>()
        {
            { 0, Desconocido },

            //Tickets
            { 1, TicketVenta },
            { 2, TicketPedido },
            { 3, TicketCotizacion },
            { 4, TicketDevolucion },
            { 5, TicketCompPago },
            { 6, Skim },
            { 7, TicketInventarioSelectivo },
            { 8, TicketInventarioTotal },

            //CFDI/Documentos
            { 9, VentaCFDI },
            { 10, VentaDocto },
            { 11, NotaCreditoCFDI },
            { 12, NotaCreditoDocto },
            { 13, GlobalCFDI },
            { 14, GlobalDocto },
            { 15, ReciboHonorarioCFDI },
            { 16, ReciboHonorarioDocto },
            { 17, RepCFDI },
            { 18, RepDocto },
            { 19, Cotizacion },

        };
    }
}
