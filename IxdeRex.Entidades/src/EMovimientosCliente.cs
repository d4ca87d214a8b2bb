/*
 * Builds a customer movement record from a DataRow laid out in one of two column schemes, chosen
 * by the Comercial flag; the parameterless constructor only blanks the two text fields.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EMovimientosCliente
    {
        public int IdMovtoCliente { get; set; }
        public EAlmacen Almacen { get; set; }
        public string Tipo { get; set; }
        public string TipoDocumento { get; set; }
        public int ReferenciaDocumento { get; set; }
        public DateTime FechaHora { get; set; }
        public decimal Importe { get; set; }

        public EMovimientosCliente()
        {
            Tipo = "";
            TipoDocumento = "";
        }

        /// <summary>
        /// When Comercial is false, ReferenciaDocumento fills both the id and the reference, and
        /// Documento fills both Tipo and TipoDocumento.
        /// </summary>
        public EMovimientosCliente(DataRow dr, bool Comercial)
        {
            if (Comercial)
            {
                IdMovtoCliente = Convert.ToInt32(dr["CIDMOVIMIENTO"]);
                Almacen = new EAlmacen { IdAlmacen = Convert.ToInt32(dr["CIDALMACEN"]), Almacen = dr["CNOMBREALMACEN"].ToString() };
                Tipo = dr["Tipo"].ToString();
                TipoDocumento = dr["CDESCRIPCION"].ToString();
                ReferenciaDocumento = Convert.ToInt32(dr["CIDDOCUMENTO"]);
                // Only the date is checked for DBNull and falls back to the fixed DateTime built
                // here; the other columns are converted directly.
                FechaHora = dr["CFECHA"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["CFECHA"]);
                Importe = Convert.ToDecimal(dr["CTOTAL"]);
            }
            else
            {
                IdMovtoCliente = Convert.ToInt32(dr["ReferenciaDocumento"]);
                Almacen = new EAlmacen { IdAlmacen = Convert.ToInt32(dr["IdAlmacen"]), Almacen = dr["Almacen"].ToString() };
                Tipo = dr["Documento"].ToString();
                TipoDocumento = dr["Documento"].ToString();
                ReferenciaDocumento = Convert.ToInt32(dr["ReferenciaDocumento"]);
                FechaHora = dr["FechaHoraAlta"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
                // Importe holds the document total in the first scheme but the Saldo column in the
                // second.
                Importe = Convert.ToDecimal(dr["Saldo"]);
            }
        }
    }
}
