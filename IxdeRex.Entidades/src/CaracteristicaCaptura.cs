/*
 * Holds one characteristic combination captured for a product: up to three characteristic values,
 * its barcode, quantity, price, stock figures and the matching CONTPAQ ids. Property initializers
 * set the defaults, so a new instance has empty strings, zeros and a fresh Guid.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class CaracteristicaCaptura
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public int IdProductoCaracteristica { get; set; } = 0;
        public string Caracteristica1 { get; set; } = "";
        public string Caracteristica2 { get; set; } = "";
        public string Caracteristica3 { get; set; } = "";
        public string CodigoBarras { get; set; } = "";
        public double Cantidad { get; set; } = 0;
        public double Precio { get; set; } = 0;
        public double Existencia { get; set; } = 0;
        public double CantidadPendiente { get; set; } = 0;
        public double ExistenciaComercial { get; set; }
        public double ExistenciaPOS { get; set; }
        public int IdProductoCONTPAQ { get; set; } = 0;
        /// <summary>
        /// The three CONTPAQ characteristic ids are text defaulting to "0", one for each of
        /// Caracteristica1 to Caracteristica3.
        /// </summary>
        public string IdCaracteristicaCONTPAQ1 { get; set; } = "0";
        public string IdCaracteristicaCONTPAQ2 { get; set; } = "0";
        public string IdCaracteristicaCONTPAQ3 { get; set; } = "0";
        public int IdDetalleDocumento { get; set; } = 0;
        public string ClaveUnidad { get; set; } = "";
    }
}
