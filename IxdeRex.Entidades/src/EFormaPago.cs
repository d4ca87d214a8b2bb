/*
 * Payment method record. The DataRow constructor converts each column only when
 * Utilerias.ValidaColumna accepts it, otherwise using 0, "" or false; the type is marked
 * Serializable.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Entidad para las formas de pagos.
    /// </summary>
    [Serializable]
    public class EFormaPago
    {
        public Int32 IdFormaPago { get; set; }
        public String FormaPago { get; set; }
        public String ClaveSAT { get; set; }
        public Boolean ContabilizaDocumentos { get; set; }
        public Boolean UsaReferencia { get; set; }

        /// <summary>
        /// Sets only the two text fields to ""; the id stays 0 and both flags false.
        /// </summary>
        public EFormaPago()
        {
            ClaveSAT = "";
            FormaPago = "";
        }

        public EFormaPago(DataRow dr)
        {
            IdFormaPago = !Utilerias.ValidaColumna(dr, "IdFormaPago", false) ? 0 : Convert.ToInt32(dr["IdFormaPago"]);
            FormaPago = !Utilerias.ValidaColumna(dr, "FormaPago", false) ? "" : dr["FormaPago"].ToString();
            ClaveSAT = !Utilerias.ValidaColumna(dr, "ClaveSAT", false) ? "" : dr["ClaveSAT"].ToString();
            ContabilizaDocumentos = Utilerias.ValidaColumna(dr, "ContabilizaDocumentos", false) && Convert.ToBoolean(dr["ContabilizaDocumentos"]);
            // A missing column leaves UsaReferencia false, because && skips the conversion.
            UsaReferencia = Utilerias.ValidaColumna(dr, "UsaReferencia", false) && Convert.ToBoolean(dr["UsaReferencia"]);
        }
    }
}
