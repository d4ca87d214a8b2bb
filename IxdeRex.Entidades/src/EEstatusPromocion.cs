/*
 * Holds a promotion status id and name, with the name starting as an empty string.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EEstatusPromocion
    {
        public int IdEstatusPromocion { get; set; }
        public string EstatusPromocion { get; set; }

        public EEstatusPromocion()
        {
            EstatusPromocion = "";
        }
    }
}
