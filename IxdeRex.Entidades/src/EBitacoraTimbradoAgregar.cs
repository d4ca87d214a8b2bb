/*
 * A serializable input record for adding a stamping log entry, holding ids, the document text and
 * paths, the token and the series and folio. It has no DataRow constructor. The constructor sets
 * every string field to "", so none starts null.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EBitacoraTimbradoAgregar
    {
        public int IdBitacoraTimbrado { get; set; }
        public int IdEmpresa { get; set; }
        public int IdDocumento { get; set; }
        /// <summary>
        /// A plain int here, whereas EBitacoraTimbrado exposes the document type as the
        /// ETipoDocumentoPOS enum.
        /// </summary>
        public int IdTipoDocumento { get; set; }
        public string TXT { get; set; }
        public string NombreXML { get; set; }
        public string RutaFormatoRTM { get; set; }
        public bool EsDocumentoTimbrado { get; set; }
        public string Token { get; set; }
        public bool EnvioCorreoSolicitado { get; set; }
        public string Serie { get; set; }
        public string Folio { get; set; }

        public EBitacoraTimbradoAgregar()
        {
            TXT = "";
            NombreXML = "";
            RutaFormatoRTM = "";
            Token = "";
            Serie = "";
            Folio = "";
        }
    }
}
