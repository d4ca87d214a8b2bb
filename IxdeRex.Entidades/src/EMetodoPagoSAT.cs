using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EMetodoPagoSAT
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public string Descripcion { get; set; }
        public string c_MetodoPago { get; set; }

        /// <summary>
        /// Constructor para inicializar las propiedades a su valor default
        /// </summary>
        public EMetodoPagoSAT() : this(0,"")
        {
        }

        /// <summary>
        /// Constructor para inicializar las propiedades específicas: Id y Mensaje de Respuesta
        /// </summary>
        /// <param name="pIdRespuesta"></param>
        /// <param name="pMensajeRespuesta"></param>
        public EMetodoPagoSAT(int pIdRespuesta, string pMensajeRespuesta)
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;
            Descripcion = "";
            c_MetodoPago = "";
        }

        /// <summary>
        /// Constructor para inicializar las propiedades desde un Data Row
        /// </summary>
        /// <param name="dr"></param>
        public EMetodoPagoSAT(DataRow dr)
        {
            IdRespuesta = 0;
            MensajeRespuesta = "";
            Descripcion = Utilerias.ValidaColumna(dr, "Descripcion") ? dr["Descripcion"].ToString() : "";
            c_MetodoPago = Utilerias.ValidaColumna(dr, "c_MetodoPago") ? dr["c_MetodoPago"].ToString() : "";
        }
    }
}
