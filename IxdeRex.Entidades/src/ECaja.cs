/*
 * Holds one caja record as the data layer returns it. The record carries its warehouse, assigned
 * vendedor, status, default client, audit users and timestamps, document series and folios,
 * CONTPAQ concept settings and two URLs. The parameterless constructor gives a blank instance, and
 * the DataRow constructor fills the same shape from a query row. Both allocate every nested entity
 * first, so later code can write into members such as Almacen.IdAlmacen without null checks.
 * Values are looked up by column name, so the query's column aliases must match the strings used
 * here exactly.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// For binary serialization, every nested entity type held here (EAlmacen, EVendedor,
    /// EEstatusCaja, EUsuario, ECliente, ETipoSistema) must also be serializable.
    /// </summary>
    [Serializable]
    public class ECaja
    {
        public int IdCaja { get; set; }
        public EAlmacen Almacen { get; set; }
        public string Nombre { get; set; }
        public EVendedor Vendedor {get;set;}
        public EEstatusCaja EstatusCaja {get;set;}
        public string IP { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        /// <summary>
        /// The parameterless constructor never sets this or FechaHoraCambio, so they stay
        /// DateTime.MinValue there, while the DataRow constructor falls back to 1900-01-01.
        /// </summary>
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public ECliente ClienteDefault { get; set; }
        public int IdOpcionBuscarProductoDefault { get; set; }
        public int IdTipoPagoDefault { get; set; }
        public int IdInterfazVenta { get; set; }
        public Boolean EditableTipoPago { get; set; }
        public Boolean EditableAplicarPago { get; set; }
        public Boolean ImpresionTicket { get; set; }
        public string Serie { get; set; }
        public int Folio { get; set; }
        public Boolean UsaSerieFolio { get; set; }
        public int TipoCaja { get; set; }
        public Boolean AsociarModalidadPago { get; set; }
        public string SerieCredito { get; set; }
        public int FolioCredito { get; set; }
        public Boolean IncluirDetalleVentasEnCorte { get; set; }
        public ETipoSistema TipoSistema { get; set; }
        /// <summary>
        /// The parameterless constructor sets these four concept ids to 0. The DataRow constructor
        /// never reads them, so after loading from a row they are also 0 until a caller assigns
        /// them.
        /// </summary>
        public int IdConceptoDoctoTimbradoCONTPAQ { get; set; }
        public int IdConceptoDoctoCONTPAQ { get; set; }
        public int IdConceptoDoctoTimbradoCONTPAQCredito { get; set; }
        public int IdConceptoDoctoCONTPAQCredito { get; set; }
        public int IdConceptoDoctoPagoCONTPAQ { get; set; }
        /// <summary>
        /// Neither constructor assigns this code, so it is null unless a caller sets it.
        /// </summary>
        public string CodigoConceptoDoctoPagoCONTPAQ { get; set; }
        public Boolean EnviarPagosCONTPAQ { get; set; }
        public string UrlBascula { get; set; }
        public string SerieFactura { get; set; }
        public string SerieFacturaCredito { get; set; }
        public string UrlImpresionDirecta { get; set; }

        /// <summary>
        /// Builds an empty instance: nested entities are allocated and scalar settings are zero,
        /// empty or false.
        /// </summary>
        public ECaja()
        {
            // Allocated before any scalar so that no member of the returned object is null for
            // callers that navigate into it.
            Almacen = new EAlmacen();
            Vendedor = new EVendedor();
            EstatusCaja = new EEstatusCaja();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            ClienteDefault = new ECliente();
            TipoSistema = new ETipoSistema();
            
            IdCaja = 0;
            Nombre = "";
            IP = "";
            IdConceptoDoctoCONTPAQ = 0;
            IdConceptoDoctoCONTPAQCredito = 0;
            IdConceptoDoctoTimbradoCONTPAQ = 0;
            IdConceptoDoctoTimbradoCONTPAQCredito = 0;
            IdConceptoDoctoPagoCONTPAQ = 0;
            IdInterfazVenta = 0;
            IdOpcionBuscarProductoDefault = 0;
            IdTipoPagoDefault = 0;
            EditableTipoPago = false;
            EditableAplicarPago = false;
            ImpresionTicket = false;
            Serie = "";
            SerieFactura = "";
            SerieFacturaCredito = "";
            Folio = 0;
            UsaSerieFolio = false;
            TipoCaja = 0;
            AsociarModalidadPago = false;
            SerieCredito = "";
            FolioCredito = 0;
            UrlBascula = "";
            AsociarModalidadPago = false;
            SerieCredito = "";
            FolioCredito = 0;
            IncluirDetalleVentasEnCorte = false;
            UrlImpresionDirecta = "";
        }

        /// <summary>
        /// Fills the instance from one row. Any column the row lacks or that
        /// Utilerias.ValidaColumna rejects falls back to 0, "", false or 1900-01-01, so a partial
        /// query still yields a usable object.
        /// </summary>
        public ECaja(DataRow dr)
        {
            Almacen = new EAlmacen();
            Vendedor = new EVendedor();
            EstatusCaja = new EEstatusCaja();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            ClienteDefault = new ECliente();
            TipoSistema = new ETipoSistema();

            // Each line follows the same shape: read the column only when ValidaColumna returns
            // true, otherwise use the default. For example, a row with IdCaja = 12 gives 12, and a
            // rejected column gives 0. If the check passes but the value cannot be converted,
            // Convert throws and construction fails.
            IdCaja = !Utilerias.ValidaColumna(dr, "IdCaja") ? 0 : Convert.ToInt32(dr["IdCaja"]);
            // The caja name comes from the NombreCaja column, not from a column called Nombre.
            Nombre = !Utilerias.ValidaColumna(dr, "NombreCaja") ? "" : dr["NombreCaja"].ToString();
            IP = !Utilerias.ValidaColumna(dr, "IP") ? "" : dr["IP"].ToString();
            // The value is turned into text and parsed back, so the text must be in a form the
            // current culture's date parsing accepts.
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900,1,1) : Convert.ToDateTime(dr["FechaHoraAlta"].ToString());
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? new DateTime(1900,1,1) : Convert.ToDateTime(dr["FechaHoraCambio"].ToString());
            IdOpcionBuscarProductoDefault = !Utilerias.ValidaColumna(dr, "IdOpcionBuscarProductoDefault") ? 0 : Convert.ToInt32(dr["IdOpcionBuscarProductoDefault"]);
            IdTipoPagoDefault = !Utilerias.ValidaColumna(dr, "IdTipoPagoDefault") ? 0 : Convert.ToInt32(dr["IdTipoPagoDefault"]);
            IdInterfazVenta = !Utilerias.ValidaColumna(dr, "IdInterfazVenta") ? 0 : Convert.ToInt32(dr["IdInterfazVenta"]);
            // The && short-circuits, so Convert.ToBoolean is only called after ValidaColumna
            // succeeds; otherwise the flag is false.
            EditableTipoPago = Utilerias.ValidaColumna(dr, "EditableTipoPago") && Convert.ToBoolean(dr["EditableTipoPago"]);
            EditableAplicarPago = Utilerias.ValidaColumna(dr, "EditableAplicarPago") && Convert.ToBoolean(dr["EditableAplicarPago"]);
            ImpresionTicket = Utilerias.ValidaColumna(dr, "ImpresionTicket") && Convert.ToBoolean(dr["ImpresionTicket"]);
            Serie = !Utilerias.ValidaColumna(dr, "Serie") ? "" : dr["Serie"].ToString();
            Folio = !Utilerias.ValidaColumna(dr, "Folio") ? 0 : Convert.ToInt32(dr["Folio"]);
            UsaSerieFolio = Utilerias.ValidaColumna(dr, "UsaSerieFolio") && Convert.ToBoolean(dr["UsaSerieFolio"]);
            TipoCaja = !Utilerias.ValidaColumna(dr, "TipoCaja") ? 0 : Convert.ToInt32(dr["TipoCaja"]);
            AsociarModalidadPago = Utilerias.ValidaColumna(dr, "AsociarModalidadPago") && Convert.ToBoolean(dr["AsociarModalidadPago"]);
            SerieCredito = !Utilerias.ValidaColumna(dr, "SerieCredito") ? "" : dr["SerieCredito"].ToString();
            FolioCredito = !Utilerias.ValidaColumna(dr, "FolioCredito") ? 0 : Convert.ToInt32(dr["FolioCredito"]);
            IncluirDetalleVentasEnCorte = Utilerias.ValidaColumna(dr, "IncluirDetalleVentasEnCorte") && Convert.ToBoolean(dr["IncluirDetalleVentasEnCorte"]);
            EnviarPagosCONTPAQ = Utilerias.ValidaColumna(dr, "EnviarPagosCONTPAQ") && Convert.ToBoolean(dr["EnviarPagosCONTPAQ"]);
            UrlBascula = !Utilerias.ValidaColumna(dr, "UrlBascula") ? "" : dr["UrlBascula"].ToString();
            UrlImpresionDirecta = !Utilerias.ValidaColumna(dr, "UrlImpresionDirecta") ? "" : dr["UrlImpresionDirecta"].ToString();


            // These write through Almacen.Empresa, so that nested object must already exist after
            // new EAlmacen(); otherwise a NullReferenceException stops the constructor.
            Almacen.IdAlmacen = !Utilerias.ValidaColumna(dr, "IdAlmacen") ? 0 : Convert.ToInt32(dr["IdAlmacen"]);
            Almacen.Almacen = !Utilerias.ValidaColumna(dr, "Almacen") ? "" : dr["Almacen"].ToString();
            Almacen.Empresa.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : Convert.ToInt32(dr["IdEmpresa"]);

            Vendedor.IdVendedor = !Utilerias.ValidaColumna(dr, "IdVendedor") ? 0 : Convert.ToInt32(dr["IdVendedor"]);
            // The vendedor's user data arrives flattened with a Vendedor suffix and is written
            // into Vendedor.Usuario and Vendedor.Usuario.Rol, both of which must already exist.
            Vendedor.Usuario.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioVendedor") ? 0 : Convert.ToInt32(dr["IdUsuarioVendedor"]);
            Vendedor.Usuario.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioVendedor") ? "" : dr["UsuarioVendedor"].ToString();
            Vendedor.Usuario.Nombre = !Utilerias.ValidaColumna(dr, "NombreUsuarioVendedor") ? "" : dr["NombreUsuarioVendedor"].ToString();
            Vendedor.Usuario.Rol.IdRol = !Utilerias.ValidaColumna(dr, "IdRolUsuarioVendedor") ? 0 : Convert.ToInt32(dr["IdRolUsuarioVendedor"]);
            // The EsGerente column sets the flag on the vendedor's user, not on the caja itself.
            Vendedor.Usuario.EsGerente = Utilerias.ValidaColumna(dr, "EsGerente") && Convert.ToBoolean(dr["EsGerente"]);  
            
            EstatusCaja.IdEstatusCaja = !Utilerias.ValidaColumna(dr, "IdEstatusCaja") ? 0 : Convert.ToInt32(dr["IdEstatusCaja"]);
            EstatusCaja.EstatusCaja = !Utilerias.ValidaColumna(dr, "EstatusCaja") ? "" : dr["EstatusCaja"].ToString();
            
            // The default client's id comes from IdClienteDefault, but RazonSocial and
            // AliasCliente are read from unprefixed columns.
            ClienteDefault.IdCliente = !Utilerias.ValidaColumna(dr, "IdClienteDefault") ? 0 : Convert.ToInt32(dr["IdClienteDefault"]);
            ClienteDefault.RazonSocial = !Utilerias.ValidaColumna(dr, "RazonSocial") ? "" : dr["RazonSocial"].ToString();
            ClienteDefault.AliasCliente = !Utilerias.ValidaColumna(dr, "AliasCliente") ? "" : dr["AliasCliente"].ToString();
            // The PrecioProductoCliente column is converted with Convert.ToInt32, so a value with
            // a fractional part is rounded to a whole number.
            ClienteDefault.PrecioProducto = !Utilerias.ValidaColumna(dr, "PrecioProductoCliente") ? 0 : Convert.ToInt32(dr["PrecioProductoCliente"]);

            // Only id and login are loaded for the audit users; their other members keep whatever
            // EUsuario's constructor gives them.
            UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            UsuarioAlta.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioAlta") ? "" : dr["UsuarioAlta"].ToString();
            UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio") ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            UsuarioCambio.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioCambio") ? "" : dr["UsuarioCambio"].ToString();
            TipoSistema.IdTipoSistema = !Utilerias.ValidaColumna(dr, "IdTipoSistema") ? 0 : Convert.ToInt32(dr["IdTipoSistema"]);
            TipoSistema.TipoSistema = !Utilerias.ValidaColumna(dr, "TipoSistema") ? "" : dr["TipoSistema"].ToString();
            // Each assignment reads its own column and depends on no earlier one, so the order of
            // these lines can change without effect.
            SerieFactura = !Utilerias.ValidaColumna(dr, "SerieFactura") ? "" : dr["SerieFactura"].ToString();
            SerieFacturaCredito = !Utilerias.ValidaColumna(dr, "SerieFacturaCredito") ? "" : dr["SerieFacturaCredito"].ToString();
        }


    }
}
