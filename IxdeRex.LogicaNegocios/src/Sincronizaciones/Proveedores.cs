/*
 * Synchronizes supplier records from the accounting data into the point-of-sale store in two steps
 * that share one DataTable. ProcesarEstadoyEnPOS marks each accounting row in three ways. It
 * records whether a point-of-sale supplier with the same accounting id exists, whether any
 * compared field differs from it, and the row's SAT currency key from the accounting currency
 * table. Comercial.Importar then walks the marked rows. For each one it makes sure a zone, a
 * customer category, a city with its state and country, and a currency exist, and then modifies,
 * adds or skips the supplier according to the marks. Importar reads the marking columns, so its
 * rows must have passed through ProcesarEstadoyEnPOS first. Progress, per-row errors and final
 * counts are written into the caller's Progreso object.
 */
using IxdeRex.Entidades;
using IdeaTransferContPAQi;
using System;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
    public static class Proveedores
    {

        /// <summary>
        /// This adds MelriVik, Actualizado and ClaveMoneda columns to the caller's table and fills
        /// them for every row, then returns that same table. MelriVik is "Si" or "No", and
        /// Actualizado is "Actualizado", "Importado" or "-". A second call on the same table
        /// throws, because Columns.Add rejects duplicate names. The dcBaja column is created but
        /// never added.
        /// </summary>
        public static DataTable ProcesarEstadoyEnPOS(EToken Token, ESesion Sesion, LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa, DataTable dtProveedoresComercial)
        {
            // A missing argument returns null instead of throwing; LicenciaIdeaTransferEmpresa is
            // not checked here and is first used by the currency query.
            if (Token == null || Sesion == null || dtProveedoresComercial == null)
                return null;
            // Point-of-sale suppliers of every status for the session's company; each accounting
            // row is matched against these by IdProveedorCONTPAQi.
            DataTable dtProveedoresPOS = IxdeRex.Proveedores.ObtenerProveedoresCualquierEstatus(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
            DataColumn dcMelriVik = new DataColumn("MelriVik", typeof(string));
            DataColumn dcActualizado = new DataColumn("Actualizado", typeof(string));
            DataColumn dcBaja = new DataColumn("Baja", typeof(string));
            DataColumn dcClaveMoneda = new DataColumn("ClaveMoneda", typeof(string));
            dtProveedoresComercial.Columns.Add(dcMelriVik);
            dtProveedoresComercial.Columns.Add(dcActualizado);
            dtProveedoresComercial.Columns.Add(dcClaveMoneda);
            // Rows with id 0 are excluded here, and the loop never looks up id 0 because it maps
            // that case to an empty currency key.
            DataTable dtMonedas = Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, "SELECT * FROM admMonedas where CIDMONEDA > 0");
            bool bActualizado;
            foreach (DataRow drComercial in dtProveedoresComercial.Rows)
            {
                // Reset on every row so one row's result never carries into the next.
                bActualizado = false;
                // The RFC is normalized in place before the comparison below, so " ABC-123 456 "
                // becomes "ABC123456" and can equal a point-of-sale RFC stored without separators;
                // the cleaned value also stays in the returned table.
                drComercial["rfc"] = drComercial["rfc"].ToString().Trim().Replace("-", "").Replace(" ", "");
                DataRow[] ResPOS;
                // CIDMONEDA falls back to CIDMONEDA2 when it is "0"; for example CIDMONEDA "0" and
                // CIDMONEDA2 "2" give "2", and both "0" give "0".
                string IdMonedaContpaq = drComercial["CIDMONEDA"].ToString() == "0" ? drComercial["CIDMONEDA2"].ToString() : drComercial["CIDMONEDA"].ToString();
                // Id "0" gives an empty key; any other id is put unquoted into a Select filter and
                // the trimmed CCLAVESAT of the first matching currency is stored.
                drComercial["ClaveMoneda"] = IdMonedaContpaq != "0" ? dtMonedas.Select("CIDMONEDA = " + IdMonedaContpaq).FirstOrDefault()["CCLAVESAT"].ToString().Trim() : "";
                // idcliente goes into the filter unquoted, so it is compared as a number; if
                // several point-of-sale rows match, only ResPOS[0] is used.
                ResPOS = dtProveedoresPOS.Select("IdProveedorCONTPAQi = " + drComercial["idcliente"].ToString());
                if (ResPOS.Length != 0)
                {
                    drComercial["MelriVik"] = "Si";
                    // Any single difference marks the row as changed. Text fields compare their
                    // ToString values exactly, so DBNull on both sides reads as "" and counts as
                    // equal. A currency difference counts only when LNMonedas.Valida accepts the
                    // new key. For status, a DBNull accounting value counts as 0, and
                    // point-of-sale status 3 maps to 0 while any other maps to 1. For example,
                    // accounting 1 against point-of-sale 3 compares 1 with 0 and marks the row.
                    bActualizado = drComercial["razonsocial"].ToString() != ResPOS[0]["RazonSocial"].ToString() ||
                     drComercial["rfc"].ToString() != ResPOS[0]["RFC"].ToString() ||
                     drComercial["calle"].ToString() != ResPOS[0]["Calle"].ToString() ||
                     drComercial["noext"].ToString() != ResPOS[0]["NoExt"].ToString() ||
                     drComercial["noint"].ToString() != ResPOS[0]["NoInt"].ToString() ||
                     drComercial["colonia"].ToString() != ResPOS[0]["Colonia"].ToString() ||
                     drComercial["cp"].ToString() != ResPOS[0]["CP"].ToString() ||
                     drComercial["telefono1"].ToString() != ResPOS[0]["Telefono1"].ToString() ||
                     drComercial["telefono2"].ToString() != ResPOS[0]["Telefono2"].ToString() ||
                     drComercial["telefono3"].ToString() != ResPOS[0]["Telefono3"].ToString() ||
                     drComercial["nombrecontacto"].ToString() != ResPOS[0]["NombreContacto"].ToString() ||
                     drComercial["correocontacto"].ToString() != ResPOS[0]["CorreoContacto"].ToString() ||
                     drComercial["aliascliente"].ToString() != ResPOS[0]["AliasProveedor"].ToString() ||
                     drComercial["numerocliente"].ToString() != ResPOS[0]["NumeroProveedor"].ToString() ||
                     drComercial["referenciadomicilio"].ToString() != ResPOS[0]["ReferenciaDomicilio"].ToString() ||
                     (drComercial["ClaveMoneda"].ToString() != ResPOS[0]["ClaveMoneda"].ToString() && LNMonedas.Valida(Token, Sesion, drComercial["ClaveMoneda"].ToString())) ||
                     Convert.ToInt32(drComercial["estatus"] == DBNull.Value ? "0" : drComercial["estatus"].ToString()) != (Convert.ToInt32(ResPOS[0]["IdEstatusProveedor"].ToString()) == 3 ? 0 : 1);
                    // "Importado" here means the supplier already exists with no compared
                    // difference, and Importar counts such a row as unchanged.
                    drComercial["Actualizado"] = (bActualizado == true ? "Actualizado" : "Importado");
                }
                else
                {
                    // "No" sends the row to AgregarProveedor in Importar, and "-" marks that no
                    // comparison was made.
                    drComercial["MelriVik"] = "No";
                    drComercial["Actualizado"] = "-";
                }
            }

            // The same instance the caller passed in, now holding the three extra columns.
            return dtProveedoresComercial;
        }


        public static class Comercial
        {

            /// <summary>
            /// This consumes a table produced by ProcesarEstadoyEnPOS. It relies on the MelriVik,
            /// Actualizado and ClaveMoneda columns plus the raw accounting columns. Failures are
            /// logged rather than thrown; a failure inside one row is counted and the loop moves on
            /// to the next row.
            /// </summary>
            public static void Importar(EToken Token, ESesion Sesion, DataTable ProveedoresSeleccionados, Progreso ReportarProgreso)
            {
                try
                {
                    // A null argument throws here, but the outer catch only logs it, so the caller
                    // gets no exception and no progress step.
                    if (Token == null || Sesion == null || ReportarProgreso == null || ProveedoresSeleccionados == null)
                        throw new ArgumentNullException(Token == null ? "Token" : ReportarProgreso == null ? "Reportar Progreso" : ProveedoresSeleccionados == null ? "Proveedores" : "Sesión");
                    EEmpresa Empresa = IxdeRex.LogicaNegocios.LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);//Obtiene la Empresa de MelriVik
                    // The import goes ahead only when the connector check succeeds and returns no
                    // minimum-version message; both outcomes are reported in the else branch.
                    EResultadoConector ResultadoConector = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa, 0, 7);
                    if (ResultadoConector.Exito && string.IsNullOrEmpty(ResultadoConector.MensajeVersionMinima))
                    {
                        // An empty selection ends with a single error step; no counts or success
                        // summary are written.
                        if (ProveedoresSeleccionados.Rows.Count <= 0)
                        {
                            ReportarProgreso.Add(new PasoProgreso("No se encontraron productos para importar", EEstatusProgreso.Error));
                            return;
                        }
                        // Set before the loop so every progress message can show processed over
                        // total.
                        ReportarProgreso.TotalRegistros = ProveedoresSeleccionados.Rows.Count;
                        // SAT currency catalog, searched by the row's ClaveMoneda to give
                        // descriptions to currencies that are added.
                        DataTable dtMonedas = SAT.ObtenerMoneda(Token.IdLicencia, Token.IdUsuario);
                        int RegistrosActualizados = 0;
                        int RegistrosAgregados = 0;
                        int RegistrosNoModificados = 0;
                        int IdEstatus;
                        foreach (DataRow drProveedores in ProveedoresSeleccionados.Rows)
                        {
                            // A per-row try means an exception on one row is counted and logged,
                            // and the loop goes on with the next row.
                            try
                            {
                                bool bExito;
                                // SAT
                                string IdMonedaContpaq = drProveedores["CIDMONEDA"].ToString() == "0" ? drProveedores["CIDMONEDA2"].ToString() : drProveedores["CIDMONEDA"].ToString();
                                string ClaveMoneda = drProveedores["ClaveMoneda"].ToString();
                                // The key is quoted into the filter; an empty or unknown key
                                // leaves drMoneda null, which the add branch below handles with
                                // null-conditional access.
                                DataRow drMoneda = dtMonedas.Select("c_Moneda = '" + ClaveMoneda + "'").FirstOrDefault();
                                // CategoriaCliente
                                int IdZona = Zonas.ObtenerIdZonaPorNombreZona(Token.IdLicencia, Token.IdUsuario, "General");
                                // The "General" zone is looked up on each row, and if missing it
                                // is created and read back, so later rows find it directly; every
                                // supplier gets this same zone id.
                                if (IdZona == 0)
                                {
                                    Zonas.AgregarZona(Token.IdLicencia, Token.IdUsuario, "General");
                                    IdZona = Zonas.ObtenerIdZonaPorNombreZona(Token.IdLicencia, Token.IdUsuario, "General");
                                }
                                int IdCategoriaCliente = CategoriasClientes.ObtenerIdCategoriaClientePorCategoriaCliente(Token.IdLicencia, Token.IdUsuario, drProveedores["categoríacliente1"].ToString());
                                // Same lookup, add and re-read pattern as the zone, keyed by the
                                // row's categoríacliente1 text.
                                if (IdCategoriaCliente == 0)
                                {
                                    CategoriasClientes.AgregarCategoriaCliente(Token.IdLicencia, Token.IdUsuario, drProveedores["categoríacliente1"].ToString());
                                    IdCategoriaCliente = CategoriasClientes.ObtenerIdCategoriaClientePorCategoriaCliente(Token.IdLicencia, Token.IdUsuario, drProveedores["categoríacliente1"].ToString());
                                }
                                // Domicilio
                                int IdCiudad = 0;
                                int IdEstado = 0;
                                int IdPais = 0;
                                // A city is resolved only when the row names one; a blank city
                                // falls back to the company's own city.
                                if (!string.IsNullOrEmpty(drProveedores["ciudad"].ToString().Trim()))
                                {
                                    IdPais = Paises.ObtenerIdPaisPorNombrePais(Token.IdLicencia, Token.IdUsuario, drProveedores["pais"].ToString().Trim());
                                    IdEstado = Estados.ObtenerIdEstadoPorNombreEstado(Token.IdLicencia, Token.IdUsuario, IdPais, drProveedores["estado"].ToString().Trim());
                                    DataTable resultado = Ciudades.ObtenerCiudadPorNombrePorEstadoPorPais(Token.IdLicencia, Token.IdUsuario, drProveedores["ciudad"].ToString().Trim(), IdEstado, IdPais);
                                    // When no city matches the name, state and country, a missing
                                    // country and then a missing state are created first so the
                                    // new city has valid parents. For example, if the country is
                                    // found as 5 but the state is not, the state is added under 5
                                    // and read back, and the city is then added under it.
                                    if (resultado.Rows.Count <= 0)
                                    {
                                        if (IdPais == 0)
                                        {
                                            Paises.AgregarPais(Token.IdLicencia, Token.IdUsuario, drProveedores["pais"].ToString().Trim());
                                            IdPais = Paises.ObtenerIdPaisPorNombrePais(Token.IdLicencia, Token.IdUsuario, drProveedores["pais"].ToString().Trim());
                                        }
                                        if (IdEstado == 0)
                                        {
                                            Estados.AgregarEstado(Token.IdLicencia, Token.IdUsuario, drProveedores["estado"].ToString().Trim(), IdPais);
                                            IdEstado = Estados.ObtenerIdEstadoPorNombreEstado(Token.IdLicencia, Token.IdUsuario, IdPais, drProveedores["estado"].ToString().Trim());
                                        }
                                        IdCiudad = Ciudades.AgregarCiudadRetornaId(Token.IdLicencia, Token.IdUsuario, drProveedores["ciudad"].ToString().Trim(), IdEstado);
                                    }
                                    else
                                    {
                                        // With one or more matches, the first row's IdCiudad is
                                        // used.
                                        IdCiudad = Convert.ToInt32(resultado.Rows[0]["IdCiudad"].ToString());
                                    }
                                }
                                else
                                {
                                    IdCiudad = Empresa.Ciudad.IdCiudad;
                                }
                                // Moneda
                                EMoneda Moneda = new EMoneda()
                                {
                                    IdEmpresa = Sesion.IdEmpresa,
                                    Clave = ClaveMoneda,
                                    ParaCobro = true,
                                    ParaCambio = true,
                                    IdMonedaCONTPAQi = Convert.ToInt32(IdMonedaContpaq)
                                };
                                // A currency matched by its accounting id keeps its point-of-sale
                                // id and descriptions when it differs, and an identical one is
                                // reused with its point-of-sale id. Otherwise it is added,
                                // with descriptions taken from the SAT catalog or "" when the key
                                // is not found.
                                EMoneda OldMoneda = LNMonedas.ObtenerConIdCONTPAQ(Token, Sesion, Sesion.IdEmpresa, Moneda.IdMonedaCONTPAQi);
                                // Moneda.IdMoneda is what the supplier calls below link to, so
                                // this block must run before them.
                                if (OldMoneda != null && !LNMonedas.IgualA(Moneda, OldMoneda))
                                {
                                    Moneda.IdMoneda = OldMoneda.IdMoneda;
                                    Moneda.DescripcionPlural = OldMoneda.DescripcionPlural;
                                    Moneda.Descripcion = OldMoneda.Descripcion;
                                    LNMonedas.Modificar(Token, Sesion, Moneda);
                                }
                                else if (OldMoneda != null)
                                {
                                    Moneda.IdMoneda = OldMoneda.IdMoneda;
                                }
                                else
                                {
                                    Moneda.DescripcionPlural = drMoneda?["Descripcion"]?.ToString() ?? "";
                                    Moneda.Descripcion = drMoneda?["Descripcion"]?.ToString() ?? "";
                                    LNMonedas.Agregar(Token, Sesion, Moneda);
                                }
                                // Starts as true, so a row skipped as unchanged, or one whose
                                // re-lookup below does not return exactly one supplier, is still
                                // reported as a success.
                                bExito = true;
                                if (drProveedores["MelriVik"].ToString() == "Si")
                                {
                                    if (drProveedores["Actualizado"].ToString() == "Actualizado")
                                    {
                                        // The supplier is re-read by accounting id instead of
                                        // reusing the earlier match. It is modified only when
                                        // exactly one row comes back; otherwise nothing changes
                                        // and no counter moves.
                                        DataTable dtProveedoresPOS = IxdeRex.Proveedores.ObtenerProveedoresPorIdProveedorCONTPAQi(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(drProveedores["idcliente"]), Sesion.IdEmpresa);
                                        if (dtProveedoresPOS.Rows.Count == 1)
                                        {
                                            // Accounting status "1" maps to point-of-sale status 1
                                            // and anything else to 3, which mirrors the comparison
                                            // in ProcesarEstadoyEnPOS.
                                            IdEstatus = drProveedores["estatus"].ToString() == "1" ? 1 : 3;
                                            // Takes the point-of-sale IdProveedor first, then the
                                            // same arguments as AgregarProveedor below, ending
                                            // with the currency id resolved above.
                                            bExito = IxdeRex.Proveedores.ModificarProveedor(Token.IdLicencia, Token.IdUsuario,
                                            Convert.ToInt32(dtProveedoresPOS.Rows[0]["IdProveedor"].ToString()), IdZona, drProveedores["razonsocial"].ToString(), drProveedores["rfc"].ToString(),
                                            IdEstatus, drProveedores["calle"].ToString(), drProveedores["noext"].ToString(), drProveedores["noint"].ToString(),
                                            drProveedores["colonia"].ToString(), "", drProveedores["cp"].ToString(), IdCiudad, drProveedores["telefono1"].ToString(),
                                            drProveedores["telefono2"].ToString(), drProveedores["telefono3"].ToString(), drProveedores["nombrecontacto"].ToString(),
                                            drProveedores["correocontacto"].ToString(), drProveedores["numerocliente"].ToString(), drProveedores["aliascliente"].ToString(),
                                            drProveedores["referenciadomicilio"].ToString(), Convert.ToInt32(drProveedores["idcliente"]),
                                            Sesion.IdEmpresa, true, Moneda.IdMoneda);
                                            if (bExito)
                                                RegistrosActualizados += 1;
                                        }
                                        // The lookup table is released as soon as the row is
                                        // handled.
                                        dtProveedoresPOS.Dispose();
                                        dtProveedoresPOS = null;
                                    }
                                    else
                                        RegistrosNoModificados += 1;
                                }
                                else
                                {
                                    IdEstatus = drProveedores["estatus"].ToString() == "1" ? 1 : 3;
                                    // The accounting idcliente is stored with the new supplier, so
                                    // a later ProcesarEstadoyEnPOS run matches it and marks it
                                    // "Si".
                                    bExito = IxdeRex.Proveedores.AgregarProveedor(Token.IdLicencia, Token.IdUsuario,
                                    IdZona, drProveedores["razonsocial"].ToString(), drProveedores["rfc"].ToString(),
                                    IdEstatus, drProveedores["calle"].ToString(), drProveedores["noext"].ToString(), drProveedores["noint"].ToString(),
                                    drProveedores["colonia"].ToString(), "", drProveedores["cp"].ToString(), IdCiudad, drProveedores["telefono1"].ToString(),
                                    drProveedores["telefono2"].ToString(), drProveedores["telefono3"].ToString(), drProveedores["nombrecontacto"].ToString(),
                                    drProveedores["correocontacto"].ToString(), drProveedores["numerocliente"].ToString(), drProveedores["aliascliente"].ToString(),
                                    drProveedores["referenciadomicilio"].ToString(), Convert.ToInt32(drProveedores["idcliente"]),
                                    Sesion.IdEmpresa, true, Moneda.IdMoneda);
                                    if (bExito)
                                        RegistrosAgregados += 1;
                                }
                                // Only a false result from the modify or add call reaches the
                                // error branch; exceptions go to the catch below.
                                if (bExito)
                                {
                                    // A successful row adds two progress steps, this one and the
                                    // one after the try.
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Proveedores.", EEstatusProgreso.Progreso));
                                }
                                else
                                {
                                    ReportarProgreso.RegistrosError++;
                                    ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| " + "Error al importar el Proveedor: " + drProveedores["razonsocial"].ToString() + ", Revisar la Bitácora de Errores" + " ||";
                                    // No exception exists on this path, so the log detail points
                                    // to an earlier entry instead.
                                    LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar el Proveedor " + drProveedores["razonsocial"].ToString(), "Revise un registro anterior para los detalles.", "Sincronizaciones.Proveedores.Importar.cs");
                                }
                            }
                            catch (Exception ex)
                            {
                                ReportarProgreso.RegistrosError++;
                                ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| " + "Error al importar el Proveedor: " + drProveedores["razonsocial"].ToString() + ", Revisar la Bitácora de Errores" + " ||";
                                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar el Proveedor " + drProveedores["razonsocial"].ToString(), ex.ToString(), "Sincronizaciones.Proveedores.Importar.cs");
                            }
                            // Runs for every row, whether it succeeded, returned false or threw,
                            // so RegistrosProcesados always reaches TotalRegistros.
                            ReportarProgreso.RegistrosProcesados++;
                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Proveedores.", EEstatusProgreso.Progreso));
                        }
                        // Counts are appended only after the loop. Failed rows, and rows skipped
                        // when the re-lookup did not find exactly one supplier, appear in none of
                        // them. For example, 10 rows with 6 added, 2 updated, 1 unchanged and 1
                        // failed write 6, 2 and 1, with RegistrosError at 1.
                        ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| " + "Se agregaron: " + RegistrosAgregados + " Proveedor(es)" + " ||";
                        ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| " + "Se actualizaron: " + RegistrosActualizados + " Proveedor(es)" + " ||";
                        ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| " + "Sin cambios: " + RegistrosNoModificados + " Proveedor(es)" + " ||";
                        ReportarProgreso.Add(new PasoProgreso("Proveedores Procesados " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Error));
                    }
                    else
                    {
                        // The version message takes priority, and only the connector-failure case
                        // is also written to the error log.
                        if (!string.IsNullOrEmpty(ResultadoConector.MensajeVersionMinima))
                            ReportarProgreso.Add(new PasoProgreso(ResultadoConector.MensajeVersionMinima, EEstatusProgreso.Error));
                        else
                        {
                            ReportarProgreso.Add(new PasoProgreso("No se pudo sincronizar información de proveedores por problemas con el conector: " + ResultadoConector.MensajePruebaConexión, EEstatusProgreso.Error));
                            LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo sincronizar información de proveedores por problemas con el conector: " + ResultadoConector.MensajePruebaConexión), "Sincronizaciones.Proveedores.Importar");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception that escapes, null arguments included, is logged only;
                    // ReportarProgreso receives nothing from here.
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Proveedores.Importar.cs");
                }
            }
        }


    }
}
