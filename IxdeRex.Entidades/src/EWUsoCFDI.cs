/*
 * Adds a response code and message to a CFDI-use entry. Each constructor first runs the base blank
 * constructor, then sets the response fields and the entry fields itself.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{

    public class EWUsoCFDI : EUsoCFDI
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public EWUsoCFDI()
      : base()
        {
            IdRespuesta = 0;
            MensajeRespuesta = "";
            c_usocfdi = "";
            descripcion = "";
            aplicaPersonaFisica = false;
            aplicaPersonaMoral = false;
            regimenFiscalReceptor = "";
        }

        /// <summary>
        /// Builds a response-only instance: the entry fields are reset to "" and false, and only
        /// IdRespuesta and MensajeRespuesta carry the given values.
        /// </summary>
        public EWUsoCFDI(int pIdRespuesta, string pMensajeRespuesta)
          : base()
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;
            c_usocfdi = "";
            descripcion = "";
            aplicaPersonaFisica = false;
            aplicaPersonaMoral = false;
            regimenFiscalReceptor = "";
        }

        /// <summary>
        /// Calls the base blank constructor rather than EUsoCFDI(DataRow) and repeats that parsing
        /// here, so any change to the column rules has to be made in both classes.
        /// </summary>
        public EWUsoCFDI(DataRow dr)
      : base()
        {
            IdRespuesta = 0;
            MensajeRespuesta = "";
            c_usocfdi = !Utilerias.ValidaColumna(dr, "c_UsoCFDI") ? "" : dr["c_UsoCFDI"].ToString().Trim();
            descripcion = !Utilerias.ValidaColumna(dr, "Descripcion") ? "" : dr["Descripcion"].ToString().Trim();
            aplicaPersonaFisica = !Utilerias.ValidaColumna(dr, "AplicaPersonaFisica") ? false : Convert.ToBoolean(dr["AplicaPersonaFisica"].ToString().Trim());
            aplicaPersonaMoral = !Utilerias.ValidaColumna(dr, "AplicaPersonaMoral") ? false : Convert.ToBoolean(dr["AplicaPersonaMoral"].ToString().Trim());
            regimenFiscalReceptor = !Utilerias.ValidaColumna(dr, "RegimenFiscalReceptor") ? "" : dr["RegimenFiscalReceptor"].ToString().Trim();
        }
    }

}
