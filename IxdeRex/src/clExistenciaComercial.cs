/*
 * Holds one product's stock in one warehouse: ids, warehouse code and name, quantity, product code
 * and description, plus a result code and message. It has no loading method of its own.
 */
using System.Data.SqlClient;

namespace IxdeRex
{
    public class clExistenciaComercial
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public int CIDPRODUCTO { get; set; }
        public int CIDALMACEN { get; set; }
        public string CCODIGOALMACEN { get; set; }
        public string CNOMBREALMACEN { get; set; }
        public decimal Exitencia { get; set; }
        public string codigoproducto { get; set; }
        public string descripcion { get; set; }

        public clExistenciaComercial()
        {
        }

        /// <summary>
        /// Builds an object that reports only the given code and message, with the ids and
        /// Exitencia at 0 and the text fields empty.
        /// </summary>
        public clExistenciaComercial(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.CIDPRODUCTO = 0;
            this.CIDALMACEN = 0;
            this.CCODIGOALMACEN = "";
            this.CNOMBREALMACEN = "";
            this.Exitencia = 0;
            this.codigoproducto = "";
            this.descripcion = "";
        }

    }
}
