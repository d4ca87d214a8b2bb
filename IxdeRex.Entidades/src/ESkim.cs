/*
 * Records one skim entry for a register shift: amount, currency and exchange rate, concept and
 * type. The register and seller are held as nested ECaja and EVendedor objects. The DataRow
 * constructor fills the nested objects from flat columns and uses a per-field default when
 * Utilerias.ValidaColumna rejects a column.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class ESkim
    {
        public int IdSkim { get; set; }
        public int IdTurno { get; set; }
        public int IdCaja { get; set; }
        public ECaja Caja { get; set; }
        public EVendedor Vendedor { get; set; }
        public DateTime FechaHora { get; set; }
        public decimal Importe { get; set; }
        public string Skim { get; set; }
        public string Concepto { get; set; }
        public int NumeroDecimalesEmpresa { get; set; }
        public string ClaveMonedaExtranjera { get; set; }
        public decimal ValorTipoCambio { get; set; }
        public string ConceptoSkim { get; set; }

        public ESkim()
        {
            Caja = new ECaja();
            Vendedor = new EVendedor();
        }

        /// <summary>
        /// Caja and Vendedor must exist before their properties are written below. The top-level
        /// IdCaja and NumeroDecimalesEmpresa are not read from the row.
        /// </summary>
        public ESkim(DataRow dr)
        {
            Caja = new ECaja();
            Vendedor = new EVendedor();
            IdSkim = (!Utilerias.ValidaColumna(dr, "IdSkim")) ? 0 : Convert.ToInt32(dr["IdSkim"]);
            IdTurno = (!Utilerias.ValidaColumna(dr, "IdTurno")) ? 0 : Convert.ToInt32(dr["IdTurno"]);
            Caja.Nombre = (!Utilerias.ValidaColumna(dr, "NombreCaja")) ? "" : dr["NombreCaja"].ToString();
            Caja.IdCaja = (!Utilerias.ValidaColumna(dr, "IdCaja")) ? 0 : Convert.ToInt32(dr["IdCaja"]);
            Vendedor.IdVendedor = (!Utilerias.ValidaColumna(dr, "IdVendedor")) ? 0 : Convert.ToInt32(dr["IdVendedor"]);
            Vendedor.Alias = (!Utilerias.ValidaColumna(dr, "Alias")) ? "" : dr["Alias"].ToString();
            // Assumes that new EVendedor() leaves Usuario non-null.
            Vendedor.Usuario.Nombre = (!Utilerias.ValidaColumna(dr, "NombreUsuario")) ? "" : dr["NombreUsuario"].ToString();
            // A missing date defaults to the current time, not DateTime.MinValue.
            FechaHora = (!Utilerias.ValidaColumna(dr, "Fecha")) ? DateTime.Now : Convert.ToDateTime(dr["Fecha"]);
            Importe = (!Utilerias.ValidaColumna(dr, "Importe")) ? 0 : Convert.ToDecimal(dr["Importe"]);
            ClaveMonedaExtranjera = (!Utilerias.ValidaColumna(dr, "ClaveMoneda")) ? "" : dr["ClaveMoneda"].ToString();
            // Defaults to 1, so converting the amount when the rate is missing leaves it
            // unchanged.
            ValorTipoCambio = (!Utilerias.ValidaColumna(dr, "ValorTipoCambio")) ? 1 : Convert.ToDecimal(dr["ValorTipoCambio"]);
            Concepto = (!Utilerias.ValidaColumna(dr, "ConceptoSkim")) ? "" : dr["ConceptoSkim"].ToString();
            Skim = (!Utilerias.ValidaColumna(dr, "TipoSkim")) ? ETipoSkim.Ninguno.ToString() : dr["TipoSkim"].ToString();
            // Reads the same column as Concepto, but falls back to ETipoSkim.Ninguno as text
            // instead of an empty string.
            ConceptoSkim = (!Utilerias.ValidaColumna(dr, "ConceptoSkim")) ? ETipoSkim.Ninguno.ToString() : dr["ConceptoSkim"].ToString();
        }

    }
}
