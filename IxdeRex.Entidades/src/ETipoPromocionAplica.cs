using System;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Manejar atributos de la tabla TipoPromocionAplica
    /// </summary>
    [Serializable]
    public class ETipoPromocionAplica
    {
        /// <summary>
        /// TipoPromocionAplica.IdTipoPromocionAplica
        /// </summary>
        public int IdTipoPromocionAplica { get; set; }
        /// <summary>
        /// TipoPromocionAplica.TipoPromocionAplica
        /// </summary>
        public string TipoPromocionAplica { get; set; }

        /// <summary>
        /// Constructor que asigna ""  a TipoPromocionAplica
        /// </summary>
        public ETipoPromocionAplica()
        {
            // The name starts as "" so that it is never null.
            this.TipoPromocionAplica = "";
        }
    }
}
