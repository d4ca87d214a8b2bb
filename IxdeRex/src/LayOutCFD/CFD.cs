/*
 * Turns invoice data held in public fields into pipe-delimited text, one record per line, each
 * line starting with a numeric record code such as 0000, 0100, 1000, 2010, 3302 or 9999. A caller
 * first sets tipoDocumentoIdea. It then fills the fields through EstablecerDatosCFD or
 * EstablecerDatosCFDConSerie (configuration, totals, place of issue, adenda address),
 * EstablecerDatosEmisor and EstablecerDatosReceptor, and last calls one of the Generar methods,
 * which read those fields through the GetLinea helpers. EstablecerDatosReceptor reads versionCFD
 * and lugarExpedicionCFD, so it must run after the configuration step. The bool-returning
 * Establecer methods log failed lookups through IxdeRex.Sql.RegistrarError and return false, and
 * each Generar method escapes quotes, apostrophes and angle brackets in its finished text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxdeRex.LayOutCFD
{
    /// <summary>
    /// Holds one document's state in public fields that the setup methods write and the line
    /// builders read. Fields are not reset between documents except where a method clears them
    /// explicitly: adendaC15 to adendaC19 in EstablecerDatosCFDConSerie, and adendaC24 and
    /// adendaC25 in the generators. Reusing an instance can therefore carry values from one
    /// document into the next.
    /// </summary>
    public class CFD
    {
        /// <summary>
        /// Selects which configuration row applies, because both EstablecerDatosCFD methods filter
        /// vwConfiguracionesCFDs on it, and it is written as the second field of the 0000 record.
        /// Set it before calling either of those methods, or the default 0 is what the query
        /// filters on.
        /// </summary>
        public int tipoDocumentoIdea = 0;

        /// <summary>
        /// Loads the active configuration for the company and document type and copies header
        /// values from it and from the caller. It computes subtotal, discount and total from the
        /// order (payment receipts skip totals) and builds lugarExpedicionCFD and the adenda
        /// address. Returns false after logging when the configuration, document, company or
        /// warehouse is missing, or when any step throws; fields set before the failure keep their
        /// new values.
        /// </summary>
        public bool EstablecerDatosCFD(int idLicencia, int idUsuario, int idEmpresa, int idTipoDoc, int idDocumento, int folio, DateTime fecha, string formaPago, string metodoDePago, string numCtaPago, string motivoDescuento, string claveFormaPago, string claveMetodoPago, string claveUsoCFDI, string claveMoneda, decimal valorTipoCambio)
        {
            try
            {
                // Only rows with Baja = 0 count, and only the first returned row is used, so
                // duplicate active configurations resolve to whichever row the view returns first.
                DataTable dt = IxdeRex.Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionesCFDs WHERE IdEmpresa = @IdEmpresa and IdTipoDocumento = @IdTipoDocumento and TipoDocumentoIdea = @TipoDocumentoIdea AND Baja = 0",
                new IxdeRex.Sql.Parametro[] { new IxdeRex.Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                                                   new IxdeRex.Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, idTipoDoc),
                                                   new IxdeRex.Sql.Parametro("@TipoDocumentoIdea", SqlDbType.Int, tipoDocumentoIdea)});
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    // The version text is compared with "4.0" and "3.3" throughout the line
                    // builders, so it must match one of those strings exactly for the expected
                    // fields to be written.
                    versionCFD = dr["Version"].ToString();
                    // The series comes from configuration here, unlike EstablecerDatosCFDConSerie,
                    // where the caller supplies it.
                    serieCFD = dr["Serie"].ToString();
                    folioCFD = folio;
                    dfechaCFD = fecha;
                    // Convert.ToInt32 throws on DBNull, and the outer catch turns that into a
                    // logged false result.
                    noAprobacionCFD = Convert.ToInt32(dr["NoAprobacion"]);
                    anoAprobacionCFD = Convert.ToInt32(dr["AnoAprobacion"]);
                    formaPagoCFD = formaPago;
                    noCertificadoCFD = dr["NoCertificado"].ToString();
                    tipoDeComprobanteCFD = dr["EfectoDelComprobante"].ToString();
                    metodoDePagoCFD = metodoDePago;
                    numCtaPagoCFD = numCtaPago;
                    // Both tax flags come from configuration through Convert.ToBoolean, which also
                    // throws on DBNull.
                    impuestosRetenidos = Convert.ToBoolean(dr["ImpuestosRetenidos"]);
                    impuestosTrasladados = Convert.ToBoolean(dr["ImpuestosTrasladados"]);
                    motivoDescuentoCFD = motivoDescuento;
                    claveTipoComprobanteCFD = dr["ClaveTipoComprobanteSAT"].ToString();
                    claveFormaPagoCFD = claveFormaPago;
                    claveMetodoPagoCFD = claveMetodoPago;
                    claveUsoCFDICFD = claveUsoCFDI;
                    // An empty currency key falls back to MXN. A null key is not equal to "" and
                    // stays null, which then makes the next step format the exchange rate as for a
                    // foreign currency.
                    claveMonedaCFD = claveMoneda == "" ? "MXN" : claveMoneda;
                    valorTipoCambioCFD = valorTipoCambio;
                    // The exchange-rate text stays empty for MXN, so the 0100 record carries an
                    // empty field. Otherwise Math.Round to two places uses banker's rounding:
                    // 17.125 becomes "17.12" and 17.135 becomes "17.14", unlike the away-from-zero
                    // rounding used for amounts.
                    sValorTipoCambioCFD = claveMonedaCFD == "MXN" ? "" : Math.Round(valorTipoCambioCFD, 2).ToString();

                    DataTable dtt;
                    // The document type's Descripcion text chooses both the adenda labels and the
                    // data source below. When the type is not found it is "", which matches no
                    // case and falls to the defaults.
                    DataTable dtTipoDoc = TiposDocumentos.ObtenerTipoDocumento(idLicencia, idUsuario, idTipoDoc);
                    string tipoDocPOS = dtTipoDoc.Rows.Count > 0 ? dtTipoDoc.Rows[0]["Descripcion"].ToString() : "";
                    // Sets the two adenda labels written near the end of each 9999 record.
                    // adendaC120 is "CFDI" for the five invoice-like types and "NT" otherwise, and
                    // adendaC121 is a fixed short label or the description itself. The
                    // TRANSFERENCIA to COMPRA cases give the same result as default.
                    switch (tipoDocPOS)
                    {
                        case "VENTA":
                            adendaC121 = "FACTURA";
                            adendaC120 = "CFDI";
                            break;
                        case "NOTA DE CREDITO":
                            adendaC121 = "NOTA CREDITO";
                            adendaC120 = "CFDI";
                            break;
                        case "RECIBO DE HONORARIOS":
                            adendaC121 = "RECIBO H.";
                            adendaC120 = "CFDI";
                            break;
                        case "RECEPCION DE PAGOS":
                            adendaC121 = "REP";
                            adendaC120 = "CFDI";
                            break;
                        case "FACTURA GLOBAL":
                            adendaC121 = tipoDocPOS;
                            adendaC120 = "CFDI";
                            break;
                        case "TRANSFERENCIA":
                        case "AJUSTE":
                        case "DEVOLUCION":
                        case "COTIZACION":
                        case "COMPRA":
                            adendaC121 = tipoDocPOS;
                            adendaC120 = "NT";
                            break;
                        default:
                            adendaC121 = tipoDocPOS;
                            adendaC120 = "NT";
                            break;
                    }

                    // Chooses where amounts and place of issue come from. Payment receipts read
                    // the receipt record and set no amounts; every other type reads the order
                    // identified by idDocumento.
                    switch (tipoDocPOS)
                    {
                        case "RECEPCION DE PAGOS":
                            // subtotalCFD, descuentoCFD and totalCFD are not touched on this path,
                            // so they keep whatever values the instance already had.
                            dtt = RecepcionesPagos.ObtenerRecepcionPago(idLicencia, idUsuario, idDocumento);
                            if (dtt.Rows.Count > 0)
                            {
                                DataRow dr1 = dtt.Rows[0];
                                //Datos de la empresa/almacén que emite
                                if (dr["FuenteLugarExpedicion"].ToString() == "E" || (dr["FuenteLugarExpedicion"].ToString() == "A"))
                                {
                                    // For a payment receipt the place of issue comes from the
                                    // company row even when the configuration says A, so warehouse
                                    // addresses are not used in this branch.
                                    DataTable dtua = Empresas.ObtenerEmpresa(idLicencia, idUsuario, idEmpresa);
                                    // Cleared before the lookup so the loop below builds it from
                                    // scratch rather than appending to an earlier value.
                                    lugarExpedicionCFD = "";
                                    if (dtua.Rows.Count > 0)
                                    {
                                        // LugarExpedicion in the configuration is a list of column
                                        // names separated by ", ". Each name is looked up in the
                                        // company row and the values are joined the same way: "CP"
                                        // yields just the postal code, while "Ciudad, CP" yields
                                        // city and postal code joined by ", ". A name that is not
                                        // a column of the row throws ArgumentException, which the
                                        // outer catch logs.
                                        string[] split = dr["LugarExpedicion"].ToString().Split(new string[] { ", " }, StringSplitOptions.None);
                                        for (int i = 0; i < split.Length; i++)
                                        {
                                            // The ?. only guards a null cell. An empty database
                                            // cell comes back as DBNull, whose ToString() gives
                                            // "", so it contributes an empty segment between
                                            // commas.
                                            lugarExpedicionCFD = lugarExpedicionCFD + dtua.Rows[0][split[i]]?.ToString() + ", ";
                                        }
                                        // Drops the final ", " that the loop appends after every
                                        // value. Split returns at least one element, so the string
                                        // is at least two characters long here.
                                        lugarExpedicionCFD = lugarExpedicionCFD.Substring(0, lugarExpedicionCFD.Length - 2);
                                    }
                                    else
                                    {
                                        // A missing company fails the whole call, while the fields
                                        // already copied from configuration stay set.
                                        IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, "No existe la empresa", "Empresa:" + idEmpresa.ToString(), "LayoutCFD.cs");
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, "No existe el documento", "Pedido:" + idDocumento.ToString(), "LayoutCFD.cs");
                                return false;
                            }
                            break;
                        default:
                            // Every type other than a payment receipt, including an empty or
                            // unknown description, is treated as an order here.
                            dtt = Pedidos.ObtenerPedido(idLicencia, idUsuario, idDocumento);
                            if (dtt.Rows.Count > 0)
                            {
                                DataRow dr1 = dtt.Rows[0];
                                // Amounts are rounded to two places away from zero, so 10.005
                                // becomes 10.01 and -10.005 becomes -10.01.
                                subtotalCFD = Decimal.Round(Convert.ToDecimal(dr1["SubTotalBase"]), 2, MidpointRounding.AwayFromZero);
                                descuentoCFD = Decimal.Round(Convert.ToDecimal(dr1["ImporteDescuento"]), 2, MidpointRounding.AwayFromZero);

                                // The total is built as subtotal minus discount, plus transferred
                                // taxes, minus withheld taxes: 100.00 - 10.00 + 14.40 - 1.00 =
                                // 103.40. Rows whose Tipo is neither "Trasladado" nor "Retenido"
                                // do not change it.
                                totalCFD = subtotalCFD - descuentoCFD;
                                DataTable dtImp = IxdeRex.DetallePedidoImpuestos.ObtenerDetallePedidoImpuestosResumenADesglosar(idLicencia, idUsuario, idDocumento);

                                foreach (DataRow dr2 in dtImp.Rows)
                                {
                                    // Each tax is rounded to four places and then to two, both
                                    // away from zero. This can differ from rounding straight to
                                    // two places: 1.23495 becomes 1.2350 and then 1.24, while
                                    // direct rounding gives 1.23. GetLineasTotalTraslados and
                                    // GetLineasTotalRetenciones use the same double rounding for
                                    // their records.
                                    if (dr2["Tipo"].ToString() == "Trasladado") totalCFD += Decimal.Round(Decimal.Round(Convert.ToDecimal(dr2["Importe"]), 4, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                    if (dr2["Tipo"].ToString() == "Retenido") totalCFD -= Decimal.Round(Decimal.Round(Convert.ToDecimal(dr2["Importe"]), 4, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                }

                                //Datos usados en la Adenda
                                if (dr["FuenteLugarExpedicion"].ToString() == "E")
                                {
                                    // The adenda address uses the company stored on the order,
                                    // while the place of issue further down uses the idEmpresa
                                    // argument. The two can differ if the order carries another
                                    // company id.
                                    DataTable dttE = Empresas.ObtenerEmpresa(idLicencia, idUsuario, Convert.ToInt32(dr1["IdEmpresa"]));
                                    adendaC15 = dr1["NombreEmpresa"].ToString();
                                    if (dttE != null && dttE.Rows.Count > 0)
                                    {
                                        DataRow drEmp = dttE.Rows[0];
                                        // Joins street, exterior and interior number with ", ",
                                        // skipping empty parts: "Main St", "12", "" gives "Main
                                        // St, 12".
                                        adendaC16 = drEmp["Calle"].ToString() + (drEmp["NoExt"].ToString() == "" ? "" : ", " + drEmp["NoExt"].ToString()) + (drEmp["NoInt"].ToString() == "" ? "" : ", " + drEmp["NoInt"].ToString());
                                        adendaC17 = drEmp["Colonia"].ToString();
                                        // City, state and country are joined the same way, so a
                                        // row with only a city yields just the city.
                                        adendaC18 = drEmp["Ciudad"].ToString() + (drEmp["Estado"].ToString() == "" ? "" : ", " + drEmp["Estado"].ToString()) + (drEmp["Pais"].ToString() == "" ? "" : ", " + drEmp["Pais"].ToString());
                                        adendaC19 = drEmp["CP"].ToString();
                                    }
                                }
                                else if (dr["FuenteLugarExpedicion"].ToString() == "A")
                                {
                                    // The warehouse branch takes the name from the order's Almacen
                                    // column and the address from the warehouse of the order's
                                    // IdAlmacen. If that warehouse is not found, only the name is
                                    // set.
                                    DataTable dttA = Almacenes.ObtenerAlmacen(idLicencia, idUsuario, Convert.ToInt32(dr1["IdAlmacen"]));
                                    adendaC15 = dr1["Almacen"].ToString();
                                    if (dttA.Rows.Count > 0)
                                    {
                                        DataRow drAlm = dttA.Rows[0];
                                        adendaC16 = drAlm["Calle"].ToString() + (drAlm["NoExt"].ToString() == "" ? "" : ", " + drAlm["NoExt"].ToString()) + (drAlm["NoInt"].ToString() == "" ? "" : ", " + drAlm["NoInt"].ToString());
                                        adendaC17 = drAlm["Colonia"].ToString();
                                        adendaC18 = drAlm["Ciudad"].ToString() + (drAlm["Estado"].ToString() == "" ? "" : ", " + drAlm["Estado"].ToString()) + (drAlm["Pais"].ToString() == "" ? "" : ", " + drAlm["Pais"].ToString());
                                        adendaC19 = drAlm["CP"].ToString();
                                    }
                                }

                                //Datos de la empresa/almacén que emite
                                if (dr["FuenteLugarExpedicion"].ToString() == "E")
                                {
                                    // The place of issue is rebuilt separately from the adenda
                                    // address above, using the configured column list. With E it
                                    // reads the company given by idEmpresa.
                                    DataTable dttLE = Empresas.ObtenerEmpresa(idLicencia, idUsuario, idEmpresa);
                                    lugarExpedicionCFD = "";
                                    if (dttLE.Rows.Count > 0)
                                    {
                                        string[] split = dr["LugarExpedicion"].ToString().Split(new string[] { ", " }, StringSplitOptions.None);
                                        for (int i = 0; i < split.Length; i++)
                                        {
                                            lugarExpedicionCFD = lugarExpedicionCFD + dttLE.Rows[0][split[i]]?.ToString() + ", ";
                                        }
                                        lugarExpedicionCFD = lugarExpedicionCFD.Substring(0, lugarExpedicionCFD.Length - 2);
                                    }
                                    else
                                    {
                                        IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, "No existe la empresa", "Empresa:" + idEmpresa.ToString(), "LayoutCFD.cs");
                                        return false;
                                    }
                                }
                                else if (dr["FuenteLugarExpedicion"].ToString() == "A")
                                {
                                    // With A the warehouse record is fetched again for the place
                                    // of issue. A missing warehouse fails the call here, even
                                    // though the adenda step above let it pass.
                                    DataTable dttla = Almacenes.ObtenerAlmacen(idLicencia, idUsuario, Convert.ToInt32(dr1["IdAlmacen"]));
                                    lugarExpedicionCFD = "";
                                    if (dttla.Rows.Count > 0)
                                    {
                                        string[] split = dr["LugarExpedicion"].ToString().Split(new string[] { ", " }, StringSplitOptions.None);
                                        for (int i = 0; i < split.Length; i++)
                                        {
                                            lugarExpedicionCFD = lugarExpedicionCFD + dttla.Rows[0][split[i]]?.ToString() + ", ";
                                        }
                                        lugarExpedicionCFD = lugarExpedicionCFD.Substring(0, lugarExpedicionCFD.Length - 2);
                                    }
                                    else
                                    {
                                        IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, "No existe el almacén", "Almacén:" + dr1["IdAlmacen"].ToString(), "LayoutCFD.cs");
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                // Without an order for idDocumento no amounts can be computed, so
                                // the call fails after logging.
                                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, "No existe el documento", "Pedido:" + idDocumento.ToString(), "LayoutCFD.cs");
                                return false;
                            }
                            break;
                    }

                    // Each text that ends up in a record has CR/LF turned into spaces and every
                    // pipe turned into the token ¿66!, because pipes separate fields and a newline
                    // would end the record. adendaC15 to adendaC19 are not cleared in this method,
                    // so on paths that do not set them they keep earlier values.
                    lugarExpedicionCFD = lugarExpedicionCFD.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                    adendaC15 = adendaC15.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                    adendaC16 = adendaC16.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                    adendaC17 = adendaC17.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                    adendaC18 = adendaC18.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                    adendaC19 = adendaC19.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                    adendaC120 = adendaC120.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                    adendaC121 = adendaC121.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");

                }
                else
                {
                    // With no active configuration for the company and document type, nothing is
                    // set and the call fails.
                    IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, "No existe la configuración de CFD", "IdEmpresa:" + idEmpresa.ToString() + "|IdTipoDoc:" + idTipoDoc.ToString(), "LayoutCFD.cs");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Exceptions from conversions, missing columns or data access end here.
                // ex.ToString() puts the stack trace into the log as well.
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "LayoutCFD.cs");
                return false;
            }
        }

        /// <summary>
        /// Variant that takes the series from the caller and also handles quotations and global
        /// invoices. Types other than VENTA, RECEPCION DE PAGOS, COTIZACION and FACTURA GLOBAL
        /// match no case, so amounts and place of issue stay as they were and the call still
        /// returns true. idFactura is read only for FACTURA GLOBAL.
        /// </summary>
        public bool EstablecerDatosCFDConSerie(int idLicencia, int idUsuario, int idEmpresa, int idTipoDoc, int idDocumento, int folio, DateTime fecha, string formaPago, string metodoDePago, string numCtaPago, string motivoDescuento, string claveFormaPago, string claveMetodoPago, string claveUsoCFDI, string claveMoneda, decimal valorTipoCambio, string serie, int idFactura = 0)
        {
            try
            {
                // Set before the query, so it stays true even when the call later fails.
                conSerie = true;
                DataTable dt = IxdeRex.Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionesCFDs WHERE IdEmpresa = @IdEmpresa and IdTipoDocumento = @IdTipoDocumento and TipoDocumentoIdea = @TipoDocumentoIdea AND Baja = 0",
                new IxdeRex.Sql.Parametro[] { new IxdeRex.Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                                                   new IxdeRex.Sql.Parametro("@IdTipoDocumento", SqlDbType.Int, idTipoDoc),
                                                   new IxdeRex.Sql.Parametro("@TipoDocumentoIdea", SqlDbType.Int, tipoDocumentoIdea)});

                // The adenda address fields are cleared up front, so types that do not set them
                // emit empty values instead of values left from an earlier document.
                adendaC15 = "";
                adendaC16 = "";
                adendaC17 = "";
                adendaC18 = "";
                adendaC19 = "";

                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    versionCFD = dr["Version"].ToString();
                    // The caller's series replaces the configured one.
                    serieCFD = serie;
                    folioCFD = folio;
                    dfechaCFD = fecha;
                    noAprobacionCFD = Convert.ToInt32(dr["NoAprobacion"]);
                    anoAprobacionCFD = Convert.ToInt32(dr["AnoAprobacion"]);
                    formaPagoCFD = formaPago;
                    noCertificadoCFD = dr["NoCertificado"].ToString();
                    tipoDeComprobanteCFD = dr["EfectoDelComprobante"].ToString();
                    metodoDePagoCFD = metodoDePago;
                    numCtaPagoCFD = numCtaPago;
                    impuestosRetenidos = Convert.ToBoolean(dr["ImpuestosRetenidos"]);
                    impuestosTrasladados = Convert.ToBoolean(dr["ImpuestosTrasladados"]);
                    motivoDescuentoCFD = motivoDescuento;
                    claveTipoComprobanteCFD = dr["ClaveTipoComprobanteSAT"].ToString();
                    claveFormaPagoCFD = claveFormaPago;
                    claveMetodoPagoCFD = claveMetodoPago;
                    claveUsoCFDICFD = claveUsoCFDI;
                    claveMonedaCFD = claveMoneda == "" ? "MXN" : claveMoneda;
                    valorTipoCambioCFD = valorTipoCambio;
                    sValorTipoCambioCFD = claveMonedaCFD == "MXN" ? "" : Math.Round(valorTipoCambioCFD, 2).ToString();

                    DataTable dtTipoDoc = TiposDocumentos.ObtenerTipoDocumento(idLicencia, idUsuario, idTipoDoc);
                    string tipoDocPOS = dtTipoDoc.Rows.Count > 0 ? dtTipoDoc.Rows[0]["Descripcion"].ToString() : "";
                    switch (tipoDocPOS)
                    {
                        case "VENTA":
                            adendaC121 = "FACTURA";
                            adendaC120 = "CFDI";
                            break;
                        case "NOTA DE CREDITO":
                            adendaC121 = "NOTA CREDITO";
                            adendaC120 = "CFDI";
                            break;
                        case "RECIBO DE HONORARIOS":
                            adendaC121 = "RECIBO H.";
                            adendaC120 = "CFDI";
                            break;
                        case "RECEPCION DE PAGOS":
                            adendaC121 = "REP";
                            adendaC120 = "CFDI";
                            break;
                        case "FACTURA GLOBAL":
                            adendaC121 = tipoDocPOS;
                            adendaC120 = "CFDI";
                            break;
                        case "TRANSFERENCIA":
                        case "AJUSTE":
                        case "DEVOLUCION":
                        case "COTIZACION":
                        case "COMPRA":
                            adendaC121 = tipoDocPOS;
                            adendaC120 = "NT";
                            break;
                        default:
                            adendaC121 = tipoDocPOS;
                            adendaC120 = "NT";
                            break;
                    }

                    DataTable dtt;
                    // Holds whichever company or warehouse table supplies the adenda address in
                    // the VENTA case.
                    DataTable dtLugarExpedicion;
                    //Si la factura es una venta usar la ubicación de la empresa/almacén de la venta CFD
                    switch (tipoDocPOS)
                    {
                        // Only the VENTA description takes the order path here, whereas
                        // EstablecerDatosCFD sends every non-payment type there.
                        case "VENTA":
                            dtt = Pedidos.ObtenerPedido(idLicencia, idUsuario, idDocumento);
                            if (dtt.Rows.Count > 0)
                            {
                                DataRow dr1 = dtt.Rows[0];
                                subtotalCFD = Decimal.Round(Convert.ToDecimal(dr1["SubTotalBase"]), 2, MidpointRounding.AwayFromZero);
                                descuentoCFD = Decimal.Round(Convert.ToDecimal(dr1["ImporteDescuento"]), 2, MidpointRounding.AwayFromZero);

                                // Same total rule as EstablecerDatosCFD: subtotal minus discount,
                                // plus transferred and minus withheld taxes, each tax
                                // double-rounded to four and then two places.
                                totalCFD = subtotalCFD - descuentoCFD;
                                DataTable dtImp = IxdeRex.DetallePedidoImpuestos.ObtenerDetallePedidoImpuestosResumenADesglosar(idLicencia, idUsuario, idDocumento);

                                foreach (DataRow dr2 in dtImp.Rows)
                                {
                                    if (dr2["Tipo"].ToString() == "Trasladado") totalCFD += Decimal.Round(Decimal.Round(Convert.ToDecimal(dr2["Importe"]), 4, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                    if (dr2["Tipo"].ToString() == "Retenido") totalCFD -= Decimal.Round(Decimal.Round(Convert.ToDecimal(dr2["Importe"]), 4, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                                }

                                //Datos de la empresa/almacén que emite
                                if (dr["FuenteLugarExpedicion"].ToString() == "E")
                                {
                                    // With E the adenda block reads the company stored on the
                                    // order, not the idEmpresa argument.
                                    dtLugarExpedicion = Empresas.ObtenerEmpresa(idLicencia, idUsuario, Convert.ToInt32(dr1["IdEmpresa"]));
                                    adendaC15 = dr1["NombreEmpresa"].ToString();
                                    if (dtLugarExpedicion != null && dtLugarExpedicion.Rows.Count > 0)
                                    {
                                        DataRow drEmp = dtLugarExpedicion.Rows[0];
                                        adendaC16 = drEmp["Calle"].ToString() + (drEmp["NoExt"].ToString() == "" ? "" : ", " + drEmp["NoExt"].ToString()) + (drEmp["NoInt"].ToString() == "" ? "" : ", " + drEmp["NoInt"].ToString());
                                        adendaC17 = drEmp["Colonia"].ToString();
                                        adendaC18 = drEmp["Ciudad"].ToString() + (drEmp["Estado"].ToString() == "" ? "" : ", " + drEmp["Estado"].ToString()) + (drEmp["Pais"].ToString() == "" ? "" : ", " + drEmp["Pais"].ToString());
                                        adendaC19 = drEmp["CP"].ToString();
                                    }
                                }
                                else if (dr["FuenteLugarExpedicion"].ToString() == "A")
                                {
                                    dtLugarExpedicion = Almacenes.ObtenerAlmacen(idLicencia, idUsuario, Convert.ToInt32(dr1["IdAlmacen"]));
                                    adendaC15 = dr1["Almacen"].ToString();
                                    if (dtLugarExpedicion.Rows.Count > 0)
                                    {
                                        DataRow drAlm = dtLugarExpedicion.Rows[0];
                                        adendaC16 = drAlm["Calle"].ToString() + (drAlm["NoExt"].ToString() == "" ? "" : ", " + drAlm["NoExt"].ToString()) + (drAlm["NoInt"].ToString() == "" ? "" : ", " + drAlm["NoInt"].ToString());
                                        adendaC17 = drAlm["Colonia"].ToString();
                                        adendaC18 = drAlm["Ciudad"].ToString() + (drAlm["Estado"].ToString() == "" ? "" : ", " + drAlm["Estado"].ToString()) + (drAlm["Pais"].ToString() == "" ? "" : ", " + drAlm["Pais"].ToString());
                                        adendaC19 = drAlm["CP"].ToString();
                                    }
                                }

                                // With E the place of issue comes from the idEmpresa argument, not
                                // from the order's company.
                                if (dr["FuenteLugarExpedicion"].ToString() == "E")
                                {
                                    DataTable dttLE = Empresas.ObtenerEmpresa(idLicencia, idUsuario, idEmpresa);
                                    lugarExpedicionCFD = "";
                                    if (dttLE.Rows.Count > 0)
                                    {
                                        string[] split = dr["LugarExpedicion"].ToString().Split(new string[] { ", " }, StringSplitOptions.None);
                                        for (int i = 0; i < split.Length; i++)
                                        {
                                            lugarExpedicionCFD = lugarExpedicionCFD + dttLE.Rows[0][split[i]]?.ToString() + ", ";
                                        }
                                        lugarExpedicionCFD = lugarExpedicionCFD.Substring(0, lugarExpedicionCFD.Length - 2);
                                    }
                                    else
                                    {
                                        IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, "No existe la empresa", "Empresa:" + idEmpresa.ToString(), "LayoutCFD.cs");
                                        return false;
                                    }
                                }
                                else if (dr["FuenteLugarExpedicion"].ToString() == "A")
                                {
                                    DataTable dttla = Almacenes.ObtenerAlmacen(idLicencia, idUsuario, Convert.ToInt32(dr1["IdAlmacen"]));
                                    lugarExpedicionCFD = "";
                                    if (dttla.Rows.Count > 0)
                                    {
                                        string[] split = dr["LugarExpedicion"].ToString().Split(new string[] { ", " }, StringSplitOptions.None);
                                        for (int i = 0; i < split.Length; i++)
                                        {
                                            lugarExpedicionCFD = lugarExpedicionCFD + dttla.Rows[0][split[i]]?.ToString() + ", ";
                                        }
                                        lugarExpedicionCFD = lugarExpedicionCFD.Substring(0, lugarExpedicionCFD.Length - 2);
                                    }
                                    else
                                    {
                                        IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, "No existe el almacén", "Almacén:" + dr1["IdAlmacen"].ToString(), "LayoutCFD.cs");
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, "No existe el documento", "Pedido:" + idDocumento.ToString(), "LayoutCFD.cs");
                                return false;
                            }
                            break;
                        case "RECEPCION DE PAGOS":
                            // Payment receipts again take the place of issue from the company for
                            // both E and A, and set no amounts.
                            dtt = RecepcionesPagos.ObtenerRecepcionPago(idLicencia, idUsuario, idDocumento);
                            if (dtt.Rows.Count > 0)
                            {
                                DataRow dr1 = dtt.Rows[0];
                                //Datos de la empresa/almacén que emite
                                if (dr["FuenteLugarExpedicion"].ToString() == "E" || (dr["FuenteLugarExpedicion"].ToString() == "A"))
                                {
                                    DataTable dtua = Empresas.ObtenerEmpresa(idLicencia, idUsuario, idEmpresa);
                                    lugarExpedicionCFD = "";
                                    if (dtua.Rows.Count > 0)
                                    {
                                        string[] split = dr["LugarExpedicion"].ToString().Split(new string[] { ", " }, StringSplitOptions.None);
                                        for (int i = 0; i < split.Length; i++)
                                        {
                                            lugarExpedicionCFD = lugarExpedicionCFD + dtua.Rows[0][split[i]]?.ToString() + ", ";
                                        }
                                        lugarExpedicionCFD = lugarExpedicionCFD.Substring(0, lugarExpedicionCFD.Length - 2);
                                    }
                                    else
                                    {
                                        IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, "No existe la empresa", "Empresa:" + idEmpresa.ToString(), "LayoutCFD.cs");
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, "No existe el documento", "Pedido:" + idDocumento.ToString(), "LayoutCFD.cs");
                                return false;
                            }
                            break;
                        case "COTIZACION":
                            // Quotations read their own record. The warehouse is fetched once and
                            // reused for both the adenda address and the place of issue.
                            dtt = Cotizaciones.ObtenerCotizacion(idLicencia, idUsuario, idDocumento);
                            if (dtt.Rows.Count > 0)
                            {
                                DataRow dr1 = dtt.Rows[0];
                                // Fetched before the E/A test, so it runs even when the company is
                                // the source. Convert.ToInt32 throws on a DBNull IdAlmacen, and
                                // the outer catch turns that into false.
                                DataTable dtAlmacen = Almacenes.ObtenerAlmacen(idLicencia, idUsuario, Convert.ToInt32(dr1["IdAlmacen"]));
                                if (dr["FuenteLugarExpedicion"].ToString() == "E")
                                {
                                    DataTable dttE = Empresas.ObtenerEmpresa(idLicencia, idUsuario, Convert.ToInt32(dr1["IdEmpresa"]));
                                    adendaC15 = dr1["NombreEmpresa"].ToString();
                                    if (dttE != null && dttE.Rows.Count > 0)
                                    {
                                        DataRow drEmp = dttE.Rows[0];
                                        adendaC16 = drEmp["Calle"].ToString() + (drEmp["NoExt"].ToString() == "" ? "" : ", " + drEmp["NoExt"].ToString()) + (drEmp["NoInt"].ToString() == "" ? "" : ", " + drEmp["NoInt"].ToString());
                                        adendaC17 = drEmp["Colonia"].ToString();
                                        adendaC18 = drEmp["Ciudad"].ToString() + (drEmp["Estado"].ToString() == "" ? "" : ", " + drEmp["Estado"].ToString()) + (drEmp["Pais"].ToString() == "" ? "" : ", " + drEmp["Pais"].ToString());
                                        adendaC19 = drEmp["CP"].ToString();
                                    }
                                }
                                else if (dr["FuenteLugarExpedicion"].ToString() == "A")
                                {
                                    // The adenda name comes from the quotation's Almacen column. A
                                    // missing warehouse leaves only the name set.
                                    adendaC15 = dr1["Almacen"].ToString();
                                    if (dtAlmacen.Rows.Count > 0)
                                    {
                                        DataRow drAlm = dtAlmacen.Rows[0];
                                        adendaC16 = drAlm["Calle"].ToString() + (drAlm["NoExt"].ToString() == "" ? "" : ", " + drAlm["NoExt"].ToString()) + (drAlm["NoInt"].ToString() == "" ? "" : ", " + drAlm["NoInt"].ToString());
                                        adendaC17 = drAlm["Colonia"].ToString();
                                        adendaC18 = drAlm["Ciudad"].ToString() + (drAlm["Estado"].ToString() == "" ? "" : ", " + drAlm["Estado"].ToString()) + (drAlm["Pais"].ToString() == "" ? "" : ", " + drAlm["Pais"].ToString());
                                        adendaC19 = drAlm["CP"].ToString();
                                    }
                                }
                                // Unlike orders, a quotation's total is its stored ImporteTotal
                                // rounded to two places, not a sum rebuilt from tax rows.
                                subtotalCFD = Decimal.Round(Convert.ToDecimal(dr1["SubTotalBase"]), 2, MidpointRounding.AwayFromZero);
                                descuentoCFD = Decimal.Round(Convert.ToDecimal(dr1["ImporteDescuento"]), 2, MidpointRounding.AwayFromZero);
                                totalCFD = Decimal.Round(Convert.ToDecimal(dr1["ImporteTotal"]), 2, MidpointRounding.AwayFromZero);
                                if (dr["FuenteLugarExpedicion"].ToString() == "E")
                                {
                                    DataTable dttEmp = Empresas.ObtenerEmpresa(idLicencia, idUsuario, idEmpresa);
                                    lugarExpedicionCFD = "";
                                    if (dttEmp.Rows.Count > 0)
                                    {
                                        string[] split = dr["LugarExpedicion"].ToString().Split(new string[] { ", " }, StringSplitOptions.None);
                                        for (int i = 0; i < split.Length; i++)
                                        {
                                            lugarExpedicionCFD = lugarExpedicionCFD + dttEmp.Rows[0][split[i]]?.ToString() + ", ";
                                        }
                                        lugarExpedicionCFD = lugarExpedicionCFD.Substring(0, lugarExpedicionCFD.Length - 2);
                                    }
                                    else
                                    {
                                        IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, "No existe la empresa", "Empresa:" + idEmpresa.ToString(), "LayoutCFD.cs");
                                        return false;
                                    }
                                }
                                else if (dr["FuenteLugarExpedicion"].ToString() == "A")
                                {
                                    // Reuses the warehouse table fetched above; an empty table
                                    // fails the call here.
                                    lugarExpedicionCFD = "";
                                    if (dtAlmacen.Rows.Count > 0)
                                    {
                                        string[] split = dr["LugarExpedicion"].ToString().Split(new string[] { ", " }, StringSplitOptions.None);
                                        for (int i = 0; i < split.Length; i++)
                                        {
                                            lugarExpedicionCFD = lugarExpedicionCFD + dtAlmacen.Rows[0][split[i]]?.ToString() + ", ";
                                        }
                                        lugarExpedicionCFD = lugarExpedicionCFD.Substring(0, lugarExpedicionCFD.Length - 2);
                                    }
                                    else
                                    {
                                        IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, "No existe el almacén", "Almacén:" + dr1["IdAlmacen"].ToString(), "LayoutCFD.cs");
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, "No existe el documento", "Cotización:" + idDocumento.ToString(), "LayoutCFD.cs");
                                return false;
                            }
                            break;
                        case "FACTURA GLOBAL":
                            // A global invoice lists the orders it covers. Each row's IdDocumento
                            // is loaded as an order and its amounts are added up.
                            DataTable dtFG = DetalleFacturaGlobal.ObtenerDetalleFacturaGlobalPorIdFactura(idLicencia, idUsuario, idFactura);
                            // The warehouse of the first order found is kept for the A place of
                            // issue, and later orders do not change it.
                            int idalmacen = 0;
                            if (dtFG.Rows.Count > 0)
                            {
                                foreach (DataRow dr1 in dtFG.Rows)
                                {
                                    dtt = Pedidos.ObtenerPedido(idLicencia, idUsuario, Convert.ToInt32(dr1["IdDocumento"]));
                                    if (dtt.Rows.Count > 0)
                                    {
                                        DataRow dr2 = dtt.Rows[0];
                                        // This amount of taxes that are not broken out is
                                        // subtracted from the order's SubTotalBase before the
                                        // subtotal is added.
                                        decimal importeImpuestos = IxdeRex.DetallePedidoImpuestos.ObtenerImporteImpuestosNoDesglosablesFacturaGlobal(idLicencia, idUsuario, Convert.ToInt32(dr1["IdDocumento"]), false);
                                        if (idalmacen == 0)
                                            idalmacen = Convert.ToInt32(dr2["IdAlmacen"]);
                                        // Each order is rounded to its own NumeroDecimalesEmpresa
                                        // places first: SubTotalBase 116.00 with 16.00 not broken
                                        // out and 2 decimals adds 100.00. The sums go into
                                        // subtotalCFD and descuentoCFD as those fields stand, and
                                        // are rounded to two places after the loop.
                                        subtotalCFD += Decimal.Round(Convert.ToDecimal(dr2["SubTotalBase"]) - importeImpuestos, Convert.ToInt32(dr2["NumeroDecimalesEmpresa"]), MidpointRounding.AwayFromZero);
                                        descuentoCFD += Decimal.Round(Convert.ToDecimal(dr2["ImporteDescuento"]), Convert.ToInt32(dr2["NumeroDecimalesEmpresa"]), MidpointRounding.AwayFromZero);
                                    }
                                }
                                subtotalCFD = Decimal.Round(subtotalCFD, 2, MidpointRounding.AwayFromZero);
                                descuentoCFD = Decimal.Round(descuentoCFD, 2, MidpointRounding.AwayFromZero);

                                // totalCFD is increased rather than assigned, so it ends as its
                                // prior value plus subtotal minus discount plus transferred taxes.
                                totalCFD += subtotalCFD - descuentoCFD;
                                DataTable dtImpTot = IxdeRex.DetallePedidoImpuestos.ObtenerDetallePedidoImpuestosResumenPorTipoFacturaGlobal(idLicencia, idUsuario, idFactura, false);

                                foreach (DataRow dr2 in dtImpTot.Rows)
                                {
                                    // Only transferred taxes are added here, rounded once to two
                                    // places. Withheld rows of the summary do not change the total
                                    // on this path.
                                    if (dr2["Tipo"].ToString() == "Trasladado") totalCFD += Decimal.Round(Convert.ToDecimal(dr2["Importe"]), 2, MidpointRounding.AwayFromZero);
                                }

                                //Datos de la empresa/almacén que emite
                                if (dr["FuenteLugarExpedicion"].ToString() == "E")
                                {
                                    DataTable dttEm = Empresas.ObtenerEmpresa(idLicencia, idUsuario, idEmpresa);
                                    lugarExpedicionCFD = "";
                                    if (dttEm.Rows.Count > 0)
                                    {
                                        string[] split = dr["LugarExpedicion"].ToString().Split(new string[] { ", " }, StringSplitOptions.None);
                                        for (int i = 0; i < split.Length; i++)
                                        {
                                            lugarExpedicionCFD = lugarExpedicionCFD + dttEm.Rows[0][split[i]]?.ToString() + ", ";
                                        }
                                        lugarExpedicionCFD = lugarExpedicionCFD.Substring(0, lugarExpedicionCFD.Length - 2);
                                    }
                                    else
                                    {
                                        IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, "No existe la empresa", "Empresa:" + idEmpresa.ToString(), "LayoutCFD.cs");
                                        return false;
                                    }
                                }
                                else if (dr["FuenteLugarExpedicion"].ToString() == "A")
                                {
                                    // The warehouse comes from the first order found. If no order
                                    // was found, idalmacen stays 0 and the lookup for warehouse 0
                                    // decides the outcome.
                                    DataTable dttAlm = Almacenes.ObtenerAlmacen(idLicencia, idUsuario, idalmacen);
                                    lugarExpedicionCFD = "";
                                    if (dttAlm.Rows.Count > 0)
                                    {
                                        string[] split = dr["LugarExpedicion"].ToString().Split(new string[] { ", " }, StringSplitOptions.None);
                                        for (int i = 0; i < split.Length; i++)
                                        {
                                            lugarExpedicionCFD = lugarExpedicionCFD + dttAlm.Rows[0][split[i]]?.ToString() + ", ";
                                        }
                                        lugarExpedicionCFD = lugarExpedicionCFD.Substring(0, lugarExpedicionCFD.Length - 2);
                                    }
                                    else
                                    {
                                        IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, "No existe el almacén", "Almacén:" + idalmacen.ToString(), "LayoutCFD.cs");
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                // An invoice with no detail rows fails before any amounts are set.
                                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, "No existe el documento", "Factura Global:" + idFactura.ToString(), "LayoutCFD.cs");
                                return false;
                            }
                            break;
                    }
                }
                else
                {
                    IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, "No existe la configuración de CFD", "IdEmpresa:" + idEmpresa.ToString() + "|IdTipoDoc:" + idTipoDoc.ToString(), "LayoutCFD.cs");
                    return false;
                }

                // Normalization runs for every successful path, including types that matched no
                // case. These fields start as "" and are only assigned from literals or ToString()
                // results above, so none is null here.
                lugarExpedicionCFD = lugarExpedicionCFD.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                adendaC15 = adendaC15.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                adendaC16 = adendaC16.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                adendaC17 = adendaC17.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                adendaC18 = adendaC18.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                adendaC19 = adendaC19.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                adendaC120 = adendaC120.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                adendaC121 = adendaC121.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");

                return true;
            }
            catch (Exception ex)
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "LayoutCFD.cs");
                return false;
            }
        }

        /// <summary>
        /// Copies the issuer's RFC, name, regime and fiscal address from the company. The issuing
        /// address comes from the company (E) or from warehouse idAlmacen (A); any other
        /// fuenteLugarExpedicion leaves the DEE fields as they were. There is no try block, so
        /// conversion or column errors propagate to the caller.
        /// </summary>
        public bool EstablecerDatosEmisor(int idLicencia, int idUsuario, string fuenteLugarExpedicion, int idEmpresa, int idAlmacen)
        {
            DataTable dt = Empresas.ObtenerEmpresa(idLicencia, idUsuario, idEmpresa);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                // rfcE and nombreE go into the 0120 record as loaded, because the cleanup below
                // covers only the address fields.
                rfcE = dr["RFC"].ToString();
                nombreE = dr["RazonSocial"].ToString();
                regimenE = dr["RegimenFiscal"].ToString();
                //Dirección fiscal
                calleDFE = dr["Calle"].ToString();
                noIntDFE = dr["NoInt"].ToString();
                noExtDFE = dr["NoExt"].ToString();
                coloniaDFE = dr["Colonia"].ToString();
                localidadDFE = dr["Ciudad"].ToString();
                referenciaDFE = dr["ReferenciaDomicilio"].ToString();
                municipioDFE = dr["Municipio"].ToString();
                estadoDFE = dr["Estado"].ToString();
                paisDFE = dr["Pais"].ToString();
                cpDFE = dr["CP"].ToString();
                //Dirección de expedición
                nombreEmpresa = dr["Nombre"].ToString();
                // This key, not regimenE, is what GetLinea0120_Emisor writes.
                claveRegimenFiscalCFD = dr["ClaveRegimenFiscal"].ToString();
                if (fuenteLugarExpedicion == "E")
                {
                    // With E the issuing address is a copy of the fiscal address.
                    calleDEE = dr["Calle"].ToString();
                    noIntDEE = dr["NoInt"].ToString();
                    noExtDEE = dr["NoExt"].ToString();
                    coloniaDEE = dr["Colonia"].ToString();
                    localidadDEE = dr["Ciudad"].ToString();
                    referenciaDEE = dr["ReferenciaDomicilio"].ToString();
                    municipioDEE = dr["Municipio"].ToString();
                    estadoDEE = dr["Estado"].ToString();
                    paisDEE = dr["Pais"].ToString();
                    cpDEE = dr["CP"].ToString();
                }
                else if (fuenteLugarExpedicion == "A")
                {
                    // With A a missing warehouse fails the call after the fiscal fields are
                    // already set.
                    DataTable dt1 = Almacenes.ObtenerAlmacen(idLicencia, idUsuario, idAlmacen);
                    if (dt1.Rows.Count > 0)
                    {
                        DataRow dr1 = dt1.Rows[0];
                        calleDEE = dr1["Calle"].ToString();
                        noIntDEE = dr1["NoInt"].ToString();
                        noExtDEE = dr1["NoExt"].ToString();
                        coloniaDEE = dr1["Colonia"].ToString();
                        localidadDEE = dr1["Ciudad"].ToString();
                        referenciaDEE = dr1["ReferenciaDomicilio"].ToString();
                        municipioDEE = dr1["Municipio"].ToString();
                        estadoDEE = dr1["Estado"].ToString();
                        paisDEE = dr1["Pais"].ToString();
                        cpDEE = dr1["CP"].ToString();
                    }
                    else
                    {
                        IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, "No existe el almacén", "Almacén:" + idAlmacen.ToString(), "LayoutCFD.cs");
                        return false;
                    }
                }

                // The address fields get the same CR/LF and pipe cleanup as the CFD fields.
                calleDFE = calleDFE.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                noIntDFE = noIntDFE.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                noExtDFE = noExtDFE.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                coloniaDFE = coloniaDFE.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                localidadDFE = localidadDFE.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                referenciaDFE = referenciaDFE.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                municipioDFE = municipioDFE.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                estadoDFE = estadoDFE.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                paisDFE = paisDFE.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                cpDFE = cpDFE.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                calleDEE = calleDEE.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                noIntDEE = noIntDEE.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                noExtDEE = noExtDEE.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                coloniaDEE = coloniaDEE.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                localidadDEE = localidadDEE.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                referenciaDEE = referenciaDEE.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                municipioDEE = municipioDEE.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                estadoDEE = estadoDEE.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                paisDEE = paisDEE.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
                cpDEE = cpDEE.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
            }
            else
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, "No existe la empresa", "Empresa:" + idEmpresa.ToString(), "LayoutCFD.cs");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns only the postal code of the company (E) or warehouse (A). It returns "" when the
        /// source is neither or the record is missing; those failures are logged but not reported
        /// to the caller.
        /// </summary>
        public string ObtenerLugarExpedicion(int idLicencia, int idUsuario, string fuenteLugarExpedicion, int idEmpresa, int idAlmacen)
        {
            string cp = "";
            DataTable dt = Empresas.ObtenerEmpresa(idLicencia, idUsuario, idEmpresa);
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                if (fuenteLugarExpedicion == "E")
                {
                    cp = dr["CP"].ToString();
                }
                else if (fuenteLugarExpedicion == "A")
                {
                    DataTable dt1 = Almacenes.ObtenerAlmacen(idLicencia, idUsuario, idAlmacen);
                    if (dt1.Rows.Count > 0)
                    {
                        DataRow dr1 = dt1.Rows[0];
                        cp = dr1["CP"].ToString();
                    }
                    else
                    {
                        IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, "No existe el almacén", "Almacén:" + idAlmacen.ToString(), "LayoutCFD.cs");
                    }
                }
            }
            else
            {
                IxdeRex.Sql.RegistrarError(idLicencia, idUsuario, "No existe la empresa", "Empresa:" + idEmpresa.ToString(), "LayoutCFD.cs");
            }
            // Same cleanup as elsewhere, so the code can go straight into a pipe-delimited field.
            cp = cp.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!").Replace("|", "¿77!");

            return cp;
        }

        /// <summary>
        /// Stores receptor values with CR/LF and pipe cleanup. The ?. keeps a null argument as
        /// null, and the line builders' string concatenation writes a null field as empty text.
        /// </summary>
        public void EstablecerDatosReceptor(int idLicencia, int idUsuario, string rfc, string nombre, string email, string calle, string noInt, string noExt, string colonia, string localidad, string referencia, string municipio, string estado, string pais, string cp, string regimenFiscal)
        {
            emailR = email?.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");

            rfcR = rfc?.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
            nombreR = nombre?.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
            calleDFR = calle?.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
            noIntDFR = noInt?.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
            noExtDFR = noExt?.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
            coloniaDFR = colonia?.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
            localidadDFR = localidad?.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
            referenciaDFR = referencia?.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
            municipioDFR = municipio?.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
            estadoDFR = estado?.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
            paisDFR = pais?.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
            cpDFR = cp?.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
            regimenFiscalR = regimenFiscal?.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");

            // Runs after cleanup and reads versionCFD and lugarExpedicionCFD, so
            // EstablecerDatosCFD or EstablecerDatosCFDConSerie must have run first for this
            // adjustment to apply.
            if (versionCFD == "4.0")
            {
                // For 4.0 the receptor name "PUBLICO EN GENERAL" forces the generic RFC. Either
                // generic RFC replaces the receptor postal code with the place of issue and the
                // regime with "616". If the configured place of issue lists several columns, that
                // whole joined text lands in cpDFR.
                if (nombreR == "PUBLICO EN GENERAL") rfcR = "XAXX010101000";
                if (rfcR == "XAXX010101000" || rfcR == "XEXX010101000")
                {
                    cpDFR = lugarExpedicionCFD;
                    regimenFiscalR = "616";
                }
            }
        }

        /// <summary>
        /// Stores two caller-supplied adenda texts with the usual cleanup. GetAdenda places campo48
        /// right after the receptor address and campo97 further along the 9999 record.
        /// </summary>
        public void EstablecerDatosAdenda(int idLicencia, int idUsuario, string campo97, string campo48)
        {
            adendaC97 = campo97?.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
            adendaC48 = campo48?.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!");
        }

        /// <summary>
        /// Builds the layout for an order-based document or a quotation from its concept rows. It
        /// writes header records from the fields, one 1000 record per concept with its 1010/1020
        /// tax records, then retained and transferred totals, optional RTP records, the adenda and
        /// the SPC complement. Amounts in the 0100 header come from fields set earlier, not from
        /// dtConceptos.
        /// </summary>
        public string GenerarCadenaLayoutCFD(int idLicencia, int idUsuario, DataTable dtConceptos, int idEmpresa, IxdeRex.Entidades.ETipoDocumentoPOS TipoDocumento, int IdDocumento, decimal impuestosRetISR_RTP)
        {
            string cadena = "";
            string textoLins0000 = "";
            string textoLins0100 = "";
            string textoLins0105 = "";
            string textoLins0110 = "";
            string textoLins0120 = "";
            string textoLins0130 = "";
            string textoLins1000 = "";
            string textoLins2000 = "";
            string textoLins2001 = "";
            string textoLins2010 = "";
            string textoLins2011 = "";
            string lineas3304 = "";
            string lineas3308 = "";
            string textoLins9999 = "";
            string compSPC = "";

            string Identificador = "";

            DataTable DTImpuestosDesglosar = new DataTable();
            DataTable dtFactura = new DataTable();
            int idDocumentoConceptos = 0;
            decimal tipoCambio = 1;

            string[] py;

            string Periodicidad = "";
            string Meses = "";
            string Anio = "";
            string SeriePedido = "";
            string FolioPedido = "";

            // Si es de tipo factura tomar los datos de periodicidad desde la factura
            switch (TipoDocumento)
            {
                // For Venta, IdDocumento is treated as an invoice id. Periodicity, months, year
                // and the order's series and folio come from that invoice, and stay empty if it is
                // missing.
                case IxdeRex.Entidades.ETipoDocumentoPOS.Venta:
                    dtFactura = Facturas.ObtenerFactura(idLicencia, idUsuario, IdDocumento);
                    if (dtFactura.Rows.Count > 0)
                    {
                        Periodicidad = dtFactura.Rows[0]["Periodicidad"].ToString();
                        Meses = dtFactura.Rows[0]["Meses"].ToString();
                        Anio = dtFactura.Rows[0]["Anio"].ToString();
                        SeriePedido = dtFactura.Rows[0]["SeriePedido"].ToString();
                        FolioPedido = dtFactura.Rows[0]["FolioPedido"].ToString();
                    }
                    break;
                default:
                    // Other types use periodicity "01" with the current month as two digits and
                    // the four-digit current year. These values only matter when
                    // GetLinea0105_InformacionGlobal emits a record.
                    Periodicidad = "01";
                    Meses = DateTime.Now.Month.ToString("00");
                    Anio = DateTime.Now.Year.ToString();
                    break;
            }
            
            // The date text is written as yyyy-MM-ddTHH:mm:ss from dfechaCFD, which holds the
            // instance's creation time if no setup method changed it.
            sfechaCFD = dfechaCFD.ToString("yyyy-MM-dd") + "T" + dfechaCFD.ToString("HH:mm:ss");
            // Header records are built here, before the Cotizacion branch below forces versionCFD
            // to "3.3". A quotation's header therefore uses the configured version while its
            // concept and total records use 3.3, and moving these calls would change the header
            // fields.
            textoLins0000 = GetLinea0000_DefinicionComprobante();
            textoLins0100 = GetLinea0100_NodoComprobante();
            textoLins0105 = GetLinea0105_InformacionGlobal(Periodicidad, Meses, Anio);
            // Only the 0110 part is kept. The 0111 part, which carries the UUID for 4.0, is
            // discarded.
            textoLins0110 = GetLinea0110_CFDIRelacionados("").Item1;
            textoLins0120 = GetLinea0120_Emisor();
            textoLins0130 = GetLinea0130_Receptor();

            switch (TipoDocumento)
            {
                case IxdeRex.Entidades.ETipoDocumentoPOS.Cotizacion:
                    // From here on quotations are emitted as version 3.3, and the field keeps that
                    // value for later calls on the same instance.
                    versionCFD = "3.3";
                    Identificador = "Cotizacion";
                    // Tax rows for the whole quotation are fetched once using the first concept's
                    // IdCotizacion (0 when there are no concepts), then filtered per concept in
                    // the loop.
                    DTImpuestosDesglosar = DetalleCotizacionImpuestos.ObtenerDetalleCotizacionImpuestosADesglosarPorCotizacion(idLicencia, idUsuario, Convert.ToInt32(dtConceptos.Rows.Count > 0 ? dtConceptos.Rows[0]["IdCotizacion"] : 0));
                    break;
                default:
                    // Identificador builds column names: "IdDetallePedido" and "IdPedido" here,
                    // "IdDetalleCotizacion" and "IdCotizacion" for quotations. dtConceptos and the
                    // tax table must both carry them.
                    Identificador = "Pedido";
                    DTImpuestosDesglosar = IxdeRex.DetallePedidoImpuestos.ObtenerDetallePedidoImpuestosADesglosarPorPedido(idLicencia, idUsuario, Convert.ToInt32(dtConceptos.Rows.Count > 0 ? dtConceptos.Rows[0]["IdPedido"] : 0));
                    break;
            }
            foreach (DataRow dr in dtConceptos.Rows)
            {
                // Each concept is rounded to the company decimal count taken from its own row.
                int decimalesRedondeoConcepto = Convert.ToInt32(dr["NumeroDecimalesEmpresa"]);
                (string, string) unidad = GetUnidad(idLicencia, idUsuario, idEmpresa, dr["ClaveUnidad"].ToString(), dr["ClaveUnidadBase"].ToString(), dr["ClaveUnidadSAT"].ToString(), dr["NombreClaveUnidadSAT"].ToString());
                // GetUnidad returns the SAT unit key first and its description second.
                string ClaveUnidad = unidad.Item1;
                string Unidad = unidad.Item2;
                // A concept's tax rows match on its detail id. The "ISR RPT" tax is excluded, so
                // it never becomes a concept tax record here.
                var datosImpuestosConceptos = DTImpuestosDesglosar.AsEnumerable().Where(r => Convert.ToInt32(r["IdDetalle" + Identificador]) == Convert.ToInt32(dr["IdDetalle" + Identificador]) && r["Impuesto"].ToString() != "ISR RPT").ToList();
                // Quotations get an empty object key. With their forced 3.3 version the key is
                // neither appended nor needed to emit taxes.
                string ClaveObjetoImp = TipoDocumento != IxdeRex.Entidades.ETipoDocumentoPOS.Cotizacion ? GetClaveObjetoImp(Decimal.Round(Convert.ToDecimal(dr["PorcDescuento"]), decimalesRedondeoConcepto), dr["ClaveObjetoImp"], datosImpuestosConceptos.Any()) : "";
                // Overwritten for each concept, so the totals below divide Cuota rates by the last
                // concept's exchange rate.
                tipoCambio = Convert.ToDecimal(dr["ValorTipoCambio"]);
                textoLins1000 += GetLinea1000_Concepto(dr["ClaveProdServSAT"].ToString(), dr["NumeroProducto"].ToString(), dr["Cantidad"].ToString(), ClaveUnidad, Unidad, dr["DescripProducto"].ToString(), dr["Observaciones"].ToString(), Convert.ToDecimal(dr["PrecioUnitario"]), Convert.ToDecimal(dr["ImporteConceptoFactura"]), Convert.ToDecimal(dr["Descuento"]), decimalesRedondeoConcepto);
                // For 4.0 the object key is appended as the last field and the record ends with
                // Environment.NewLine; for 3.3 it ends with "\n" alone.
                textoLins1000 += versionCFD == "4.0" ? "|" + ClaveObjetoImp + Environment.NewLine : "\n";
                // Tax records follow a concept only when its object key is "02" or the version is
                // 3.3. Transferred records (1010) come before retained ones (1020).
                if (ClaveObjetoImp == "02" || versionCFD == "3.3")
                {
                    textoLins1000 += GetLineasImpuestosConcepto(datosImpuestosConceptos, "Trasladado", tipoCambio, decimalesRedondeoConcepto);
                    textoLins1000 += GetLineasImpuestosConcepto(datosImpuestosConceptos, "Retenido", tipoCambio, decimalesRedondeoConcepto);
                }
                // Keeps the last concept's document id. The summary tax queries below use it, so
                // the totals describe that one document.
                idDocumentoConceptos = Convert.ToInt32(dr["Id" + Identificador]);
                // For sales whose observations contain "PEDIMENTO" in any letter case, each layer
                // movement of this detail adds a 1030 record with the layer's trimmed ClaveSAT.
                // ProductosCapas must return a row for every layer, since Rows[0] is read
                // directly.
                if (TipoDocumento == IxdeRex.Entidades.ETipoDocumentoPOS.Venta && dr["Observaciones"].ToString().ToUpperInvariant().Contains("PEDIMENTO"))
                {
                    DataTable dtMovtosCapas = MovtosProductosCapas.ObtenerMovtoProductoCapasPorIdReferenciaDetalleDocumento(idLicencia, idUsuario, idDocumentoConceptos, Convert.ToInt32(dr["IdDetallePedido"]), 1);
                    foreach (DataRow drMovtoCapa in dtMovtosCapas.Rows)
                    {
                        DataTable dtProductoCapa = ProductosCapas.ObtenerProductoCapa(idLicencia, idUsuario, Convert.ToInt32(drMovtoCapa["IdProductoCapa"]));
                        textoLins1000 = textoLins1000 + "1030|" + dtProductoCapa.Rows[0]["ClaveSAT"].ToString().Trim() + Environment.NewLine;
                    }
                }
            }

            // Retained totals use the per-type summary and transferred totals the general summary,
            // both for the last concept's document.
            if (TipoDocumento == IxdeRex.Entidades.ETipoDocumentoPOS.Cotizacion) DTImpuestosDesglosar = DetalleCotizacionImpuestos.ObtenerDetalleCotizacionImpuestosResumenPorTipoADesglosar(idLicencia, idUsuario, idDocumentoConceptos);
            else DTImpuestosDesglosar = IxdeRex.DetallePedidoImpuestos.ObtenerDetallePedidoImpuestosResumenPorTipoADesglosar(idLicencia, idUsuario, idDocumentoConceptos);
            (string, string) RetenidosP = GetLineasTotalRetenciones(DTImpuestosDesglosar);
            textoLins2000 = RetenidosP.Item1;
            textoLins2001 = RetenidosP.Item2;

            if (TipoDocumento == IxdeRex.Entidades.ETipoDocumentoPOS.Cotizacion) DTImpuestosDesglosar = DetalleCotizacionImpuestos.ObtenerDetalleCotizacionImpuestosResumenADesglosar(idLicencia, idUsuario, idDocumentoConceptos);
            else DTImpuestosDesglosar = IxdeRex.DetallePedidoImpuestos.ObtenerDetallePedidoImpuestosResumenADesglosar(idLicencia, idUsuario, idDocumentoConceptos);
            (string, string) traslados = GetLineasTotalTraslados(DTImpuestosDesglosar, tipoCambio);
            textoLins2010 = traslados.Item1;
            textoLins2011 = traslados.Item2;
            // The summary table is cleared and released once both total groups are built.
            DTImpuestosDesglosar.Clear();
            DTImpuestosDesglosar.Dispose();
            DTImpuestosDesglosar = null;

            // adendaC24 and adendaC25 are blanked so documents without an SPC complement emit them
            // empty; adendaC26 is not cleared here.
            adendaC24 = "";
            adendaC25 = "";
            // The SPC complement needs both the flag and a loaded invoice, so on this path it
            // appears only for Venta.
            if (contieneComplementoSPC && dtFactura.Rows.Count > 0) compSPC = getComplementoSPC(idLicencia, idUsuario, Convert.ToInt32(dtFactura.Rows[0]["IdFactura"]));

            if (impuestosRetISR_RTP > 0)
            {
                // A positive RTP ISR amount adds 3501 and 3502 records. The amount is rounded to
                // four places with banker's rounding, so 12.34565 becomes 12.3456.
                lineas3304 = "3501|1.0|" + Decimal.Round(impuestosRetISR_RTP, 4).ToString() + "|0.0000";
                lineas3308 = "3502|RTP|0.030000|" + Decimal.Round(impuestosRetISR_RTP, 4).ToString();
            }

            // Produces one 9999 record per concept, each with that concept's observations and the
            // invoice's order series and folio.
            textoLins9999 = GetAdenda(dtConceptos, SeriePedido, FolioPedido);
            // This array fixes the order of record groups in the output. Empty groups are dropped
            // before joining, so a missing group leaves no blank line.
            py = new string[] { textoLins0000.Trim(),
                                textoLins0100.Trim(),
                                textoLins0105.Trim(),
                                textoLins0110.Trim(),
                                textoLins0120.Trim(),
                                textoLins0130.Trim(),
                                textoLins1000.Trim(),
                                textoLins2000.Trim(),
                                textoLins2001.Trim(),
                                textoLins2010.Trim(),
                                textoLins2011.Trim(),
                                lineas3304.Trim(),
                                lineas3308.Trim(),
                                textoLins9999.Trim(),
                                compSPC.Trim()};
            py = py.Where(Linea => Linea.Trim() != "").ToArray();

            var sb = new System.Text.StringBuilder();
            // AppendLine adds Environment.NewLine after each group. Groups that hold several
            // records keep their inner newlines, because Trim removed only the outer ones.
            foreach (string linea in py) sb.AppendLine(linea);

            // Entity replacement runs on the finished text, so it also changes quotes, apostrophes
            // and angle brackets inside names and observations. Pipes inside values were already
            // turned into ¿66! upstream.
            cadena = sb.ToString().Replace("\"", "&quot;").Replace("'", "&apos;").Replace("<", "&lt;").Replace(">", "&gt;");

            return cadena;
        }
        /// <summary>
        /// Builds the layout for a global invoice: one fixed 1000 concept per order row, its
        /// transferred-tax 1010 records, and 2010/2011 totals grouped from those records. Retained
        /// taxes are not written. Returns "" when the invoice IdDocumento is not found.
        /// </summary>
        public string GenerarArchivoLayoutCFDGlobalRetString(int idLicencia, int idUsuario, DataTable dtConceptos, int IdDocumento)
        {
            string cadena = "";
            string[] py;

            string textoLins0000 = "";
            string textoLins0100 = "";
            string textoLins0105 = "";
            string textoLins0110 = "";
            string textoLins0120 = "";
            string textoLins0130 = "";
            string textoLins1000 = "";
            string textoLins2010 = "";
            string textoLins2011 = "";
            string lineas3305 = "";
            string lineas3306 = "";
            string lineas3307 = "";
            string lineas3308 = "";
            string textoLins9999 = "";
            string compSPC = "";

            DataTable DTImpuestosDesglosar = new DataTable();
            DataTable dtImpuestosTotal = new DataTable();
            // IdDocumento here is the invoice id; its periodicity, months and year feed the 0105
            // record.
            DataTable dtFactura = Facturas.ObtenerFactura(idLicencia, idUsuario, IdDocumento);
            if (dtFactura != null && dtFactura.Rows.Count > 0)
            {
                decimal tipoCambio = 1;

                sfechaCFD = dfechaCFD.ToString("yyyy-MM-dd") + "T" + dfechaCFD.ToString("HH:mm:ss");
                textoLins0000 = GetLinea0000_DefinicionComprobante();
                textoLins0100 = GetLinea0100_NodoComprobante();
                textoLins0105 = GetLinea0105_InformacionGlobal(dtFactura.Rows[0]["Periodicidad"].ToString(), dtFactura.Rows[0]["Meses"].ToString(), dtFactura.Rows[0]["Anio"].ToString());
                textoLins0110 = GetLinea0110_CFDIRelacionados("").Item1;
                textoLins0120 = GetLinea0120_Emisor();
                textoLins0130 = GetLinea0130_Receptor();

                foreach (DataRow dr in dtConceptos.Rows)
                {
                    // Each dtConceptos row carries an order id in IdDocumento, and that order's
                    // global-invoice tax rows are fetched for it.
                    DTImpuestosDesglosar = IxdeRex.DetallePedidoImpuestos.ObtenerDetallePedidoImpuestosFacturaGlobal(idLicencia, idUsuario, Convert.ToInt32(dr["IdDocumento"]), false);
                    // Takes the schema from the first order's tax table. The Rows.Add below passes
                    // values by position, so the first six columns must be TasaOCuota,
                    // ClaveImpuesto, TipoFactor, Tipo, Base and Importe in that order.
                    if (dtImpuestosTotal.Columns.Count == 0)
                        dtImpuestosTotal = DTImpuestosDesglosar.Clone();
                    // The object key is "02" when the order has any tax row and "01" otherwise,
                    // without the GetClaveObjetoImp rules.
                    string ClaveObjetoImp = DTImpuestosDesglosar.Rows.Count > 0 ? "02" : "01";
                    int decimalesRedondeoConcepto = Convert.ToInt32(dr["NumeroDecimalesEmpresa"]);
                    decimal importeImpuestos = IxdeRex.DetallePedidoImpuestos.ObtenerImporteImpuestosNoDesglosablesFacturaGlobal(idLicencia, idUsuario, Convert.ToInt32(dr["IdDocumento"]), false);
                    tipoCambio = Convert.ToDecimal(dr["ValorTipoCambio"]);
                    // The concept is fixed apart from amounts: product key "01010101",
                    // identification from the Venta column, quantity "1", unit "ACT", empty unit
                    // name and description "Venta". Unit value and amount are both SubTotalBase
                    // minus the taxes not broken out, so 116.00 with 16.00 not broken out gives
                    // 100.00 for each.
                    textoLins1000 += GetLinea1000_Concepto("01010101", dr["Venta"].ToString(), "1", "ACT", "", "Venta", "", (Convert.ToDecimal(dr["SubTotalBase"]) - importeImpuestos), (Convert.ToDecimal(dr["SubTotalBase"]) - importeImpuestos) * 1, Convert.ToDecimal(dr["ImporteDescuento"]), decimalesRedondeoConcepto);
                    // Unlike GenerarCadenaLayoutCFD, a 3.3 concept here ends with
                    // Environment.NewLine.
                    textoLins1000 += versionCFD == "4.0" ? "|" + ClaveObjetoImp + Environment.NewLine : Environment.NewLine;

                    foreach (DataRow dr1 in DTImpuestosDesglosar.Rows)
                    {
                        if (dr1["Tipo"].ToString() == "Trasladado")
                        {
                            // The base is recovered from the tax amount and rate: 16.00 / 0.160000
                            // = 100.00. A rate that rounds to zero divides by 1 instead.
                            decimal Base = Decimal.Round(Convert.ToDecimal(dr1["Importe"]) / (Decimal.Round(Convert.ToDecimal(dr1["TasaOCuota"]), 6) == 0 ? 1 : Decimal.Round(Convert.ToDecimal(dr1["TasaOCuota"]), 6)), decimalesRedondeoConcepto, MidpointRounding.AwayFromZero);
                            decimal Importe = Decimal.Round(Convert.ToDecimal(dr1["Importe"]), decimalesRedondeoConcepto, MidpointRounding.AwayFromZero);
                            // Exempt and zero-rate rows take the stored Base instead, since
                            // dividing by the rate cannot recover it.
                            Base = (dr1["TipoFactor"].ToString() == "Exento" || Convert.ToDecimal(dr1["TasaOCuota"]) == 0) ? Decimal.Round(Convert.ToDecimal(dr1["Base"]), decimalesRedondeoConcepto, MidpointRounding.AwayFromZero) : Base;
                            // A base of zero or less prints "0.0001". Cuota rates are divided by
                            // the exchange rate and Tasa rates printed at six places, while exempt
                            // rows leave rate and amount empty.
                            textoLins1000 += "1010|" + (Base > 0 ? Base.ToString() : "0.0001") + "|" + dr1["ClaveImpuesto"].ToString() + "|" + dr1["TipoFactor"].ToString() + "|" + (dr1["TipoFactor"].ToString() != "Exento" ? (dr1["TipoFactor"].ToString() == "Cuota" ? Decimal.Round(Convert.ToDecimal(dr1["TasaOCuota"]) / tipoCambio, 6).ToString() : Decimal.Round(Convert.ToDecimal(dr1["TasaOCuota"]), 6).ToString()) : "") + "|" + (dr1["TipoFactor"].ToString() != "Exento" ? Importe.ToString() : "") + Environment.NewLine;
                            // Only transferred rows are collected for the totals.
                            dtImpuestosTotal.Rows.Add(new object[] { Convert.ToDecimal(dr1["TasaOCuota"]), dr1["ClaveImpuesto"].ToString(), dr1["TipoFactor"].ToString(), dr1["Tipo"].ToString(), Base, Importe });
                        }
                    }
                    // Each order's tax table is released before the next order's is fetched.
                    DTImpuestosDesglosar.Clear();
                    DTImpuestosDesglosar.Dispose();
                    DTImpuestosDesglosar = null;
                }

                decimal totImpTrasladoBase = 0;
                bool contieneTraslados = false;

                if (dtImpuestosTotal.Rows.Count > 0)
                {
                    // Merges rows with the same Tipo, ClaveImpuesto, TipoFactor and TasaOCuota,
                    // summing Base and Importe. Two orders at 0.16 with bases 100 and 50 and
                    // amounts 16 and 8 become one row with 150 and 24. The casts need both columns
                    // to hold decimals.
                    dtImpuestosTotal = dtImpuestosTotal.AsEnumerable().GroupBy(b => new { Tipo = b["Tipo"], ClaveImpuesto = b["ClaveImpuesto"], TipoFactor = b["TipoFactor"], TasaOCuota = b["TasaOCuota"] })
                    .Select(row => { DataRow newRow = dtImpuestosTotal.NewRow();
                                     newRow["Tipo"] = row.Key.Tipo;
                                     newRow["ClaveImpuesto"] = row.Key.ClaveImpuesto;
                                     newRow["TipoFactor"] = row.Key.TipoFactor;
                                     newRow["TasaOCuota"] = row.Key.TasaOCuota;
                                     newRow["Base"] = row.Sum(a => (decimal)a["Base"]);
                                     newRow["Importe"] = row.Sum(a => (decimal)a["Importe"]);
                                     return newRow; }).CopyToDataTable();

                    foreach (DataRow dr1 in dtImpuestosTotal.Rows)
                    {
                        if (dr1["Tipo"].ToString() == "Trasladado")
                        {
                            // In 3.3 exempt groups get no 2010 record, yet their Importe still
                            // counts toward the 2011 total below.
                            if (versionCFD == "4.0" || (versionCFD == "3.3" && dr1["TipoFactor"].ToString() != "Exento"))
                            {
                                decimal Base = Decimal.Round(Convert.ToDecimal(dr1["Base"]), 2, MidpointRounding.AwayFromZero);
                                // The base is written only for 4.0, rounded to two places. Cuota
                                // rates are divided by the last order's exchange rate.
                                textoLins2010 += "2010|" + (versionCFD == "4.0" ? Base.ToString() + "|" : "") + dr1["ClaveImpuesto"].ToString() + "|" + dr1["TipoFactor"].ToString() + "|" + (dr1["TipoFactor"].ToString() != "Exento" ? (dr1["TipoFactor"].ToString() == "Cuota" ? Decimal.Round(Convert.ToDecimal(dr1["TasaOCuota"]) / tipoCambio, 6).ToString() : Decimal.Round(Convert.ToDecimal(dr1["TasaOCuota"]), 6).ToString()) : "") + "|" + (dr1["TipoFactor"].ToString() != "Exento" ? Decimal.Round(Convert.ToDecimal(dr1["Importe"]), 2, MidpointRounding.AwayFromZero).ToString() : "") + Environment.NewLine;
                            }
                            totImpTrasladoBase += Decimal.Round(Convert.ToDecimal(dr1["Importe"]), 2, MidpointRounding.AwayFromZero);
                            contieneTraslados = true;
                        }
                    }
                }

                // 2011 carries the sum of transferred amounts, each rounded to two places before
                // adding.
                if (contieneTraslados) textoLins2011 += "2011|" + totImpTrasladoBase.ToString() + Environment.NewLine;
                adendaC24 = "";
                adendaC25 = "";
                // The SPC lookup uses the id of the invoice loaded above.
                if (contieneComplementoSPC) compSPC = getComplementoSPC(idLicencia, idUsuario, Convert.ToInt32(dtFactura.Rows[0]["IdFactura"]));

                string SeriePedido = "", FolioPedido = "";
                // A single 9999 record is built from the first concept row, without observations
                // and with empty series and folio. CopyToDataTable throws
                // InvalidOperationException on an empty sequence, so dtConceptos must have at
                // least one row.
                textoLins9999 += GetAdenda(dtConceptos.AsEnumerable().Take(1).CopyToDataTable(), SeriePedido, FolioPedido, false);
                py = new string[] { textoLins0000.Trim(),
                                textoLins0100.Trim(),
                                textoLins0105.Trim(),
                                textoLins0110.Trim(),
                                textoLins0120.Trim(),
                                textoLins0130.Trim(),
                                textoLins1000.Trim(),
                                textoLins2010.Trim(),
                                textoLins2011.Trim(),
                                lineas3305.Trim(),
                                lineas3306.Trim(),
                                lineas3307.Trim(),
                                lineas3308.Trim(),
                                textoLins9999.Trim(),
                                compSPC.Trim()};
                py = py.Where(Linea => Linea.Trim() != "").ToArray();

                var sb = new System.Text.StringBuilder();
                foreach (string linea in py) sb.AppendLine(linea);

                cadena = sb.ToString().Replace("\"", "&quot;").Replace("'", "&apos;").Replace("<", "&lt;").Replace(">", "&gt;");
            }

            return cadena;
        }

        /// <summary>
        /// Builds a credit-note layout around one fixed 1000 concept that carries subtotalCFD and
        /// descuentoCFD. The per-detail tax records of order IdDocumento follow it, retained totals
        /// go out as 3307/3308 and transferred totals as 3305/3306. A related UUID yields a 0110
        /// record and, for 4.0, a 0111 record.
        /// </summary>
        public string GenerarArchivoLayoutCFDNotaCreditoRetString(int idLicencia, int idUsuario, DataTable dtConceptos, string UUIDRelacionado, int IdDocumento)
        {
            string cadena = "";
            string[] py;

            string textoLins0000 = "";
            string textoLins0100 = "";
            string textoLins0110 = "";
            string textoLins0120 = "";
            string textoLins0130 = "";
            string textoLins1000 = "";
            string textoLins2000 = "";
            string textoLins2001 = "";
            string textoLins2010 = "";
            string textoLins2011 = "";
            string lineas3303 = "";
            string lineas3305 = "";
            string lineas3306 = "";
            string lineas3307 = "";
            string lineas3308 = "";
            string textoLins9999 = "";

            DataTable DTImpuestosDesglosar = new DataTable();

            sfechaCFD = dfechaCFD.ToString("yyyy-MM-dd") + "T" + dfechaCFD.ToString("HH:mm:ss");
            textoLins0000 = GetLinea0000_DefinicionComprobante();
            textoLins0100 = GetLinea0100_NodoComprobante();
            (string, string) RelacionadosP = GetLinea0110_CFDIRelacionados(UUIDRelacionado);
            textoLins0110 = RelacionadosP.Item1;
            // Item2 is the 0111 record with the related UUID (4.0 only); the output places it
            // right after 0110.
            lineas3303 = RelacionadosP.Item2;
            textoLins0120 = GetLinea0120_Emisor();
            textoLins0130 = GetLinea0130_Receptor();
            // The concept uses subtotalCFD as both unit value and amount, printed with
            // decimal.ToString and not rounded again. The object key is appended further down once
            // it is known.
            textoLins1000 = "1000|84111506||1|ACT|ACTIVIDAD|Servicios de facturación|" + subtotalCFD.ToString() + "|" + subtotalCFD.ToString() + "|" + descuentoCFD.ToString();
            // Starts as "01" and switches to "02" when any detail emits tax records.
            string ClaveObjetoImp = "01";
            // The decimal count comes from the first row, or is 2 when there are no rows, and
            // every detail uses it.
            int decimalesRedondeoConcepto = dtConceptos.Rows.Count > 0 ? Convert.ToInt32(dtConceptos.Rows[0]["NumeroDecimalesEmpresa"]) : 2;
            decimal tipoCambio = 1;
            DTImpuestosDesglosar = IxdeRex.DetallePedidoImpuestos.ObtenerDetallePedidoImpuestosADesglosarPorPedido(idLicencia, idUsuario, IdDocumento);

            foreach (DataRow drDetallePedido in dtConceptos.Rows)
            {
                // A detail's tax rows match on IdDetallePedido. Unlike the order path, "ISR RPT"
                // rows are not filtered out.
                var datosImpuestosConceptos = DTImpuestosDesglosar.AsEnumerable().Where(r => Convert.ToInt32(r["IdDetallePedido"]) == Convert.ToInt32(drDetallePedido["IdDetallePedido"])).ToList();
                decimal porcDescuento = Decimal.Round(Convert.ToDecimal(drDetallePedido["PorcDescuento"]), decimalesRedondeoConcepto, MidpointRounding.AwayFromZero);
                string claveObjetoImpConcepto = GetClaveObjetoImp(porcDescuento, drDetallePedido["ClaveObjetoImp"], datosImpuestosConceptos.Any());
                // The last detail's exchange rate is the one used for the transferred totals
                // below.
                tipoCambio = Convert.ToDecimal(drDetallePedido["ValorTipoCambio"]);
                // In 3.3 every detail emits its tax records and sets the key to "02", but the key
                // is appended only for 4.0.
                if (claveObjetoImpConcepto == "02" || versionCFD == "3.3")
                {
                    // These 1010/1020 records go into textoLins2000, which the output places right
                    // after the single 1000 record.
                    textoLins2000 += GetLineasImpuestosConcepto(datosImpuestosConceptos, "Trasladado", tipoCambio, decimalesRedondeoConcepto);
                    textoLins2000 += GetLineasImpuestosConcepto(datosImpuestosConceptos, "Retenido", tipoCambio, decimalesRedondeoConcepto);
                    ClaveObjetoImp = "02";
                }
            }
            if (versionCFD == "4.0")
            {
                // For 4.0 the combined object key becomes the last field of the 1000 record.
                textoLins1000 = textoLins1000 + "|" + ClaveObjetoImp;
            }
            DTImpuestosDesglosar = IxdeRex.DetallePedidoImpuestos.ObtenerDetallePedidoImpuestosResumenPorTipoADesglosar(idLicencia, idUsuario, IdDocumento);
            (string, string) RetenidosP = GetLineasTotalRetenciones(DTImpuestosDesglosar);
            // Retained totals go into the 3307/3308 slots and transferred totals into 3305/3306,
            // and the output array puts retained before transferred.
            lineas3307 = RetenidosP.Item1;
            lineas3308 = RetenidosP.Item2;
            DTImpuestosDesglosar = IxdeRex.DetallePedidoImpuestos.ObtenerDetallePedidoImpuestosResumenADesglosar(idLicencia, idUsuario, IdDocumento);
            (string, string) traslados = GetLineasTotalTraslados(DTImpuestosDesglosar, tipoCambio);
            lineas3305 = traslados.Item1;
            lineas3306 = traslados.Item2;
            DTImpuestosDesglosar.Clear();
            DTImpuestosDesglosar.Dispose();
            DTImpuestosDesglosar = null;

            // Produces one 9999 record per detail row, each with its observations.
            textoLins9999 = GetAdenda(dtConceptos, "", "", true);

            py = new string[] { textoLins0000.Trim(),
                                textoLins0100.Trim(),
                                textoLins0110.Trim(),
                                lineas3303.Trim(),
                                textoLins0120.Trim(),
                                textoLins0130.Trim(),
                                textoLins1000.Trim(),
                                textoLins2000.Trim(),
                                textoLins2001.Trim(),
                                textoLins2010.Trim(),
                                textoLins2011.Trim(),
                                lineas3307.Trim(),
                                lineas3308.Trim(),
                                lineas3305.Trim(),
                                lineas3306.Trim(),
                                textoLins9999.Trim() };
            py = py.Where(Linea => Linea.Trim() != "").ToArray();

            var sb = new System.Text.StringBuilder();
            foreach (string linea in py) sb.AppendLine(linea);

            cadena = sb.ToString().Replace("\"", "&quot;").Replace("'", "&apos;").Replace("<", "&lt;").Replace(">", "&gt;");

            return cadena;
        }

        /// <summary>
        /// Builds a payment-receipt layout: a 0100 header with zero amounts, a fixed payment
        /// concept, and a 3301 complement header that carries tax totals for 4.0. Then come one
        /// 3302 payment record and a 3303 record per related document, followed in 4.0 by its
        /// 3304/3305 taxes scaled to the paid share, and finally the 3306/3307/3308 totals. Amount,
        /// rate and chain values come from the arguments, not from the fields.
        /// </summary>
        public string GenerarArchivoLayoutCFDREPRetString(int idLicencia, int idUsuario, DateTime fechaPago, string formaPago, string monedaPago, decimal tipoCambioPago, decimal montoPago, string numOperacionPago, string rfcEmisorCtaOrdPago, string nomBancoOrdExtPago, string ctaOrdenantePago, string rfcEmisorCtaBenPago, string ctaBeneficiarioPago, string tipoCadPago, string certPago, string cadPago, string selloPago, DataTable dtDoctosRelPago, string nombreEmpresaMelriVik, string idEmpresa)
        {
            var sb = new System.Text.StringBuilder();
            string cadena = "";
            string[] py;

            string textoLins0000 = "";
            string textoLins0100 = "";
            string textoLins0110 = "";
            string textoLins0120 = "";
            string textoLins0130 = "";
            string textoLins1000 = "";
            string lineas3301 = "";
            string lineas3302 = "";
            string lineas3303 = "";
            string lineas3306 = "";
            string lineas3307 = "";
            string lineas3308 = "";
            string textoLins9999 = "";

            DataTable DTImpuestosDesglosar = new DataTable(), dtImpuestosP = new DataTable(), dtImpuestosTotal = new DataTable();

            sfechaCFD = dfechaCFD.ToString("yyyy-MM-dd") + "T" + dfechaCFD.ToString("HH:mm:ss");
            textoLins0000 = GetLinea0000_DefinicionComprobante();
            // The header is built inline: subtotal and total are 0, the currency is "XXX", payment
            // form and method are empty, and 4.0 inserts "01" after the voucher type key.
            textoLins0100 = "0100|" + versionCFD + "|" + serieCFD + "|" + folioCFD.ToString() + "|" + sfechaCFD  + "||" + noCertificadoCFD + "||0||XXX||0|" + claveTipoComprobanteCFD + "|" + (versionCFD == "4.0" ? "01|" : "") + "|" + lugarExpedicionCFD + "|" + confirmacionCFD ;
            textoLins0110 = GetLinea0110_CFDIRelacionados("").Item1;
            textoLins0120 = GetLinea0120_Emisor();
            textoLins0130 = GetLinea0130_Receptor();
            // A fixed concept with quantity 1 and zero amounts; 4.0 appends an empty field and
            // then "01".
            textoLins1000 = "1000|84111506||1|ACT||Pago|0|0|" + (versionCFD == "4.0" ? "|01" : "");

            // The complement version is "2.0" for 4.0 and "1.0" otherwise; 4.0 totals are appended
            // to this record later.
            lineas3301 = "3301|" + (versionCFD == "4.0" ? "2.0" : "1.0");
            // A zero payment rate prints "1" in 4.0 and "" in 3.3. Any other rate is rounded to
            // six places away from zero.
            string tipoCambioPagoR = tipoCambioPago == 0 ? (versionCFD == "4.0" ? "1" : "") : Decimal.Round(tipoCambioPago, 6, MidpointRounding.AwayFromZero).ToString();
            // The numeric payment rate used later to convert totals; empty text counts as 1.
            decimal tipoCambioR = tipoCambioPagoR == "" ? 1 : Convert.ToDecimal(tipoCambioPagoR);
            decimal totPagar = 0;
            //Obtener el total a pagar según el valor del tipo de cambio de todos los doctos relacionados
            decimal tipoCambioDR = 1;
            // Recomputes the payment amount from the related documents. Each paid amount, rounded
            // to two places, is divided by the document's rate, or by 1 when its currency equals
            // the payment currency; in 3.3 an MXN document under another payment currency also
            // uses 1. A USD payment covering 50.00 of a USD document and 400.00 of a document at
            // rate 20 totals 70.
            foreach (DataRow drPago in dtDoctosRelPago.Rows)
            {
                tipoCambioDR = drPago["ClaveMonedaDR"].ToString() == monedaPago ? 1 : Decimal.Round(Convert.ToDecimal(drPago["ValorTipoCambioDR"]), 6);
                tipoCambioDR = versionCFD == "4.0" ? tipoCambioDR : ((drPago["ClaveMonedaDR"].ToString() != monedaPago && drPago["ClaveMonedaDR"].ToString() == "MXN") ? 1 : tipoCambioDR); 
                totPagar += Decimal.Round(Convert.ToDecimal(drPago["ImportePagado"]), 2, MidpointRounding.AwayFromZero) / tipoCambioDR;
            }
            // montoPago is raised to that total when smaller, and is never lowered.
            if (montoPago < totPagar) montoPago = totPagar;

            //Fecha pago con hh:mm:ss
            tipoCadPago = tipoCadPago == "0" ? "" : tipoCadPago;
            // A payment date with a midnight time is written as 12:00:00. The chain type,
            // certificate, chain and seal get CR/LF, pipe and ’ cleanup, while the account and
            // bank fields are written as given.
            lineas3302 = "3302|" + fechaPago.ToString("yyyy-MM-dd") + "T" + (fechaPago.ToString("HH:mm:ss") == "00:00:00" ? "12:00:00" : fechaPago.ToString("HH:mm:ss")) + "|" + formaPago + "|" + monedaPago + "|" + tipoCambioPagoR + "|" + Decimal.Round(montoPago, 2, MidpointRounding.AwayFromZero).ToString() + "|" + numOperacionPago + "|" + rfcEmisorCtaOrdPago + "|" + nomBancoOrdExtPago + "|" + ctaOrdenantePago + "|" + rfcEmisorCtaBenPago + "|" + ctaBeneficiarioPago + "|" + tipoCadPago.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!").Replace("’", "¿77!") + "|" + certPago.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!").Replace("’", "¿77!") + "|" + cadPago.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!").Replace("’", "¿77!") + "|" + selloPago.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!").Replace("’", "¿77!");

            foreach (DataRow drDoctoRelPago in dtDoctosRelPago.Rows)
            {
                // The document rate is 1 for matching currencies; otherwise 4.0 keeps ten decimals
                // and 3.3 keeps six.
                tipoCambioDR = drDoctoRelPago["ClaveMonedaDR"].ToString() == monedaPago ? 1 : versionCFD == "4.0" ? Decimal.Round(Convert.ToDecimal(drDoctoRelPago["ValorTipoCambioDR"]), 10) : Decimal.Round(Convert.ToDecimal(drDoctoRelPago["ValorTipoCambioDR"]), 6);
                // 3.3 prints "1" for an MXN document under a different payment currency.
                string tipoCambioDRP = versionCFD == "4.0" ? tipoCambioDR.ToString() : ((drDoctoRelPago["ClaveMonedaDR"].ToString() != monedaPago && drDoctoRelPago["ClaveMonedaDR"].ToString() == "MXN") ? "1" : tipoCambioDR.ToString());
                // The installment number comes from the row only for PPD documents; others print
                // "1".
                string NumParcialidad = (drDoctoRelPago["ClaveMetodoPago"].ToString() == "PPD" ? drDoctoRelPago["NumParcialidad"].ToString() : "1");
                string ImporteSaldoAnterior = Decimal.Round(Convert.ToDecimal(drDoctoRelPago["ImporteSaldoAnterior"]), 2, MidpointRounding.AwayFromZero).ToString();
                string ImportePagado = Decimal.Round(Convert.ToDecimal(drDoctoRelPago["ImportePagado"]), 2, MidpointRounding.AwayFromZero).ToString();
                // The remaining balance is previous balance minus paid, both at two places. A
                // negative result prints "0.00", as with 100.00 - 120.00.
                decimal ImporteSaldoInsoluto = Decimal.Round(Convert.ToDecimal(ImporteSaldoAnterior) - Convert.ToDecimal(ImportePagado), 2, MidpointRounding.AwayFromZero);
                string ImporteSaldoInsolutoP = ImporteSaldoInsoluto < 0 ? "0.00" : ImporteSaldoInsoluto.ToString();
                // The rate field is "1" (4.0) or empty (3.3) when currencies match or the rate
                // text is "0". 3.3 also writes the document's payment method key before the
                // installment number. The record is left open here: 4.0 appends the object key and
                // a newline, 3.3 only a newline.
                lineas3303 = lineas3303 + "3303|" + drDoctoRelPago["UUID"].ToString() + "|" + drDoctoRelPago["Serie"].ToString() + "|" + drDoctoRelPago["Folio"].ToString() + "|" + drDoctoRelPago["ClaveMonedaDR"].ToString() + "|" + (tipoCambioDRP == "0" || drDoctoRelPago["ClaveMonedaDR"].ToString() == monedaPago ? (versionCFD == "4.0" ? "1" : "") : tipoCambioDRP) + "|" + (versionCFD == "4.0" ? "" : drDoctoRelPago["ClaveMetodoPago"].ToString() + "|") + NumParcialidad + "|" + ImporteSaldoAnterior + "|" + ImportePagado + "|" + ImporteSaldoInsolutoP ;
                string ClaveObjetoImp = "01";
                if (versionCFD == "4.0")
                {
                    // For 4.0 the order behind the document is loaded so its taxes can be scaled
                    // by the share paid in this payment.
                    DataTable ped = Pedidos.ObtenerPedido(idLicencia, idUsuario, Convert.ToInt32(drDoctoRelPago["IdDocumento"]));
                    decimal tipCamFactura = ped.Rows.Count > 0 ? Convert.ToDecimal(ped.Rows[0]["ValorTipoCambio"]) : 1;
                    // The share paid is ImportePagado over the order's ImporteTotal, computed as a
                    // percentage and then divided back: 58.00 of 116.00 gives 0.5.
                    decimal porcDesgloseImporteDoctoRel = (Convert.ToDecimal(ImportePagado) * 100) / Convert.ToDecimal(ped.Rows[0]["ImporteTotal"]);
                    porcDesgloseImporteDoctoRel = porcDesgloseImporteDoctoRel / 100;
                    DTImpuestosDesglosar = IxdeRex.DetallePedidoImpuestos.ObtenerDetallePedidoImpuestosResumenADesglosar(idLicencia, idUsuario, Convert.ToInt32(drDoctoRelPago["IdDocumento"]));
                    // The object key is "02" when the order has any tax row to break out, else
                    // "01".
                    ClaveObjetoImp = DTImpuestosDesglosar.Rows.Count > 0 ? "02" : "01";

                    lineas3303 = lineas3303 + "|" + ClaveObjetoImp + Environment.NewLine;
                    // The schema for collected tax rows is copied from the current tax table, plus
                    // a ValorTipoCambio column. While no rows have been collected yet, it is
                    // rebuilt from the next document's table.
                    if (dtImpuestosP.Rows.Count == 0)
                    {
                        DataColumn column1 = new DataColumn();
                        column1.ColumnName = "ValorTipoCambio";
                        column1.DataType = System.Type.GetType("System.Decimal");
                        dtImpuestosP = DTImpuestosDesglosar.Clone();
                        dtImpuestosP.Columns.Add(column1);
                    }
                    foreach (DataRow dr in DTImpuestosDesglosar.Rows)
                    {
                        string TipoFactor = dr["TipoFactor"].ToString();
                        string ClaveImpuesto = dr["ClaveImpuesto"].ToString();
                        // Cuota rates are divided by the invoice's exchange rate and scaled by the
                        // paid share; Tasa rates are only rounded to six places.
                        decimal TasaOCuota = TipoFactor == "Cuota" ? Decimal.Round(Convert.ToDecimal(dr["TasaOCuota"]) / tipCamFactura * porcDesgloseImporteDoctoRel, 6) : Decimal.Round(Convert.ToDecimal(dr["TasaOCuota"]), 6);
                        // The tax amount is scaled by the paid share: 16.00 × 0.5 = 8.00.
                        decimal Importe = Decimal.Round(Convert.ToDecimal(dr["Importe"])*  porcDesgloseImporteDoctoRel, 2, MidpointRounding.AwayFromZero);
                        // The base is recovered from the scaled amount and rate: 8.00 / 0.16 =
                        // 50.00. A zero rate divides by 1.
                        decimal ImpBase = Decimal.Round(Importe / (TasaOCuota > 0 ? TasaOCuota : 1), 2, MidpointRounding.AwayFromZero);

                        DataRow row = dtImpuestosP.NewRow();
                        // Exempt taxes take the stored base, and a zero base is written as
                        // 0.000001.
                        ImpBase = dr["TipoFactor"].ToString() == "Exento" ? Decimal.Round(Convert.ToDecimal(dr["Base"]), 2, MidpointRounding.AwayFromZero) : ImpBase;
                        ImpBase = ImpBase == 0 ? Convert.ToDecimal("0.000001") : ImpBase;
                        // Retained taxes become 3304 records and all others 3305, each appended
                        // right after its 3303 record.
                        if (dr["Tipo"].ToString() == "Retenido")
                        {
                            lineas3303 = lineas3303 + "3304|" + ImpBase.ToString() + "|" + ClaveImpuesto.ToString() + "|" + TipoFactor.ToString() + "|" + (TipoFactor.ToString() != "Exento" ? TasaOCuota.ToString() : "") + "|" + (TipoFactor.ToString() != "Exento" ? Importe.ToString() : "") + Environment.NewLine;
                        }
                        else
                        {
                            lineas3303 = lineas3303 + "3305|" + ImpBase.ToString() + "|" + ClaveImpuesto.ToString() + "|" + TipoFactor.ToString() + "|" + (TipoFactor.ToString() != "Exento" ? TasaOCuota.ToString() : "") + "|" + (TipoFactor.ToString() != "Exento" ? Importe.ToString() : "") + Environment.NewLine;
                        }
                        // The collected row mirrors the order's tax row, with base and amount
                        // divided by the document rate. It stores the payment rate so the totals
                        // can multiply by it later.
                        row["IdPedido"] = Convert.ToInt32(dr["IdPedido"]);
                        row["Desglosar"] = dr["Desglosar"].ToString();
                        row["Tipo"] = dr["Tipo"].ToString();
                        row["TipoFactor"] = TipoFactor;
                        row["ClaveImpuesto"] = ClaveImpuesto;
                        row["Base"] = ImpBase / tipoCambioDR;
                        row["TasaOCuota"] = TasaOCuota;
                        row["Importe"] = Importe / tipoCambioDR;
                        row["ValorTipoCambio"] = tipoCambioR;
                        dtImpuestosP.Rows.Add(row);
                    }
                    DTImpuestosDesglosar.Clear(); DTImpuestosDesglosar.Dispose(); DTImpuestosDesglosar = null;
                }
                else lineas3303 = lineas3303 + Environment.NewLine;
            }

            //Totales
            if (versionCFD == "4.0")
            {
                // Each 3301 total defaults to "0" and is replaced only when matching tax rows
                // exist.
                string totRetIVA = "0", totRetISR = "0", totRetIEPS = "0", baseIVA16 = "0", impIVA16 = "0", baseIVA8 = "0", impIVA8 = "0", baseIVA0 = "0", impIVA0 = "0", baseIVAExento = "0";
                decimal tasaOcuota = 0;
                decimal totPago = 0;
                // Consolidar impuestos .... 
                if (dtImpuestosP.Rows.Count > 0)
                {
                    // dtImpuestosTotal groups the collected rows by rate, tax, factor, type and
                    // Desglosar. It sums amounts and bases multiplied by the stored payment rate,
                    // and feeds the 3301 totals.
                    dtImpuestosTotal = dtImpuestosP.AsEnumerable().GroupBy(r => new { TasaOCuota = r.Field<decimal>("TasaOCuota"), ClaveImpuesto = r.Field<string>("ClaveImpuesto"),
                        TipoFactor = r.Field<string>("TipoFactor"), Tipo = r.Field<string>("Tipo"), Desglosar = r.Field<string>("Desglosar") })
                        .Select(g => { DataRow row = dtImpuestosP.NewRow(); row["IdPedido"] = 0;
                            row["TipoFactor"] = g.Key.TipoFactor; row["Tipo"] = g.Key.Tipo; row["TasaOCuota"] = g.Key.TasaOCuota; row["ClaveImpuesto"] = g.Key.ClaveImpuesto;
                            row["Importe"] = g.Sum(r => Decimal.Round(r.Field<decimal>("Importe"), 6, MidpointRounding.AwayFromZero) * r.Field<decimal>("ValorTipoCambio"));
                            row["Base"] = g.Sum(r => Decimal.Round(r.Field<decimal>("Base"), 6, MidpointRounding.AwayFromZero) * r.Field<decimal>("ValorTipoCambio"));
                            row["Desglosar"] = g.Key.Desglosar; row["ValorTipoCambio"] = 1;
                            return row; }).CopyToDataTable();

                    // Same grouping without the rate multiplication, so amounts stay as divided by
                    // each document's rate; these sums feed the 3308 records.
                    DataTable dtImpuestosTraslados = dtImpuestosP.AsEnumerable().GroupBy(r => new { TasaOCuota = r.Field<decimal>("TasaOCuota"), ClaveImpuesto = r.Field<string>("ClaveImpuesto"),
                        TipoFactor = r.Field<string>("TipoFactor"), Tipo = r.Field<string>("Tipo"), Desglosar = r.Field<string>("Desglosar") })
                        .Select(g => { DataRow row = dtImpuestosP.NewRow(); row["IdPedido"] = 0;
                            row["TipoFactor"] = g.Key.TipoFactor; row["Tipo"] = g.Key.Tipo; row["TasaOCuota"] = g.Key.TasaOCuota; row["ClaveImpuesto"] = g.Key.ClaveImpuesto;
                            row["Importe"] = g.Sum(r => Decimal.Round(r.Field<decimal>("Importe"), 6, MidpointRounding.AwayFromZero));
                            row["Base"] = g.Sum(r => Decimal.Round(r.Field<decimal>("Base"), 6, MidpointRounding.AwayFromZero));
                            row["Desglosar"] = g.Key.Desglosar; row["ValorTipoCambio"] = 1;
                            return row; }).CopyToDataTable();

                    // Groups only by tax, type and Desglosar and sums the amounts. This feeds the
                    // 3307 retained totals, one per tax key and Desglosar value.
                    DataTable dv = dtImpuestosP.AsEnumerable().GroupBy(r => new { ClaveImpuesto = r.Field<string>("ClaveImpuesto"),
                        Tipo = r.Field<string>("Tipo"), Desglosar = r.Field<string>("Desglosar") })
                        .Select(g => { DataRow row = dtImpuestosP.NewRow();  row["IdPedido"] = 0;
                            row["TipoFactor"] = ""; row["Tipo"] = g.Key.Tipo; row["TasaOCuota"] = 0; row["ClaveImpuesto"] = g.Key.ClaveImpuesto;
                            row["Importe"] = g.Sum(r => r.Field<decimal>("Importe")); row["Base"] = 0;
                            row["Desglosar"] = g.Key.Desglosar; row["ValorTipoCambio"] = 1;
                            return row; }).CopyToDataTable();

                    // 3306 is written with "1" whenever any tax row was collected.
                    lineas3306 = "3306|1" + Environment.NewLine;
                    foreach (DataRow drt in dv.Rows)
                    {
                        if (drt["Tipo"].ToString() == "Retenido")
                        {
                            // Retained totals print at six places.
                            lineas3307 += "3307|" + drt["ClaveImpuesto"].ToString() + "|" + Decimal.Round(Convert.ToDecimal(drt["Importe"]), 6, MidpointRounding.AwayFromZero).ToString() + Environment.NewLine;
                        }
                    }

                    foreach (DataRow drt in dtImpuestosTraslados.Rows)
                    {
                        if (drt["Tipo"].ToString() == "Trasladado")
                        {
                            // Transferred records carry base, tax, factor, rate and amount; exempt
                            // groups leave rate and amount empty.
                            lineas3308 += "3308|" + Decimal.Round(Convert.ToDecimal(drt["Base"]), 6).ToString() + "|" + drt["ClaveImpuesto"].ToString() + "|" + drt["TipoFactor"].ToString() + "|" + (drt["TipoFactor"].ToString() != "Exento" ? Decimal.Round(Convert.ToDecimal(drt["TasaOCuota"]), 6).ToString() : "") + "|" + (drt["TipoFactor"].ToString() != "Exento" ? Decimal.Round(Convert.ToDecimal(drt["Importe"]), 6, MidpointRounding.AwayFromZero).ToString() : "") + Environment.NewLine;
                        }
                    }
                    // Retained totals with tax keys "002", "001" and "003" go into totRetIVA,
                    // totRetISR and totRetIEPS, rounded to two places.
                    var filteredRows002R = dtImpuestosTotal.AsEnumerable().Where(r => r["ClaveImpuesto"].ToString() == "002" && r["Tipo"].ToString() == "Retenido");
                    if (filteredRows002R.Count() > 0) totRetIVA = Decimal.Round(filteredRows002R.Sum(s => (decimal)s["Importe"]), 2, MidpointRounding.AwayFromZero).ToString();
                    var filteredRows001R = dtImpuestosTotal.AsEnumerable().Where(r => r["ClaveImpuesto"].ToString() == "001" && r["Tipo"].ToString() == "Retenido");
                    if (filteredRows001R.Count() > 0) totRetISR = Decimal.Round(filteredRows001R.Sum(s => (decimal)s["Importe"]), 2, MidpointRounding.AwayFromZero).ToString();
                    var filteredRows003R = dtImpuestosTotal.AsEnumerable().Where(r => r["ClaveImpuesto"].ToString() == "003" && r["Tipo"].ToString() == "Retenido");
                    if (filteredRows003R.Count() > 0) totRetIEPS = Decimal.Round(filteredRows003R.Sum(s => (decimal)s["Importe"]), 2, MidpointRounding.AwayFromZero).ToString();

                    // Transferred "002" rows are split by rate: 0.16, 0.08 and non-exempt 0, each
                    // giving base and amount, while exempt rows give only a base. Rows at other
                    // rates are not reported in these totals.
                    tasaOcuota = 0.16m;
                    var filteredRows16 = dtImpuestosTotal.AsEnumerable().Where(r => r["ClaveImpuesto"].ToString() == "002" && r["Tipo"].ToString() == "Trasladado" && Convert.ToDecimal(r["TasaOCuota"]) == tasaOcuota);
                    if (filteredRows16.Count() > 0)
                    {
                        impIVA16 = Decimal.Round(filteredRows16.Sum(s => (decimal)s["Importe"]), 2, MidpointRounding.AwayFromZero).ToString();
                        baseIVA16 = Decimal.Round(filteredRows16.Sum(s => (decimal)s["Base"]), 2, MidpointRounding.AwayFromZero).ToString();
                    }

                    tasaOcuota = 0.08m;
                    var filteredRows08 = dtImpuestosTotal.AsEnumerable().Where(r => r["ClaveImpuesto"].ToString() == "002" && r["Tipo"].ToString() == "Trasladado" && Convert.ToDecimal(r["TasaOCuota"]) == tasaOcuota);
                    if (filteredRows08.Count() > 0)
                    {
                        impIVA8 = Decimal.Round(filteredRows08.Sum(s => (decimal)s["Importe"]), 2, MidpointRounding.AwayFromZero).ToString();
                        baseIVA8 = Decimal.Round(filteredRows08.Sum(s => (decimal)s["Base"]), 2, MidpointRounding.AwayFromZero).ToString();
                    }

                    tasaOcuota = 0;
                    var filteredRows0 = dtImpuestosTotal.AsEnumerable().Where(r => r["ClaveImpuesto"].ToString() == "002" && r["Tipo"].ToString() == "Trasladado" && Convert.ToDecimal(r["TasaOCuota"]) == tasaOcuota && r["TipoFactor"].ToString() != "Exento");
                    if (filteredRows0.Count() > 0)
                    {
                        impIVA0 = Decimal.Round(filteredRows0.Sum(s => (decimal)s["Importe"]), 2, MidpointRounding.AwayFromZero).ToString();
                        baseIVA0 = Decimal.Round(filteredRows0.Sum(s => (decimal)s["Base"]), 2, MidpointRounding.AwayFromZero).ToString();
                    }

                    var filteredRows0Base = dtImpuestosTotal.AsEnumerable().Where(r => r["ClaveImpuesto"].ToString() == "002" && r["Tipo"].ToString() == "Trasladado" && r["TipoFactor"].ToString() == "Exento");
                    if (filteredRows0Base.Count() > 0) baseIVAExento = Decimal.Round(filteredRows0Base.Sum(s => (decimal)s["Base"]), 2, MidpointRounding.AwayFromZero).ToString();
                    dtImpuestosP.Clear(); dtImpuestosP.Dispose(); dtImpuestosP = null;
                }

                // The total paid is the two-place payment amount times the payment rate, rounded
                // again: 70.00 × 17.5 = 1225.00.
                totPago = Decimal.Round(Decimal.Round(montoPago, 2, MidpointRounding.AwayFromZero) * tipoCambioR, 2, MidpointRounding.AwayFromZero);
                // Totals are appended to the 3301 record in a fixed order after the complement
                // version.
                lineas3301 = lineas3301 + "|" + totRetIVA + "|" + totRetISR + "|" + totRetIEPS + "|" + baseIVA16 + "|" + impIVA16 + "|" + baseIVA8 + "|" + impIVA8 + "|" + baseIVA0 + "|" + impIVA0 + "|" + baseIVAExento + "|" + totPago.ToString();
            }

            // Drops the newline after the last record of the 3303 group. Any leftover "\r" is
            // removed by the Trim below.
            lineas3303 = lineas3303.EndsWith("\n") ? lineas3303.Remove(lineas3303.LastIndexOf("\n")) : lineas3303;

            // One 9999 record comes from the first related document, without observations.
            // dtDoctosRelPago must have at least one row, or CopyToDataTable throws.
            textoLins9999 = GetAdenda(dtDoctosRelPago.AsEnumerable().Take(1).CopyToDataTable(),"","", false);
            py = new string[] { textoLins0000.Trim(),
                                textoLins0100.Trim(),
                                textoLins0110.Trim(),
                                textoLins0120.Trim(),
                                textoLins0130.Trim(),
                                textoLins1000.Trim(),
                                lineas3301.Trim(),
                                lineas3302.Trim(),
                                lineas3303.Trim(),
                                lineas3306.Trim(),
                                lineas3307.Trim(),
                                lineas3308.Trim(),
                                textoLins9999.Trim() };
            py = py.Where(Linea => Linea.Trim() != "").ToArray();

            // sb was created at the top of the method and is filled only here.
            foreach (string linea in py) sb.AppendLine(linea);

            cadena = sb.ToString().Replace("\"", "&quot;").Replace("'", "&apos;").Replace("<", "&lt;").Replace(">", "&gt;");

            return cadena;
        }

        /// <summary>
        /// When ClaveUnidad is empty, the SAT key and description passed in are returned unchanged.
        /// Otherwise the company's unit catalogue is searched after trimming and upper-casing both
        /// sides, first by ClaveUnidad and then, if that yields no SAT key, by ClaveUnidadBase.
        /// </summary>
        public (string, string) GetUnidad(int idLicencia, int idUsuario, int idEmpresa,string ClaveUnidad,string ClaveUnidadBase,
            string ClaveUnidadSAT, string DescripcionUnidad)
        {
            //Obtener SAT de la Unidad en el catalogo de unidades
            if (ClaveUnidad != "")
            {
                DataTable dtUnidades = UnidadesMedida.ObtenerUnidadesMedida(idLicencia, idUsuario, Convert.ToInt32(idEmpresa));
                var RecordU = dtUnidades.AsEnumerable().Where(r => (r["ClaveUnidad"].ToString().ToUpper().Trim() == ClaveUnidad.ToUpper().Trim()));
                ClaveUnidadSAT = RecordU.Any() ? RecordU.FirstOrDefault()["ClaveSAT"].ToString() : "";
                if (ClaveUnidadSAT == "")
                {
                    RecordU = dtUnidades.AsEnumerable().Where(r => (r["ClaveUnidad"].ToString().ToUpper().Trim() == ClaveUnidadBase.ToUpper().Trim()));
                    ClaveUnidadSAT = RecordU.Any() ? RecordU.FirstOrDefault()["ClaveSAT"].ToString() : "";
                }
                // The description comes from whichever search ran last. When the fallback search
                // runs and finds nothing, key and description both end up empty even if the first
                // search matched.
                DescripcionUnidad = RecordU.Any() ? RecordU.FirstOrDefault()["Descripcion"].ToString() : "";
            }
            return (ClaveUnidadSAT, DescripcionUnidad);
        }

        /// <summary>
        /// Decides the object-of-tax key. With no stored key, a 100% discount gives "04", otherwise
        /// "02" with taxes and "01" without. A stored non-empty key replaces that default and is
        /// then checked: 100% discount forces "04", "02" without taxes becomes "01", "01" or "03"
        /// with taxes becomes "02", and "04" under 100% falls back by taxes. A stored "03" with no
        /// taxes stays "03".
        /// </summary>
        public string GetClaveObjetoImp(decimal porcDescuento, object pClaveObjetoImp, bool tieneImpuestos)
        {
            string ClaveObjetoImpuesto;

            if (porcDescuento == 100) ClaveObjetoImpuesto = "04"; 
            else ClaveObjetoImpuesto = tieneImpuestos ? "02" : "01";

            // DBNull means no stored key. An empty stored string keeps the computed default before
            // the checks run.
            if (pClaveObjetoImp != DBNull.Value)
            {
                if (!string.IsNullOrEmpty(pClaveObjetoImp.ToString())) ClaveObjetoImpuesto = pClaveObjetoImp.ToString();
         
                if (porcDescuento == 100) ClaveObjetoImpuesto = "04";
                else if (ClaveObjetoImpuesto == "02" && !tieneImpuestos) ClaveObjetoImpuesto = "01";
                else if ((ClaveObjetoImpuesto == "01" || ClaveObjetoImpuesto == "03") & tieneImpuestos) ClaveObjetoImpuesto = "02";
                else if (ClaveObjetoImpuesto == "04" && porcDescuento < 100) ClaveObjetoImpuesto = tieneImpuestos ? "02" : "01";
            }

            return ClaveObjetoImpuesto;
        }

        /// <summary>
        /// Record 0000 carries the document-type selector, the receptor email and the version.
        /// </summary>
        public string GetLinea0000_DefinicionComprobante()
        {
            return "0000|" + tipoDocumentoIdea + "|" + emailR + "|" + versionCFD;
        }

        /// <summary>
        /// Record 0100 fields, in order: version, series, folio, date, payment form key,
        /// certificate number, conditions, subtotal, discount, currency, exchange-rate text, total,
        /// voucher type key, "01" (4.0 only), payment method key, place of issue, confirmation.
        /// Amounts print with decimal.ToString, so their scale comes from earlier rounding and the
        /// separator from the current culture.
        /// </summary>
        public string GetLinea0100_NodoComprobante()
        {
            return "0100|" + versionCFD + "|" + serieCFD + "|" + folioCFD.ToString() + "|" + sfechaCFD + "|" + claveFormaPagoCFD + "|" + noCertificadoCFD + "|" + condicionesPagoCFD + "|" + subtotalCFD.ToString() + "|" + descuentoCFD.ToString() + "|" + claveMonedaCFD + "|" + sValorTipoCambioCFD + "|" + totalCFD.ToString() + "|" + claveTipoComprobanteCFD + "|" + (versionCFD == "4.0" ? "01|" : "") + claveMetodoPagoCFD + "|" + lugarExpedicionCFD + "|" + confirmacionCFD;
        }

        /// <summary>
        /// 0105 is emitted only for 4.0 with a generic RFC and the receptor name "PUBLICO EN
        /// GENERAL". Otherwise the empty result is dropped from the output.
        /// </summary>
        public string GetLinea0105_InformacionGlobal(string Periodicidad, string Meses, string Anio)
        {
            string lin = "";
            if ((rfcR == "XAXX010101000" || rfcR == "XEXX010101000") && nombreR == "PUBLICO EN GENERAL" && versionCFD == "4.0")
                lin = "0105|" + Periodicidad + "|" + Meses + "|" + Anio;
            return lin;
        }

        /// <summary>
        /// Returns empty strings unless esCFDIRelacionadoCFD is set. In 3.3 the UUID goes on the
        /// 0110 record; in 4.0 the 0110 record ends after "01" and the UUID goes on a separate 0111
        /// record returned as Item2.
        /// </summary>
        public (string, string) GetLinea0110_CFDIRelacionados(string UUIDRelacionado)
        {
            string lin1 = "";
            string lin2 = "";
            if (esCFDIRelacionadoCFD)
            {
                lin1 = "0110|01" + (versionCFD == "4.0" ? "" : "|" + UUIDRelacionado);
                if (versionCFD == "4.0") lin2 = "0111|" + UUIDRelacionado;
            }
            return (lin1, lin2);
        }

        /// <summary>
        /// Record 0120 carries the issuer RFC, name and regime key, with a trailing empty field in
        /// 4.0.
        /// </summary>
        public string GetLinea0120_Emisor()
        {
            return "0120|" + rfcE + "|" + nombreE + "|" + claveRegimenFiscalCFD + (versionCFD == "4.0" ? "|" : ""); 
        }

        /// <summary>
        /// Record 0130 fields: RFC, name, postal code (4.0), fiscal residence, tax registration
        /// number, regime (4.0), and the CFDI use key.
        /// </summary>
        public string GetLinea0130_Receptor()
        {
            return "0130|" + rfcR + "|" + nombreR + "|" + (versionCFD == "4.0" ? cpDFR + "|" : "") + residenciaFiscalCFD + "|" + numRegIdTribCFD + "|" + (versionCFD == "4.0" ? regimenFiscalR + "|" : "") + claveUsoCFDICFD;
        }

        /// <summary>
        /// Builds one 1000 record. Description and observations are joined by a space and trimmed;
        /// observations get the full CR/LF, pipe and ’ cleanup, the description only the ’
        /// replacement. Quantity is written as given, and money values are rounded to
        /// DecimalesEmpresa away from zero, so 12.345 at 2 places becomes 12.35.
        /// </summary>
        public string GetLinea1000_Concepto(string ClaveProdServ, string NoIdentificacion, string Cantidad, string ClaveUnidad, string Unidad, string Descripcion, string Observaciones,
            decimal ValorUnitario, decimal Importe, decimal Descuento, int DecimalesEmpresa)
        {
            return "1000|" + ClaveProdServ + "|" + NoIdentificacion + "|" + Cantidad + "|" + ClaveUnidad + "|" + Unidad + "|"
                            + (Descripcion.Replace("’", "¿77!") + " " + Observaciones.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!").Replace("’", "¿77!")).Trim() + "|"
                            + Decimal.Round(ValorUnitario, DecimalesEmpresa, MidpointRounding.AwayFromZero).ToString() + "|"
                            + Decimal.Round(Importe, DecimalesEmpresa, MidpointRounding.AwayFromZero).ToString() + "|"
                            + Decimal.Round(Descuento, DecimalesEmpresa, MidpointRounding.AwayFromZero).ToString();
        }

        /// <summary>
        /// Emits 1010 records for transferred rows and 1020 records for any other Tipo requested. A
        /// non-positive base prints "0.0001". Rates print with "N6", so 0.16 becomes "0.160000" and
        /// values from 1,000 up get group separators; Cuota rates are first divided by the exchange
        /// rate, and exempt rows leave rate and amount empty.
        /// </summary>
        public string GetLineasImpuestosConcepto(List<DataRow> lstImpuestosConcepto, string tipoImpuesto, decimal tipoCambio, int DecimalesEmpresa)
        {
            string cadena = "";
            string TipoTexto = tipoImpuesto == "Trasladado" ? "1010" : "1020";

            List<DataRow> lstImpuestosConceptoxTipo = lstImpuestosConcepto.Where(dr => dr["Tipo"].ToString() == tipoImpuesto).ToList();
                
            foreach (DataRow dr in lstImpuestosConceptoxTipo)
            {
                decimal Base = Decimal.Round(Convert.ToDecimal(dr["Base"]), DecimalesEmpresa, MidpointRounding.AwayFromZero);
                cadena += TipoTexto + "|" + (Base > 0 ? Base.ToString() : "0.0001") + "|" + dr["ClaveImpuesto"].ToString() + "|" + dr["TipoFactor"].ToString() + "|" + (dr["TipoFactor"].ToString() != "Exento" ? (dr["TipoFactor"].ToString() == "Cuota" ? Decimal.Round(Convert.ToDecimal(dr["TasaOCuota"]) / tipoCambio, 6).ToString("N6"): Decimal.Round(Convert.ToDecimal(dr["TasaOCuota"]), 6).ToString("N6")) : "") + "|" + (dr["TipoFactor"].ToString() != "Exento" ? Decimal.Round(Convert.ToDecimal(dr["Importe"]), DecimalesEmpresa, MidpointRounding.AwayFromZero).ToString() : "") + Environment.NewLine;
            }     
            return cadena;
        }

        /// <summary>
        /// Writes one 2000 record per retained row, with the tax key and the amount rounded to four
        /// and then two places. A 2001 record with their sum follows when at least one exists.
        /// </summary>
        public (string,string) GetLineasTotalRetenciones(DataTable dtImpuestos)
        {
            string textoLins2000 = "";
            string textoLins2001 = "";
            decimal totImpRetenido = 0;
            bool contieneRetenciones = false;
            List<DataRow> lstImpPedidos = dtImpuestos.AsEnumerable().Where(dr => dr["Tipo"].ToString() == "Retenido").ToList<DataRow>();
            foreach (DataRow DRow in lstImpPedidos)
            {
                textoLins2000 += "2000|" + DRow["ClaveImpuesto"].ToString() + "|" + Decimal.Round(Decimal.Round(Convert.ToDecimal(DRow["Importe"]), 4, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero).ToString() + Environment.NewLine;
                totImpRetenido += Decimal.Round(Decimal.Round(Convert.ToDecimal(DRow["Importe"]), 4, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                contieneRetenciones = true;
            }
            if (contieneRetenciones)
                textoLins2001 += "2001|" + totImpRetenido.ToString() + Environment.NewLine;

            return (textoLins2000, textoLins2001);
        }

        /// <summary>
        /// Writes one 2010 record per transferred row and a 2011 sum. The base appears only in 4.0.
        /// 3.3 skips exempt rows in 2010 but still adds their amount to 2011, and any other version
        /// writes no 2010 records, only the sum.
        /// </summary>
        public (string, string) GetLineasTotalTraslados(DataTable dtImpuestos, decimal tipoCambio)
        {
            string textoLins2010 = "";
            string textoLins2011 = "";
            decimal totImpTrasladoBase = 0;
            bool contieneTraslados = false;
            List<DataRow> lstImpPedidos = dtImpuestos.AsEnumerable().Where(dr => dr["Tipo"].ToString() == "Trasladado").ToList<DataRow>();
            foreach (DataRow DRow in lstImpPedidos)
            {
                if (versionCFD == "4.0" || (versionCFD == "3.3" && DRow["TipoFactor"].ToString() != "Exento"))
                {
                    textoLins2010 += "2010|" +
                        (versionCFD == "4.0" ? Decimal.Round(Decimal.Round(Convert.ToDecimal(DRow["Base"]), 4), 2, MidpointRounding.AwayFromZero).ToString() + "|" : "") +
                        DRow["ClaveImpuesto"].ToString() + "|" + DRow["TipoFactor"].ToString() + "|" +
                        (DRow["TipoFactor"].ToString() != "Exento" ?
                            (DRow["TipoFactor"].ToString() == "Cuota" ?
                                Decimal.Round(Convert.ToDecimal(DRow["TasaOCuota"]) / tipoCambio, 6, MidpointRounding.AwayFromZero).ToString("N6")
                                    : Decimal.Round(Convert.ToDecimal(DRow["TasaOCuota"]), 6, MidpointRounding.AwayFromZero).ToString("N6"))
                            : "") + "|" +
                        (DRow["TipoFactor"].ToString() != "Exento" ? Decimal.Round(Decimal.Round(Convert.ToDecimal(DRow["Importe"]), 4, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero).ToString() : "") + Environment.NewLine;
                }
                totImpTrasladoBase += Decimal.Round(Decimal.Round(Convert.ToDecimal(DRow["Importe"]), 4, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);
                contieneTraslados = true;
            }
            if (contieneTraslados)
                textoLins2011 += "2011|" + totImpTrasladoBase.ToString() + Environment.NewLine;

            return (textoLins2010, textoLins2011);
        }

        /// <summary>
        /// Reads the SPC complement for the invoice and returns a 3401 record, also filling
        /// adendaC24, adendaC25 and adendaC26 with labelled address parts. With no row it returns
        /// "" and leaves those fields unchanged.
        /// </summary>
        public string getComplementoSPC(int idLicencia, int idUsuario, int IdFactura)
        {
            string lineaSPC = "";
            DataTable dtSPC = ComplementosSPC.ObtenerComplementoSPCPorIdFactura(idLicencia, idUsuario, IdFactura);
            if (dtSPC.Rows.Count > 0)
            {
                lineaSPC = "3401|" + dtSPC.Rows[0]["Version"].ToString() + "|" + dtSPC.Rows[0]["NumPerLicoAut"].ToString() + "|" + dtSPC.Rows[0]["Calle"].ToString().Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!").Replace("’", "¿77!") + "|" + dtSPC.Rows[0]["NoExt"].ToString().Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!").Replace("’", "¿77!") + "|" + dtSPC.Rows[0]["NoInt"].ToString().Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!").Replace("’", "¿77!") + "|" + dtSPC.Rows[0]["Colonia"].ToString().Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!").Replace("’", "¿77!") + "|" + dtSPC.Rows[0]["Localidad"].ToString().Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!").Replace("’", "¿77!") + "|" + dtSPC.Rows[0]["Referencia"].ToString().Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!").Replace("’", "¿77!") + "|" + dtSPC.Rows[0]["NombreCiudad"].ToString().Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!").Replace("’", "¿77!") + "|" + dtSPC.Rows[0]["ClaveSATEstado"].ToString().Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!").Replace("’", "¿77!") + "|" + dtSPC.Rows[0]["CodigoPostal"].ToString().Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!").Replace("’", "¿77!");
                adendaC24 = dtSPC.Rows[0]["NumPerLicoAut"].ToString();
                // adendaC25 joins the street with "No. Ext:" and "Int:" parts and a ", Col:" part,
                // skipping empty ones. The empty tests run on raw values, so a value made only of
                // a newline still gets its label.
                adendaC25 = dtSPC.Rows[0]["Calle"].ToString().Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!").Replace("’", "¿77!");
                adendaC25 += (dtSPC.Rows[0]["NoExt"].ToString() == "" ? "" : " No. Ext: " + dtSPC.Rows[0]["NoExt"].ToString().Replace("’", "¿77!").Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!"));
                adendaC25 += (dtSPC.Rows[0]["NoInt"].ToString() == "" ? "" : " Int: " + dtSPC.Rows[0]["NoInt"].ToString().Replace("’", "¿77!").Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!"));
                adendaC25 += (dtSPC.Rows[0]["Colonia"].ToString() == "" ? "" : ", Col: " + dtSPC.Rows[0]["Colonia"].ToString().Replace("’", "¿77!").Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!"));
                // adendaC26 is assigned, not appended, so it starts fresh on each call; its first
                // part has no leading comma.
                adendaC26 = (dtSPC.Rows[0]["Localidad"].ToString() == "" ? "" : "Loc: " + dtSPC.Rows[0]["Localidad"].ToString().Replace("’", "¿77!").Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!"));
                adendaC26 += (dtSPC.Rows[0]["Referencia"].ToString() == "" ? "" : ", Ref: " + dtSPC.Rows[0]["Referencia"].ToString().Replace("’", "¿77!").Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!"));
                adendaC26 += (dtSPC.Rows[0]["NombreCiudad"].ToString() == "" ? "" : ", Mpio: " + dtSPC.Rows[0]["NombreCiudad"].ToString().Replace("’", "¿77!").Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!"));
                adendaC26 += (dtSPC.Rows[0]["NombreEstado"].ToString() == "" ? "" : ", Edo: " + dtSPC.Rows[0]["NombreEstado"].ToString().Replace("’", "¿77!").Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!"));
                adendaC26 += (dtSPC.Rows[0]["CodigoPostal"].ToString() == "" ? "" : ", CP: " + dtSPC.Rows[0]["CodigoPostal"].ToString().Replace("’", "¿77!").Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!"));
            }

            return lineaSPC;
        }

        /// <summary>
        /// Builds one 9999 record per row. Every value sits at a fixed position set by the runs of
        /// pipes, so adding or removing a pipe moves all later fields. The receptor street is
        /// written as street, exterior and interior number separated by spaces even when parts are
        /// empty. Observations are read only when AgregarObservaciones is true, so callers passing
        /// false need no such column.
        /// </summary>
        public string GetAdenda(DataTable dtConceptos, string Serie, string Folio, bool AgregarObservaciones = true)
        {
            string adendas = "";
            foreach (DataRow dr in dtConceptos.Rows)
            {
                adendas += "9999" + "|||||||||||||||" +
                            adendaC15 + "|" +
                            adendaC16 + "|" +
                            adendaC17 + "|" +
                            adendaC18 + "|" +
                            adendaC19 + "|||||" +
                            adendaC24 + "|" +
                            adendaC25 + "|" +
                            adendaC26 + "||||||||||||||||||" +
                            calleDFR + " " + noExtDFR + " " + noIntDFR + "|" +
                            coloniaDFR + "|" +
                            localidadDFR + "|" +
                            cpDFR + "|" +
                            adendaC48 + "|||||||||||||||||||||||||||||||||||||||||||||||||" +
                            adendaC97 + "||||||||||||||||||||" + Serie + "||" + claveFormaPagoCFD + ", " + formaPagoCFD + "|" + adendaC120 + "|" + adendaC121 + "|" + Folio + "|||||||||||||||||||||||" + (AgregarObservaciones ? dr["Observaciones"].ToString().Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("|", "¿66!").Replace("’", "¿77!") : "") + "|||||||||||||||||||||||||||||||||||||||||||||||||||||||||" +
                            Environment.NewLine;
            }
            return adendas;
        }

        /// <summary>
        /// Set true by EstablecerDatosCFDConSerie.
        /// </summary>
        public bool conSerie = false;
        public string versionCFD = "";
        public string serieCFD = "";
        public int folioCFD = 0;
        /// <summary>
        /// Rebuilt from dfechaCFD at the start of each Generar method.
        /// </summary>
        public string sfechaCFD = "";
        /// <summary>
        /// Holds the time the instance was created until a setup method overwrites it.
        /// </summary>
        public DateTime dfechaCFD = DateTime.Now;
        public string selloCFD = "";
        public int noAprobacionCFD = 0;
        public int anoAprobacionCFD = 0;
        public string formaPagoCFD = "";
        public string noCertificadoCFD = "";
        public string certificadoCFD = "";
        public string condicionesPagoCFD = "";
        /// <summary>
        /// Subtotal, discount and total feed the 0100 record. The FACTURA GLOBAL path adds to them
        /// rather than assigning them.
        /// </summary>
        public decimal subtotalCFD = 0;
        public decimal descuentoCFD = 0;
        public string motivoDescuentoCFD = "";
        public string tipoCambioCFD = "";
        public string monedaCFD = "MXN";
        public decimal totalCFD = 0;
        public string tipoDeComprobanteCFD = "";
        public string metodoDePagoCFD = "";
        /// <summary>
        /// The joined values of the configured columns, used in 0100 and copied into cpDFR for
        /// generic RFCs under 4.0.
        /// </summary>
        public string lugarExpedicionCFD = "";
        public string numCtaPagoCFD = "";
        public string folioFiscalOrigCFD = "";
        public string serieFolioFiscalOrigCFD = "";
        public string fechaFolioFiscalOrigCFD = "";
        public decimal montoFolioFiscalOrigCFD = 0;
        public string claveTipoComprobanteCFD = "";
        public string claveFormaPagoCFD = "";
        public string claveMetodoPagoCFD = "";
        public string confirmacionCFD = "";
        /// <summary>
        /// Must be set by the caller for GetLinea0110_CFDIRelacionados to emit related-document
        /// records.
        /// </summary>
        public bool esCFDIRelacionadoCFD = false;
        public string claveRegimenFiscalCFD = "";
        public string residenciaFiscalCFD = "";
        public string numRegIdTribCFD = "";
        public string claveUsoCFDICFD = "";
        /// <summary>
        /// Set from the caller's currency key, or MXN when that key is empty.
        /// </summary>
        public string claveMonedaCFD = "";
        public decimal valorTipoCambioCFD = 0;
        public string sValorTipoCambioCFD = "";
        public string rfcE = "";
        public string nombreE = "";
        /// <summary>
        /// DFE fields hold the issuer's fiscal address, DEE the issuing address and DFR the
        /// receptor's address.
        /// </summary>
        public string calleDFE = "";
        public string noExtDFE = "";
        public string noIntDFE = "";
        public string coloniaDFE = "";
        public string localidadDFE = "";
        public string referenciaDFE = "";
        public string municipioDFE = "";
        public string estadoDFE = "";
        public string paisDFE = "";
        public string cpDFE = "";
        public string calleDEE = "";
        public string noExtDEE = "";
        public string noIntDEE = "";
        public string coloniaDEE = "";
        public string localidadDEE = "";
        public string referenciaDEE = "";
        public string municipioDEE = "";
        public string estadoDEE = "";
        public string paisDEE = "";
        public string cpDEE = "";
        public string regimenE = "";
        public string rfcR = "";
        public string nombreR = "";
        public string emailR = "";
        public string calleDFR = "";
        public string noExtDFR = "";
        public string noIntDFR = "";
        public string coloniaDFR = "";
        public string localidadDFR = "";
        public string referenciaDFR = "";
        public string municipioDFR = "";
        public string estadoDFR = "";
        public string paisDFR = "";
        public string cpDFR = "";
        public string regimenFiscalR = "";
        public decimal cantidadC = 0;
        public string unidadC = "";
        public string noIdentificacionC = "";
        public string descripcionC = "";
        public decimal valorUnitarioC = 0;
        public decimal importeC = 0;
        public string numeroInfoAduaneraC = "";
        public string fechaInfoAduaneraC = "";
        public string aduanaInfoAduaneraC = "";
        public string numeroCtaPredialC = "";
        public bool impuestosRetenidos = false;
        public bool impuestosTrasladados = false;
        public string nombreEmpresa = "";
        public decimal importeTotalImpuestos = 0;
        /// <summary>
        /// The adendaC fields are written at fixed positions of each 9999 record.
        /// </summary>
        public string adendaC15 = "";
        public string adendaC16 = "";
        public string adendaC17 = "";
        public string adendaC18 = "";
        public string adendaC19 = "";
        public string adendaC24 = "";
        public string adendaC25 = "";
        public string adendaC26 = "";
        public string adendaC97 = "";
        public string adendaC120 = "";
        public string adendaC121 = "";
        public string adendaC48 = "";
        public string adendaC145 = "";
        
        /// <summary>
        /// Must be set by the caller to add the 3401 SPC record.
        /// </summary>
        public bool contieneComplementoSPC = false;

    }
}
