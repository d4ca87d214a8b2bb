/*
 * Carries either a SAT tax-regime catalog entry (key, description, and whether it applies to moral
 * or physical persons) or a response code with a message, depending on the constructor used. The
 * catalog fields and the response fields share one type, so each constructor sets the fields it
 * does not use to neutral values.
 */
using System;
using System.Data;


namespace IxdeRex.Entidades
{
    [Serializable]
    public class ERegimenFiscalSAT
    {
        public int IdRespuesta { get; set; }

        public string MensajeRespuesta { get; set; }

        public string Descripcion { get; set; }

        public string c_RegimenFiscal { get; set; }

        public bool AplicaPersonaMoral { get; set; }

        public bool AplicaPersonaFisica { get; set; }


        /// <summary>
        /// AplicaPersonaMoral and AplicaPersonaFisica are not set and keep their default false.
        /// </summary>
        public ERegimenFiscalSAT()
        {
            IdRespuesta = 0;
            MensajeRespuesta = string.Empty;
            Descripcion = string.Empty;
            c_RegimenFiscal = string.Empty;
        }


        /// <summary>
        /// Result-only form: keeps the given code and message, with empty catalog strings and both
        /// flags false.
        /// </summary>
        public ERegimenFiscalSAT(int pIdRespuesta, string pMensajeRespuesta)
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;
            Descripcion = string.Empty;
            c_RegimenFiscal = string.Empty;
            AplicaPersonaFisica = false;
            AplicaPersonaMoral = false;
        }


        /// <summary>
        /// Catalog-row form: the response code is 0 and the message empty. Each flag is true only
        /// when its column passes ValidaColumna and converts to true.
        /// </summary>
        public ERegimenFiscalSAT(DataRow dr)
        {
            IdRespuesta = 0;
            MensajeRespuesta = string.Empty;
            Descripcion = (!Utilerias.ValidaColumna(dr, "Descripcion")) ? "" : dr["Descripcion"].ToString();
            c_RegimenFiscal = (!Utilerias.ValidaColumna(dr, "c_RegimenFiscal")) ? "" : dr["c_RegimenFiscal"].ToString();
            AplicaPersonaFisica = (Utilerias.ValidaColumna(dr, "AplicaPersonaFisica") && Convert.ToBoolean(dr["AplicaPersonaFisica"]));
            AplicaPersonaMoral = (Utilerias.ValidaColumna(dr, "AplicaPersonaMoral") && Convert.ToBoolean(dr["AplicaPersonaMoral"]));
        }
    }
}
