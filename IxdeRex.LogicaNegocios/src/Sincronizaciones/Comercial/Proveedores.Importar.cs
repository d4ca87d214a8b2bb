/*
 * Moves supplier records from a CONTPAQi company database, reached through the IdeaTransfer
 * connector, into the local IxdeRex catalog of the session's company. ObtenerProveedores and
 * ObtenerCantidadProveedores run the same supplier query against CONTPAQi. The first returns one
 * page of it and the second counts it, so a caller can page through a filtered list. Each fetched
 * page passes through ProcesarEstadoyEnPOS, which adds the MelriVik, Actualizado and ClaveMoneda
 * columns by comparing every row with the local suppliers. Importar expects rows that carry those
 * columns. For each row it makes sure the zone, location and currency exist locally, then adds or
 * modifies the supplier and records counts and steps in the shared Progreso object.
 */
using IxdeRex.Entidades;
using System;
using IdeaTransferContPAQi;
using System.Linq;
using System.Data;

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Comercial
{
    /// <summary>
    /// Importar is the only instance method and TokenCancelacion the only instance state; the query
    /// and annotation methods are static and need no object.
    /// </summary>
    public class Proveedores : IProveedor
    {
        /// <summary>
        /// Public and settable, so a caller can replace the source the constructor creates.
        /// Importar passes whatever source is current each time it calls Sincronizacion.Asignar,
        /// after each row and at the end.
        /// </summary>
        public System.Threading.CancellationTokenSource TokenCancelacion { get; set; }

        /// <summary>
        /// Creates a fresh cancellation source, so a newly built instance always has a non-null
        /// TokenCancelacion.
        /// </summary>
        public Proveedores()
        {
            TokenCancelacion = new System.Threading.CancellationTokenSource();
        }

        /// <summary>
        /// Expects ProveedoresSeleccionados to have come through ProcesarEstadoyEnPOS, because each
        /// row is read for MelriVik, Actualizado and ClaveMoneda. A table without those columns
        /// makes every row fail inside the per-row handler. Nothing is returned or rethrown:
        /// outcomes go only to ReportarProgreso and the error log.
        /// </summary>
        public void Importar(EToken Token, ESesion Sesion, System.Data.DataTable ProveedoresSeleccionados, Progreso ReportarProgreso)
        {
            try
            {
                // The reported parameter name is chosen in the order Token, ReportarProgreso,
                // ProveedoresSeleccionados, with Sesión as the fallback, so a null Sesion is named
                // only when the other three are set. The outer handler catches and logs this
                // exception instead of passing it to the caller.
                if (Token == null || Sesion == null || ReportarProgreso == null || ProveedoresSeleccionados == null) throw new ArgumentNullException(Token == null ? "Token" : ReportarProgreso == null ? "Reportar Progreso" : (ProveedoresSeleccionados == null ? "Proveedores" : "Sesión"));

                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                // Only the success flag and the version message of the result are used here; the
                // license returned through out is not read in this method.
                EResultadoConector Conexion = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out LicenciaIdeaTransfer LicenciaCompaniaTransfer, 0, 1);

                // The import runs only when the connector works and reports no minimum-version
                // message. A version message takes precedence over the generic connector failure
                // in the branches below.
                if (Conexion.Exito && string.IsNullOrEmpty(Conexion.MensajeVersionMinima))
                {
                    if (ProveedoresSeleccionados.Rows.Count > 0)
                    {
                        // TotalRegistros is set before the loop, so every progress step shows a
                        // denominator equal to the number of selected rows.
                        ReportarProgreso.TotalRegistros = ProveedoresSeleccionados.Rows.Count;

                        // The SAT currency catalog is read once and searched per row by c_Moneda,
                        // to supply descriptions for currencies that have to be created locally.
                        DataTable Monedas = SAT.ObtenerMoneda(Token.IdLicencia, Token.IdUsuario);
                        // These counts feed only the summary lines after the loop; failed rows are
                        // counted in ReportarProgreso.RegistrosError instead.
                        int Actualizados = 0;
                        int Agregados = 0;
                        int IgualesAnteriores = 0;
                        int Estatus;

                        foreach (DataRow Proveedor in ProveedoresSeleccionados.Rows)
                        {
                            // Each row has its own try, so a failing supplier is logged and
                            // counted as an error while the loop goes on to the next row.
                            try
                            {
                                // A CIDMONEDA of "0" falls back to CIDMONEDA2: values 0 and 2 give
                                // "2", values 1 and 2 give "1". ProcesarEstadoyEnPOS uses the same
                                // rule to fill ClaveMoneda, so the id and the key refer to the
                                // same currency.
                                string IdMoneda = Proveedor["CIDMONEDA"].ToString() == "0" ? Proveedor["CIDMONEDA2"].ToString() : Proveedor["CIDMONEDA"].ToString();
                                string ClaveMoneda = Proveedor["ClaveMoneda"].ToString();
                                // FirstOrDefault leaves Moneda null when the SAT catalog has no
                                // entry for the key. That null matters only in the branch that
                                // creates a currency.
                                DataRow Moneda = Monedas.Select("c_Moneda = '" + ClaveMoneda + "'").FirstOrDefault();
                                int IdZona = 0;
                                int IdCategoriaCliente = 0;
                                int IdCiudad = 0;
                                int IdEstado = 0;
                                int IdPais = 0;
                                // The "General" zone is looked up on every row. An id of 0 means
                                // it is missing, so it is added and read again, and every imported
                                // supplier gets that zone.
                                IdZona = Zonas.ObtenerIdZonaPorNombreZona(Token.IdLicencia, Token.IdUsuario, "General");

                                if (IdZona == 0)
                                {
                                    Zonas.AgregarZona(Token.IdLicencia, Token.IdUsuario, "General");
                                    IdZona = Zonas.ObtenerIdZonaPorNombreZona(Token.IdLicencia, Token.IdUsuario, "General");
                                }

                                IdCategoriaCliente = CategoriasClientes.ObtenerIdCategoriaClientePorCategoriaCliente(Token.IdLicencia, Token.IdUsuario, Proveedor["categoríacliente1"].ToString());

                                if (IdCategoriaCliente == 0)
                                {
                                    CategoriasClientes.AgregarCategoriaCliente(Token.IdLicencia, Token.IdUsuario, Proveedor["categoríacliente1"].ToString());
                                    IdCategoriaCliente = CategoriasClientes.ObtenerIdCategoriaClientePorCategoriaCliente(Token.IdLicencia, Token.IdUsuario, Proveedor["categoríacliente1"].ToString());
                                }
                                
                                // A blank city name skips all location lookups and uses the
                                // company's own city instead. Country and state are resolved only
                                // to find or create the city.
                                if (!string.IsNullOrEmpty(Proveedor["ciudad"].ToString().Trim()))
                                {
                                    IdPais = Paises.ObtenerIdPaisPorNombrePais(Token.IdLicencia, Token.IdUsuario, Proveedor["pais"].ToString().Trim());
                                    IdEstado = Estados.ObtenerIdEstadoPorNombreEstado(Token.IdLicencia, Token.IdUsuario, IdPais, Proveedor["estado"].ToString().Trim());
                                    System.Data.DataTable ExisteCiudad = Ciudades.ObtenerCiudadPorNombrePorEstadoPorPais(Token.IdLicencia, Token.IdUsuario, Proveedor["ciudad"].ToString().Trim(), IdEstado, IdPais);

                                    // A city that already exists is used as found. Country and
                                    // state ids are needed, and created if missing, only when the
                                    // city itself has to be added.
                                    if (ExisteCiudad.Rows.Count > 0)
                                    {
                                        IdCiudad = Convert.ToInt32(ExisteCiudad.Rows[0]["IdCiudad"].ToString());
                                    }
                                    else
                                    {
                                        // Creation runs in dependency order, country then state
                                        // then city, because each new record needs the id of the
                                        // one above it. Each add is followed by a fresh lookup to
                                        // get that id, except the city, whose add returns it.
                                        if (IdPais == 0)
                                        {
                                            Paises.AgregarPais(Token.IdLicencia, Token.IdUsuario, Proveedor["pais"].ToString().Trim());
                                            IdPais = Paises.ObtenerIdPaisPorNombrePais(Token.IdLicencia, Token.IdUsuario, Proveedor["pais"].ToString().Trim());
                                        }

                                        if (IdEstado == 0)
                                        {
                                            Estados.AgregarEstado(Token.IdLicencia, Token.IdUsuario, Proveedor["estado"].ToString().Trim(), IdPais);
                                            IdEstado = Estados.ObtenerIdEstadoPorNombreEstado(Token.IdLicencia, Token.IdUsuario, IdPais, Proveedor["estado"].ToString().Trim());
                                        }

                                        IdCiudad = Ciudades.AgregarCiudadRetornaId(Token.IdLicencia, Token.IdUsuario, Proveedor["ciudad"].ToString().Trim(), IdEstado);
                                    }
                                }
                                else
                                {
                                    // Suppliers without a city name take the company's city id.
                                    IdCiudad = Empresa.Ciudad.IdCiudad;
                                }

                                // Moneda1 describes the currency as CONTPAQi sees it.
                                // Convert.ToInt32 throws on a non-numeric id, which fails only
                                // this row.
                                var Moneda1 = new EMoneda()
                                {
                                    IdEmpresa = Sesion.IdEmpresa,
                                    Clave = ClaveMoneda,
                                    ParaCobro = true,
                                    ParaCambio = true,
                                    IdMonedaCONTPAQi = Convert.ToInt32(IdMoneda),
                                };

                                // The local currency is matched by its CONTPAQi id, not by key,
                                // and the result picks one of three branches: update, reuse or
                                // add.
                                EMoneda Moneda2 = LNMonedas.ObtenerConIdCONTPAQ(Token, Sesion, Sesion.IdEmpresa, Moneda1.IdMonedaCONTPAQi);

                                // When a match exists but LNMonedas.IgualA reports a difference,
                                // the local id and both descriptions are copied into Moneda1
                                // before Modificar. The update therefore carries the stored id and
                                // descriptions together with the new key and flags.
                                if (Moneda2 != null && !LNMonedas.IgualA(Moneda1, Moneda2))
                                {
                                    Moneda1.IdMoneda = Moneda2.IdMoneda;
                                    Moneda1.DescripcionPlural = Moneda2.DescripcionPlural;
                                    Moneda1.Descripcion = Moneda2.Descripcion;
                                    EResultado res = LNMonedas.Modificar(Token, Sesion, Moneda1);
                                }
                                else if (Moneda2 != null)
                                {
                                    // An identical match only supplies its local id, which the
                                    // supplier is then linked to.
                                    Moneda1.IdMoneda = Moneda2.IdMoneda;
                                }
                                else
                                {
                                    // A new currency takes both descriptions from the SAT catalog
                                    // row, or an empty string when the key was not found there.
                                    Moneda1.DescripcionPlural = Moneda?["Descripcion"]?.ToString() ?? "";
                                    Moneda1.Descripcion = Moneda?["Descripcion"]?.ToString() ?? "";
                                    EResultado res = LNMonedas.Agregar(Token, Sesion, Moneda1);
                                }

                                // Ejecuta starts true, so branches that write nothing still count
                                // as a success below. These are an unchanged supplier and a lookup
                                // that does not find exactly one row.
                                bool Ejecuta = true;

                                // MelriVik and Actualizado are the flags set by
                                // ProcesarEstadoyEnPOS. "Si" means a local supplier already has
                                // this CONTPAQi id, and "Actualizado" means at least one compared
                                // field differs.
                                if (Proveedor["MelriVik"].ToString() == "Si")
                                {
                                    if (Proveedor["Actualizado"].ToString() == "Actualizado")
                                    {
                                        DataTable dtProveedor = IxdeRex.Proveedores.ObtenerProveedoresPorIdProveedorCONTPAQi(Token.IdLicencia, Token.IdUsuario, Convert.ToInt32(Proveedor["idcliente"]), Sesion.IdEmpresa);

                                        // Only a single exact match is modified. With zero or
                                        // several local rows nothing is written and Actualizados
                                        // is not incremented, although the row still reports
                                        // success.
                                        if (dtProveedor.Rows.Count == 1)
                                        {
                                            // CONTPAQi estatus "1" maps to local status 1, and any
                                            // other value, including an empty one, maps to 3. This
                                            // is the inverse of the comparison in
                                            // ProcesarEstadoyEnPOS, where local 3 counts as 0.
                                            Estatus = Proveedor["estatus"].ToString() == "1" ? 1 : 3;
                                            Ejecuta = IxdeRex.Proveedores.ModificarProveedor(
                                                Token.IdLicencia,
                                                Token.IdUsuario,
                                                Convert.ToInt32(dtProveedor.Rows[0]["IdProveedor"].ToString()),
                                                IdZona,
                                                Proveedor["razonsocial"].ToString(),
                                                Proveedor["rfc"].ToString(),
                                                Estatus,
                                                Proveedor["calle"].ToString(),
                                                Proveedor["noext"].ToString(),
                                                Proveedor["noint"].ToString(),
                                                Proveedor["colonia"].ToString(),
                                                "",
                                                Proveedor["cp"].ToString(),
                                                IdCiudad,
                                                Proveedor["telefono1"].ToString(),
                                                Proveedor["telefono2"].ToString(),
                                                Proveedor["telefono3"].ToString(),
                                                Proveedor["nombrecontacto"].ToString(),
                                                Proveedor["correocontacto"].ToString(),
                                                Proveedor["numerocliente"].ToString(),
                                                Proveedor["aliascliente"].ToString(),
                                                Proveedor["referenciadomicilio"].ToString(),
                                                Convert.ToInt32(Proveedor["idcliente"]),
                                                Sesion.IdEmpresa,
                                                true,
                                                Moneda1.IdMoneda);
                                            if (Ejecuta) Actualizados++;
                                        }
                                        // The lookup table is disposed on every path through the
                                        // "Actualizado" branch, whether or not a supplier was
                                        // modified.
                                        dtProveedor.Dispose();
                                        dtProveedor = null;
                                    }
                                    else
                                    {
                                        // Rows flagged "Importado" already match CONTPAQi, so
                                        // nothing is written and only the unchanged count grows.
                                        IgualesAnteriores++;
                                    }
                                }
                                else
                                {
                                    Estatus = Proveedor["estatus"].ToString() == "1" ? 1 : 3;
                                    // Rows not yet present locally are always added. The call
                                    // passes the CONTPAQi idcliente, the value
                                    // ProcesarEstadoyEnPOS compares with IdProveedorCONTPAQi.
                                    Ejecuta = IxdeRex.Proveedores.AgregarProveedor(
                                        Token.IdLicencia,
                                        Token.IdUsuario,
                                        IdZona,
                                        Proveedor["razonsocial"].ToString(),
                                        Proveedor["rfc"].ToString(),
                                        Estatus,
                                        Proveedor["calle"].ToString(),
                                        Proveedor["noext"].ToString(),
                                        Proveedor["noint"].ToString(),
                                        Proveedor["colonia"].ToString(),
                                        "",
                                        Proveedor["cp"].ToString(),
                                        IdCiudad,
                                        Proveedor["telefono1"].ToString(),
                                        Proveedor["telefono2"].ToString(),
                                        Proveedor["telefono3"].ToString(),
                                        Proveedor["nombrecontacto"].ToString(),
                                        Proveedor["correocontacto"].ToString(),
                                        Proveedor["numerocliente"].ToString(),
                                        Proveedor["aliascliente"].ToString(),
                                        Proveedor["referenciadomicilio"].ToString(),
                                        Convert.ToInt32(Proveedor["idcliente"]),
                                        Sesion.IdEmpresa,
                                        true,
                                        Moneda1.IdMoneda);
                                    if (Ejecuta) Agregados++;
                                }

                                if (Ejecuta)
                                {
                                    // This step is added before RegistrosProcesados is
                                    // incremented, so it shows the previous count. With 5 rows, a
                                    // successful first row adds "Avance: 0/5" here and "Avance:
                                    // 1/5" after the try.
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Proveedores.", EEstatusProgreso.Progreso, ""));
                                }
                                else
                                {
                                    ReportarProgreso.RegistrosError++;
                                    // The logged detail points the reader to an earlier record
                                    // rather than carrying exception text, because a false result
                                    // comes with no exception.
                                    ReportarProgreso.BitacoraError += "Error| Error al importar el Proveedor: " + Proveedor["razonsocial"].ToString() + ", Revisar la Bitácora de Errores ||";
                                    LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar el Proveedor " + Proveedor["razonsocial"].ToString(), "Revise un registro anterior para los detalles.", "Sincronizaciones.Proveedores.Importar.cs");
                                }
                            }
                            catch (Exception exc)
                            {
                                // An exception from any step of the row is recorded like a false
                                // result, but with the full exception text as the detail. The step
                                // can be a lookup, the currency, a conversion or the write.
                                ReportarProgreso.RegistrosError++;
                                ReportarProgreso.BitacoraError += "Error| Error al importar el Proveedor: " + Proveedor["razonsocial"].ToString() + ", Revisar la Bitácora de Errores ||";
                                LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar el Proveedor " + Proveedor["razonsocial"].ToString(), exc.ToString(), "Sincronizaciones.Proveedores.Importar.cs");
                            }

                            // Runs after both success and failure, so RegistrosProcesados counts
                            // every row attempted.
                            ReportarProgreso.RegistrosProcesados++;
                            ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Proveedores.", EEstatusProgreso.Progreso, ""));
                            // Asignar sits outside the per-row try, so any exception it raises
                            // leaves the loop. An OperationCanceledException ends the import
                            // silently in the outer handler and skips the summary lines.
                            Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                        }

                        // Summary lines are appended only when the loop finishes. The three counts
                        // can add up to fewer than the rows, because failed rows and rows without
                        // a single local match fall in none of them.
                        ReportarProgreso.BitacoraExito += "Exito| Se agregaron: " + Agregados.ToString() + " Proveedor(es) ||";
                        ReportarProgreso.BitacoraExito += "Exito| Se actualizaron: " + Actualizados.ToString() + " Proveedor(es) ||";
                        ReportarProgreso.BitacoraExito += "Exito| Sin cambios: " + IgualesAnteriores.ToString() + " Proveedor(es) ||";
                        ReportarProgreso.Add(new PasoProgreso("Proveedores Procesados " + ReportarProgreso.TotalRegistros.ToString(), EEstatusProgreso.Terminado, ""));
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                    }
                    else ReportarProgreso.Add(new PasoProgreso("No se encontraron productos para importar", EEstatusProgreso.Terminado, ""));
                }
                else if (!string.IsNullOrEmpty(Conexion.MensajeVersionMinima))
                    ReportarProgreso.Add(new PasoProgreso(Conexion.MensajeVersionMinima, EEstatusProgreso.Terminado, ""));
                else
                {
                    // A connector failure is both shown as the final step and written to the error
                    // log; the version-message case above is only shown.
                    ReportarProgreso.Add(new PasoProgreso("No se pudo sincronizar información de proveedores por problemas con el conector: " + Conexion.MensajePruebaConexión, EEstatusProgreso.Terminado, ""));
                    LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo sincronizar información de proveedores por problemas con el conector: " + Conexion.MensajePruebaConexión), "Sincronizaciones.Proveedores.Importar");
                }
                // Reached after every branch, including empty selections and connector failures,
                // so the final step is always passed on to Sincronizacion.Asignar.
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
            }
            catch (OperationCanceledException)
            {
                //Se cancela la sincronizacion
            }
            catch (Exception exc)
            {
                // Errors outside the per-row handler are logged and the method returns normally.
                // Examples are null arguments or a failure while reading the company or checking
                // the connector.
                LNBitacoras.RegistrarError(Token, Sesion, exc, "Sincronizaciones.Proveedores.Importar.cs");
            }
        }

        /// <summary>
        /// Annotates the CONTPAQi rows in place by adding MelriVik, Actualizado and ClaveMoneda,
        /// and returns the same table, or null when Token, Sesion or the table is null. The columns
        /// are added unconditionally, so a table that already has them makes Columns.Add throw
        /// DuplicateNameException.
        /// </summary>
        public static System.Data.DataTable ProcesarEstadoyEnPOS(EToken Token, ESesion Sesion, LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa, System.Data.DataTable dtProveedoresComercial)
        {
            if (Token == null || Sesion == null || dtProveedoresComercial == null) return null;

            // Local suppliers of every status are loaded once for the company, so inactive ones
            // are still matched rather than treated as new.
            DataTable dtProveedores = IxdeRex.Proveedores.ObtenerProveedoresCualquierEstatus(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);
            DataColumn columna = new DataColumn("MelriVik", typeof(String));
            DataColumn columna2 = new DataColumn("Actualizado", typeof(String));
            DataColumn columna3 = new DataColumn("ClaveMoneda", typeof(String));
            dtProveedoresComercial.Columns.Add(columna);
            dtProveedoresComercial.Columns.Add(columna2);
            dtProveedoresComercial.Columns.Add(columna3);
            // CONTPAQi currencies with CIDMONEDA above 0 are read once and searched per row to
            // turn the currency id into its SAT key.
            DataTable dtMonedas = Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, "SELECT * FROM admMonedas where CIDMONEDA > 0");
            bool Diferente;
            foreach (DataRow fila in dtProveedoresComercial.Rows)
            {
                Diferente = false;
                // The RFC is normalised before the comparison and stays normalised in the returned
                // table, which Importar then saves: " ABC-123 456 " becomes "ABC123456".
                fila["rfc"] = fila["rfc"].ToString().Trim().Replace("-", "").Replace(" ", "");
                string IdMoneda = fila["CIDMONEDA"].ToString() == "0" ? fila["CIDMONEDA2"].ToString() : fila["CIDMONEDA"].ToString();
                // Id "0" gives an empty key. Otherwise the CCLAVESAT of the matching currency is
                // trimmed, and an id with no match also gives an empty key.
                fila["ClaveMoneda"] = IdMoneda == "0" ? "" : dtMonedas.Select("CIDMONEDA = " + IdMoneda).FirstOrDefault()?["CCLAVESAT"]?.ToString()?.Trim() ?? "";
                // Matching is by CONTPAQi id only; if several local suppliers share it, only the
                // first result is compared.
                DataRow[] resultados = dtProveedores.Select("IdProveedorCONTPAQi = " + fila["idcliente"]);

                if (resultados.Length > 0)
                {
                    fila["MelriVik"] = "Si";

                    // Any single difference marks the row "Actualizado". Text fields other than
                    // rfc are compared as stored, so a change in case or spacing counts. A
                    // different currency key counts only when LNMonedas.Valida accepts the new
                    // key. For status, a null estatus reads as 0, and local status 3 reads as 0
                    // and any other as 1. So estatus 1 against local 3 compares 1 with 0 and marks
                    // a difference.
                    if (
                    fila["razonsocial"].ToString() != resultados[0]["RazonSocial"].ToString() ||
                    fila["rfc"].ToString() != resultados[0]["RFC"].ToString() ||
                    fila["calle"].ToString() != resultados[0]["Calle"].ToString() ||
                    fila["noext"].ToString() != resultados[0]["NoExt"].ToString() ||
                    fila["noint"].ToString() != resultados[0]["NoInt"].ToString() ||
                    fila["colonia"].ToString() != resultados[0]["Colonia"].ToString() ||
                    fila["cp"].ToString() != resultados[0]["CP"].ToString() ||
                    fila["telefono1"].ToString() != resultados[0]["Telefono1"].ToString() ||
                    fila["telefono2"].ToString() != resultados[0]["Telefono2"].ToString() ||
                    fila["telefono3"].ToString() != resultados[0]["Telefono3"].ToString() ||
                    fila["nombrecontacto"].ToString() != resultados[0]["NombreContacto"].ToString() ||
                    fila["correocontacto"].ToString() != resultados[0]["CorreoContacto"].ToString() ||
                    fila["aliascliente"].ToString() != resultados[0]["AliasProveedor"].ToString() ||
                    fila["numerocliente"].ToString() != resultados[0]["NumeroProveedor"].ToString() ||
                    fila["referenciadomicilio"].ToString() != resultados[0]["ReferenciaDomicilio"].ToString() ||
                    (fila["ClaveMoneda"].ToString() != resultados[0]["ClaveMoneda"].ToString() && LNMonedas.Valida(Token, Sesion, fila["ClaveMoneda"].ToString())) ||
                    (Convert.ToInt32(fila["estatus"] == DBNull.Value ? "0" : fila["estatus"].ToString()) != (Convert.ToInt32(resultados[0]["IdEstatusProveedor"].ToString()) == 3 ? 0 : 1))
                    ) Diferente = true;

                    fila["Actualizado"] = Diferente ? "Actualizado" : "Importado";
                }
                else
                {
                    // Unmatched rows get "No" and "-", which Importar treats as new suppliers to
                    // add.
                    fila["MelriVik"] = "No";
                    fila["Actualizado"] = "-";
                }
            }
            return dtProveedoresComercial;
        }

        /// <summary>
        /// Returns one annotated page of CONTPAQi suppliers. When MaxRecords is 0 or less, or the
        /// connector check fails, the result is an empty table. Errors are logged, never thrown.
        /// </summary>
        public static DataTable ObtenerProveedores(EToken Token, ESesion Sesion, string Filtro, int StartRecord, int MaxRecords, string SortColumn)
        {
            DataTable resultados = new DataTable();
            try
            {
                // The handler below catches this exception, so null arguments are logged and yield
                // the empty table.
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "token" : "Sesión");

                if (MaxRecords > 0)
                {
                    EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                    EResultadoConector Conexion = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out LicenciaIdeaTransfer LicenciaCompaniaTransfer, 0, 1);

                    if (Conexion.Exito && string.IsNullOrEmpty(Conexion.MensajeVersionMinima))
                    {
                        // The filter goes through IxdeRex.Sql.FiltroValido, every "%" becomes
                        // "%25", and WHERE is prepended. Because it sits outside the Ordenada
                        // subquery, it refers to the inner aliases such as razonsocial or rfc.
                        Filtro = string.IsNullOrEmpty(Filtro) ? "" : "WHERE " + IxdeRex.Sql.FiltroValido(Filtro).Replace("%", "%25");
                        // The filter sits in the same select as ROW_NUMBER, so numbering runs over
                        // filtered rows only and starts at 1: StartRecord 20 and MaxRecords 10
                        // select rownumber 21 to 30. SortColumn is inserted as text and has to
                        // name a column of Ordenada. Only CTIPOCLIENTE 2 or 3 with an id above 0
                        // is listed, joined to up to three classification values and to the
                        // address with CTIPOCATALOGO 1 and CTIPODIRECCION 0.
                        resultados = Query.ObtenerDTDesdeQuery(LicenciaCompaniaTransfer, string.Format(@"
                            SELECT * FROM (
                            SELECT ROW_NUMBER() OVER (ORDER BY {0}) AS rownumber, * FROM (
                            SELECT 
                                CDENCOMErcial aliascliente, cidclienteproveedor idcliente, MGW10011.CNOMBREcalle calle, cat1.CVALORCLASIFICACION categoríacliente1, cat2.CVALORCLASIFICACION categoríacliente2, cat3.CVALORCLASIFICACION categoríacliente3, 
                                CLISTAPReciocliente categoriaprecio, CCIUDAD ciudad, CCOLONIA colonia, CEMAIL correocontacto, CCODIGOPostal cp, CCURP curp, CESTATUS estatus, CMETODOPAG metodopago, CMUNICIPIO municipio, CESTADO estado, CPAIS pais, 
                                CNUMEROExterior noext, CNUMEROInterior noint, CREPLEGAL nombrecontacto, CCODIGOCliente numerocliente, MGW10002.CTEXTOEXtra1 observaciones, crazonsocial razonsocial, MGW10011.CTEXTOEXtra referenciadomicilio, CNumCtaPag referenciapago, 
                                crfc rfc, CTELEFONO1 telefono1, CTELEFONO2 telefono2, CTELEFONO3 telefono3, mgw10002.CLISTAPRECIOCLIENTE Lista, mgw10002.CDIASCREDITOCLIENTE, mgw10002.CDESCUENTODOCTO, mgw10002.CDESCUENTOMOVTO, mgw10002.CIDMONEDA, mgw10002.CIDMONEDA2  
                            FROM admclientes mgw10002  
                            LEFT JOIN admClasificacionesValores cat1 on (cat1.CIDVALORCLASIFICACION = mgw10002.CIDVALORCLASIFPROVEEDOR1) 
                            LEFT JOIN admClasificacionesValores  cat2 on (cat2.CIDVALORCLASIFICACION = mgw10002.CIDVALORCLASIFPROVEEDOR2)  
                            LEFT JOIN admClasificacionesValores  cat3 on (cat3.CIDVALORCLASIFICACION = mgw10002.CIDVALORCLASIFPROVEEDOR3) 
                            LEFT JOIN admdomicilios MGW10011 on (CIDCATALogo = mgw10002.CIDCLIENteproveedor and CTIPOCATalogo = 1 and CTIPODIReccion = 0)  
                            WHERE mgw10002.CTIPOCLIENTE in (3,2)  AND cidclienteproveedor > 0
                            ) AS Ordenada
                            {1}
                            ) AS RESULTADO
                            WHERE rownumber >= {2} AND rownumber <= {3}",
                            SortColumn, Filtro, StartRecord + 1, StartRecord + MaxRecords), 1200000);
                        // A table named "Error", or whose first column is named ERROR, is returned
                        // as is without annotation. Any other result, including one with no
                        // columns, goes on to ProcesarEstadoyEnPOS.
                        if (resultados != null && resultados.TableName != "Error" && (resultados.Columns.Count <= 0 || resultados.Columns[0].ColumnName.ToUpperInvariant() != "ERROR"))
                        {
                            // ProcesarEstadoyEnPOS changes the table in place, so if it throws
                            // midway the handler below still returns the same, partly annotated
                            // table.
                            resultados = ProcesarEstadoyEnPOS(Token, Sesion, LicenciaCompaniaTransfer, resultados);
                        }
                    }
                    else if (!string.IsNullOrEmpty(Conexion.MensajeVersionMinima))
                        LNBitacoras.RegistrarError(Token, Sesion, new Exception(Conexion.MensajeVersionMinima), "Sincronizaciones.Comercial.Proveedores.ObtenerProveedores");
                    else
                        LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo sincronizar información de proveedores por problemas con el conector: " + Conexion.MensajePruebaConexión), "Sincronizaciones.Comercial.Proveedores.Importar");
                }
            }
            catch (Exception exc)
            {
                LNBitacoras.RegistrarError(Token, Sesion, exc, "Sincronizaciones.Comercial.Proveedores.ObtenerProveedores");
            }

            return resultados;
        }

        /// <summary>
        /// Counts the same supplier set and filter as ObtenerProveedores, without ordering or
        /// paging, so a caller can size the pages. Returns 0 on null arguments, connector problems,
        /// an error table or any exception.
        /// </summary>
        public static int ObtenerCantidadProveedores(EToken Token, ESesion Sesion, string Filtro)
        {
            int Resultado = 0;
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "token" : "Sesión");

                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                EResultadoConector Conexion = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out LicenciaIdeaTransfer LicenciaCompaniaTransfer, 0, 1);

                if (Conexion.Exito && string.IsNullOrEmpty(Conexion.MensajeVersionMinima))
                {
                    // Built exactly as in ObtenerProveedores, and the inner select below repeats
                    // that query. A change to one has to be mirrored in the other, or the count
                    // and the pages drift apart.
                    Filtro = string.IsNullOrEmpty(Filtro) ? "" : "WHERE " + IxdeRex.Sql.FiltroValido(Filtro).Replace("%", "%25");
                    DataTable Generales = Query.ObtenerDTDesdeQuery(LicenciaCompaniaTransfer, @"SELECT COUNT(idcliente) Cantidad FROM (
                        SELECT 
                            CDENCOMErcial aliascliente, cidclienteproveedor idcliente, MGW10011.CNOMBREcalle calle, cat1.CVALORCLASIFICACION categoríacliente1, cat2.CVALORCLASIFICACION categoríacliente2, cat3.CVALORCLASIFICACION categoríacliente3, 
                            CLISTAPReciocliente categoriaprecio, CCIUDAD ciudad, CCOLONIA colonia, CEMAIL correocontacto, CCODIGOPostal cp, CCURP curp, CESTATUS estatus, CMETODOPAG metodopago, CMUNICIPIO municipio, CESTADO estado, CPAIS pais, 
                            CNUMEROExterior noext, CNUMEROInterior noint, CREPLEGAL nombrecontacto, CCODIGOCliente numerocliente, MGW10002.CTEXTOEXtra1 observaciones, crazonsocial razonsocial, MGW10011.CTEXTOEXtra referenciadomicilio, CNumCtaPag referenciapago, 
                            crfc rfc, CTELEFONO1 telefono1, CTELEFONO2 telefono2, CTELEFONO3 telefono3, mgw10002.CLISTAPRECIOCLIENTE Lista, mgw10002.CDIASCREDITOCLIENTE, mgw10002.CDESCUENTODOCTO, mgw10002.CDESCUENTOMOVTO, mgw10002.CIDMONEDA, mgw10002.CIDMONEDA2  
                        FROM admclientes mgw10002  
                        LEFT JOIN admClasificacionesValores cat1 on (cat1.CIDVALORCLASIFICACION = mgw10002.CIDVALORCLASIFPROVEEDOR1) 
                        LEFT JOIN admClasificacionesValores  cat2 on (cat2.CIDVALORCLASIFICACION = mgw10002.CIDVALORCLASIFPROVEEDOR2)  
                        LEFT JOIN admClasificacionesValores  cat3 on (cat3.CIDVALORCLASIFICACION = mgw10002.CIDVALORCLASIFPROVEEDOR3) 
                        LEFT JOIN admdomicilios MGW10011 on (CIDCATALogo = mgw10002.CIDCLIENteproveedor and CTIPOCATalogo = 1 and CTIPODIReccion = 0)  
                        WHERE mgw10002.CTIPOCLIENTE in (3,2)  AND cidclienteproveedor > 0
                        ) AS Ordenada
                        " + Filtro, 10000);
                    // The count comes from the Cantidad column of the first row. A result rejected
                    // by the error check leaves Resultado at 0, and a missing row throws, is
                    // logged and also gives 0.
                    if (Generales != null && Generales.TableName != "Error" && (Generales.Columns.Count <= 0 || Generales.Columns[0].ColumnName.ToUpperInvariant() != "ERROR")) Resultado = Convert.ToInt32(Generales.Rows[0]["Cantidad"]);
                }
                else if (!string.IsNullOrEmpty(Conexion.MensajeVersionMinima))
                    LNBitacoras.RegistrarError(Token, Sesion, new Exception(Conexion.MensajeVersionMinima), "Sincronizaciones.Comercial.Proveedores.ObtenerCantidadProveedores");
                else
                    LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo sincronizar información de proveedores por problemas con el conector: " + Conexion.MensajePruebaConexión), "Sincronizaciones.Comercial.Proveedores.Importar");
            }
            catch (Exception exc)
            {
                LNBitacoras.RegistrarError(Token, Sesion, exc, "Sincronizaciones.Comercial.Proveedores.ObtenerCantidadProveedores");
            }
            return Resultado;
        }
    }
}
