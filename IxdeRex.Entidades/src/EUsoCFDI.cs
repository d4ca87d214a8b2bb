/*
 * Holds one CFDI-use catalogue entry with flags for which kinds of person may use it and a
 * receiver-regime text, built blank or from a DataRow. Neither constructor fills the vigencia
 * dates. EWUsoCFDI extends this type with a response code and message.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EUsoCFDI
    {
        public string c_usocfdi { get; set; }
        public string descripcion { get; set; }
        public bool aplicaPersonaFisica { get; set; }
        public bool aplicaPersonaMoral { get; set; }
        public DateTime fechaInicioVigencia { get; set; }
        public DateTime fechaFinVigencia { get; set; }
        public string regimenFiscalReceptor { get; set; }

        public EUsoCFDI()
        {
            c_usocfdi = "";
            descripcion = "";
            aplicaPersonaFisica = false;
            aplicaPersonaMoral = false;
            regimenFiscalReceptor = "";
        }

        /// <summary>
        /// Every column is guarded by Utilerias.ValidaColumna, so a partial row still builds, with
        /// "" or false for each missing column.
        /// </summary>
        public EUsoCFDI(DataRow dr)
        {
            c_usocfdi = !Utilerias.ValidaColumna(dr, "c_UsoCFDI") ? "" : dr["c_UsoCFDI"].ToString().Trim();
            descripcion = !Utilerias.ValidaColumna(dr, "Descripcion") ? "" : dr["Descripcion"].ToString().Trim();
            // The flag is parsed from its trimmed text, so "True" and "false" both work, and a
            // missing column gives false.
            aplicaPersonaFisica = !Utilerias.ValidaColumna(dr, "AplicaPersonaFisica") ? false : Convert.ToBoolean(dr["AplicaPersonaFisica"].ToString().Trim());
            aplicaPersonaMoral = !Utilerias.ValidaColumna(dr, "AplicaPersonaMoral") ? false : Convert.ToBoolean(dr["AplicaPersonaMoral"].ToString().Trim());
            regimenFiscalReceptor = !Utilerias.ValidaColumna(dr, "RegimenFiscalReceptor") ? "" : dr["RegimenFiscalReceptor"].ToString().Trim();
        }
    }
}
