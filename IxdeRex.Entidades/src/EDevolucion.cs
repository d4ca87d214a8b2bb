/*
 * Holds an EDevolucion document and exposes it through the commercial and printable document
 * interfaces. Both constructors create every nested object empty. The DataRow constructor then
 * copies flat, aliased columns from one query row into the document's own fields and into those
 * nested objects. Some members are views over other state: IdDocumento reads IdDevolucion,
 * FechaHoraImpresion shares storage with FechaHoraCambio, and Estatus reads the status object's
 * text. A column for which ValidaColumna returns false leaves 0, "", false or a 1900-01-01 date.
 */
using IxdeRex.Entidades.Interfaces;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using System;
using System.Data;

namespace IxdeRex.Entidades
{
	[Serializable]
	public class EDevolucion : IDocumentoComercial, IPrintableDocumento
	{
		//DOCUMENTO
		public int IdDocumento { get { return IdDevolucion; } }
		/// <summary>
		/// Backing key for the document; IdDocumento returns this same value, so changing it
		/// changes the id seen through the interfaces.
		/// </summary>
		public int IdDevolucion { get; set; }
		public EAlmacen Almacen { get; set; }
		public ECliente Cliente { get; set; }
		public EVendedor Vendedor { get; set; }
		public DateTime FechaHoraAlta { get; set; }
		//PARA RETROCOMPATIBILIDAD
		public DateTime FechaHoraCambio { get; set; }
		/// <summary>
		/// Has no storage of its own: reading or writing it reads or writes FechaHoraCambio, so the
		/// two always hold the same value.
		/// </summary>
		public DateTime FechaHoraImpresion { get { return this.FechaHoraCambio; } set { this.FechaHoraCambio = value; } }
		/// <summary>
		/// Yields null instead of throwing when EstatusDevolucion is null; both constructors create
		/// it, so it is null only if a caller assigns null later.
		/// </summary>
		public string Estatus { get { return this.EstatusDevolucion?.EstatusDevolucion; } }
		public EEstatusDevolucion EstatusDevolucion { get; set; }
		public decimal SubTotal { get; set; }
		public decimal ImporteTotal { get; set; }
		public decimal ImporteImpuestos { get; set; }
		public decimal ImporteImpuestoEspeciales { get; set; }
		public decimal ImporteImpuestosRetenidos { get; set; }
		public decimal CantidadProductos { get; set; }
		public EUsuario UsuarioCambio { get; set; }
		public string Referencia { get; set; }
		public bool EnUso { get; set; }
		public EUsuario UsuarioEnUso { get; set; }
		public int IdDocumentoCONTPAQ { get; set; }
		public bool EnviadoACONTPAQ { get; set; }
		public DateTime FechaHoraEnviadoCONTPAQ { get; set; }
		public EUsuario UsuarioEnviaCONTPAQ { get; set; }
		public decimal PorcDescuento { get; set; }
		public decimal ImporteDescuento { get; set; }
		public string Observaciones { get; set; }
		public string ClaveMonedaExtranjera { get; set; }
		public decimal ValorTipoCambio { get; set; }
		public ERazonDevolucion RazonDevolucion { get; set; }
		public string Serie { get; set; }
		public int Folio { get; set; }
		public ECaja Caja { get; set; }
		public bool CorteCaja { get; set; }
		//OTRAS PROPIEDADES
		public bool Enviando { get; set; }
		/// <summary>
		/// Not filled by the DataRow constructor, which leaves Moneda as a fresh EMoneda and Cambio
		/// at 0.
		/// </summary>
		public EMoneda Moneda { get; set; }
		public decimal Cambio { get; set; }
		public int NumeroDecimalesEmpresa { get; set; }
		/// <summary>
		/// Always the member name of ETipoDocumentoPOS.Devolucion, whatever data was loaded.
		/// </summary>
		public string TipoDocto { get { return ETipoDocumentoPOS.Devolucion.ToString(); } }
		/// <summary>
		/// Always the empty string for this document type.
		/// </summary>
		public string Ventas { get { return ""; } }

