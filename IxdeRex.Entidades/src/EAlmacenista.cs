/*
 * Links a user to a zone and a warehouse, with a Baja flag.
 */
namespace IxdeRex.Entidades
{
    public class EAlmacenista
    {
        public int IdAlmacenista { get; set; }
        public EUsuario Usuario { get; set; }
        public EZona Zona { get; set; }
        public EAlmacen Almacen { get; set; }
        public bool Baja { get; set; }

        /// <summary>
        /// Creates the three nested objects so none is null right after construction.
        /// </summary>
        public EAlmacenista()
        {
            Usuario = new EUsuario();
            Zona = new EZona();
            Almacen = new EAlmacen();
        }
    }
}
