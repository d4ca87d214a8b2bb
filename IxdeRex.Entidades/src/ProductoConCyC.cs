/*
 * Tracks one product during document processing: its id, package detail, the document detail ids
 * it covers, and whether it uses characteristics or layers. The id list starts empty.
 */
using System;
using System.Collections.Generic;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class ProductoConCyC
    {
        public bool Procesado { get; set; } = false;
        public int IdProducto { get; set; }
        public int IdDetallePaquete { get; set; }
        public List<int> IDsDetalleDocumento { get; set; }
        public int ControlExistencias { get; set; }
        public bool EsProductoConCaracteristicas { get; set; } = false;
        public bool EsProductoConCapas { get; set; } = false;

        public ProductoConCyC()
        {
            IDsDetalleDocumento = new List<int>();
        }

    }
}
