namespace IxdeRex.LogicaNegocios.CFDI
{
    /// <summary>
    /// Every flag defaults to false, so a new instance turns on none of these options.
    /// </summary>
    public class GeneraXML40Options
    {
        public bool AddendaWelsano { get; set; } = false;
        public bool TimbreFiscalDigital { get; set; } = false;
        public bool IdentarXML { get; set; } = false;
        public bool Sellar { get; set; } = false;
        public bool EsREP { get; set; } = false;

        /// <summary>
        /// Opcion para respetar decimales en exportacion de totales - Ej: Excel 2.5 -> Respeta txt 2.5 - False
        /// </summary>
        public bool RespetarDecimalesTXT { get; set; } = false;
    }
}
