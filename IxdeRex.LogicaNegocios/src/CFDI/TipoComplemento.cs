namespace IxdeRex.LogicaNegocios.CFDI
{
    ///  Define el tipo de complemento a agregar al cfdi
    public enum TipoComplemento
    {
        /// <summary>
        /// Zero is NoDefinido, so an unset value means no complement.
        /// </summary>
        NoDefinido = 0,
        TimbreFiscalDigital = 1,
        ReciboElectronicoDePagos20 = 2,
        ImpuestosLocales = 3
    }
}
