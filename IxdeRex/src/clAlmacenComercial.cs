/*
 * Holds one warehouse record whose fields are named in uppercase C-prefixed style, plus the common
 * response code and message. It has no loading logic of its own.
 */
namespace IxdeRex
{
    public class clAlmacenComercial
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
       
        public int CIDALMACEN { get; set; }
        public string CCODIGOALMACEN { get; set; }
        public string CNOMBREALMACEN { get; set; }
        public int CIDVALORCLASIFICACION1 { get; set; }
        public int CIDVALORCLASIFICACION2 { get; set; }
        public int CIDVALORCLASIFICACION3 { get; set; }
        public int CIDVALORCLASIFICACION4 { get; set; }
        public int CIDVALORCLASIFICACION5 { get; set; }
        public string CTEXTOEXTRA1 { get; set; }
        public string CTEXTOEXTRA2 { get; set; }
        public string CTEXTOEXTRA3 { get; set; }

        /// <summary>
        /// Leaves all three string fields and both code and text fields null.
        /// </summary>
        public clAlmacenComercial()
        {
        }
        /// <summary>
        /// Sets the response code and message and resets every data field to 0 or "". An object
        /// built this way carries only a status.
        /// </summary>
        public clAlmacenComercial(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.CIDALMACEN = 0;
            this.CCODIGOALMACEN = "";
            this.CNOMBREALMACEN = "";
            this.CIDVALORCLASIFICACION1 = 0;
            this.CIDVALORCLASIFICACION2 = 0;
            this.CIDVALORCLASIFICACION3 = 0;
            this.CIDVALORCLASIFICACION4 = 0;
            this.CIDVALORCLASIFICACION5 = 0;
            this.CTEXTOEXTRA1 = "";
            this.CTEXTOEXTRA2 = "";
            this.CTEXTOEXTRA3 = "";
        }
    }
}
