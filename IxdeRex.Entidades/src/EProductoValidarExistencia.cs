/*
 * Groups product and warehouse ids from two numbering schemes, descriptive texts and a movement
 * quantity, with no logic of its own.
 */
namespace IxdeRex.Entidades
{
    public class EProductoValidarExistencia
    {
        //----------------------
        // PROPIEDADES PÚBLICAS
        public int IdProducto { get; set; }
        public int IdProductoCONTPAQi { get; set; }
        public int IdAlmacen { get; set; }
        public int IdAlmacenAdminPAQ { get; set; }
        public int IdTipoCategoriaProd { get; set; }
        public string Producto { get; set; }
        public string NumeroProducto { get; set; }
        public string CodigoProducto { get; set; }
        /// <summary>
        /// CantidadMovimiento defaults to 0 because the constructor does not set it.
        /// </summary>
        public decimal CantidadMovimiento { get; set; }
        public bool PaqueteDefineCamposExtras { get; set; }
        /// <summary>
        /// Nullable so that null, which the constructor sets, stays distinct from an explicit
        /// false.
        /// </summary>
        public bool? SoloExistenciasCONTPAQi { get; set; }

        //----------------------
        // CONSTRUCTOR
        public EProductoValidarExistencia()
        {
            NumeroProducto = "";
            Producto = "";
            CodigoProducto = "";
            SoloExistenciasCONTPAQi = null;
        }
    }
}
