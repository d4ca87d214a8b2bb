/*
 * Plain serializable data classes that carry an XML document's raw content (bytes, text and file
 * name), a success flag and message, and header, total and party values. The document also holds
 * lists of ConceptoXML line items, ImpuestoXML tax entries and NodoXML nodes. Each ConceptoXML
 * carries its own tax list, and each NodoXML points to its parent node. CantidadTotal is the only
 * member with logic; every other value is set and read by other code.
 */
using System;
using System.Collections.Generic;

namespace IxdeRex
{
    /// <summary>
    /// Serializable lets instances pass through .NET serialization. Any value stored in the
    /// object-typed properties must also be serializable, or serializing fails at run time.
    /// </summary>
    [Serializable()]
    public class XML
    {
        public Byte[] Archivo { get; set; }
        public String CadenaArchivo { get; set; }
        public String NombreArchivo { get; set; }
        public Boolean Exito { get; set; }
        public String Mensaje { get; set; }
        public Double Version { get; set; }
        public String UUID { get; set; }
        public DateTime Fecha { get; set; }
        public String Serie { get; set; }
        public String Folio { get; set; }
        public String TipoComprobante { get; set; }
        public String MetodoPago { get; set; }
        public String FormaPago { get; set; }
        public Double SubTotal { get; set; }
        public Double Descuento { get; set; }
        public Double Total { get; set; }
        public Double TotalProcesado { get; set; }
        /// <summary>
        /// Recomputed on every read by adding up Cantidad over Conceptos: quantities 2 and 3.5 give
        /// 5.5, and an empty list gives 0. Setting Conceptos to null makes this getter throw.
        /// CantidadTotalProcesada below is stored on its own and is not derived from this sum.
        /// </summary>
        public Double CantidadTotal
        {
            get
            {
                Double Retorno = new Double();

                foreach (ConceptoXML Concepto in this.Conceptos)
                    Retorno += Concepto.Cantidad;

                return Retorno;
            }

        }
        public Double CantidadTotalProcesada { get; set; }
        public String Moneda { get; set; }
        public Double TipoCambio { get; set; }
        public List<ConceptoXML> Conceptos { get; set; }
        public List<NodoXML> NodosXML { get; set; }
        public String RFCEmisor { get; set; }
        public String NombreEmisor { get; set; }
        public String RFCReceptor { get; set; }
        public String NombreReceptor { get; set; }
        public Double ImpuestosTrasladados { get; set; }
        public Double ImpuestosRetenidos { get; set; }
        public List<ImpuestoXML> DesgloseImpuestos { get; set; }
        public object EmisorAsociado { get; set; }
        public object ReceptorAsociado { get; set; }

        /// <summary>
        /// Creating the three lists here lets callers add items without checking for null. Archivo
        /// stays null, CadenaArchivo and Mensaje start empty, and Exito starts false. The remaining
        /// strings stay null and the numbers 0 until set.
        /// </summary>
        public XML()
        {
            this.Archivo = null;
            this.Conceptos = new List<ConceptoXML>();
            this.NodosXML = new List<NodoXML>();
            this.DesgloseImpuestos = new List<ImpuestoXML>();
            this.Exito = false;
            this.CadenaArchivo = String.Empty;
            this.Mensaje = String.Empty;
        }
    }

    [Serializable()]
    public class ConceptoXML
    {
        public Int32 Numero { get; set; }
        public String Descripcion { get; set; }
        public String Codigo { get; set; }
        public String ClaveProdServ { get; set; }
        public String ClaveUnidad { get; set; }
        public String Unidad { get; set; }
        public Double Cantidad { get; set; }
        public Double Descuento { get; set; }
        public Double PrecioUnitario { get; set; }
        public Double Importe { get; set; }
        public List<ImpuestoXML> Impuestos { get; set; }
        public object ProductoAsociado { get; set; }
        public object UnidadAsociada { get; set; }
        public Boolean UsaUnidades { get; set; }

        /// <summary>
        /// Only Impuestos is created here, so Descripcion, the other strings and the associated
        /// objects start as null.
        /// </summary>
        public ConceptoXML()
        {
            this.Impuestos = new List<ImpuestoXML>();
        }
    }

    [Serializable()]
    public class ImpuestoXML
    {
        /// <summary>
        /// ImpuestoXML has no constructor, so its strings start as null and its numbers as 0.
        /// </summary>
        public String Tipo { get; set; }
        public String TipoFactor { get; set; }
        public Double Base { get; set; }
        public String Impuesto { get; set; }
        public Double TasaOCuota { get; set; }
        public Double Importe { get; set; }
    }

    [Serializable()]
    public class NodoXML
    {
        public int Id { get; set; }
        public int Numero { get; set; }
        public String Nombre { get; set; }
        public String Valor { get; set; }
        /// <summary>
        /// NodoPadre is the only link between nodes. There is no child list, so a node's children
        /// can only be found by searching for nodes whose NodoPadre refers to it.
        /// </summary>
        public NodoXML NodoPadre { get; set; }
    }
}
