/*
 * Describes one line of an inventory adjustment: the product, its quantities and units. It also
 * holds two capture lists that are left out of data-contract serialization and start empty.
 */
using System;
using System.Collections.Generic;

namespace IxdeRex.Entidades
{
    [Serializable()]
    public class EDetalleAjuste
    {
        public int IdDetalleAjuste { get; set; }
        public int IdAjuste { get; set; }
        public int IdAlmacen { get; set; }
        public int IdProducto { get; set; }
        public string NumeroProducto { get; set; }
        public string Producto { get; set; }
        public EControlExistencia ControlExistencia { get; set; }
        public decimal Cantidad { get; set; }
        public decimal CantidadBase { get; set; }

        public decimal CantidadCapturada { get; set; }
        public string ClaveUnidad { get; set; }
        public string ClaveUnidadBase { get; set; }

        /// <summary>
        /// IgnoreDataMember leaves these lists out of data-contract serialization, so a
        /// deserialized copy has them null unless something sets them.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public List<CaracteristicaCaptura> CaracteristicasCaptura { get; set; }
        [System.Runtime.Serialization.IgnoreDataMember]
        public List<CapaCaptura> CapasCaptura { get; set; }

        /// <summary>
        /// Creates both capture lists empty so that callers can add to them at once.
        /// </summary>
        public EDetalleAjuste()
        {
            CaracteristicasCaptura = new List<CaracteristicaCaptura>();
            CapasCaptura = new List<CapaCaptura>();
        }
    }
}
