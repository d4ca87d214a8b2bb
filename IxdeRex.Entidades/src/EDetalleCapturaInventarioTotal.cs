/*
 * Maps one captured inventory line from a DataRow onto a serializable object. The DataRow
 * constructor fills each property independently through Utilerias.ValidaColumna and falls back to
 * zero, an empty string or a fixed placeholder date when that check fails. Orden comes from the
 * caller rather than the row. The parameterless constructor gives a mostly blank object to fill by
 * hand.
 */
using System;
using System.Data;
namespace IxdeRex.Entidades
{
    [Serializable]
    public class EDetalleCapturaInventarioTotal
    {

        public int IdDetalleCapturaInventarioTotal { get; set; }
        public int IdInventarioTotal { get; set; }
        public String Seccion { get; set; }
        public String Dispositivo { get; set; }
        public int IdProducto { get; set; }
        public String Producto { get; set; }
        public String NumeroProducto { get; set; }
        public String CodigoProducto { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal CantidadCapturada { get; set; }
        public DateTime FechaHoraCaptura { get; set; }
        public int IdUsuarioCaptura { get; set; }
        public int IdProductoCONTPAQi { get; set; }

        /// <summary>
        /// Orden is never read from the row; only the DataRow constructor's optional argument sets
        /// it, so it stays 0 unless the caller passes a position.
        /// </summary>
        public int Orden { get; set; }

        /// <summary>
        /// Only Seccion and Dispositivo start as empty strings here; Producto, NumeroProducto and
        /// CodigoProducto stay null, unlike the DataRow constructor where they fall back to "".
        /// </summary>
        public EDetalleCapturaInventarioTotal()
        {
            this.Seccion = "";
            this.Dispositivo = "";
        }

        public EDetalleCapturaInventarioTotal(DataRow dr , Int32 Orden = 0)
        {
            // A column that passes the check but holds a value Convert cannot handle, such as text
            // in an integer column, makes the call throw and the whole constructor fail; only a
            // failed check yields the default.
            IdDetalleCapturaInventarioTotal = Utilerias.ValidaColumna(dr, "IdDetalleCapturaInventarioTotal") ? Convert.ToInt32(dr["IdDetalleCapturaInventarioTotal"]) : 0;
            IdInventarioTotal = Utilerias.ValidaColumna(dr, "IdInventarioTotal") ? Convert.ToInt32(dr["IdInventarioTotal"]) : 0;
            Seccion = Utilerias.ValidaColumna(dr, "Seccion") ? dr["Seccion"].ToString() : "";
            Dispositivo = Utilerias.ValidaColumna(dr, "Dispositivo") ? dr["Dispositivo"].ToString() : "";
            IdProducto = Utilerias.ValidaColumna(dr, "IdProducto") ? Convert.ToInt32(dr["IdProducto"]) : 0;
            Producto = Utilerias.ValidaColumna(dr, "Producto") ? dr["Producto"].ToString() : "";
            NumeroProducto = Utilerias.ValidaColumna(dr, "NumeroProducto") ? dr["NumeroProducto"].ToString() : "";
            CodigoProducto = Utilerias.ValidaColumna(dr, "CodigoProducto") ? dr["CodigoProducto"].ToString() : "";
            CantidadCapturada = Utilerias.ValidaColumna(dr, "CantidadCapturada") ? Convert.ToDecimal(dr["CantidadCapturada"]) : 0;
            IdUsuarioCaptura = Utilerias.ValidaColumna(dr, "IdUsuarioCaptura") ? Convert.ToInt32(dr["IdUsuarioCaptura"]) : 0;
            // When the check fails the date becomes a fixed placeholder written in the code, not
            // DateTime.MinValue as in other entities, so code testing for "no date" must compare
            // against that placeholder.
            FechaHoraCaptura = Utilerias.ValidaColumna(dr, "FechaHoraCaptura") ? Convert.ToDateTime(dr["FechaHoraCaptura"]) : new DateTime(1900,1,1);
            PrecioUnitario = Utilerias.ValidaColumna(dr, "PrecioUnitario") ? Convert.ToDecimal(dr["PrecioUnitario"]) : 0;
            IdProductoCONTPAQi = Utilerias.ValidaColumna(dr, "IdProductoCONTPAQi") ? Convert.ToInt32(dr["IdProductoCONTPAQi"]) : 0;
            this.Orden = Orden;
        }

    }
}
