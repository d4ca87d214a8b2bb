/*
 * Holds a promotion type's id, name and Baja flag, with the name starting empty.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class ETipoPromocion
    {
        public int IdTipoPromocion { get; set; }
        public string TipoPromocion { get; set; }
        public bool Baja { get; set; }

        public ETipoPromocion()
        {
            TipoPromocion = "";
        }
    }
}