		//CONSTRUCTOR
		/// <summary>
		/// Constructor sin parámetros.
		/// </summary>

		public EDevolucion()
		{
			// Creates every nested object so callers can set members such as Almacen.IdAlmacen
			// without a null check.
			Almacen = new EAlmacen();
			Cliente = new ECliente();
			Vendedor = new EVendedor();
			EstatusDevolucion = new EEstatusDevolucion();
			UsuarioCambio = new EUsuario();
			UsuarioEnUso = new EUsuario();
			UsuarioEnviaCONTPAQ = new EUsuario();
			RazonDevolucion = new ERazonDevolucion();
			Caja = new ECaja();
			Moneda = new EMoneda();
		}

		/// <summary>
		/// Repeats the same allocations first, because the assignments below write into Almacen,
		/// Caja, Cliente, Vendedor, EstatusDevolucion, RazonDevolucion and the three users, and
		/// would fail on null objects.
		/// </summary>
		public EDevolucion(DataRow dr)
		{
			Almacen = new EAlmacen();
			Cliente = new ECliente();
			Vendedor = new EVendedor();
			EstatusDevolucion = new EEstatusDevolucion();
			UsuarioCambio = new EUsuario();
			UsuarioEnUso = new EUsuario();
			UsuarioEnviaCONTPAQ = new EUsuario();
			RazonDevolucion = new ERazonDevolucion();
			Caja = new ECaja();
			Moneda = new EMoneda();

			// Pattern for every field: when Utilerias.ValidaColumna returns false the default is
			// used and the cell is never read; otherwise the cell is converted, and a value that
			// does not convert makes the constructor throw.
			this.IdDevolucion = !Utilerias.ValidaColumna(dr, "IdDevolucion") ? 0 : Convert.ToInt32(dr["IdDevolucion"]);
			// Dates fall back to 1 January 1900, not DateTime.MinValue, so an absent FechaHoraAlta
			// shows up as that year.
			this.FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
			this.FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
			this.SubTotal = !Utilerias.ValidaColumna(dr, "SubTotal") ? 0 : Convert.ToDecimal(dr["SubTotal"]);
			this.ImporteTotal = !Utilerias.ValidaColumna(dr, "ImporteTotal") ? 0 : Convert.ToDecimal(dr["ImporteTotal"]);
			this.ImporteImpuestos = !Utilerias.ValidaColumna(dr, "ImporteImpuestos") ? 0 : Convert.ToDecimal(dr["ImporteImpuestos"]);
			this.ImporteImpuestoEspeciales = !Utilerias.ValidaColumna(dr, "ImporteImpuestoEspeciales") ? 0 : Convert.ToDecimal(dr["ImporteImpuestoEspeciales"]);
			this.ImporteImpuestosRetenidos = !Utilerias.ValidaColumna(dr, "ImporteImpuestosRetenidos") ? 0 : Convert.ToDecimal(dr["ImporteImpuestosRetenidos"]);
			this.CantidadProductos = !Utilerias.ValidaColumna(dr, "CantidadProductos") ? 0 : Convert.ToDecimal(dr["CantidadProductos"]);
			this.Referencia = !Utilerias.ValidaColumna(dr, "Referencia") ? "" : dr["Referencia"].ToString();
			// Booleans use && so the cell is read only when the column passes the check, and the
			// flag is false otherwise; Convert.ToBoolean accepts a bool, a number (nonzero is
			// true) or the text "True"/"False".
			this.EnUso = Utilerias.ValidaColumna(dr, "EnUso") && Convert.ToBoolean(dr["EnUso"]);
			this.IdDocumentoCONTPAQ = !Utilerias.ValidaColumna(dr, "IdDocumentoCONTPAQ") ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQ"]);
			this.EnviadoACONTPAQ = Utilerias.ValidaColumna(dr, "EnviadoACONTPAQ") && Convert.ToBoolean(dr["EnviadoACONTPAQ"]);
			this.FechaHoraEnviadoCONTPAQ = !Utilerias.ValidaColumna(dr, "FechaHoraEnviadoCONTPAQ") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraEnviadoCONTPAQ"]);
			this.PorcDescuento = !Utilerias.ValidaColumna(dr, "PorcDescuento") ? 0 : Convert.ToDecimal(dr["PorcDescuento"]);
			this.ImporteDescuento = !Utilerias.ValidaColumna(dr, "ImporteDescuento") ? 0 : Convert.ToDecimal(dr["ImporteDescuento"]);
			this.Observaciones = !Utilerias.ValidaColumna(dr, "Observaciones") ? "" : dr["Observaciones"].ToString();
			this.ClaveMonedaExtranjera = !Utilerias.ValidaColumna(dr, "ClaveMonedaExtranjera") ? "" : dr["ClaveMonedaExtranjera"].ToString();
			this.ValorTipoCambio = !Utilerias.ValidaColumna(dr, "ValorTipoCambio") ? 0 : Convert.ToDecimal(dr["ValorTipoCambio"]);
			this.Serie = !Utilerias.ValidaColumna(dr, "Serie") ? "" : dr["Serie"].ToString();
			this.Folio = !Utilerias.ValidaColumna(dr, "Folio") ? 0 : Convert.ToInt32(dr["Folio"]);
			this.CorteCaja = Utilerias.ValidaColumna(dr, "CorteCaja") && Convert.ToBoolean(dr["CorteCaja"]);
			this.Enviando = Utilerias.ValidaColumna(dr, "Enviando") && Convert.ToBoolean(dr["Enviando"]);
			//PARA LOS CÁLCULOS
			this.NumeroDecimalesEmpresa = !Utilerias.ValidaColumna(dr, "NumeroDecimalesEmpresa") ? 2 : Convert.ToInt32(dr["NumeroDecimalesEmpresa"]);
			// Status and reason arrive as separate id and text columns written into the nested
			// objects; the reason's Clave and Descripcion come from ClaveRazonDevolucion and
			// DescripcionRazonDevolucion.
			this.EstatusDevolucion.IdEstatusDevolucion = !Utilerias.ValidaColumna(dr, "IdEstatusDevolucion") ? 0 : Convert.ToInt32(dr["IdEstatusDevolucion"]);
			this.EstatusDevolucion.EstatusDevolucion = !Utilerias.ValidaColumna(dr, "EstatusDevolucion") ? "" : dr["EstatusDevolucion"].ToString();
			this.RazonDevolucion.IdRazonDevolucion = !Utilerias.ValidaColumna(dr, "IdRazonDevolucion") ? 0 : Convert.ToInt32(dr["IdRazonDevolucion"]);
			this.RazonDevolucion.Clave = !Utilerias.ValidaColumna(dr, "ClaveRazonDevolucion") ? "" : dr["ClaveRazonDevolucion"].ToString();
			this.RazonDevolucion.Descripcion = !Utilerias.ValidaColumna(dr, "DescripcionRazonDevolucion") ? "" : dr["DescripcionRazonDevolucion"].ToString();
			//ALMACËN
			this.Almacen.IdAlmacen = !Utilerias.ValidaColumna(dr, "IdAlmacen") ? 0 : Convert.ToInt32(dr["IdAlmacen"]);
			// Column names carry a prefix or suffix naming their owner, so the warehouse name
			// comes from NombreAlmacen, not Almacen; a query without these aliases leaves the
			// fields at their defaults.
			this.Almacen.Almacen = !Utilerias.ValidaColumna(dr, "NombreAlmacen") ? "" : dr["NombreAlmacen"].ToString();
			// Writes two levels deep, so Almacen.Empresa must be non-null after new EAlmacen();
			// the same holds for Vendedor.Usuario below.
			this.Almacen.Empresa.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
			this.Almacen.Empresa.Nombre = !Utilerias.ValidaColumna(dr, "NombreEmpresa") ? "" : dr["NombreEmpresa"].ToString();
			//CAJA
			this.Caja.IdCaja = !Utilerias.ValidaColumna(dr, "IdCaja") ? 0 : Convert.ToInt32(dr["IdCaja"]);
			this.Caja.Nombre = !Utilerias.ValidaColumna(dr, "NombreCaja") ? "" : dr["NombreCaja"].ToString();
			this.Caja.IdConceptoDoctoCONTPAQ = !Utilerias.ValidaColumna(dr, "IdConceptoDoctoCONTPAQ") ? 0 : Convert.ToInt32(dr["IdConceptoDoctoCONTPAQ"]);
			this.Caja.IdConceptoDoctoCONTPAQCredito = !Utilerias.ValidaColumna(dr, "IdConceptoDoctoCONTPAQCredito") ? 0 : Convert.ToInt32(dr["IdConceptoDoctoCONTPAQCredito"]);
			this.Caja.TipoCaja = !Utilerias.ValidaColumna(dr, "TipoCaja") ? 0 : Convert.ToInt32(dr["TipoCaja"]);
			//CLIENTE
			this.Cliente.IdCliente = !Utilerias.ValidaColumna(dr, "IdCliente") ? 0 : Convert.ToInt32(dr["IdCliente"]);
			this.Cliente.NumeroCliente = !Utilerias.ValidaColumna(dr, "NumeroCliente") ? "" : dr["NumeroCliente"].ToString();
			this.Cliente.RazonSocial = !Utilerias.ValidaColumna(dr, "RazonSocialCliente") ? "" : dr["RazonSocialCliente"].ToString();
			this.Cliente.RFC = !Utilerias.ValidaColumna(dr, "RFCCliente") ? "" : dr["RFCCliente"].ToString();
			this.Cliente.IdClienteCONTPAQi = !Utilerias.ValidaColumna(dr, "IdClienteCONTPAQi") ? 0 : Convert.ToInt32(dr["IdClienteCONTPAQi"]);
			this.Cliente.DesglosarImpuestos = Utilerias.ValidaColumna(dr, "DesglosarImpuestos") && Convert.ToBoolean(dr["DesglosarImpuestos"]);
			//VENDEDOR
			this.Vendedor.IdVendedor = !Utilerias.ValidaColumna(dr, "IdVendedor") ? 0 : Convert.ToInt32(dr["IdVendedor"]);
			this.Vendedor.Usuario.Nombre = !Utilerias.ValidaColumna(dr, "NombreVendedor") ? "" : dr["NombreVendedor"].ToString();
			this.Vendedor.Usuario.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioVendedor") ? "" : dr["UsuarioVendedor"].ToString();
			this.Vendedor.IdAgenteCONTPAQi = !Utilerias.ValidaColumna(dr, "IdAgenteCONTPAQi") ? 0 : Convert.ToInt32(dr["IdAgenteCONTPAQi"]);
			//USUARIOS
			this.UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio") ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
			this.UsuarioCambio.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioCambio") ? "" : dr["UsuarioCambio"].ToString();
			this.UsuarioEnUso.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioEnUso") ? 0 : Convert.ToInt32(dr["IdUsuarioEnUso"]);
			this.UsuarioEnUso.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioEnUso") ? "" : dr["UsuarioEnUso"].ToString();
			this.UsuarioEnviaCONTPAQ.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioEnviaCONTPAQ") ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"]);
			this.UsuarioEnviaCONTPAQ.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioEnviaCONTPAQ") ? "" : dr["UsuarioEnviaCONTPAQ"].ToString();
		}
	}
}
