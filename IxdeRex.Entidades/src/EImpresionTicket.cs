/*
 * Bundles every input a ticket print may need, from the ticket configuration and raw DataTables to
 * inventory payloads, a printable document and sale context. The class has no constructor, so all
 * references start null and all numbers start at 0. Each caller sets only what it supplies.
 */
using System;
using System.Data;
using IxdeRex.Entidades.Interfaces;


namespace IxdeRex.Entidades
{
    [Serializable]
    public class EImpresionTicket
    {
        public EConfiguracionTicket ConfiguracionTicket { get; set; }
        public DataTable Skim { get; set; }
        public DataTable Empresa { get; set; }
        public EInventarioSelectivoImprimir Selectivo { get; set; }
        public EInventarioTotalImprimir InvTotal { get; set; }
        public int IdAlmacen { get; set; }
        public decimal Importe { get; set; }
        public string ClaveMoneda { get; set; }
        /// <summary>
        /// Typed as the IPrintableDocumento interface, so any implementing document can be passed
        /// without this class knowing its concrete type.
        /// </summary>
        public IPrintableDocumento Documento { get; set; }
        public string Pedidos { get; set; }
        public int IdCliente { get; set; }
        public string Cliente { get; set; }
        public string Caja { get; set; }
        public string CajaVendedor { get; set; }
        public string Vendedor { get; set; }
        public ETipoImpresionTicket TipoImpresion { get; set; }
        public ETipoSkim TipoSkim { get; set; }
        public bool Reimpresion { get; set; }
        public int FolioPedido { get; set; }
        public string SeriePedido { get; set; }
        public string ModalidadPedido { get; set; }
        public bool ComprobantePago { get; set; }
        public string UrlImpresionDirecta { get; set; }
        public int NumeroImpresiones { get; set; }
    }
}
