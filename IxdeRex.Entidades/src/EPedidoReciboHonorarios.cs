/*
 * Holds one ReciboHonorarios record together with the EPedido and ECliente it belongs to, and
 * implements ICFDI. The parameterless constructor sets every string to empty. The DataRow
 * constructor fills the receipt, the nested order, warehouse, company, seller, status and client
 * from named columns. Whenever Utilerias.ValidaColumna rejects a column it uses 0, an empty
 * string, false or 1900-01-01 instead. The client is built on its own and then attached to the
 * order, and the order's PDF email is copied onto the receipt.
 */
using System;
using System.Data;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;

namespace IxdeRex.Entidades
{
	/// <summary>
	/// Binary serialization of this class also needs EPedido and ECliente to be serializable,
	/// because both are held in properties.
	/// </summary>
	[Serializable]
	public class EPedidoReciboHonorarios : ICFDI
	{
		public EPedido Pedido { get; set; }
		public Int32 IdReciboHonorarios { get; set; }
		public String Folio { get; set; }
		/// <summary>
		/// The three retained amounts (IVA, ISR and ISR_RTP) are stored apart;
		/// EPedidoReciboHonorariosImprimir adds all three into ImporteImpuestosRetenidos.
		/// </summary>
		public Decimal ImpuestosRetenidosIVA { get; set; }
		public Decimal ImpuestosRetenidosISR { get; set; }
		/// <summary>
		/// This total is read from its own column, ImporteTotalRH, apart from Pedido.ImporteTotal,
		/// so the two values can differ.
		/// </summary>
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

		/// <summary>
		/// Strings start empty so callers need no null checks, and numbers start at 0. FechaHoraRH
		/// keeps default(DateTime), not the 1900-01-01 that the DataRow constructor uses for a
		/// missing date.
		/// </summary>
		public EPedidoReciboHonorarios() 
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
		/// Each field falls back to its default only when ValidaColumna rejects the column. A value
		/// that passes the check but cannot be converted, such as the text "abc" in IdPedido,
		/// throws FormatException from Convert.
		/// </summary>
		public EPedidoReciboHonorarios(DataRow dr)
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
			// The check is written the other way round here but works the same. Convert.ToBoolean
			// accepts "True"/"False" text and numbers, where any nonzero value gives true.
			this.Pedido.Pagado = (Utilerias.ValidaColumna(dr, "Pagado")) ? Convert.ToBoolean( dr["Pagado"]) : false;
			// Only the exact text "CREDITO" gives CREDITO; "credito" or any other text gives
			// CONTADO. A rejected column gives default(ModalidadPago), the enum's zero value,
			// which may differ from CONTADO.
			this.Pedido.ModalidadPago = (!Utilerias.ValidaColumna(dr, "ModalidadPago")) ? default(ModalidadPago) : ((dr["ModalidadPago"].ToString() == "CREDITO") ? ModalidadPago.CREDITO : ModalidadPago.CONTADO);
			this.Pedido.PorcDescuentoCliente = (!Utilerias.ValidaColumna(dr, "PorcDescuentoCliente")) ? 0 : Convert.ToDecimal( dr["PorcDescuentoCliente"]);
			this.Pedido.CorreoEnvioPDF = (!Utilerias.ValidaColumna(dr, "CorreoEnvioPDF")) ? "" : dr["CorreoEnvioPDF"].ToString();
			// 1900-01-01 marks a missing date for FechaHoraAlta, FechaHoraCambio and FechaHoraRH.
			this.Pedido.FechaHoraAlta = (!Utilerias.ValidaColumna(dr, "FechaHoraAlta")) ? new DateTime(1900, 1, 1) : Convert.ToDateTime( dr["FechaHoraAlta"]);
			this.Pedido.FechaHoraCambio = (!Utilerias.ValidaColumna(dr, "FechaHoraCambio")) ? new DateTime(1900, 1, 1) : Convert.ToDateTime( dr["FechaHoraCambio"]);
			// This must stay after the Pedido.CorreoEnvioPDF line, since it reads that value; the
			// receipt reads no email column of its own.
			this.CorreoEnvioPDF = Pedido.CorreoEnvioPDF;

			// Almacen, Empresa, Vendedor, Vendedor.Usuario and EstatusPedido are written into
			// without being created here, so they rely on the EPedido constructor having created
			// them.
			this.Pedido.Almacen.IdAlmacen = (!Utilerias.ValidaColumna(dr, "IdAlmacen")) ? 0 : Convert.ToInt32( dr["IdAlmacen"]);
			this.Pedido.Almacen.Almacen = (!Utilerias.ValidaColumna(dr, "Almacen")) ? "" : dr["Almacen"].ToString();

