/*
 * Holds the same ReciboHonorarios data as EPedidoReciboHonorarios and exposes it through
 * IPrintableDocumento. The first region repeats the receipt's stored properties, and both
 * constructors fill them exactly as the other class does. The second region maps each interface
 * member onto those properties, onto Pedido, or onto a fixed value. Every interface setter has an
 * empty body, so writes through the interface are dropped, and the values it reports change only
 * when the stored properties change.
 */
using IxdeRex.Entidades.Interfaces;
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EPedidoReciboHonorariosImprimir : IPrintableDocumento
    {
        #region EPedidoReciboHonorarios
        /// <summary>
        /// This region mirrors EPedidoReciboHonorarios property for property; keep the two in step
        /// when a field is added or renamed.
        /// </summary>
        public EPedido Pedido { get; set; }
        public Int32 IdReciboHonorarios { get; set; }
        public String Folio { get; set; }
        public Decimal ImpuestosRetenidosIVA { get; set; }
        public Decimal ImpuestosRetenidosISR { get; set; }
        public Decimal ImporteTotalRH { get; set; }
        public DateTime FechaHoraRH { get; set; }
        public Decimal ImpuestosRetenidosISR_RTP { get; set; }
        public String ClaveFormaPago { get; set; }
        public String DescripcionFormaPago { get; set; }
        public String ClaveMetodoPago { get; set; }
        public String DescripcionMetodoPago { get; set; }
        public String ClaveUsoCFDI { get; set; }
        public String DescripcionUsoCFDI { get; set; }
        public String UUID { get; set; }
        public ECliente Cliente { get; set; }
        public String CorreoEnvioPDF { get; set; }
        public String ClaveMotivoCancelacion { get; set; }
        public String UUIDSustitucion { get; set; }
        #endregion

        #region IPrintableDocumento
        /// <summary>
        /// This reads IdReciboHonorarios. Setting IdDocumento = 5 leaves IdReciboHonorarios and
        /// IdDocumento unchanged.
        /// </summary>
        public int IdDocumento { get => IdReciboHonorarios; set { } }
        /// <summary>
        /// Receipts report no series, so Serie always reads as empty.
        /// </summary>
        public string Serie { get => ""; set { } }
        /// <summary>
        /// This explicit implementation turns the string Folio into an int through int.TryParse,
        /// which leaves 0 on failure: "00123" gives 123, while "A123" or "" gives 0. Code that
        /// holds the class sees the string Folio; code that holds the interface sees this number.
        /// </summary>
        int IPrintableDocumento.Folio { get { int s = 0; int.TryParse(Folio, out s); return s; } set { } }
        /// <summary>
        /// Referencia shows the receipt UUID, not Pedido.Referencia, and Observaciones below shows
        /// UUIDSustitucion.
        /// </summary>
        public string Referencia { get => UUID; set { } }
        public string Observaciones { get => UUIDSustitucion; set { } }
        /// <summary>
        /// SubTotal and ImporteImpuestos come from Pedido, while ImporteTotal comes from
        /// ImporteTotalRH. Pedido must therefore be non-null whenever these are read, or a
        /// NullReferenceException follows.
        /// </summary>
        public decimal SubTotal { get => Pedido.SubTotal; set { } }
        public decimal ImporteTotal { get => ImporteTotalRH; set { } }
        public decimal ImporteImpuestos { get => Pedido.ImporteImpuestos; set { } }
        /// <summary>
        /// With IVA 10.67, ISR 10.00 and ISR_RTP 2.00, this reads 22.67. The sum is recomputed on
        /// every read.
        /// </summary>
        public decimal ImporteImpuestosRetenidos { get => ImpuestosRetenidosIVA + ImpuestosRetenidosISR + ImpuestosRetenidosISR_RTP; set { } }
        /// <summary>
        /// Discount, discount percentage, change and status have no source on a receipt and read as
        /// fixed zeros or empty.
        /// </summary>
        public decimal ImporteDescuento { get => 0m; set { } }
        public decimal PorcDescuento { get => 0m; set { } }
        public decimal Cambio { get => 0m; set { } }
        public string Estatus { get => ""; set { } }
        public DateTime FechaHoraAlta { get => FechaHoraRH; set { } }
        /// <summary>
        /// This returns DateTime.Now on each read, so two reads during one print can differ.
        /// </summary>
        public DateTime FechaHoraImpresion { get => DateTime.Now; set { } }
        public int NumeroDecimalesEmpresa { get => 0; set { } }
        public string ClaveMonedaExtranjera { get => ""; set { } }
        /// <summary>
        /// The exchange rate is fixed at 1 and the foreign currency key at empty, so no conversion
        /// data is supplied.
        /// </summary>
        public decimal ValorTipoCambio { get => 1m; set { } }
        /// <summary>
        /// This reads the enum member's name as text, "ReciboHonorario".
        /// </summary>
        public string TipoDocto { get => ETipoDocumentoPOS.ReciboHonorario.ToString(); set { } }
        public string Ventas { get => ""; set { } }
        #endregion

        /// <summary>
        /// FechaHoraRH keeps default(DateTime) here, so FechaHoraAlta on the interface reports
        /// DateTime.MinValue until the date is set.
        /// </summary>
        public EPedidoReciboHonorariosImprimir()
		{
			this.Pedido = new EPedido();
			this.Cliente = new ECliente();
			this.Folio = "";
			this.ClaveFormaPago = "";
			this.ClaveMetodoPago = "";
			this.ClaveMotivoCancelacion = "";
			this.ClaveUsoCFDI = "";
			this.DescripcionFormaPago = "";
			this.DescripcionMetodoPago = "";
			this.DescripcionUsoCFDI = "";
			this.UUID = "";
			this.CorreoEnvioPDF = "";
			this.UUIDSustitucion = "";
		}

		/// <summary>
		/// This reads the same columns with the same defaults as the EPedidoReciboHonorarios
		/// DataRow constructor; a column change must be made in both.
		/// </summary>
		public EPedidoReciboHonorariosImprimir(DataRow dr)
		{
			this.Pedido = new EPedido();
			this.Cliente = new ECliente();
			this.Pedido.IdPedido = (!Utilerias.ValidaColumna(dr, "IdPedido")) ? 0 : Convert.ToInt32( dr["IdPedido"]);
			this.Pedido.SubTotal = (!Utilerias.ValidaColumna(dr, "SubTotal")) ? 0 : Convert.ToDecimal( dr["SubTotal"]);
			this.Pedido.ImporteTotal = (!Utilerias.ValidaColumna(dr, "ImporteTotal")) ? 0 : Convert.ToDecimal( dr["ImporteTotal"]);
			this.Pedido.ImporteImpuestos = (!Utilerias.ValidaColumna(dr, "ImporteImpuestos")) ? 0 : Convert.ToDecimal( dr["ImporteImpuestos"]);
			this.Pedido.ImporteImpuestoEspeciales = (!Utilerias.ValidaColumna(dr, "ImporteImpuestoEspeciales")) ? 0 : Convert.ToDecimal( dr["ImporteImpuestoEspeciales"]);
			this.Pedido.CantidadProductos = (!Utilerias.ValidaColumna(dr, "CantidadProductos")) ? 0 : Convert.ToInt32( dr["CantidadProductos"]);
			this.Pedido.Referencia = (!Utilerias.ValidaColumna(dr, "Referencia")) ? "" : dr["Referencia"].ToString();
			this.Pedido.Pagado = (Utilerias.ValidaColumna(dr, "Pagado")) ? Convert.ToBoolean( dr["Pagado"]) : false;
			this.Pedido.ModalidadPago = (!Utilerias.ValidaColumna(dr, "ModalidadPago")) ? default(ModalidadPago) : ((dr["ModalidadPago"].ToString() == "CREDITO") ? ModalidadPago.CREDITO : ModalidadPago.CONTADO);
			this.Pedido.PorcDescuentoCliente = (!Utilerias.ValidaColumna(dr, "PorcDescuentoCliente")) ? 0 : Convert.ToDecimal( dr["PorcDescuentoCliente"]);
			this.Pedido.CorreoEnvioPDF = (!Utilerias.ValidaColumna(dr, "CorreoEnvioPDF")) ? "" : dr["CorreoEnvioPDF"].ToString();
			this.Pedido.FechaHoraAlta = (!Utilerias.ValidaColumna(dr, "FechaHoraAlta")) ? new DateTime(1900, 1, 1) : Convert.ToDateTime( dr["FechaHoraAlta"]);
			this.Pedido.FechaHoraCambio = (!Utilerias.ValidaColumna(dr, "FechaHoraCambio")) ? new DateTime(1900, 1, 1) : Convert.ToDateTime( dr["FechaHoraCambio"]);
			// This must follow the Pedido.CorreoEnvioPDF line, which supplies the value.
			this.CorreoEnvioPDF = Pedido.CorreoEnvioPDF;

			this.Pedido.Almacen.IdAlmacen = (!Utilerias.ValidaColumna(dr, "IdAlmacen")) ? 0 : Convert.ToInt32( dr["IdAlmacen"]);
			this.Pedido.Almacen.Almacen = (!Utilerias.ValidaColumna(dr, "Almacen")) ? "" : dr["Almacen"].ToString();

			this.Cliente.IdCliente = (!Utilerias.ValidaColumna(dr, "IdCliente")) ? 0 : Convert.ToInt32( dr["IdCliente"]);
			this.Cliente.NumeroCliente = (!Utilerias.ValidaColumna(dr, "NumeroCliente")) ? "" : dr["NumeroCliente"].ToString();
			this.Cliente.RazonSocial = (!Utilerias.ValidaColumna(dr, "RazonSocialCliente")) ? "" : dr["RazonSocialCliente"].ToString();
			this.Cliente.AliasCliente = (!Utilerias.ValidaColumna(dr, "AliasCliente")) ? "" : dr["AliasCliente"].ToString();
			this.Cliente.CorreoContacto = (!Utilerias.ValidaColumna(dr, "CorreoContactoCliente")) ? "" : dr["CorreoContactoCliente"].ToString();
			// The client is attached only after its fields are filled from this row.
			this.Pedido.Cliente = Cliente;

			this.Pedido.Vendedor.IdVendedor = (!Utilerias.ValidaColumna(dr, "IdVendedor")) ? 0 : Convert.ToInt32( dr["IdVendedor"]);
			this.Pedido.Vendedor.Usuario.Usuario = (!Utilerias.ValidaColumna(dr, "UsuarioVendedor")) ? "" : dr["UsuarioVendedor"].ToString();

			this.Pedido.EstatusPedido.IdEstatusPedido = (!Utilerias.ValidaColumna(dr, "IdEstatusPedido")) ? 0 : Convert.ToInt32( dr["IdEstatusPedido"]);
			this.Pedido.EstatusPedido.EstatusPedido = (!Utilerias.ValidaColumna(dr, "EstatusPedido")) ? "" : dr["EstatusPedido"].ToString();

			this.Pedido.Almacen.Empresa.IdEmpresa = (!Utilerias.ValidaColumna(dr, "IdEmpresa")) ? 0 : Convert.ToInt32( dr["IdEmpresa"]);
			this.Pedido.Almacen.Empresa.Nombre = (!Utilerias.ValidaColumna(dr, "Nombre")) ? "" : dr["Nombre"].ToString();

			this.IdReciboHonorarios = (!Utilerias.ValidaColumna(dr, "IdReciboHonorarios")) ? 0 : Convert.ToInt32( dr["IdReciboHonorarios"]);
			// This string is what IPrintableDocumento.Folio parses; text that is not a whole
			// number prints as 0.
			this.Folio = (!Utilerias.ValidaColumna(dr, "Folio")) ? "" : dr["Folio"].ToString();
			this.ImpuestosRetenidosIVA = (!Utilerias.ValidaColumna(dr, "ImpuestosRetenidosIVA")) ? 0 : Convert.ToDecimal( dr["ImpuestosRetenidosIVA"]);		
			this.ImpuestosRetenidosISR = (!Utilerias.ValidaColumna(dr, "ImpuestosRetenidosISR")) ? 0 : Convert.ToDecimal( dr["ImpuestosRetenidosISR"]);
			// ImporteTotalRH is what the interface reports as ImporteTotal; Pedido.ImporteTotal,
			// read above, is not used by any interface member.
			this.ImporteTotalRH = (!Utilerias.ValidaColumna(dr, "ImporteTotalRH")) ? 0 : Convert.ToDecimal( dr["ImporteTotalRH"]);
			this.FechaHoraRH = (!Utilerias.ValidaColumna(dr, "FechaHoraRH")) ? new DateTime(1900, 1, 1) : Convert.ToDateTime( dr["FechaHoraRH"]);		
			this.ImpuestosRetenidosISR_RTP = (!Utilerias.ValidaColumna(dr, "ImpuestosRetenidosISR_RTP")) ? 0 : Convert.ToDecimal( dr["ImpuestosRetenidosISR_RTP"]);		
			this.ClaveFormaPago = (!Utilerias.ValidaColumna(dr, "ClaveFormaPago")) ? "" : dr["ClaveFormaPago"].ToString();
			this.DescripcionFormaPago = (!Utilerias.ValidaColumna(dr, "DescripcionFormaPago")) ? "" : dr["DescripcionFormaPago"].ToString();
			this.ClaveMetodoPago = (!Utilerias.ValidaColumna(dr, "ClaveMetodoPago")) ? "" : dr["ClaveMetodoPago"].ToString();
			this.DescripcionMetodoPago = (!Utilerias.ValidaColumna(dr, "DescripcionMetodoPago")) ? "" : dr["DescripcionMetodoPago"].ToString();
			this.ClaveUsoCFDI = (!Utilerias.ValidaColumna(dr, "ClaveUsoCFDI")) ? "" : dr["ClaveUsoCFDI"].ToString();
			this.DescripcionUsoCFDI = (!Utilerias.ValidaColumna(dr, "DescripcionUsoCFDI")) ? "" : dr["DescripcionUsoCFDI"].ToString();
			// This UUID is what the interface reports as Referencia.
			this.UUID = (!Utilerias.ValidaColumna(dr, "UUID")) ? "" : dr["UUID"].ToString();		
			this.ClaveMotivoCancelacion = (!Utilerias.ValidaColumna(dr, "ClaveMotivoCancelacion")) ? "" : dr["ClaveMotivoCancelacion"].ToString();
			this.UUIDSustitucion = (!Utilerias.ValidaColumna(dr, "UUIDSustitucion")) ? "" : dr["UUIDSustitucion"].ToString();
		}
	}
}
