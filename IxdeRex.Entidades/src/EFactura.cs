/*
 * Holds the fields of one EFactura record and builds it from a DataRow. Besides its scalar
 * properties it owns four nested objects, Cliente, TipoDocumento, UsuarioAlta and UsuarioCambio,
 * which both constructors create before anything else so that the row mapping can write straight
 * into their members. The parameterless constructor sets most strings to empty. The DataRow
 * constructor instead reads each value through Utilerias.ValidaColumna, falling back to 0, an
 * empty string, false or new DateTime(1900, 1, 1) when that call returns false. Several properties
 * are fed from columns with other names, so the source query must supply those column names.
 */
using System;
using System.Data;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Marked Serializable, so serializers that depend on this attribute also need ECliente,
    /// ETipoDocumento and EUsuario to be serializable before an EFactura can be written out.
    /// </summary>
    [Serializable]
    public class EFactura : ICFDI
    {

          public int IdFactura { get; set; }
          /// <summary>
          /// From a row only IdTipoDocumento is set on this object, and it is set as a string.
          /// </summary>
          public ETipoDocumento TipoDocumento { get; set; }
          public int IdDocumento { get; set; }
          public string Serie { get; set; }
          public string Folio { get; set; }
          public DateTime FechaHora { get; set; }
          /// <summary>
          /// From a row both user objects receive only IdUsuario and Usuario.
          /// </summary>
          public EUsuario UsuarioAlta { get; set; }
          public EUsuario UsuarioCambio { get; set; }
          public DateTime FechaHoraCambio { get; set; }
          public string ClaveFormaPago { get; set; }
          public string DescripcionFormaPago { get; set; }
          public string ClaveMetodoPago { get; set; }
          public string DescripcionMetodoPago { get; set; }
          public string ReferenciaPago { get; set; }
          public string Observaciones { get; set; }
          public string ClaveUsoCFDI { get; set; }
          public string DescripcionUsoCFDI { get; set; }
          /// <summary>
          /// Filled from the UUIDFactura column, not from a column named UUID.
          /// </summary>
          public string UUID { get; set; }
          public string RazonSocial  { get; set; }
          public string RFC { get; set; }
          public bool Baja { get; set; }
          public string ClaveMotivoCancelacion { get; set; }
          /// <summary>
          /// Filled from the CorreoContacto column when built from a row.
          /// </summary>
          public string CorreoEnvioPDF { get; set; }
          /// <summary>
          /// From a row only NumeroCliente and IdCliente are set on the client.
          /// </summary>
          public ECliente Cliente { get; set; }
          public string RazonSocialFactura { get; set; }
          public string RFCFactura { get; set; }
          public string FolioPedido { get; set; }
          public string SeriePedido { get; set; }
          public string Url1 { get; set; }
          public string Url2 { get; set; }
          public int IdPedido { get; set; }
          public decimal SubTotal { get; set; }
          public decimal ImporteTotal { get; set; }
          public decimal ImporteImpuestos { get; set; }
          public decimal CantidadProductos { get; set; }
          public string Referencia { get; set; }
          public string NombreEmpresa { get; set; }
          public int IdEmpresa { get; set; }
          public int IdEstatusPedido { get; set; }
          public string Periodicidad { get; set; }
        public string Anio { get; set; }
        public string Meses { get; set; }
        public string ClaveRegimenFiscal { get; set; }
        public string DescripcionMotivoCancelacion { get; set; }
        public string UUIDSustitucion { get; set; }
          

        /// <summary>
        /// Creates the four nested objects and sets the string properties to empty. ReferenciaPago
        /// is not assigned here, so it starts as null, and numeric, boolean and DateTime properties
        /// keep their defaults of 0, false and DateTime.MinValue.
        /// </summary>
        public EFactura()
        {
            this.Cliente = new ECliente();
            this.TipoDocumento = new ETipoDocumento();
            this.UsuarioCambio = new EUsuario();
            this.UsuarioAlta = new EUsuario();
            this.Serie = "";
            this.Folio = "";                  
            this.ClaveMetodoPago = "";        
            this.ClaveFormaPago = "";
            this.ClaveMotivoCancelacion = "";
            this.ClaveRegimenFiscal = "";
            this.ClaveUsoCFDI = "";
            this.DescripcionFormaPago = "";
            this.Referencia = "";        
            this.Observaciones  = "";       
            this.DescripcionMetodoPago = "";     
            this.DescripcionMotivoCancelacion = "";
            this.DescripcionUsoCFDI = "";      
            this.UUID = "";                    
            this.RFC = "";                      
            this.RFCFactura = "";             
            this.RazonSocial = "";       
            this.RazonSocialFactura  = "";
            this.CorreoEnvioPDF = "";       
            this.FolioPedido  = "";    
            this.SeriePedido = "";          
            this.Url1 = "";
            this.Url2 = "";
            this.Referencia = "";
            this.NombreEmpresa = "";
            this.Periodicidad = "";
            this.Anio = "";
            this.Meses = "";
            this.UUIDSustitucion = "";
        }

        /// <summary>
        /// Creates the nested objects first because the mapping below writes into their members and
        /// would throw NullReferenceException otherwise. It does not call the parameterless
        /// constructor, so ClaveMetodoPago, which no line here reads, stays null, and IdDocumento
        /// stays 0.
        /// </summary>
        public EFactura(DataRow dr)
        {
            this.Cliente = new ECliente();
            this.TipoDocumento = new ETipoDocumento();
            this.UsuarioCambio = new EUsuario();
            this.UsuarioAlta = new EUsuario();
            this.IdFactura = (!Utilerias.ValidaColumna(dr, "IdFactura",false) ? 0 : Convert.ToInt32(dr["IdFactura"]));
            // IdTipoDocumento is stored as text, so its fallback is an empty string rather than 0.
            this.TipoDocumento.IdTipoDocumento = (!Utilerias.ValidaColumna(dr, "IdTipoDocumento",false) ? "" : dr["IdTipoDocumento"].ToString());
            // Folio and Serie come from FolioFactura and SerieFactura, separate from the
            // FolioPedido and SeriePedido columns read further down.
            this.Folio = (!Utilerias.ValidaColumna(dr, "FolioFactura",false) ? "" : dr["FolioFactura"].ToString());
            // The value is turned into text and parsed back with Convert.ToDateTime, which uses
            // the current culture's date format. A failed check yields 1900-01-01 here but
            // DateTime.MinValue from the parameterless constructor, so code testing for an unset
            // date must handle both.
            this.FechaHora = (!Utilerias.ValidaColumna(dr, "FechaHoraFactura",false) ? new DateTime(1900, 1, 1): Convert.ToDateTime(dr["FechaHoraFactura"].ToString()));
            this.UsuarioAlta.IdUsuario = (!Utilerias.ValidaColumna(dr, "IdUsuarioAlta",false) ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]));
            this.UsuarioCambio.IdUsuario = (!Utilerias.ValidaColumna(dr, "IdUsuarioCambio",false) ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]));
            this.FechaHoraCambio = (!Utilerias.ValidaColumna(dr, "FechaHoraCambio",false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString()));
            this.Observaciones = (!Utilerias.ValidaColumna(dr, "Observaciones",false) ? "" : dr["Observaciones"].ToString());
            // DescripcionMetodoPago is filled from the MetodoPago column, and ClaveMetodoPago has
            // no column here.
            this.DescripcionMetodoPago = (!Utilerias.ValidaColumna(dr, "MetodoPago",false) ? "" : dr["MetodoPago"].ToString());
            this.ReferenciaPago = (!Utilerias.ValidaColumna(dr, "ReferenciaPago",false) ? "" : dr["ReferenciaPago"].ToString());
            this.RazonSocialFactura = (!Utilerias.ValidaColumna(dr, "RazonSocialFactura",false) ? "" : dr["RazonSocialFactura"].ToString());
            this.ClaveFormaPago = (!Utilerias.ValidaColumna(dr, "ClaveFormaPago",false) ? "" : dr["ClaveFormaPago"].ToString());
            this.DescripcionFormaPago = (!Utilerias.ValidaColumna(dr, "DescripcionFormaPago",false) ? "" : dr["DescripcionFormaPago"].ToString());
            this.ClaveUsoCFDI = (!Utilerias.ValidaColumna(dr, "ClaveUsoCFDI",false) ? "" : dr["ClaveUsoCFDI"].ToString());
            this.DescripcionUsoCFDI = (!Utilerias.ValidaColumna(dr, "DescripcionUsoCFDI",false) ? "" : dr["DescripcionUsoCFDI"].ToString());
            this.UUID = (!Utilerias.ValidaColumna(dr, "UUIDFactura",false) ? "" : dr["UUIDFactura"].ToString());
            this.RFCFactura = (!Utilerias.ValidaColumna(dr, "RFCFactura",false) ? "" : dr["RFCFactura"].ToString());
            // The && short-circuits, so Convert.ToBoolean runs only when ValidaColumna returns
            // true; otherwise Baja is false.
            this.Baja = ((Utilerias.ValidaColumna(dr, "Baja",false)) && Convert.ToBoolean(dr["Baja"]));
            this.CorreoEnvioPDF = (!Utilerias.ValidaColumna(dr, "CorreoContacto",false) ? "" : dr["CorreoContacto"].ToString()); 
            this.Serie = (!Utilerias.ValidaColumna(dr, "SerieFactura",false) ? "" : dr["SerieFactura"].ToString());
            this.UsuarioAlta.Usuario = (!Utilerias.ValidaColumna(dr, "UsuarioAlta",false) ? "" : dr["UsuarioAlta"].ToString());
            this.UsuarioCambio.Usuario = (!Utilerias.ValidaColumna(dr, "UsuarioCambio",false) ? "" : dr["UsuarioCambio"].ToString());
            this.RazonSocial = (!Utilerias.ValidaColumna(dr, "RazonSocial",false) ? "" : dr["RazonSocial"].ToString());
            this.RFC = (!Utilerias.ValidaColumna(dr, "RFC",false) ? "" : dr["RFC"].ToString());
            this.FolioPedido = (!Utilerias.ValidaColumna(dr, "FolioPedido",false) ? "" : dr["FolioPedido"].ToString());
            this.SeriePedido = (!Utilerias.ValidaColumna(dr, "SeriePedido",false) ? "" : dr["SeriePedido"].ToString());
            this.Url1 = (!Utilerias.ValidaColumna(dr, "Url1",false) ? "" : dr["Url1"].ToString());
            this.Url2 = (!Utilerias.ValidaColumna(dr, "Url2",false) ? "" : dr["Url2"].ToString());
            // Only NumeroCliente and, further down, IdCliente come from the row; other ECliente
            // members keep whatever ECliente's constructor sets.
            this.Cliente.NumeroCliente = (!Utilerias.ValidaColumna(dr, "NumeroCliente",false) ? "" : dr["NumeroCliente"].ToString());
            this.IdPedido = (!Utilerias.ValidaColumna(dr, "IdPedido",false) ? 0 : Convert.ToInt32(dr["IdPedido"]));
            // Each amount is read on its own and none is derived from another. A row with SubTotal
            // 100 and ImporteTotal 116 whose ImporteImpuestos check fails yields ImporteImpuestos
            // = 0, not 16.
            this.SubTotal = (!Utilerias.ValidaColumna(dr, "SubTotal",false) ? 0 : Convert.ToDecimal(dr["SubTotal"]));
            this.ImporteTotal = (!Utilerias.ValidaColumna(dr, "ImporteTotal",false) ? 0 : Convert.ToDecimal(dr["ImporteTotal"]));
            this.ImporteImpuestos = (!Utilerias.ValidaColumna(dr, "ImporteImpuestos",false) ? 0 : Convert.ToDecimal(dr["ImporteImpuestos"]));
            this.CantidadProductos = (!Utilerias.ValidaColumna(dr, "CantidadProductos",false) ? 0 : Convert.ToDecimal(dr["CantidadProductos"]));
            this.Referencia = (!Utilerias.ValidaColumna(dr, "Referencia",false) ? "" : dr["Referencia"].ToString());
            this.NombreEmpresa = (!Utilerias.ValidaColumna(dr, "NombreEmpresa",false) ? "" : dr["NombreEmpresa"].ToString());
            this.IdEmpresa = (!Utilerias.ValidaColumna(dr, "IdEmpresa",false) ? 0 : Convert.ToInt32(dr["IdEmpresa"]));
            this.IdEstatusPedido = (!Utilerias.ValidaColumna(dr, "IdEstatusPedido",false) ? 0 : Convert.ToInt32(dr["IdEstatusPedido"]));
            this.Cliente.IdCliente = (!Utilerias.ValidaColumna(dr, "IdCliente",false) ? 0 : Convert.ToInt32(dr["IdCliente"]));
            // Periodicidad, Anio and Meses are copied as text with ToString, so a numeric column
            // arrives in string form; a 3 becomes "3".
            this.Periodicidad = (!Utilerias.ValidaColumna(dr, "Periodicidad",false) ? "" : dr["Periodicidad"].ToString());
            this.Anio = (!Utilerias.ValidaColumna(dr, "Anio",false) ? "" : dr["Anio"].ToString());
            this.Meses = (!Utilerias.ValidaColumna(dr, "Meses",false) ? "" : dr["Meses"].ToString());
            this.ClaveRegimenFiscal = (!Utilerias.ValidaColumna(dr, "ClaveRegimenFiscal",false) ? "" : dr["ClaveRegimenFiscal"].ToString());
            this.ClaveMotivoCancelacion = (!Utilerias.ValidaColumna(dr, "ClaveMotivoCancelacion",false) ? "" : dr["ClaveMotivoCancelacion"].ToString());
            this.DescripcionMotivoCancelacion = (!Utilerias.ValidaColumna(dr, "DescripcionMotivoCancelacion",false) ? "" : dr["DescripcionMotivoCancelacion"].ToString());
            // When its check fails, UUIDSustitucion is left as an empty string rather than null,
            // like the other string properties read here.
            this.UUIDSustitucion = (!Utilerias.ValidaColumna(dr, "UUIDSustitucion",false) ? "" : dr["UUIDSustitucion"].ToString()); 
        }
    }
}
