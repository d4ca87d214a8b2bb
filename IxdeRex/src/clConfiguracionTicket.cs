/*
 * Holds one printed-ticket configuration, mostly show-or-hide flags plus a few text and number
 * settings, and loads those configurations from a DataTable. ObtenerConfiguracionTicketPorTipo
 * picks one of two ConfiguracionTickets queries depending on whether a company id is given. It
 * then maps every row into a new instance, parsing each flag from the column's text. The
 * two-argument constructor builds an instance with all flags off and all text empty, carrying only
 * a response code and message. The row mapping uses the parameterless constructor and assigns
 * every property itself.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clConfiguracionTicket
    {
        /// <summary>
        /// Set to 0 for every row the loader maps; other codes arrive only through the two-argument
        /// constructor.
        /// </summary>
        public int IdRespuesta { get; set; }
        /// <summary>
        /// Loaded instances get a fixed success text; the constructor with arguments accepts any
        /// text.
        /// </summary>
        public string MensajeRespuesta { get; set; }
        /// <summary>
        /// PK: IdConfiguracionTicket
        /// </summary>
        public int IdConfiguracionTicket { get; set; }
        /// <summary>
        /// Each row's value is copied as is; the method parameter of the same name is what goes to
        /// the query as the filter.
        /// </summary>
        public int TipoConfiguracionTicket { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool Logotipo { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool RazonSocial { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool RFC { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool RegimenFiscal { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool LugarExpedicion { get; set; }
        /// <summary>
        /// Copied as raw text with no parsing; empty when the column is DBNull.
        /// </summary>
        public string FuenteLugarExpedicion { get; set; }
        /// <summary>
        /// Datos para el lugar de expedicion: CALLE | NOEXT | NOINT | COLONIA | CIUDAD | ESTADO | PAIS | CP
        /// </summary>
        public string CamposLugarExpedicion { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool Telefono { get; set; }
        /// <summary>
        /// Text copied unchanged from the MensajePie column.
        /// </summary>
        public string MensajePie { get; set; }
        /// <summary>
        /// FK: IdEmpresa 
        /// </summary>
        public int IdEmpresa { get; set; }

        // Campos para obtener la información de pedidos y ventas
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool TelefonoAlmacen { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool UnidadProducto { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool PrecioUnitario { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool Importe { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool ImporteConLetra { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool SubTotal { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool ImporteImpuestos { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool ImporteIEPS { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool ImporteTotal { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool ImporteFormaPago { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool ReferenciaPedido { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool ObservacionesPedido { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool ObservacionesDetalle { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool CP { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool CorreoContacto { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool CortarPapel { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool AbrirCajon { get; set; }
        /// <summary>
        /// Raw text from the CadenaCortarPapel column, kept exactly as stored; the CortarPapel flag
        /// above is read separately, so this text is loaded whether the flag is on or off.
        /// </summary>
        public string CadenaCortarPapel { get; set; }
        /// <summary>
        /// Loaded the same way as the cut string, independent of the AbrirCajon flag.
        /// </summary>
        public string CadenaAbrirCajon { get; set; }
        
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool DatosCliente { get; set; }
        /// <summary>
        /// Campos del cliente a mostrar en el ticket
        /// </summary>
        public string CamposDatosCliente { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool DiasCredito { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool PorcDescuentoDetalle { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool DesglosarDescuentos { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool DesglosarImpuestos { get; set; }
        /// <summary>
        /// 1: Mostrar - 0: No mostrar
        /// </summary>
        public bool NombreEmpresa { get; set; }
        /// <summary>
        /// Zero when the column is DBNull: ToString of DBNull is empty, and the loader maps empty
        /// text to 0 instead of calling Convert.ToInt32, which would throw on it. A stored 2 comes
        /// through as 2.
        /// </summary>
        public int NumeroDecimalesImportes { get; set; }
        /// <summary>
        /// Same empty-to-0 rule as NumeroDecimalesImportes.
        /// </summary>
        public int NumeroDecimalesUnidades { get; set; }
        /// <summary>
        /// This flag and the two below are parsed from text the same way as the documented flags.
        /// </summary>
        public bool NumeroArticulos { get; set; }
        public bool MovimientosNegativosVenta { get; set; }
        public bool TipoCambio { get; set; }

        /// <summary>
        /// Leaves every property at its type default, with strings null; the row mapping assigns
        /// all of them.
        /// </summary>
        public clConfiguracionTicket() { }

        /// <summary>
        /// Sets every flag to false, every number to 0 and every string to empty, including
        /// IdEmpresa, so only the response code and message carry information.
        /// </summary>
        public clConfiguracionTicket(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.IdConfiguracionTicket = 0;
            this.TipoConfiguracionTicket = 0;
            this.Logotipo = false;
            this.RazonSocial = false;
            this.RFC = false;
            this.RegimenFiscal = false;
            this.LugarExpedicion = false;
            this.FuenteLugarExpedicion = "";
            this.CamposLugarExpedicion = "";
            this.Telefono = false;
            this.MensajePie = "";
            this.IdEmpresa = 0;
            this.TelefonoAlmacen = false;
            this.UnidadProducto = false;
            this.PrecioUnitario = false;
            this.Importe = false;
            this.ImporteConLetra = false;
            this.SubTotal = false;
            this.ImporteImpuestos = false;
            this.ImporteIEPS = false;
            this.ImporteTotal = false;
            this.ImporteFormaPago = false;
            this.ReferenciaPedido = false;
            this.ObservacionesPedido = false;
            this.ObservacionesDetalle = false;
            this.CP = false;
            this.CorreoContacto = false;
            this.CortarPapel = false;
            this.AbrirCajon = false;
            this.CadenaAbrirCajon = "";
            this.CadenaCortarPapel = "";
            this.DatosCliente = false;
            this. CamposDatosCliente = "";
            this.DiasCredito = false;
            this.PorcDescuentoDetalle = false;
            this.DesglosarDescuentos = false;
            this.DesglosarImpuestos = false;
            this.NombreEmpresa = false;
            this.NumeroDecimalesImportes = 0;
            this.NumeroDecimalesUnidades = 0;
            this.NumeroArticulos = false;
            this.MovimientosNegativosVenta = false;
            this.TipoCambio = false;
        }

        /// <summary>
        /// Returns one instance per row, or an empty list when there are none. A null idEmpresa
        /// means the configurations are looked up by user and type; any value, including 0,
        /// switches to the query by company and type.
        /// </summary>
        public List<clConfiguracionTicket> ObtenerConfiguracionTicketPorTipo(int idLicencia, int idUsuario, int TipoConfiguracionTicket, int? idEmpresa)
        {
            List<clConfiguracionTicket> lista = new List<clConfiguracionTicket>();

            // Assigned on both branches below before the loop reads it.
            DataTable dt = null;
            if (idEmpresa == null)
            {
                dt = ConfiguracionTickets.ObtenerConfiguracionTicketPorTipo(idLicencia, idUsuario, TipoConfiguracionTicket);
            }
            else 
            {
                // Convert.ToInt32 unwraps the nullable, which always has a value on this branch.
                dt = ConfiguracionTickets.ObtenerConfiguracionTicketPorEmpresaPorTipo(idLicencia, idUsuario, 
                    Convert.ToInt32(idEmpresa), TipoConfiguracionTicket);
            }

            // Only the row mapping is guarded; an exception from either query above propagates to
            // the caller.
            try 
            {
                // Rows are mapped in the order the table holds them; nothing here sorts them or
                // removes duplicates.
                foreach (DataRow dr in dt.Rows)
                {
                    // Each flag goes through Convert.ToBoolean on the column's text, which accepts
                    // only true or false in any letter case. A bit column, printed as True or
                    // False, parses, while a DBNull, printed as empty, throws into the catch.
                    // NombreEmpresa is read from the NombreEmpresaTicket column, and the two
                    // decimal counts are the only numbers that tolerate an empty value.
                    lista.Add(new clConfiguracionTicket()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Éxito!",
                        IdConfiguracionTicket = Convert.ToInt32(dr["IdConfiguracionTicket"].ToString()),
                        TipoConfiguracionTicket = Convert.ToInt32(dr["TipoConfiguracionTicket"].ToString()),
                        Logotipo = Convert.ToBoolean(dr["Logotipo"].ToString()),
                        RazonSocial = Convert.ToBoolean(dr["RazonSocial"].ToString()),
                        RFC = Convert.ToBoolean(dr["RFC"].ToString()),
                        RegimenFiscal = Convert.ToBoolean(dr["RegimenFiscal"].ToString()),
                        LugarExpedicion = Convert.ToBoolean(dr["LugarExpedicion"].ToString()),
                        FuenteLugarExpedicion = dr["FuenteLugarExpedicion"].ToString(),
                        CamposLugarExpedicion = dr["CamposLugarExpedicion"].ToString(),
                        Telefono = Convert.ToBoolean(dr["Telefono"].ToString()),
                        MensajePie = dr["MensajePie"].ToString(),
                        IdEmpresa = Convert.ToInt32(dr["IdEmpresa"].ToString()),
                        TelefonoAlmacen = Convert.ToBoolean(dr["TelefonoAlmacen"].ToString()),
                        UnidadProducto = Convert.ToBoolean(dr["UnidadProducto"].ToString()),
                        PrecioUnitario = Convert.ToBoolean(dr["PrecioUnitario"].ToString()),
                        Importe = Convert.ToBoolean(dr["Importe"].ToString()),
                        ImporteConLetra = Convert.ToBoolean(dr["ImporteConLetra"].ToString()),
                        SubTotal = Convert.ToBoolean(dr["SubTotal"].ToString()),
                        ImporteImpuestos = Convert.ToBoolean(dr["ImporteImpuestos"].ToString()),
                        ImporteIEPS = Convert.ToBoolean(dr["ImporteIEPS"].ToString()),
                        ImporteTotal = Convert.ToBoolean(dr["ImporteTotal"].ToString()),
                        ImporteFormaPago = Convert.ToBoolean(dr["ImporteFormaPago"].ToString()),
                        ReferenciaPedido = Convert.ToBoolean(dr["ReferenciaPedido"].ToString()),
                        ObservacionesPedido = Convert.ToBoolean(dr["ObservacionesPedido"].ToString()),
                        ObservacionesDetalle = Convert.ToBoolean(dr["ObservacionesDetalle"].ToString()),
                        CP = Convert.ToBoolean(dr["CP"].ToString()),
                        CorreoContacto = Convert.ToBoolean(dr["CorreoContacto"].ToString()),
                        CortarPapel = Convert.ToBoolean(dr["CortarPapel"].ToString()),
                        AbrirCajon = Convert.ToBoolean(dr["AbrirCajon"].ToString()),
                        CadenaCortarPapel = dr["CadenaCortarPapel"].ToString(),
                        CadenaAbrirCajon = dr["CadenaAbrirCajon"].ToString(),
                        DatosCliente = Convert.ToBoolean(dr["DatosCliente"].ToString()),
                        CamposDatosCliente = dr["CamposDatosCliente"].ToString(),
                        DiasCredito = Convert.ToBoolean(dr["DiasCredito"].ToString()),
                        PorcDescuentoDetalle = Convert.ToBoolean(dr["PorcDescuentoDetalle"].ToString()),
                        DesglosarDescuentos = Convert.ToBoolean(dr["DesglosarDescuentos"].ToString()),
                        DesglosarImpuestos = Convert.ToBoolean(dr["DesglosarImpuestos"].ToString()),
                        NombreEmpresa = Convert.ToBoolean(dr["NombreEmpresaTicket"].ToString()),
                        NumeroDecimalesImportes = (dr["NumeroDecimalesImportes"].ToString() == "") ? 0 : Convert.ToInt32(dr["NumeroDecimalesImportes"].ToString()),
                        NumeroDecimalesUnidades = (dr["NumeroDecimalesUnidades"].ToString() == "") ? 0 : Convert.ToInt32(dr["NumeroDecimalesUnidades"].ToString()),
                        NumeroArticulos = Convert.ToBoolean(dr["NumeroArticulos"].ToString()),
                        MovimientosNegativosVenta = Convert.ToBoolean(dr["MovimientosNegativosVenta"].ToString()),
                        TipoCambio = Convert.ToBoolean(dr["TipoCambio"].ToString()),
                    });
                }
            }
            catch (Exception ex)
            {
                // After logging, execution falls through to the return, so the caller gets the
                // instances mapped before the failing row, each still marked with IdRespuesta 0.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clConfiguracionTicket.cs");
            }

            return lista;
        }

    }
}
