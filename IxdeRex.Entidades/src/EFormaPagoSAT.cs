/*
 * Catalog entry with a description and a c_FormaPago code, paired with a response code and
 * message. The three constructors give an empty instance, a response-only instance whose data
 * fields are "", or a data instance from a row whose code is 0 and message "".
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EFormaPagoSAT
    {
        public Int32 IdRespuesta { get; set; }
        public String MensajeRespuesta { get; set; }
        public String Descripcion { get; set; }
        public String c_FormaPago { get; set; }

        public EFormaPagoSAT()
        {
            IdRespuesta = 0;
            MensajeRespuesta = "";
            Descripcion = "";
            c_FormaPago = "";
        }

        /// <summary>
        /// Status-only instance: keeps the given code and message and leaves both catalog fields
        /// empty.
        /// </summary>
        public EFormaPagoSAT(int pIdRespuesta, string pMensajeRespuesta)
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;
            Descripcion = "";
            c_FormaPago = "";
        }

        /// <summary>
        /// Row-built entries always report IdRespuesta 0 and an empty message; only Descripcion and
        /// c_FormaPago come from the row.
        /// </summary>
        public EFormaPagoSAT(DataRow dr)
        {
            IdRespuesta = 0;
            MensajeRespuesta = "";
            Descripcion = !Utilerias.ValidaColumna(dr, "Descripcion", false) ? "" : dr["Descripcion"].ToString();
            c_FormaPago = !Utilerias.ValidaColumna(dr, "c_FormaPago", false) ? "" : dr["c_FormaPago"].ToString();
        }
    }
}
