namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Tipo en que se recibe el parametro
    /// </summary>
    public enum EwsTipoParametro
    {
        /// <summary>
        /// Values start at zero, so default(EwsTipoParametro) is Parametro.
        /// </summary>
        Parametro,
        Header,
        Url
    }
}
