using System;

namespace IxdeRex.Entidades
{
    //Entidad con la informacion de la niveles de precios
    [Serializable]
    public class ECategoriaPrecio
    {
        public int IdCategoriaPrecio { get; set; }
        public string CategoriaPrecio { get; set; }
        /// <summary>
        /// Decimal, so the discount percent takes no binary rounding; starts at 0.
        /// </summary>
        public Decimal PorcDescuento { get; set; }

        public ECategoriaPrecio()
        {
            CategoriaPrecio = "";
        }
    }  
}
