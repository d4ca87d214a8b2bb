/*
 * Holds one tax-regime catalogue entry with flags for which kinds of person it applies to, built
 * blank or from a DataRow; neither constructor sets the vigencia dates.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class ERegimenFiscal
    {
        public string c_regimenFiscal { get; set; }
        public string descripcion { get; set; }
        public bool aplicaPersonaFisica { get; set; }
        public bool aplicaPersonaMoral { get; set; }
        public DateTime fechaInicioVigencia { get; set; }
        public DateTime fechaFinVigencia { get; set; }

        public ERegimenFiscal()
        {
            c_regimenFiscal = "";
            descripcion = "";
            aplicaPersonaFisica = false;
            aplicaPersonaMoral = false;
        }

        public ERegimenFiscal(DataRow dr)
        {
            c_regimenFiscal = dr["c_RegimenFiscal"].ToString().Trim();
            descripcion = dr["Descripcion"].ToString().Trim();
            // Convert.ToBoolean parses the trimmed text, so "True" or "false" work, while a value
            // such as "1" throws FormatException.
            aplicaPersonaFisica = Convert.ToBoolean(dr["AplicaPersonaFisica"].ToString().Trim());
            aplicaPersonaMoral = Convert.ToBoolean(dr["AplicaPersonaMoral"].ToString().Trim());
        }
    }
}
