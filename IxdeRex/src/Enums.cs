/*
 * Enumerations shared across the program: kinds of stored binary content, processing stages for a
 * document, the field a characteristic is matched by, and log entry categories. Values set
 * explicitly are fixed integers and should not be renumbered.
 */
namespace IxdeRex
{
    /// <summary>
    /// Counting starts at 1, so each later member is one higher than the one before it: PDF is 2,
    /// Excel is 3, and so on up to DoctoExtra at 11.
    /// </summary>
    public enum TiposBinarios
    {
        Imagen = 1,
        PDF,
        Excel,
        Formato,
        Certificado,
        Llave,
        ImagenBannerDerecha,
        Word,
        Xml,
        Archivo,
        DoctoExtra
    }

    /// <summary>
    /// Stages are grouped by hundreds, and the declared order differs from the numeric order
    /// (GenerandoPDFProcesando is 204 but is listed before PDFGenerado at 201). Compare stages by
    /// value, not by declaration position.
    /// </summary>
    public enum EstadoProcesado
    {
        SinProcesar = 0,
        GenerandoXMLDelphi = 1,
        GenerandoPDFDelphi = 2,
        GenerandoXMLIdeaFormato = 100,
        XMLGenerado = 101,
        GenerandoSello = 102,
        Sellado = 103,
        GenerandoTimbre = 104,
        Timbrado = 105,
        GenerandoXMLTimbrado = 106,
        XMLTimbrado = 107,
        GenerandoPDF = 200,
        GenerandoPDFProcesando = 204,
        PDFGenerado = 201,
        AsignandoUUID = 202,
        UUIDAsignado = 203,
        EnviandoCorreo = 301,
        CorreoEnviado = 302,
        EnCancelacion = 401,
        Cancelado = 402
    }

    public enum EValidaCaracteristicaPor
    {
        Clave,
        Descripcion
    }

    public enum ETipoBitacora
    {
        /// <summary>
        /// No member has the value 2.
        /// </summary>
        Error = 0,
        Operacion = 1,
        SW = 3,
        SyncComercial = 4,
        SyncPromociones = 5
    }
}
