using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Entidad que representa un Tipo de Documento según DATADIS
    /// </summary>
    [Serializable]
    public class ETipoDocumento
    {
        /// <summary>
        /// Propiedad Get y Set de la Entidad
        /// </summary>
        public string IdTipoDocumento { get; set; }

        /// <summary>
        /// Propiedad Get y Set de la Entidad
        /// </summary>
        public string Descripcion { get; set; }

        /// <summary>
        /// Constructor de la entidad
        /// </summary>
        public ETipoDocumento() : base()
        {
            IdTipoDocumento = "";
            Descripcion = "";
        }

        /// <summary>
        /// Constructor de la entidad
        /// </summary>
        /// <param name="dr"> DataRow del TipoDocumento </param>
        public ETipoDocumento(DataRow dr) : base()
        {
            // Read as text, so numeric identifiers in the row become strings.
            IdTipoDocumento = !Utilerias.ValidaColumna(dr, "IdTipoDocumento") ? "" : dr["IdTipoDocumento"].ToString();
            Descripcion = !Utilerias.ValidaColumna(dr, "Descripcion") ? "" : dr["Descripcion"].ToString();
        }
    }

    /// <summary>
    /// Entidad que representa un Tipo de Documento según DATADIS
    /// </summary>
    public class EWTipoDocumento : ETipoDocumento
    {
        /// <summary>
        /// Propiedad Get y Set de la Entidad
        /// </summary>
        public int IdRespuesta { get; set; }

        /// <summary>
        /// Propiedad Get y Set de la Entidad
        /// </summary>
        public string MensajeRespuesta { get; set; }

        /// <summary>
        /// Constructor Vacío de la Entidad
        /// </summary>
        public EWTipoDocumento()
        {
            // The base constructor already blanks these; they are set again so the response fields
            // start defined.
            IdRespuesta = 0;
            MensajeRespuesta = "";
            IdTipoDocumento = "";
            Descripcion = "";
        }

        /// <summary>
        /// Constructor de la entidad
        /// </summary>
        /// <param name="pIdRespuesta"> ID de la respuesta</param>
        /// <param name="pMensajeRespuesta">Mensaje de la respuesta </param>
        public EWTipoDocumento(int pIdRespuesta, string pMensajeRespuesta) : base()
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;
            IdTipoDocumento = "";
            Descripcion = "";
        }

        /// <summary>
        /// Constructor de la entidad
        /// </summary>
        /// <param name="dr"> DataRow del TipoDocumento </param>
        public EWTipoDocumento(DataRow dr) : base()
        {
            // Same column mapping as ETipoDocumento(DataRow), plus a success response code of 0.
            IdRespuesta = 0;
            MensajeRespuesta = "";
            IdTipoDocumento = !Utilerias.ValidaColumna(dr, "IdTipoDocumento") ? "" : dr["IdTipoDocumento"].ToString();
            Descripcion = !Utilerias.ValidaColumna(dr, "Descripcion") ? "" : dr["Descripcion"].ToString();
        }
    }
}
