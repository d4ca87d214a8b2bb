/*
 * Wraps the price returned by Productos.ObtenerPrecioProductoPorCliente for one product and client
 * in a result object that always reports code 0 and "Exito!", whatever price comes back.
 */
namespace IxdeRex
{
    public class clPrecioProductoCliente
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public decimal Precio { get; set; }

        public clPrecioProductoCliente() { }
        /// <summary>
        /// Sets only the status; Precio keeps its default of 0.
        /// </summary>
        public clPrecioProductoCliente(int pIdRespuesta, string pMensajeRespuesta)
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;
        }

        public clPrecioProductoCliente ObtenerPrecioProductoCliente(int idLicencia, int idUsuario, int idProducto, int idCliente)
        {
            var precioProductoCliente = new clPrecioProductoCliente();
            decimal precio = Productos.ObtenerPrecioProductoPorCliente(idLicencia, idUsuario, idProducto, idCliente);

            precioProductoCliente.IdRespuesta = 0;
            precioProductoCliente.MensajeRespuesta = "Exito!";
            precioProductoCliente.Precio = precio;

            return precioProductoCliente;
        }
    }
}
