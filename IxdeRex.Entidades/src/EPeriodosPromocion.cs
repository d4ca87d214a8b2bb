/*
 * Holds a promotion period's id, name and Baja flag; the name starts null.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EPeriodosPromocion
    {
        public int IdPeriodoPromocion { get; set; }
        public string PeriodoPromocion { get; set; }
        public bool Baja { get; set; }

        public EPeriodosPromocion()
        {

        }
    }
}
