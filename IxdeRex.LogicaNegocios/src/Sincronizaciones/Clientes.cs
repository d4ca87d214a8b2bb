/*
 * Synchronizes clients into the POS database from two sources: a table whose columns use names
 * such as Numero_Cliente, and the client list read through IdeaTransferContPAQi.
 * ImportarDesdeExcel matches each row by client number, resolves or creates the city, zone,
 * categories and fiscal regime, and then adds or updates the client and its billing data.
 * Comercial.Importar first checks the connector. It can build its row set with
 * ProcesarEstadoyEnPOS, which marks each external client as present or missing and as changed or
 * not. It then creates or updates clients after making sure that zone, price category, location
 * and currency records exist. Both imports report counts and messages through a shared Progreso
 * object and keep going after a row fails.
 */
using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
    #region Sincronizacion Clientes ComercialTransfer2017       
    /// <summary>
    /// Static holder for the client sync routines. It keeps no state of its own, so every call
    /// works only from its arguments and from database lookups.
    /// </summary>
    public static class Clientes
    {
        /// <summary>
        /// Turns a payment-method text into POS payment-method rows. It first looks up the SAT key
        /// formed by the text's first two characters, so "01 abc" searches for "01". When that
        /// finds nothing, it runs a LIKE search on the whole text. The text must have at least two
        /// characters or Substring throws. Importar passes only non-blank text and uses the result
        /// only when exactly one row comes back.
        /// </summary>
        public static DataTable ObtenerFormaPago(EToken Token, string formaPagoComercial)
        {
            DataTable dtGetFormaPago = FormasPago.ObtenerFormaPagoPorClaveSAT(Token.IdLicencia, Token.IdUsuario, formaPagoComercial.Substring(0, 2));
            // Only an empty result from the key lookup triggers the broader description search. A
            // key match is returned as it is, even when several rows match.
            if (dtGetFormaPago.Rows.Count == 0)
            {
                dtGetFormaPago = FormasPago.ObtenerFormasPagoPorDescripcionLIKE(Token.IdLicencia, Token.IdUsuario, formaPagoComercial);
            }
            // The table may be empty when both searches fail, so callers check Rows.Count before
            // reading it.
            return dtGetFormaPago;
        }
        /// <summary>
        /// Keeps the active CONTPAQi clients and adds the columns MelriVik ("Si"/"No"), Estado
        /// ("Actualizado", "Importado" or "-"), ClaveMoneda and ClaveMoneda2. Comercial.Importar
        /// relies on these columns. Returns null when Token, Sesion or the table is null.
        /// </summary>
        public static DataTable ProcesarEstadoyEnPOS(EToken Token, ESesion Sesion,IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa ,
            DataTable dtClientesAdmin, bool ImportarDatosFacturacion)
        {
            // The guard covers only these three arguments. LicenciaIdeaTransferEmpresa is used
            // without a check for the currency query below.
            if (Token == null || Sesion == null || dtClientesAdmin == null) return null;

            // Only rows with estatus 1 are kept, and they are copied into a new table so the added
            // columns never touch the caller's table. CopyToDataTable throws when no row matches,
            // so a source without active clients ends in an exception that the caller must handle.
            DataTable dt = dtClientesAdmin.Select("estatus = 1").CopyToDataTable();
            // POS clients of the session's company. The loop searches them by IdClienteCONTPAQi to
            // pair each external row with its POS record.
            DataTable dtClientesPOS = IxdeRex.Clientes.ObtenerClientes(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);

            // These four columns are filled for every row in the loop. Importar reads MelriVik,
            // Estado, ClaveMoneda and ClaveMoneda2 by these exact names.
            DataColumn MelriVik = new DataColumn("MelriVik", typeof(String));
            DataColumn Estado = new DataColumn("Estado", typeof(String));
            DataColumn ClaveMoneda = new DataColumn("ClaveMoneda", typeof(String));
            DataColumn ClaveMoneda2 = new DataColumn("ClaveMoneda2", typeof(String));
            dt.Columns.Add(MelriVik);
            dt.Columns.Add(Estado);
            dt.Columns.Add(ClaveMoneda);
            dt.Columns.Add(ClaveMoneda2);
            // Currency catalog of the external company, read once. The loop uses it to turn each
            // client's numeric CIDMONEDA and CIDMONEDA2 into trimmed CCLAVESAT keys. The query
            // excludes CIDMONEDA 0, which is why the loop handles "0" separately.
            DataTable dtMonedasAdmin = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(
                                LicenciaIdeaTransferEmpresa,
            "SELECT * FROM admMonedas where CIDMONEDA > 0");
            // Some sources have no CREGIMFISC column. Adding it with an empty-string default lets
            // the regime comparison below, and Importar, read it without checking for the column
            // first.
            if (!dt.Columns.Contains("CREGIMFISC"))
            {
                var CregimFisc = new DataColumn("CREGIMFISC", typeof(String));
                CregimFisc.DefaultValue = "";
                dt.Columns.Add(CregimFisc);
            }
            // Reset for each row. The comparison below sets it, and the billing fields can widen
            // it when ImportarDatosFacturacion is true.
            bool bCambioDatos;
            foreach (DataRow dr in dt.Rows)
            {
                bCambioDatos = false;
                // The RFC is normalized in place before it is compared with the POS RFC: trimmed,
                // then stripped of hyphens and spaces, so " AB-12 3 " becomes "AB123". Importar
                // later stores this normalized value.
                dr["rfc"] = dr["rfc"].ToString().Trim().Replace("-", "").Replace(" ", "");
                String cierta = dr["CIDMONEDA"].ToString(), cierta2 = dr["CIDMONEDA2"].ToString();
                // A CIDMONEDA of 1 selects the currency row with CIDMONEDA 1 and keeps its trimmed
                // CCLAVESAT, while "0" gives an empty key. The lookup requires every non-zero id
                // to exist in dtMonedasAdmin.
                dr["ClaveMoneda"] = cierta != "0" ? dtMonedasAdmin.Select("CIDMONEDA = " + cierta).FirstOrDefault()["CCLAVESAT"].ToString().Trim() : "";
                dr["ClaveMoneda2"] = cierta2 != "0" ? dtMonedasAdmin.Select("CIDMONEDA = " + cierta2).FirstOrDefault()["CCLAVESAT"].ToString().Trim() : "";

                // The filter is built from idcliente as a number. Only cliente[0] takes part in
                // the comparisons, even when several POS rows share the id, and no match means the
                // client is new to the POS.
                DataRow[] cliente = dtClientesPOS.Select("IdClienteCONTPAQi = " + dr["idcliente"].ToString());
                if (cliente.Length > 0)
                {
                    // The client is present in the POS, and Estado then tells Importar whether to
                    // update it.
                    dr["MelriVik"] = "Si";
                    // A row is unchanged only when all three conditions hold. Every listed field
                    // must equal its POS counterpart. The currency key must equal the POS key, or
                    // LNMonedas.Valida must return false for the new key. CDESGLOSAIEPS must match
                    // DesglosarImpuestos written as "1" or "0". When all three hold, the fiscal
                    // regime alone decides. Price category is compared in Importar's stored form,
                    // categoriaprecio joined to CDESCUENTOMOVTO by a hyphen, so 2 and 10 compare
                    // as "2-10". Any other case marks the row changed.
                    if (!(
                        dr["razonsocial"].ToString() != cliente[0]["RazonSocial"].ToString() ||
                        dr["calle"].ToString() != cliente[0]["Calle"].ToString() ||
                        dr["noext"].ToString() != cliente[0]["NoExt"].ToString() ||
                        dr["noint"].ToString() != cliente[0]["NoInt"].ToString() ||
                        dr["municipio"].ToString() != cliente[0]["Municipio"].ToString() ||
                        dr["aliascliente"].ToString() != cliente[0]["AliasCliente"].ToString() ||
                        dr["categoriaprecio"].ToString() != cliente[0]["PrecioProducto"].ToString() ||
                        dr["numerocliente"].ToString() != cliente[0]["NumeroCliente"].ToString() ||
                        dr["rfc"].ToString() != cliente[0]["RFC"].ToString() ||
                        dr["colonia"].ToString() != cliente[0]["Colonia"].ToString() ||
                        dr["municipio"].ToString() != cliente[0]["Municipio"].ToString() ||
                        dr["cp"].ToString() != cliente[0]["CP"].ToString() ||
                        dr["telefono1"].ToString() != cliente[0]["Telefono1"].ToString() ||
                        dr["telefono2"].ToString() != cliente[0]["Telefono2"].ToString() ||
                        dr["telefono3"].ToString() != cliente[0]["Telefono3"].ToString() ||
                        dr["nombrecontacto"].ToString() != cliente[0]["NombreContacto"].ToString() ||
                        dr["CEMAIL1"].ToString() != cliente[0]["CorreoContacto"].ToString() ||

                        dr["categoríacliente2"].ToString() != cliente[0]["CategoriaCliente"].ToString() ||
                        dr["categoriaprecio"].ToString() + "-" + dr["CDESCUENTOMOVTO"].ToString() != cliente[0]["CategoriaPrecio"].ToString() ||
                        dr["referenciadomicilio"].ToString() != cliente[0]["ReferenciaDomicilio"].ToString()
                        ) &&
                        //cambio de moneda
                        (!(dr["ClaveMoneda"].ToString() != cliente[0]["ClaveMoneda"].ToString()) ||
                            !LNMonedas.Valida(Token, Sesion, dr["ClaveMoneda"].ToString())) &&
                        //cambio de Impuestos
                        !(dr["CDESGLOSAIEPS"].ToString() != (Convert.ToBoolean(cliente[0]["DesglosarImpuestos"]) ? "1" : "0")))
                        bCambioDatos = dr["CREGIMFISC"].ToString() != cliente[0]["ClaveRegimenFiscal"].ToString();
                    else
                        bCambioDatos = true;

                    // Payment method and reference count as changes only when billing data is
                    // imported. Importar writes billing data under the same company setting that
                    // it passes in here.
                    if (ImportarDatosFacturacion)
                    {
                        bCambioDatos = bCambioDatos
                            || dr["metodopago"].ToString() != cliente[0]["MetodoPago"].ToString()
                            || dr["referenciapago"].ToString() != cliente[0]["ReferenciaPago"].ToString();
                    }
                    // Actualizado makes Importar update the POS client, while Importado makes it
                    // count the row as unchanged.
                    dr["Estado"] = bCambioDatos ? "Actualizado" : "Importado";
                }
                else
                {
                    // Rows marked No are the ones Importar adds. Estado is read only for rows
                    // marked Si, so the "-" value is never checked.
                    dr["MelriVik"] = "No";
                    dr["Estado"] = "-";
                }
            }
            // The returned table holds only active rows and is the default input of
            // Comercial.Importar.
            return dt;
        }
        /// <summary>
        /// Imports clients from dtClientes, matching each row to a POS client of the session's
        /// company by trimmed client number. A matched client is updated only when a compared field
        /// differs; a row with no match is added as a new client. Missing cities, zones and
        /// categories are created along the way. A failed row is logged and counted and the loop
        /// continues, with progress, counts and messages going to ReportarProgreso.
        /// </summary>
        public static void ImportarDesdeExcel(EToken Token, ESesion Sesion, DataTable dtClientes, Progreso ReportarProgreso)
        {
            try
            {
                // If any of the three is missing, the method throws. The parameter name is token
                // when Token is null and Sesión otherwise, even when only ReportarProgreso is
                // missing. The outer catch turns the exception into a log entry.
                if (Token == null || Sesion == null || ReportarProgreso == null) throw new ArgumentNullException(Token == null ? "token" : "Sesión");
                // A null table is not treated as an error: it posts a finished step saying that no
                // client was added.
                if (dtClientes != null)
                {


                    ReportarProgreso.Add(new PasoProgreso("Importando " + dtClientes.Rows.Count + " Clientes.", EEstatusProgreso.Inicio, ""));
                    // TotalRegistros is set before the loop so that each Avance message can show
                    // processed out of total.
                    ReportarProgreso.TotalRegistros = dtClientes.Rows.Count;
                    // These maps link upper-cased names to ids for client categories, zones and
                    // price categories. They only decide whether a name must be created. The ids
                    // actually used come from a name lookup for each row.
                    Dictionary<string, int> CategoriasDicEGA = new Dictionary<string, int>();
                    Dictionary<string, int> ZonasDicEGA = new Dictionary<string, int>();
                    Dictionary<string, int> CategoriasPreciosDicEGA = new Dictionary<string, int>();

                    DataTable dtCategorias = CategoriasClientes.ObtenerCategoriasCliente(Token.IdLicencia, Token.IdUsuario);
                    // When two names differ only in case, the first id is kept. The ContainsKey
                    // check is what stops Add from throwing on the duplicate.
                    foreach (DataRow dr in dtCategorias.Rows)
                        if (!CategoriasDicEGA.ContainsKey((dr["CategoriaCliente"].ToString()).ToUpperInvariant()))
                            CategoriasDicEGA.Add((dr["CategoriaCliente"].ToString()).ToUpperInvariant(), Convert.ToInt32(dr["IdCategoriaCliente"].ToString()));

                    DataTable dtZonas = Zonas.ObtenerZonas(Token.IdLicencia, Token.IdUsuario);
                    foreach (DataRow dr in dtZonas.Rows)
                        if (!ZonasDicEGA.ContainsKey(dr["Nombre"].ToString().ToUpperInvariant()))
                            ZonasDicEGA.Add(dr["Nombre"].ToString().ToUpperInvariant(), Convert.ToInt32(dr["IdZona"].ToString()));

                    DataTable dtCategoriaPrecio = CategoriasPrecios.ObtenerCategoriasPrecios(Token.IdLicencia, Token.IdUsuario);
                    foreach (DataRow dr in dtCategoriaPrecio.Rows)
                        if (!CategoriasPreciosDicEGA.ContainsKey((dr["CategoriaPrecio"].ToString()).ToUpperInvariant()))
                            CategoriasPreciosDicEGA.Add((dr["CategoriaPrecio"].ToString()).ToUpperInvariant(), Convert.ToInt32(dr["IdCategoriaPrecio"].ToString()));

                    // Totals for the final Exito lines. RegistrosExito counts both the updated
                    // rows and the unchanged ones.
                    int ClientesActualizados = 0, ClientesAgregados = 0, ClientesSinCambio = 0;
                    // Credit, coordinates and credit days are never read from the row. These fixed
                    // values are sent on every add and every update.
                    int DiasCredito = 0;
                    bool bDesglosarIEPS = false;
                    float Latitud = 0f, Longitud = 0f;
                    string Credito = "";
                    // Declared outside the loop and reassigned only when the regime table below
                    // has rows. A row that skips that block sends whatever values an earlier row
                    // left behind.
                    String regimen = "", ClaveregimenFiscal = "";
                    // Loaded once before the loop: every client of the company regardless of
                    // status, its currencies, the companies, the CFDI uses and the fiscal regimes.
                    // Clients added during this loop are not in this list, so a client number that
                    // repeats further down the table is added again rather than updated.
                    List<ECliente> clientes = LNCliente.ObtenerClientesCualquierEstatus(Token, Sesion, Sesion.IdEmpresa);                    
                    List<EMoneda> monedas = LNMonedas.ObtenerPorEmpresa(Token, Sesion, Sesion.IdEmpresa);
                    List<EEmpresa> Empresas = LNEmpresa.Obtener(Token, Sesion);
                    List<EUsoCFDI> UsosCfdi = LNUsoCfdi.ObtenerUsoCfdis(Token, Sesion, true);
                    List<ERegimenFiscal> regimenfiscal = LNUsoCfdi.ObtenerRegimenesFiscales(Token, Sesion);

                    foreach (DataRow cliente in dtClientes.Rows)
                    {
                        try
                        {
                            // Looks up the city by its trimmed name. A result of 0 means it was
                            // not found and triggers creation further down.
                            int ciudad = Ciudades.ObteneridCiudadPorNombre(Token.IdLicencia, Token.IdUsuario,cliente["Ciudad"].ToString().Trim());
                            
                            // Turns the Estatus_Cliente text into a status id by name.
                            int estatusCliente = IxdeRex.Clientes.ObtenerIdEstatusClientes(Token.IdLicencia, Token.IdUsuario,
                                                cliente["Estatus_Cliente"].ToString().Trim());
                            // Only the exact text SI, after trimming, turns on tax breakdown. Si
                            // or any other text leaves it false.
                            bDesglosarIEPS = cliente["Desglosar_Impuestos"].ToString().Trim() == "SI";

                            // The currency is matched by its exact trimmed key. When no company
                            // currency matches, Moneda is null, reading Moneda.IdMoneda in the add
                            // or update call throws, and the row catch records the failure.
                            EMoneda Moneda = monedas.Where(m => m.Clave == (cliente["Moneda"].ToString().Trim())).FirstOrDefault();

                            EEmpresa Empresa_Info = Empresas.Where(u => u.IdEmpresa == Sesion.IdEmpresa).FirstOrDefault();
                            // Matches by trimmed client number within the session's company. A
                            // null result sends the row down the add path.
                            ECliente clienteDB = clientes.Where(c => c.NumeroCliente.Trim() == cliente["Numero_Cliente"].ToString().Trim() && c.IdEmpresa == Empresa_Info.IdEmpresa).FirstOrDefault();

                            // The CFDI use is searched with its key upper-cased and trimmed. When
                            // the first list lacks it, the list is reloaded with false and
                            // replaced, so all later rows search the reloaded list. If the use is
                            // still missing, the billing call gets an empty description.
                            EUsoCFDI uso = UsosCfdi.Where(c => c.c_usocfdi == cliente["Clave_UsoCFDI"].ToString().ToUpperInvariant().Trim()).FirstOrDefault();
                            if (uso == null)
                            {
                                UsosCfdi = LNUsoCfdi.ObtenerUsoCfdis(Token, Sesion, false);
                                uso = UsosCfdi.Where(c => c.c_usocfdi == cliente["Clave_UsoCFDI"].ToString().ToUpperInvariant().Trim()).FirstOrDefault();
                            }

                            // An unknown city is created under a placeholder country and state
                            // named (NINGUNO), each of which is created first when missing. The
                            // new city's id comes from AgregarCiudadRetornaId.
                            if (ciudad == 0)
                            {
                                int IDPais = 0, IDEstado = 0;
                                IDPais = Paises.ObtenerIdPaisPorNombrePais(Token.IdLicencia, Token.IdUsuario, "(NINGUNO)");
                                if (IDPais == 0) { Paises.AgregarPais(Token.IdLicencia, Token.IdUsuario, "(NINGUNO)"); IDPais = Paises.ObtenerIdPaisPorNombrePais(Token.IdLicencia, Token.IdUsuario, "(NINGUNO)"); }
                                IDEstado = Estados.ObtenerIdEstadoPorNombreEstado(Token.IdLicencia, Token.IdUsuario, IDPais, "(NINGUNO)");
                                if (IDEstado == 0) { Estados.AgregarEstado(Token.IdLicencia, Token.IdUsuario, "(NINGUNO)", IDPais); IDEstado = Estados.ObtenerIdEstadoPorNombreEstado(Token.IdLicencia, Token.IdUsuario, IDPais, "(NINGUNO)"); }
                                

                                ciudad = Ciudades.AgregarCiudadRetornaId(Token.IdLicencia, Token.IdUsuario,cliente["Ciudad"].ToString().Trim(), IDEstado);
                            }

                            // ValidarRFC classifies the upper-cased RFC. Its Info.Mensaje holds
                            // the person type that is compared below.
                            EResultado SrvResult = Utilerias.ValidarRFC(cliente["RFC"].ToString().ToUpper().Trim(), false, true);
                            String tipoPersona = SrvResult.Info.Mensaje.ToString();

                            // Loads the regimes of catalog 4.0, then narrows them to the ones that
                            // apply to the person type. Any person type other than the two checked
                            // keeps the whole catalog.
                            DataTable dtRegimenes = SAT.ObtenerRegimenesFiscales(Token.IdLicencia, Token.IdUsuario, "4.0");
                            // The message is upper-cased before the comparison, so física and
                            // FÍSICA both match.
                            if (tipoPersona.ToUpper() == "FÍSICA")
                            {
                                dtRegimenes = dtRegimenes.AsEnumerable().Where(dro => Convert.ToBoolean(dro["AplicaPersonaFisica"])).CopyToDataTable();
                            }
                            else if (tipoPersona.ToUpper() == "MORAL")
                            {
                                dtRegimenes = dtRegimenes.AsEnumerable().Where(dro => Convert.ToBoolean(dro["AplicaPersonaMoral"])).CopyToDataTable();
                            }

                            // When the regime table is empty, regimen and ClaveregimenFiscal stay
                            // as they were.
                            if (dtRegimenes != null && dtRegimenes.Rows.Count > 0)
                            {
                                // The two RFCs XAXX010101000 and XEXX010101000 always get regime
                                // 616, whatever Clave_Regimen_Fiscal says, and other RFCs take the
                                // regime named in that column. Keys are searched in regimenfiscal,
                                // not in the filtered dtRegimenes, so the filtering only decides
                                // whether this block runs. A key missing from regimenfiscal gives
                                // an empty key and an empty description.
                                if (cliente["RFC"].ToString().ToUpper().Trim() == "XAXX010101000" || cliente["RFC"].ToString().ToUpper().Trim() == "XEXX010101000")
                                {
                                    ERegimenFiscal regimenFiscal = regimenfiscal.Where(r => r.c_regimenFiscal == "616").FirstOrDefault();
                                    regimen = regimenFiscal == null ? "" : regimenFiscal.descripcion;
                                    ClaveregimenFiscal = regimenFiscal == null ? "" : regimenFiscal.c_regimenFiscal;
                                }
                                else //NO XAXX010101000 NO XEXX010101000
                                {
                                    ERegimenFiscal regimenFiscal = regimenfiscal.Where(r => r.c_regimenFiscal == cliente["Clave_Regimen_Fiscal"].ToString().Trim()).FirstOrDefault();
                                    regimen = regimenFiscal == null ? "" : regimenFiscal.descripcion;
                                    ClaveregimenFiscal = regimenFiscal == null ? "" : regimenFiscal.c_regimenFiscal;
                                }
                            }

                            // Category names are compared upper-cased. An unknown name is created,
                            // and then the map is cleared and reloaded from the database so that
                            // it includes the new entry.
                            String categoriaCliente = cliente["CategoriaCliente"].ToString().ToUpperInvariant().Trim();
                            if (!CategoriasDicEGA.ContainsKey(categoriaCliente))
                            {
                                CategoriasClientes.AgregarCategoriaCliente(Token.IdLicencia, Token.IdUsuario, categoriaCliente);
                                CategoriasDicEGA.Clear();
                                dtCategorias = CategoriasClientes.ObtenerCategoriasCliente(Token.IdLicencia, Token.IdUsuario);
                                foreach (DataRow dr in dtCategorias.Rows)
                                    if (!CategoriasDicEGA.ContainsKey((dr["CategoriaCliente"].ToString()).ToUpperInvariant()))
                                        CategoriasDicEGA.Add((dr["CategoriaCliente"].ToString()).ToUpperInvariant(), Convert.ToInt32(dr["IdCategoriaCliente"].ToString()));
                            }
                            // The id is fetched by the trimmed name in its original case, not
                            // taken from the map.
                            int IdCategoriaCliente = CategoriasClientes.ObtenerIdCategoriaClientePorCategoriaCliente(Token.IdLicencia, Token.IdUsuario,
                                cliente["CategoriaCliente"].ToString().Trim());

                            // Zones follow the same create-then-reload pattern as client
                            // categories.
                            String Zona = cliente["Zona"].ToString().ToUpperInvariant().Trim();
                            if (!ZonasDicEGA.ContainsKey(Zona))
                            {
                                Zonas.AgregarZona(Token.IdLicencia, Token.IdUsuario, Zona);
                                ZonasDicEGA.Clear();
                                dtZonas = Zonas.ObtenerZonas(Token.IdLicencia, Token.IdUsuario);
                                foreach (DataRow dr in dtZonas.Rows)
                                    if (!ZonasDicEGA.ContainsKey(dr["Nombre"].ToString().ToUpperInvariant()))
                                        ZonasDicEGA.Add(dr["Nombre"].ToString().ToUpperInvariant(), Convert.ToInt32(dr["IdZona"].ToString()));
                            }
                            // The zone id also comes from a name lookup that keeps the original
                            // case.
                            int IdZona = Zonas.ObtenerIdZonaPorNombreZona(Token.IdLicencia, Token.IdUsuario, cliente["Zona"].ToString().Trim());


                            String CategoriaPrecio = cliente["CategoriaPrecio"].ToString().ToUpperInvariant().Trim();
                            // New price categories are created with a discount of 0, and
                            // dPorcDescuento is never changed in this method.
                            decimal dPorcDescuento = 0;
                            if (!CategoriasPreciosDicEGA.ContainsKey(CategoriaPrecio))
                            {
                                CategoriasPrecios.AgregarCategoriaPrecioRetornaId(Token.IdLicencia, Token.IdUsuario, CategoriaPrecio, dPorcDescuento);

                                CategoriasPreciosDicEGA.Clear();
                                dtCategoriaPrecio = CategoriasPrecios.ObtenerCategoriasPrecios(Token.IdLicencia, Token.IdUsuario);
                                foreach (DataRow dr in dtCategoriaPrecio.Rows)
                                    if (!CategoriasPreciosDicEGA.ContainsKey((dr["CategoriaPrecio"].ToString()).ToUpperInvariant()))
                                        CategoriasPreciosDicEGA.Add((dr["CategoriaPrecio"].ToString()).ToUpperInvariant(), Convert.ToInt32(dr["IdCategoriaPrecio"].ToString()));
                            }
                            // Unlike the two lookups above, this one fetches the price category id
                            // with the upper-cased name.
                            int IdCategoriaPrecio = CategoriasPrecios.ObtenerIdCategoriasPrecios(Token.IdLicencia, Token.IdUsuario, CategoriaPrecio);



                            // For an existing client, every compared text is trimmed on both sides
                            // and ids are compared as text. For example, zone 7 in the database
                            // against IdZona 7 compares "7" with "7".
                            if (clienteDB != null)
                            {
                                // Currency, IEPS flag, Precio_Producto, Frecuencia_Visita,
                                // Referencia_Domicilio, payment data and CFDI use are not
                                // compared. A row that differs only in those fields counts as
                                // unchanged, and its billing data is not rewritten.
                                bool bCambio =
                                    clienteDB.NumeroCliente.Trim() != cliente["Numero_Cliente"].ToString().Trim() ||
                                    clienteDB.Zona.IdZona.ToString().Trim() != IdZona.ToString().Trim() ||
                                    clienteDB.RazonSocial.Trim() != cliente["Razon_Social"].ToString().Trim() ||
                                    clienteDB.RFC.Trim() != cliente["RFC"].ToString().Trim() ||
                                    clienteDB.EstatusCliente.IdEstatusCliente.ToString().Trim() != estatusCliente.ToString().Trim() ||
                                    clienteDB.Ciudad.IdCiudad.ToString().Trim() != ciudad.ToString().Trim() ||
                                    clienteDB.Calle.Trim() != cliente["Calle"].ToString().Trim() ||
                                    clienteDB.NoExt.Trim() != cliente["No_Ext"].ToString().Trim() ||
                                    clienteDB.NoInt.Trim() != cliente["No_Int"].ToString().Trim() ||
                                    clienteDB.Colonia.Trim() != cliente["Colonia"].ToString().Trim() ||
                                    clienteDB.Municipio.Trim() != cliente["Municipio"].ToString().Trim() ||
                                    clienteDB.CP.Trim() != cliente["CP"].ToString().Trim() ||
                                    clienteDB.Telefono1.Trim() != cliente["Telefono1"].ToString().Trim() ||
                                    clienteDB.Telefono2.Trim() != cliente["Telefono2"].ToString().Trim() ||
                                    clienteDB.Telefono3.Trim() != cliente["Telefono3"].ToString().Trim() ||
                                    clienteDB.NombreContacto.Trim() != cliente["Nombre_Contacto"].ToString().Trim() ||
                                    clienteDB.CorreoContacto.Trim() != cliente["Correo_Contacto"].ToString().Trim() ||
                                    clienteDB.CategoriaCliente.IdCategoriaCliente.ToString().Trim() != IdCategoriaCliente.ToString().Trim() ||
                                    clienteDB.CategoriaPrecio.IdCategoriaPrecio.ToString().Trim() != IdCategoriaPrecio.ToString().Trim() ||
                                    clienteDB.AliasCliente.Trim() != cliente["Alias_Cliente"].ToString().Trim() ||
                                    clienteDB.RegimenFiscal.Trim() != regimen ||
                                    clienteDB.ClaveRegimenFiscal.Trim() != ClaveregimenFiscal;

                                if (bCambio)
                                {
                                    // Writes every client field from the row. Precio_Producto and
                                    // Frecuencia_Visita must convert to int, or the row catch
                                    // handles the exception.
                                    bool bEntrar = IxdeRex.Clientes.ModificarCliente(Token.IdLicencia, Token.IdUsuario,
                                        clienteDB.IdCliente,
                                         cliente["Numero_Cliente"].ToString().Trim(),
                                         IdZona,
                                         cliente["Razon_Social"].ToString().Trim(),
                                         cliente["RFC"].ToString().Trim(),
                                         estatusCliente,
                                         ciudad,
                                         cliente["Calle"].ToString().Trim(),
                                         cliente["No_Ext"].ToString().Trim(),
                                         cliente["No_Int"].ToString().Trim(),
                                         cliente["Colonia"].ToString().Trim(),
                                         cliente["Municipio"].ToString().Trim(),
                                         cliente["CP"].ToString().Trim(),
                                         cliente["Telefono1"].ToString().Trim(),
                                         cliente["Telefono2"].ToString().Trim(),
                                         cliente["Telefono3"].ToString().Trim(),
                                         cliente["Nombre_Contacto"].ToString().Trim(),
                                         cliente["Correo_Contacto"].ToString().Trim(),
                                         IdCategoriaCliente,
                                         IdCategoriaPrecio,
                                         Credito,
                                         cliente["Alias_Cliente"].ToString().Trim(),
                                         cliente["Referencia_Domicilio"].ToString().Trim(),
                                         Convert.ToInt32(cliente["Precio_Producto"]),
                                         Convert.ToInt32(cliente["Frecuencia_Visita"]),
                                         DiasCredito,
                                         Latitud,
                                         Longitud,
                                         Sesion.IdEmpresa,
                                         Moneda.IdMoneda,
                                         bDesglosarIEPS,
                                         ClaveregimenFiscal,
                                         regimen);

                                    // Billing data is written on every update. It gets the method
                                    // and reference from the row, four empty texts, the
                                    // upper-cased CFDI key and the catalog description.
                                    bool bFacturacionModificar = IxdeRex.Clientes.ModificarDatosFacturacion(
                                        Token.IdLicencia, Token.IdUsuario,
                                           clienteDB.IdCliente, cliente["Metodo_Pago"].ToString().Trim(), cliente["Referencia_Pago"].ToString().Trim(),
                                           "", "", "", "",
                                           cliente["Clave_UsoCFDI"].ToString().ToUpperInvariant().Trim(),
                                           (uso == null ? "" : uso.descripcion));


                                    // Both writes must report success. If either fails, the row
                                    // counts one error and logs a custom entry that refers to an
                                    // earlier log record.
                                    if (bEntrar && bFacturacionModificar)
                                    {
                                        ClientesActualizados++;
                                        ReportarProgreso.RegistrosExito++;
                                        // RegistrosProcesados grows only after the row, so this
                                        // message shows the count before it. With 10 rows, the
                                        // first row posts Avance: 0/10 here and Avance: 1/10 at
                                        // the end of its iteration.
                                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Clientes.", EEstatusProgreso.Progreso, ""));
                                    }
                                    else
                                    {
                                        ReportarProgreso.RegistrosError++;
                                        ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Error al actualizar el cliente: " + cliente["Numero_Cliente"].ToString().Trim() + cliente["Razon_Social"].ToString() + " : Revisar la Bitácora de Errores ||";
                                        LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al actualizar el cliente " + cliente["Numero_Cliente"].ToString().Trim() + cliente["Razon_Social"].ToString(), "Revise un registro anterior para los detalles.", "Sincronizaciones.Clientes.ImportarDesdeExcel.cs");
                                    }
                                }
                                else
                                {
                                    // With no differences, nothing is written, yet the row still
                                    // counts as a success.
                                    ClientesSinCambio++;
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + "Clientes.", EEstatusProgreso.Progreso, ""));
                                }
                            }
                            else
                            {
                                // AgregarCliente returns the new client's id, and a value above 0
                                // counts as added.
                                int Clienteid = IxdeRex.Clientes.AgregarCliente(Token.IdLicencia, Token.IdUsuario,
                                     cliente["Numero_Cliente"].ToString().Trim(),
                                     IdZona,
                                     cliente["Razon_Social"].ToString().Trim(),
                                     cliente["RFC"].ToString().Trim(),
                                     estatusCliente,
                                     ciudad,
                                     cliente["Calle"].ToString().Trim(),
                                     cliente["No_Ext"].ToString().Trim(),
                                     cliente["No_Int"].ToString().Trim(),
                                     cliente["Colonia"].ToString().Trim(),
                                     cliente["Municipio"].ToString().Trim(),
                                     cliente["CP"].ToString().Trim(),
                                     cliente["Telefono1"].ToString().Trim(),
                                     cliente["Telefono2"].ToString().Trim(),
                                     cliente["Telefono3"].ToString().Trim(),
                                     cliente["Nombre_Contacto"].ToString().Trim(),
                                     cliente["Correo_Contacto"].ToString().Trim(),
                                     IdCategoriaCliente,
                                     IdCategoriaPrecio,
                                     Credito,
                                     cliente["Alias_Cliente"].ToString().Trim(),
                                     cliente["Referencia_Domicilio"].ToString().Trim(),
                                     Convert.ToInt32(cliente["Precio_Producto"]),
                                     Convert.ToInt32(cliente["Frecuencia_Visita"]),
                                     DiasCredito,
                                     Latitud,
                                     Longitud,
                                     Sesion.IdEmpresa,
                                     Moneda.IdMoneda,
                                     bDesglosarIEPS,
                                     ClaveregimenFiscal,
                                     regimen);
                                // Billing data is written with the returned id even when that id
                                // is not above 0. The test below checks both results.
                                bool bFacturacionAgregar = IxdeRex.Clientes.ModificarDatosFacturacion(
                                    Token.IdLicencia, Token.IdUsuario,
                                       Clienteid, cliente["Metodo_Pago"].ToString().Trim(), cliente["Referencia_Pago"].ToString().Trim(),
                                       "", "", "", "",
                                       cliente["Clave_UsoCFDI"].ToString().ToUpperInvariant().Trim(),
                                       (uso == null ? "" : uso.descripcion)
                                  );
                                if (Clienteid > 0 && bFacturacionAgregar)
                                {
                                    ClientesAgregados++;
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Clientes.", EEstatusProgreso.Progreso, ""));
                                }
                                else
                                {
                                    ReportarProgreso.RegistrosError++;
                                    ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Error al agregar el cliente: " + cliente["Numero_Cliente"].ToString().Trim() + cliente["Razon_Social"].ToString() + " : Revisar la Bitácora de Errores ||";
                                    LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al agregar el cliente " + cliente["Numero_Cliente"].ToString().Trim() + cliente["Razon_Social"].ToString(), "Revise un registro anterior para los detalles.", "Sincronizaciones.Clientes.ImportarDesdeExcel.cs");
                                }

                            }
                        }
                        catch (Exception er)
                        {
                            // Any exception in the row, such as a failed conversion or a missing
                            // currency, counts one error and logs the full exception text. The
                            // loop then moves on to the next row.
                            ++ReportarProgreso.RegistrosError;
                            ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Error al importar el cliente: " + cliente["Numero_Cliente"].ToString().Trim() + " : Revisar la Bitácora de Errores ||";
                            LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar el cliente " + cliente["Numero_Cliente"].ToString(), er.ToString(), "Sincronizaciones.Productos.ImportarDesdeExcel.cs");
                        }
                        // Runs after success, failure or exception alike, so RegistrosProcesados
                        // ends equal to the number of rows.
                        ++ReportarProgreso.RegistrosProcesados;
                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Clientes.", EEstatusProgreso.Progreso, ""));
                    }

                    // Summary lines are appended to BitacoraExito in the same "type| text ||"
                    // layout that the error entries use.
                    ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Se agregaron: " + ClientesAgregados.ToString() + " Cliente(s) ||";
                    ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Se actualizaron: " + ClientesActualizados.ToString() + " Cliente(s) ||";
                    ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Sin cambios: " + ClientesSinCambio.ToString() + " Cliente(s) ||";
                    // The Terminado step closes the progress and is posted even when every row
                    // failed.
                    ReportarProgreso.Add(new PasoProgreso("Clientes Procesados " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado, ""));
                }
                else ReportarProgreso.Add(new PasoProgreso("No ha agregado ningún cliente.", EEstatusProgreso.Terminado, ""));
            }
            catch (Exception ex)
            {
                // Failures outside the row loop, including the argument check and catalog loading,
                // end the import. When progress exists, they post a Terminado step and add the
                // message to BitacoraError.
                if (ReportarProgreso != null)
                {
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al importar los clientes", EEstatusProgreso.Terminado, ""));
                    ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| " + ex.Message + " ||";
                }
                // Token and Sesion are passed on exactly as received.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Clientes.ImportarDesdeExcel.cs");
            }
        }
        #region Importar
        /// <summary>
        /// Groups the import driven by the external administrative data read through
        /// IdeaTransferContPAQi.
        /// </summary>
        public static class Comercial
        {
            /// <summary>
            /// Imports external clients into the POS. When ClientesSeleccionados is null, it reads
            /// all clients through the connector and classifies them with ProcesarEstadoyEnPOS; a
            /// supplied table must already carry that method's columns. Each row passes a currency
            /// check and gets its zone, client category, price category, city and currency ensured.
            /// It is then updated, added or counted as unchanged according to MelriVik and Estado.
            /// Billing data is written only when the ImportarComercialDatosFacturacionCte setting
            /// is on.
            /// </summary>
            public static void Importar(EToken Token, ESesion Sesion, DataTable ClientesSeleccionados, Progreso ReportarProgreso)
            {
                try
                {
                    // The same argument check as ImportarDesdeExcel, and the throw is caught and
                    // logged below.
                    if (Token == null || Sesion == null || ReportarProgreso == null) throw new ArgumentNullException(Token == null ? "token" : "Sesión");
                    EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                    IxdeRex.Entidades.EResultadoConector ResultadoConector;
                    IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa;
                    // Validates the company's connector and returns, through the out parameter,
                    // the license used for every later external read.
                    ResultadoConector = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out LicenciaIdeaTransferEmpresa, 0, 7);
                    // Work goes ahead only when the connection succeeded and no minimum-version
                    // message came back. Otherwise the else branches post that message or the
                    // connection error.
                    if (ResultadoConector.Exito && string.IsNullOrEmpty(ResultadoConector.MensajeVersionMinima))
                    {
                        // A company setting read once. It is passed to ProcesarEstadoyEnPOS and
                        // also gates both billing-data writes in the loop, so change detection and
                        // the writes follow the same rule.
                        bool ImportarDatosFacturacionCte = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "ImportarComercialDatosFacturacionCte");
                        if (ClientesSeleccionados == null)
                        {
                            // A null selection means import everything. The read is rejected when
                            // it is null, when its TableName is Error, or when its first column is
                            // named ERROR in any letter case.
                            DataTable dtClientesAdministrativo = IdeaTransferContPAQi.Clientes.ObtenerClientes(LicenciaIdeaTransferEmpresa, 1200000);
                            if (dtClientesAdministrativo != null && dtClientesAdministrativo.TableName != "Error" && (dtClientesAdministrativo.Columns.Count <= 0 || dtClientesAdministrativo.Columns[0].ColumnName.ToUpperInvariant() != "ERROR"))
                            {
                                // Rows with idcliente 0 or below are dropped before
                                // classification. CopyToDataTable throws if none remain, and the
                                // outer catch then handles it.
                                dtClientesAdministrativo = dtClientesAdministrativo.AsEnumerable().Where(dr => Convert.ToInt32(dr["idcliente"]) > 0).CopyToDataTable();
                                ClientesSeleccionados = Clientes.ProcesarEstadoyEnPOS(Token, Sesion, LicenciaIdeaTransferEmpresa, dtClientesAdministrativo, ImportarDatosFacturacionCte);
                            }
                        }

                        // Either a null from a rejected read or an empty table ends with a
                        // Terminado step saying that no clients were found.
                        if (ClientesSeleccionados != null && ClientesSeleccionados.Rows.Count > 0)
                        {
                            // A caller-supplied table may lack CREGIMFISC. Adding the column with
                            // an empty-string default keeps the regime lookups below working.
                            if (!ClientesSeleccionados.Columns.Contains("CREGIMFISC"))
                            {
                                var CregimFisc = new DataColumn("CREGIMFISC", typeof(String));
                                CregimFisc.DefaultValue = "";
                                ClientesSeleccionados.Columns.Add(CregimFisc);
                            }

                            ReportarProgreso.TotalRegistros = ClientesSeleccionados.Rows.Count;

                            // Default payment-method and CFDI-use keys come from company settings.
                            // They are used when billing data is imported and the row gives no
                            // usable value.
                            String ClaveFormaPagoCteDefault = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "ClaveFormaPagoCteDefaultImportarComercial");
                            String ClaveUsoCFDiCteDefault = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "ClaveUsoCFDiCteDefaultImportarComercial");
                            // Declared outside the loop, but each branch resets them before use.
                            string
                              formaPagoIxdeRex = "",
                            formaPagoComercial = "",
                            UsoCfdiIxdeRex = "";
                            int ClientesActualizados = 0, ClientesAgregados = 0, ClientesSinCambio = 0;
                            // Loads two catalogs once before the loop. The SAT currency catalog
                            // gives each key its decimal count and description. The SAT
                            // fiscal-regime catalog gives each regime key its short description.
                            DataTable dtDecimalesMetodoPago = SAT.ObtenerMoneda(Token.IdLicencia, Token.IdUsuario);
                            DataTable dtSATRegimenFiscal = SAT.ObtenerRegimenesFiscales(Token.IdLicencia, Token.IdUsuario);
                            // Currencies are imported before the clients. The separate new
                            // Progreso keeps that step out of ReportarProgreso's counters and
                            // messages.
                            Monedas.Importar(Token, Sesion, null, new Progreso());
                            foreach (DataRow ClienteSeleccionado in ClientesSeleccionados.Rows)
                            {
                                try
                                {
                                    string ClaveMoneda = ClienteSeleccionado["ClaveMoneda"].ToString();
                                    string ClaveMoneda2 = ClienteSeleccionado["ClaveMoneda2"].ToString();
                                    // Finds the SAT row for the client's first currency key. If
                                    // none is found, sDecimales stays null.
                                    DataRow[] dr1 = dtDecimalesMetodoPago.Select("c_Moneda = '" + ClaveMoneda + "'");
                                    string sDecimales = dr1.FirstOrDefault()?["Decimales"].ToString();

                                    // The company's base currency, fetched again for every row.
                                    EMoneda Moneda = LNMonedas.Obtener(Token, Sesion, Empresa.Moneda.IdMoneda);
                                    // A row is imported only when its first currency has 2
                                    // decimals in the SAT catalog and its second currency key
                                    // equals the company's base key. A ClaveMoneda with 2 decimals
                                    // and a ClaveMoneda2 equal to the base key passes. An unknown
                                    // ClaveMoneda gives null decimals and is rejected with the
                                    // 2-decimals message.
                                    if (sDecimales == "2" && Moneda.Clave == ClaveMoneda2)
                                    {
                                        int IdZona = 0,
                                        IdCategoriaCliente = 0,
                                        CategoriaPrecio = 0,
                                        CiudadIdFacturacion = 0, pais = 0, estado = 0;

                                        // Every imported client goes to the zone General, which is
                                        // created the first time it is needed.
                                        IdZona = Zonas.ObtenerIdZonaPorNombreZona(Token.IdLicencia, Token.IdUsuario, "General");
                                        if (IdZona == 0) { Zonas.AgregarZona(Token.IdLicencia, Token.IdUsuario, "General"); IdZona = Zonas.ObtenerIdZonaPorNombreZona(Token.IdLicencia, Token.IdUsuario, "General"); }

                                        // The client category comes from categoríacliente2,
                                        // spelled with the accent as in the source. It is created
                                        // when its lookup returns 0.
                                        IdCategoriaCliente = CategoriasClientes.ObtenerIdCategoriaClientePorCategoriaCliente(Token.IdLicencia, Token.IdUsuario, ClienteSeleccionado["categoríacliente2"].ToString());
                                        if (IdCategoriaCliente == 0) { CategoriasClientes.AgregarCategoriaCliente(Token.IdLicencia, Token.IdUsuario, ClienteSeleccionado["categoríacliente2"].ToString()); IdCategoriaCliente = CategoriasClientes.ObtenerIdCategoriaClientePorCategoriaCliente(Token.IdLicencia, Token.IdUsuario, ClienteSeleccionado["categoríacliente2"].ToString()); }

                                        // Price categories are keyed by name and discount. A
                                        // categoriaprecio of 3 with a CDESCUENTOMOVTO of 5 looks
                                        // for "3-5" with discount 5 and creates it with those
                                        // values when absent. ProcesarEstadoyEnPOS compares the
                                        // POS CategoriaPrecio against this same joined form.
                                        DataTable dtCategoriasPrecios = CategoriasPrecios.ObtenerCategoriaPrecioPorPorcDescuento(Token.IdLicencia, Token.IdUsuario, ClienteSeleccionado["categoriaprecio"].ToString() + "-" + ClienteSeleccionado["CDESCUENTOMOVTO"].ToString() , Convert.ToDecimal(ClienteSeleccionado["CDESCUENTOMOVTO"]));
                                        // When several categories match, the first row's id is
                                        // used.
                                        if (dtCategoriasPrecios.Rows.Count > 0) CategoriaPrecio = Convert.ToInt32(dtCategoriasPrecios.Rows[0]["IdCategoriaPrecio"]);
                                        else CategoriaPrecio = CategoriasPrecios.AgregarCategoriaPrecioRetornaId(Token.IdLicencia, Token.IdUsuario, ClienteSeleccionado["categoriaprecio"].ToString() + "-" + ClienteSeleccionado["CDESCUENTOMOVTO"].ToString(), Convert.ToDecimal(ClienteSeleccionado["CDESCUENTOMOVTO"]));

                                        // A blank city means the client takes the company's city.
                                        // Otherwise the country, state and city are looked up by
                                        // name, with the city searched within that state and
                                        // country.
                                        if (!string.IsNullOrEmpty(ClienteSeleccionado["ciudad"].ToString().Trim()))
                                        {
                                            pais = Paises.ObtenerIdPaisPorNombrePais(Token.IdLicencia, Token.IdUsuario, ClienteSeleccionado["pais"].ToString().Trim());
                                            estado = Estados.ObtenerIdEstadoPorNombreEstado(Token.IdLicencia, Token.IdUsuario, pais, ClienteSeleccionado["estado"].ToString().Trim());
                                            DataTable dtCiudadFacturacion = Ciudades.ObtenerCiudadPorNombrePorEstadoPorPais(Token.IdLicencia, Token.IdUsuario,ClienteSeleccionado["ciudad"].ToString().Trim(), estado, pais);
                                            // When the city is missing, a missing country is
                                            // created first and then a missing state, because the
                                            // state needs the country id and the city needs the
                                            // state id.
                                            if (dtCiudadFacturacion.Rows.Count > 0)
                                                CiudadIdFacturacion = Convert.ToInt32(dtCiudadFacturacion.Rows[0]["IdCiudad"].ToString());
                                            else
                                            {
                                                if (pais == 0)
                                                {
                                                    Paises.AgregarPais(Token.IdLicencia, Token.IdUsuario, ClienteSeleccionado["pais"].ToString().Trim());
                                                    pais = Paises.ObtenerIdPaisPorNombrePais(Token.IdLicencia, Token.IdUsuario, ClienteSeleccionado["pais"].ToString().Trim());
                                                }
                                                if (estado == 0)
                                                {
                                                    Estados.AgregarEstado(Token.IdLicencia, Token.IdUsuario, ClienteSeleccionado["estado"].ToString().Trim(), pais);
                                                    estado = Estados.ObtenerIdEstadoPorNombreEstado(Token.IdLicencia, Token.IdUsuario, pais, ClienteSeleccionado["estado"].ToString().Trim());
                                                }

                                                CiudadIdFacturacion = Ciudades.AgregarCiudadRetornaId(Token.IdLicencia, Token.IdUsuario, ClienteSeleccionado["ciudad"].ToString().Trim(), estado);
                                            }
                                        }
                                        else
                                            CiudadIdFacturacion = Empresa.Ciudad.IdCiudad;

                                        // The client's currency is kept as a POS currency tied to
                                        // the external CIDMONEDA and marked for both payment and
                                        // exchange.
                                        var IdCONTPAQ = ClienteSeleccionado["CIDMONEDA"].ToString();
                                        EMoneda monedainf = new EMoneda()
                                        {
                                            IdEmpresa = Sesion.IdEmpresa,
                                            Clave = ClaveMoneda,
                                            ParaCobro = true,
                                            ParaCambio = true,
                                            IdMonedaCONTPAQi = Convert.ToInt32(IdCONTPAQ)
                                        };
                                        // The outcome depends on the POS record that has this
                                        // external id. If IgualA reports it as different, it is
                                        // modified while keeping its id and descriptions. If it is
                                        // equal, its id is reused. If it is absent, a new currency
                                        // is added.
                                        EMoneda monedaDB = LNMonedas.ObtenerConIdCONTPAQ(Token, Sesion, Sesion.IdEmpresa, monedainf.IdMonedaCONTPAQi);
                                        if (monedaDB != null && !LNMonedas.IgualA(monedainf, monedaDB))
                                        {
                                            //si existe moneda en db y es diferente, se modifica manteniendo el id
                                            monedainf.IdMoneda = monedaDB.IdMoneda;
                                            monedainf.DescripcionPlural = monedaDB.DescripcionPlural;
                                            monedainf.Descripcion = monedaDB.Descripcion;
                                            var res = LNMonedas.Modificar(Token, Sesion, monedainf);
                                        }
                                        else if (monedaDB != null)
                                            monedainf.IdMoneda = monedaDB.IdMoneda;
                                        else
                                        {
                                            // dr1 is not empty here, because sDecimales could only
                                            // be "2" if a SAT row was found. Its description
                                            // serves as both the singular and the plural text.
                                            monedainf.DescripcionPlural = dr1.FirstOrDefault()["Descripcion"].ToString();
                                            monedainf.Descripcion = dr1.FirstOrDefault()["Descripcion"].ToString();
                                            var res = LNMonedas.Agregar(Token, Sesion, monedainf);
                                        }

                                        // bExito starts true, so a row marked Si that needs no
                                        // update still counts as a success. Only a failed add or
                                        // update sets it false.
                                        bool bExito = true;
                                        // IEPS breakdown defaults to true when the column is
                                        // absent. Otherwise, only the text 1 turns it on.
                                        var impu = true;
                                        if (ClienteSeleccionado.Table.Columns.Contains("CDESGLOSAIEPS"))
                                            impu = ClienteSeleccionado["CDESGLOSAIEPS"].ToString() == "1";


                                        String Desc_RFiscal = "";
                                        // The regime description is the SAT DescripcionCorta for
                                        // the trimmed CREGIMFISC key. It is empty when the key is
                                        // blank or not in the catalog.
                                        if (!String.IsNullOrEmpty(ClienteSeleccionado["CREGIMFISC"].ToString()))
                                            Desc_RFiscal = dtSATRegimenFiscal.AsEnumerable().FirstOrDefault(dr => dr["c_RegimenFiscal"].ToString().Trim() == ClienteSeleccionado["CREGIMFISC"].ToString().Trim())?["DescripcionCorta"]?.ToString() ?? "";

                                        // The MelriVik and Estado values come from
                                        // ProcesarEstadoyEnPOS, so a table supplied by the caller
                                        // must carry them with the same texts.
                                        if (ClienteSeleccionado["MelriVik"].ToString() == "Si")
                                        {
                                            // Only rows marked Actualizado are written, and
                                            // Importado rows count as unchanged.
                                            if (ClienteSeleccionado["Estado"].ToString() == "Actualizado")
                                            {
                                                // The POS client is fetched again by the external
                                                // idcliente. It is updated only when exactly one row
                                                // comes back and that row is not flagged
                                                // ClienteAgrupadoCONTPAQi; otherwise the row counts
                                                // as unchanged.
                                                DataTable clienteDT = IxdeRex.Clientes.ObtenerClientePorIdClienteCONTPAQi(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(ClienteSeleccionado["idcliente"]),Sesion.IdEmpresa);
                                                if (clienteDT.Rows.Count == 1 && !Convert.ToBoolean(clienteDT.Rows[0]["ClienteAgrupadoCONTPAQi"]))
                                                {
                                                    // The update keeps the POS status and visit
                                                    // frequency and sends zero coordinates and an empty
                                                    // credit text. It uses the currency id resolved
                                                    // above, and categoriaprecio must parse as an int.
                                                    bExito = IxdeRex.Clientes.ModificarCliente(Token.IdLicencia, Token.IdUsuario,
                                                        Convert.ToInt32(clienteDT.Rows[0]["IdCliente"].ToString()),
                                                        ClienteSeleccionado["numerocliente"].ToString(),
                                                        IdZona,
                                                        ClienteSeleccionado["razonsocial"].ToString(),
                                                        ClienteSeleccionado["rfc"].ToString(),
                                                        Convert.ToInt32(clienteDT.Rows[0]["IdEstatusCliente"].ToString()),
                                                        CiudadIdFacturacion,
                                                        ClienteSeleccionado["calle"].ToString(),
                                                        ClienteSeleccionado["noext"].ToString(),
                                                        ClienteSeleccionado["noint"].ToString(),
                                                        ClienteSeleccionado["colonia"].ToString(),
                                                        ClienteSeleccionado["municipio"].ToString(),
                                                        ClienteSeleccionado["cp"].ToString(),
                                                        ClienteSeleccionado["telefono1"].ToString(),
                                                        ClienteSeleccionado["telefono2"].ToString(),
                                                        ClienteSeleccionado["telefono3"].ToString(),
                                                        ClienteSeleccionado["nombrecontacto"].ToString(),
                                                        ClienteSeleccionado["CEMAIL1"].ToString(),
                                                        IdCategoriaCliente,
                                                        CategoriaPrecio,
                                                        "",
                                                        ClienteSeleccionado["aliascliente"].ToString(),
                                                        ClienteSeleccionado["referenciadomicilio"].ToString(),
                                                        Convert.ToInt32(ClienteSeleccionado["categoriaprecio"].ToString()),
                                                        Convert.ToInt32(clienteDT.Rows[0]["FrecuenciaVisita"]),
                                                        Convert.ToInt32(ClienteSeleccionado["idcliente"]),
                                                        0f,
                                                        0f,
                                                        Sesion.IdEmpresa,
                                                        monedainf.IdMoneda,
                                                        impu,
                                                        ClienteSeleccionado["CREGIMFISC"].ToString(),
                                                        Desc_RFiscal);

                                                    // The defaults are set on every update but sent only
                                                    // when billing data is imported.
                                                    formaPagoIxdeRex = ClaveFormaPagoCteDefault;
                                                    formaPagoComercial = "";
                                                    UsoCfdiIxdeRex = ClaveUsoCFDiCteDefault;
                                                    if (ImportarDatosFacturacionCte)
                                                    {
                                                        // A non-blank CMETODOPAG is resolved through
                                                        // ObtenerFormaPago. Only a single match replaces the
                                                        // default key and supplies the payment-method name.
                                                        if (!string.IsNullOrWhiteSpace(ClienteSeleccionado["CMETODOPAG"].ToString().Trim()))
                                                        {
                                                            DataTable dtformapago = Clientes.ObtenerFormaPago(Token, ClienteSeleccionado["CMETODOPAG"].ToString().Trim());
                                                            if (dtformapago.Rows.Count == 1)
                                                            {
                                                                formaPagoIxdeRex = dtformapago.Rows[0]["ClaveSAT"].ToString();
                                                                formaPagoComercial = dtformapago.Rows[0]["FormaPago"].ToString();
                                                            }
                                                        }

                                                        // The CFDI use is taken from the row only when its
                                                        // trimmed text has exactly 3 characters, and it is
                                                        // upper-cased, so g03 becomes G03. Any other length
                                                        // keeps the default.
                                                        if (ClienteSeleccionado["CUSOCFDI"].ToString().Trim().Length == 3)
                                                            UsoCfdiIxdeRex = ClienteSeleccionado["CUSOCFDI"].ToString().Trim().Substring(0, 3).ToUpperInvariant();

                                                        // The result of the billing write is not checked, so
                                                        // bExito reflects only ModificarCliente.
                                                        IxdeRex.Clientes.ModificarDatosFacturacion(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(clienteDT.Rows[0]["IdCliente"].ToString()),
                                                        ClienteSeleccionado["metodopago"].ToString(), ClienteSeleccionado["referenciapago"].ToString(), formaPagoIxdeRex, formaPagoComercial, "", "", UsoCfdiIxdeRex, "");
                                                    }
                                                    // The updated count grows only on success. A failed
                                                    // update takes the error path below and enters none
                                                    // of the totals.
                                                    if (bExito)
                                                        ClientesActualizados++;
                                                }
                                                else
                                                    ClientesSinCambio++;
                                            }
                                            else
                                                ClientesSinCambio++;
                                        }
                                        else if (ClienteSeleccionado["MelriVik"].ToString() == "No")
                                        {
                                            // New clients start with status 1 and visit frequency
                                            // 0. Success means that AgregarCliente returned an id
                                            // above 0.
                                            bExito = IxdeRex.Clientes.AgregarCliente(Token.IdLicencia, Token.IdUsuario,
                                                ClienteSeleccionado["numerocliente"].ToString(),
                                                IdZona,
                                                ClienteSeleccionado["razonsocial"].ToString(),
                                                ClienteSeleccionado["rfc"].ToString(),
                                                1,
                                                CiudadIdFacturacion,
                                                ClienteSeleccionado["calle"].ToString(),
                                                ClienteSeleccionado["noext"].ToString(),
                                                ClienteSeleccionado["noint"].ToString(),
                                                ClienteSeleccionado["colonia"].ToString(),
                                                ClienteSeleccionado["municipio"].ToString(),
                                                ClienteSeleccionado["cp"].ToString(),
                                                ClienteSeleccionado["telefono1"].ToString(),
                                                ClienteSeleccionado["telefono2"].ToString(),
                                                ClienteSeleccionado["telefono3"].ToString(),
                                                ClienteSeleccionado["nombrecontacto"].ToString(),
                                                ClienteSeleccionado["CEMAIL1"].ToString(),
                                                IdCategoriaCliente,
                                                CategoriaPrecio,
                                                "",
                                                ClienteSeleccionado["aliascliente"].ToString(),
                                                ClienteSeleccionado["referenciadomicilio"].ToString(),
                                                Convert.ToInt32(ClienteSeleccionado["categoriaprecio"].ToString()),
                                                0,
                                                Convert.ToInt32(ClienteSeleccionado["idcliente"]),
                                                0f,
                                                0f,
                                                Sesion.IdEmpresa,
                                                monedainf.IdMoneda,
                                                impu,
                                                ClienteSeleccionado["CREGIMFISC"].ToString(),
                                                Desc_RFiscal) > 0;

                                            formaPagoIxdeRex = ClaveFormaPagoCteDefault;
                                            formaPagoComercial = "";
                                            UsoCfdiIxdeRex = ClaveUsoCFDiCteDefault;
                                            if (ImportarDatosFacturacionCte)
                                            {
                                                // The new POS id is not kept from AgregarCliente, so
                                                // the client is looked up again by idcliente.
                                                // Billing data is written only when exactly one
                                                // match exists.
                                                var dtregreso = IxdeRex.Clientes.ObtenerClientePorIdClienteCONTPAQi(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(ClienteSeleccionado["idcliente"]), Sesion.IdEmpresa);
                                                if (dtregreso.Rows.Count == 1)
                                                {
                                                    if (!string.IsNullOrWhiteSpace(ClienteSeleccionado["CMETODOPAG"].ToString().Trim()))
                                                    {
                                                        DataTable dtformapago = Clientes.ObtenerFormaPago(Token, ClienteSeleccionado["CMETODOPAG"].ToString().Trim());
                                                        if (dtformapago.Rows.Count == 1)
                                                        {
                                                            formaPagoIxdeRex = dtformapago.Rows[0]["ClaveSAT"].ToString();
                                                            formaPagoComercial = dtformapago.Rows[0]["FormaPago"].ToString();
                                                        }
                                                    }
                                                    if (ClienteSeleccionado["CUSOCFDI"].ToString().Trim().Length == 3)
                                                        UsoCfdiIxdeRex = ClienteSeleccionado["CUSOCFDI"].ToString().Trim().Substring(0, 3).ToUpperInvariant();

                                                    IxdeRex.Clientes.ModificarDatosFacturacion(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(dtregreso.Rows[0]["IdCliente"].ToString()),
                                                    ClienteSeleccionado["metodopago"].ToString(), ClienteSeleccionado["referenciapago"].ToString(), formaPagoIxdeRex, formaPagoComercial, "", "", UsoCfdiIxdeRex, "");
                                                }
                                            }
                                            // The added count grows only when the add itself
                                            // succeeded, whatever happened to the billing write.
                                            if (bExito)
                                                ClientesAgregados++;
                                        }

                                        // A MelriVik value other than Si or No skips both branches
                                        // with bExito still true. The row then counts as a success
                                        // but appears in none of the three totals.
                                        if (bExito)
                                        {
                                            ++ReportarProgreso.RegistrosExito;
                                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Clientes.", EEstatusProgreso.Progreso, ""));
                                        }
                                        else
                                        {
                                            // A failure adds an error entry named by razonsocial,
                                            // plus a custom log entry that refers to an earlier
                                            // record for the details.
                                            ++ReportarProgreso.RegistrosError;
                                            ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Error al importar el Cliente: " + ClienteSeleccionado["razonsocial"].ToString() + ", Revisar la Bitácora de Errores ||";
                                            LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar el Cliente " + ClienteSeleccionado["razonsocial"].ToString(), "Revise un registro anterior para los detalles.", "Sincronizaciones.Clientes.Importar.cs");
                                        }
                                    }
                                    else
                                    {
                                        // Currency rejections write nothing to the log. They add a
                                        // BitacoraError entry, with the message chosen by which of
                                        // the two conditions failed, and count one error.
                                        if (sDecimales != "2")
                                            ReportarProgreso.BitacoraError += "Error| " + "No se importó el Cliente: " + ClienteSeleccionado["razonsocial"].ToString() + ", la moneda del cliente debe tener 2 decimales y Clave SAT " + "||";
                                        else
                                            ReportarProgreso.BitacoraError += "Error| " + "No se importó el Cliente: " + ClienteSeleccionado["razonsocial"].ToString() + ", la moneda en doctos. del cliente debe ser igual a la moneda base de la empresa" + "||";
                                        ++ReportarProgreso.RegistrosError;
                                    }
                                }
                                catch (Exception er)
                                {
                                    // An exception in one row is logged with its full text, and
                                    // the loop moves on.
                                    ++ReportarProgreso.RegistrosError;
                                    ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Error al importar el Cliente: " + ClienteSeleccionado["razonsocial"].ToString() + ", Revisar la Bitácora de Errores ||";
                                    LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar el Cliente " + ClienteSeleccionado["razonsocial"].ToString(), er.ToString(), "Sincronizaciones.Clientes.Importar.cs");

                                }
                                // Incremented after every row, whatever the outcome, so the last
                                // Avance equals the total. The message posted earlier inside the
                                // row shows the count before this step.
                                ++ReportarProgreso.RegistrosProcesados;
                                ReportarProgreso.Add(new PasoProgreso((
                                      "Avance: "
                                      + ReportarProgreso.RegistrosProcesados
                                          + "/"
                                          + ReportarProgreso.TotalRegistros
                                          + " Clientes."), EEstatusProgreso.Progreso, ""));
                            }
                            // Totals are appended in the same layout that ImportarDesdeExcel uses.
                            ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Se agregaron: " + ClientesAgregados.ToString() + " Cliente(s) ||";
                            ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Se actualizaron: " + ClientesActualizados.ToString() + " Cliente(s) ||";
                            ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Sin cambios: " + ClientesSinCambio.ToString() + " Cliente(s) ||";
                            ReportarProgreso.Add(new PasoProgreso("Clientes Procesados " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado, ""));
                        }
                        else
                            ReportarProgreso.Add(new PasoProgreso("No se encontraron clientes para importar", EEstatusProgreso.Terminado, ""));
                    }
                    else if (!string.IsNullOrEmpty(ResultadoConector.MensajeVersionMinima))
                        ReportarProgreso.Add(new PasoProgreso(ResultadoConector.MensajeVersionMinima, EEstatusProgreso.Terminado, ""));
                    else
                    {
                        // On a connection failure, the message goes both to the progress, as a
                        // Terminado step, and to the error log, wrapped in a new exception.
                        ReportarProgreso.Add(new PasoProgreso("No se pudo sincronizar información de clientes por problemas con el conector: " + ResultadoConector.MensajePruebaConexión, EEstatusProgreso.Terminado, ""));
                        LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo sincronizar información de clientes por problemas con el conector: " + ResultadoConector.MensajePruebaConexión), "Sincronizaciones.Clientes.Importar");
                    }
                }
                catch (Exception exception)
                {
                    // Errors here go to the error log, and a final step is posted when progress
                    // is available.
                    if (ReportarProgreso != null)
                        ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al importar los clientes", EEstatusProgreso.Terminado, ""));
                    // Token and Sesion are passed on exactly as received, so either may be null
                    // when the argument check was the cause.
                    LNBitacoras.RegistrarError(Token, Sesion, exception, "Sincronizaciones.Clientes.Importar.cs");
                }
            }
        }
        #endregion
    }
    #endregion Fin Sincronizacion Clientes ComercialTransfer2017
}