			this.Cliente.IdCliente = (!Utilerias.ValidaColumna(dr, "IdCliente")) ? 0 : Convert.ToInt32( dr["IdCliente"]);
			this.Cliente.NumeroCliente = (!Utilerias.ValidaColumna(dr, "NumeroCliente")) ? "" : dr["NumeroCliente"].ToString();
			// Client columns carry a suffix (RazonSocialCliente, CorreoContactoCliente) to keep
			// them apart from order and company columns; the company name, for example, comes from
			// the bare "Nombre" column.
			this.Cliente.RazonSocial = (!Utilerias.ValidaColumna(dr, "RazonSocialCliente")) ? "" : dr["RazonSocialCliente"].ToString();
			this.Cliente.AliasCliente = (!Utilerias.ValidaColumna(dr, "AliasCliente")) ? "" : dr["AliasCliente"].ToString();
			this.Cliente.CorreoContacto = (!Utilerias.ValidaColumna(dr, "CorreoContactoCliente")) ? "" : dr["CorreoContactoCliente"].ToString();
			// This runs after the client fields are filled. It replaces whatever Cliente the new
			// EPedido held, so Pedido.Cliente carries the client read from this row.
			this.Pedido.Cliente = Cliente;

			this.Pedido.Vendedor.IdVendedor = (!Utilerias.ValidaColumna(dr, "IdVendedor")) ? 0 : Convert.ToInt32( dr["IdVendedor"]);
			this.Pedido.Vendedor.Usuario.Usuario = (!Utilerias.ValidaColumna(dr, "UsuarioVendedor")) ? "" : dr["UsuarioVendedor"].ToString();

			this.Pedido.EstatusPedido.IdEstatusPedido = (!Utilerias.ValidaColumna(dr, "IdEstatusPedido")) ? 0 : Convert.ToInt32( dr["IdEstatusPedido"]);
			this.Pedido.EstatusPedido.EstatusPedido = (!Utilerias.ValidaColumna(dr, "EstatusPedido")) ? "" : dr["EstatusPedido"].ToString();

			this.Pedido.Almacen.Empresa.IdEmpresa = (!Utilerias.ValidaColumna(dr, "IdEmpresa")) ? 0 : Convert.ToInt32( dr["IdEmpresa"]);
			// Empresa.Nombre comes from the plain "Nombre" column, so a row that uses "Nombre" for
			// anything else would fill it with that value.
			this.Pedido.Almacen.Empresa.Nombre = (!Utilerias.ValidaColumna(dr, "Nombre")) ? "" : dr["Nombre"].ToString();

			this.IdReciboHonorarios = (!Utilerias.ValidaColumna(dr, "IdReciboHonorarios")) ? 0 : Convert.ToInt32( dr["IdReciboHonorarios"]);
			this.Folio = (!Utilerias.ValidaColumna(dr, "Folio")) ? "" : dr["Folio"].ToString();
			this.ImpuestosRetenidosIVA = (!Utilerias.ValidaColumna(dr, "ImpuestosRetenidosIVA")) ? 0 : Convert.ToDecimal( dr["ImpuestosRetenidosIVA"]);		
			this.ImpuestosRetenidosISR = (!Utilerias.ValidaColumna(dr, "ImpuestosRetenidosISR")) ? 0 : Convert.ToDecimal( dr["ImpuestosRetenidosISR"]);
			this.ImporteTotalRH = (!Utilerias.ValidaColumna(dr, "ImporteTotalRH")) ? 0 : Convert.ToDecimal( dr["ImporteTotalRH"]);
			this.FechaHoraRH = (!Utilerias.ValidaColumna(dr, "FechaHoraRH")) ? new DateTime(1900, 1, 1) : Convert.ToDateTime( dr["FechaHoraRH"]);		
			this.ImpuestosRetenidosISR_RTP = (!Utilerias.ValidaColumna(dr, "ImpuestosRetenidosISR_RTP")) ? 0 : Convert.ToDecimal( dr["ImpuestosRetenidosISR_RTP"]);		
			this.ClaveFormaPago = (!Utilerias.ValidaColumna(dr, "ClaveFormaPago")) ? "" : dr["ClaveFormaPago"].ToString();
			this.DescripcionFormaPago = (!Utilerias.ValidaColumna(dr, "DescripcionFormaPago")) ? "" : dr["DescripcionFormaPago"].ToString();
			this.ClaveMetodoPago = (!Utilerias.ValidaColumna(dr, "ClaveMetodoPago")) ? "" : dr["ClaveMetodoPago"].ToString();
			this.DescripcionMetodoPago = (!Utilerias.ValidaColumna(dr, "DescripcionMetodoPago")) ? "" : dr["DescripcionMetodoPago"].ToString();
			this.ClaveUsoCFDI = (!Utilerias.ValidaColumna(dr, "ClaveUsoCFDI")) ? "" : dr["ClaveUsoCFDI"].ToString();
			this.DescripcionUsoCFDI = (!Utilerias.ValidaColumna(dr, "DescripcionUsoCFDI")) ? "" : dr["DescripcionUsoCFDI"].ToString();
			// An absent UUID stays empty. The printable class shows this value as Referencia.
			this.UUID = (!Utilerias.ValidaColumna(dr, "UUID")) ? "" : dr["UUID"].ToString();		
			// The cancellation key and the substitution UUID default to empty when their columns
			// are rejected.
			this.ClaveMotivoCancelacion = (!Utilerias.ValidaColumna(dr, "ClaveMotivoCancelacion")) ? "" : dr["ClaveMotivoCancelacion"].ToString();
			this.UUIDSustitucion = (!Utilerias.ValidaColumna(dr, "UUIDSustitucion")) ? "" : dr["UUIDSustitucion"].ToString();
		}
	}
}
