/*
 * Imports client rows from a DataTable taken from an Excel sheet into the session's company,
 * adding new clients or updating existing ones together with their billing data. Importar first
 * loads the catalogs it needs (client categories, zones, price categories, existing clients,
 * currencies, companies, CFDI uses and tax regimes). It then walks the rows, resolving each
 * referenced catalog entry by name and creating it when missing, before comparing the row with the
 * stored client. Counts, steps and error text build up on the Progreso object, which is passed
 * with the cancellation source to Sincronizacion.Asignar after each step. A failing row is counted
 * and logged while the loop carries on, but a cancellation ends the whole import.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Entidades = IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Excel
{
    /// <summary>
    /// Lógica de negocios para la sincronización de clientes.
    /// </summary>
    internal class Clientes : ICliente
    {
        /// <summary>
        /// Token de cancelación para la importación desde el Excel de los clientes.
        /// </summary>
        public CancellationTokenSource TokenCancelacion { get; set; }

        /// <summary>
        /// Constructor por defecto que instancia el token de cancelación de la importación.
        /// </summary>
        public Clientes()
        {
            // The source is created once per instance and is the same one handed to every
            // Sincronizacion.Asignar call made by Importar on that instance.
            TokenCancelacion = new CancellationTokenSource();
        }

        /// <summary>
        /// Método para importar los datos desde el Excel.
        /// </summary>
        /// <param name="Token">Token de autentificación.</param>
        /// <param name="Sesion">Sesión actual del usuario.</param>
        /// <param name="dtClientes">Datos desde el Excel a importar.</param>
        /// <param name="ReportarProgreso">Estatus del proceso de sincronización.</param>
        public void Importar(Entidades.EToken Token, Entidades.ESesion Sesion,
            System.Data.DataTable dtClientes, Entidades.Progreso ReportarProgreso)
        {
            // Any exception escaping the row loop, including the argument check below, lands in
            // the outer handlers at the end of the method, so Importar does not rethrow to its
            // caller.
            try
            {
                // All three arguments must be non-null, because every later step logs with Token
                // and Sesion and reports through ReportarProgreso.
                if (Token == null || Sesion == null || ReportarProgreso == null)
                    throw new ArgumentNullException(Token == null ? "token" : "Sesión");

                // A null table skips the import entirely and only posts a single Terminado step
                // from the else branch at the end.
                if (dtClientes != null)
                {
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, Entidades.ETipoBitacoraOperacion.Operación,
                    "ImportarDatos", "Se inició la importación de clientes en la empresa: " + Sesion.IdEmpresa);

                    // These local counters feed only the closing success summary, while
                    // ReportarProgreso keeps its own success, error and processed counts.
                    int iRegistrosAgregados = 0;
                    int iRegistrosActualizados = 0;
                    int iRegistrosSin_Cambios = 0;
                    int iRegistrosError = 0;

                    // These values are reassigned while rows are processed, so anything not
                    // recomputed for a row keeps the value left by an earlier row.
                    bool bDesglosarImpuestos = false;
                    float fPagoInicial = 0;
                    float fPagoFinal = 0;
                    string strRazonSocial = "", strClaveRegimenFiscal = "", strRegimenFiscal = "";

                    // TotalRegistros is set from the row count before the loop so each "Avance:
                    // x/N" message can show the denominator.
                    ReportarProgreso.Add(new Entidades.PasoProgreso("Importando " + dtClientes.Rows.Count + " Clientes.", Entidades.EEstatusProgreso.Inicio, ""));
                    ReportarProgreso.TotalRegistros = dtClientes.Rows.Count;

                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);

                    // The three dictionaries are keyed by the upper-cased name and are used only
                    // to test whether a category, zone or price category already exists. The
                    // numeric ids are looked up again through the catalog classes for each row.
                    System.Collections.Generic.Dictionary<string, int> dCategoriasClientes = new System.Collections.Generic.Dictionary<string, int>();
                    System.Collections.Generic.Dictionary<string, int> dZonas = new System.Collections.Generic.Dictionary<string, int>();
                    System.Collections.Generic.Dictionary<string, int> dCategoriasPrecios = new System.Collections.Generic.Dictionary<string, int>();

                    System.Data.DataTable dtCategoriasClientes = CategoriasClientes.ObtenerCategoriasCliente(Token.IdLicencia, Token.IdUsuario);
                    // Names are upper-cased with the invariant culture, so "norte" and "NORTE"
                    // count as the same key. When names repeat, the first row wins and later ones
                    // are skipped instead of throwing on Add.
                    foreach (System.Data.DataRow dr in dtCategoriasClientes.Rows)
                        if (!dCategoriasClientes.ContainsKey(dr["CategoriaCliente"].ToString().ToUpperInvariant()))
                            dCategoriasClientes.Add(dr["CategoriaCliente"].ToString().ToUpperInvariant(), Convert.ToInt32(dr["IdCategoriaCliente"].ToString()));

                    System.Data.DataTable dtZonas = Zonas.ObtenerZonas(Token.IdLicencia, Token.IdUsuario);
                    foreach (System.Data.DataRow dr in dtZonas.Rows)
                    {
                        if (!dZonas.ContainsKey(dr["Nombre"].ToString().ToUpperInvariant()))
                            dZonas.Add(dr["Nombre"].ToString().ToUpperInvariant(), Convert.ToInt32(dr["IdZona"].ToString()));
                    }

                    System.Data.DataTable dtCategoriasPrecios = CategoriasPrecios.ObtenerCategoriasPrecios(Token.IdLicencia, Token.IdUsuario);
                    foreach (System.Data.DataRow dr in dtCategoriasPrecios.Rows)
                    {
                        if (!dCategoriasPrecios.ContainsKey(dr["CategoriaPrecio"].ToString().ToUpperInvariant()))
                            dCategoriasPrecios.Add(dr["CategoriaPrecio"].ToString().ToUpperInvariant(), Convert.ToInt32(dr["IdCategoriaPrecio"].ToString()));
                    }

                    // These lists are loaded once before the loop and matched in memory for each
                    // row. Clients that are added during the import are not put into Clientes.
                    List<Entidades.ECliente> Clientes = LNCliente.ObtenerClientesCualquierEstatus(Token, Sesion, Sesion.IdEmpresa);
                    List<Entidades.EMoneda> ListaMonedas = LNMonedas.ObtenerPorEmpresa(Token, Sesion, Sesion.IdEmpresa);
                    List<Entidades.EEmpresa> Empresas = LNEmpresa.Obtener(Token, Sesion);
                    List<Entidades.EUsoCFDI> UsosCFDI = LNUsoCfdi.ObtenerUsoCfdis(Token, Sesion, true);
                    List<Entidades.ERegimenFiscal> RegimenesFiscales = LNUsoCfdi.ObtenerRegimenesFiscales(Token, Sesion);

                    // Each row goes through the same order: status, currency and existing client,
                    // then CFDI use, geography, tax regime, catalogs, and finally an insert or an
                    // update.
                    foreach (System.Data.DataRow dr in dtClientes.Rows)
                    {
                        try
                        {
                            int IdCiudad = 0;
                            // The status is resolved from the trimmed Estatus_Cliente text and is
                            // compared with the stored client's status id below.
                            int IdEstatusCliente = IxdeRex.Clientes.ObtenerIdEstatusClientes(Token.IdLicencia, Token.IdUsuario, dr["Estatus_Cliente"].ToString().Trim());

                            // Only the exact text "SI" (after trimming, and case-sensitive) turns
                            // tax breakdown on; "si" or "Sí" leave it false.
                            bDesglosarImpuestos = dr["Desglosar_Impuestos"].ToString().Trim() == "SI";

                            // The currency is matched by Clave. If no currency matches, Moneda
                            // stays null, and reading Moneda.IdMoneda later throws inside this
                            // row's try, so the row is counted as an error.
                            Entidades.EMoneda Moneda = ListaMonedas.Where(m => m.Clave == dr["Moneda"].ToString().Trim()).AsEnumerable().FirstOrDefault();
                            Entidades.EEmpresa Empresa = Empresas.Where(u => u.IdEmpresa == Sesion.IdEmpresa).AsEnumerable().FirstOrDefault();
                            // An existing client is identified by its trimmed Numero_Cliente
                            // within the session's company. A null result sends the row down the
                            // insert path.
                            Entidades.ECliente Cliente = Clientes.Where(c => c.NumeroCliente.Trim() == dr["Numero_Cliente"].ToString().Trim() && c.IdEmpresa == Empresa.IdEmpresa).AsEnumerable().FirstOrDefault();
                            Entidades.EUsoCFDI UsoCFDI = UsosCFDI.Where(c => c.c_usocfdi == dr["Clave_UsoCFDI"].ToString().ToUpperInvariant().Trim()).AsEnumerable().FirstOrDefault();
                            // When the clave is not found in the list loaded with true, the list
                            // loaded with false replaces UsosCFDI. Later rows then search that
                            // replacement list.
                            if (UsoCFDI == null)
                            {
                                UsosCFDI = LNUsoCfdi.ObtenerUsoCfdis(Token, Sesion, false);
                                UsoCFDI = UsosCFDI.Where(c => c.c_usocfdi == dr["Clave_UsoCFDI"].ToString().ToUpperInvariant().Trim()).FirstOrDefault();
                            }

                            // A lookup result of 0 is treated as "not found" for both country and
                            // state, as the checks below show.
                            int IdPais = Paises.ObtenerIdPaisPorNombrePais(Token.IdLicencia, Token.IdUsuario, dr["País"].ToString().Trim());
                            int IdEstado = Estados.ObtenerIdEstadoPorNombreEstado(Token.IdLicencia,
                            Token.IdUsuario, IdPais, dr["Estado"].ToString().Trim());
                            System.Data.DataTable dtCiudad = Ciudades.ObtenerCiudadPorNombrePorEstadoPorPais(Token.IdLicencia,
                            Token.IdUsuario, dr["Ciudad"].ToString().Trim(), IdEstado, IdPais);

                            // The city is taken from the first matching row. Only when no city
                            // matches are the missing country and state created, in that order,
                            // because a state needs the country id and a city needs the state id.
                            if (dtCiudad.Rows.Count > 0)
                                IdCiudad = Convert.ToInt32(dtCiudad.Rows[0]["IdCiudad"]);
                            else
                            {
                                if (IdPais == 0)
                                {
                                    Paises.AgregarPais(Token.IdLicencia, Token.IdUsuario, dr["País"].ToString().Trim());
                                    // The id is read back by name after the insert, because
                                    // AgregarPais is not used for a return value here.
                                    IdPais = Paises.ObtenerIdPaisPorNombrePais(Token.IdLicencia, Token.IdUsuario, dr["País"].ToString().Trim());
                                }

                                if (IdEstado == 0)
                                {
                                    Estados.AgregarEstado(Token.IdLicencia, Token.IdUsuario, dr["Estado"].ToString().Trim(), IdPais);
                                    IdEstado = Estados.ObtenerIdEstadoPorNombreEstado(Token.IdLicencia,
                                    Token.IdUsuario, IdPais, dr["Estado"].ToString().Trim());
                                }

                                // Unlike country and state, the city insert returns the new id
                                // directly.
                                IdCiudad = Ciudades.AgregarCiudadRetornaId(Token.IdLicencia, Token.IdUsuario, dr["Ciudad"].ToString().Trim(), IdEstado);
                            }

                            // The RFC is upper-cased and trimmed before validation. The result's
                            // Info.Mensaje text is then used to tell "FÍSICA" from "MORAL".
                            Entidades.EResultado rfc = Utilerias.ValidarRFC(dr["RFC"].ToString().ToUpper().Trim(), false, true);
                            string Resultado = rfc.Info.Mensaje.ToString();
                            // The catalog for version "4.0" is reloaded for every row. It is
                            // narrowed to regimes flagged for the detected person type, and any
                            // other message leaves it unfiltered.
                            System.Data.DataTable dtRegimenesFiscales = SAT.ObtenerRegimenesFiscales(Token.IdLicencia, Token.IdUsuario, "4.0");

                            if (Resultado.ToUpper() == "FÍSICA")
                            {
                                dtRegimenesFiscales = dtRegimenesFiscales.AsEnumerable()
                                    .Where(dro => Convert.ToBoolean(dro["AplicaPersonaFisica"]))
                                    .CopyToDataTable();
                            }
                            else if (Resultado.ToUpper() == "MORAL")
                            {
                                dtRegimenesFiscales = dtRegimenesFiscales.AsEnumerable()
                               .Where(dro => Convert.ToBoolean(dro["AplicaPersonaMoral"]))
                               .CopyToDataTable();
                            }

                            // The filtered table only decides whether a regime is assigned at all.
                            // The description and clave themselves come from the RegimenesFiscales
                            // list loaded before the loop.
                            if (dtRegimenesFiscales != null && dtRegimenesFiscales.Rows.Count > 0)
                            {
                                // For the two fixed RFC values the regime is forced to the fixed
                                // clave, whatever Clave_Regimen_Fiscal says. For any other RFC the
                                // clave is taken from the sheet.
                                if (dr["RFC"].ToString().ToUpper().Trim() == "XAXX010101000" || dr["RFC"].ToString().ToUpper().Trim() == "XEXX010101000")
                                {
                                    Entidades.ERegimenFiscal RegimenFiscal = RegimenesFiscales.Where(r => r.c_regimenFiscal == "616").AsEnumerable().FirstOrDefault();

                                    // An unknown clave yields empty strings for both the
                                    // description and the clave instead of an exception.
                                    strRegimenFiscal = RegimenFiscal == null ? "" : RegimenFiscal.descripcion;
                                    strClaveRegimenFiscal = RegimenFiscal == null ? "" : RegimenFiscal.c_regimenFiscal;
                                }
                                else
                                {
                                    Entidades.ERegimenFiscal RegimenFiscal = RegimenesFiscales.Where(r => r.c_regimenFiscal == dr["Clave_Regimen_Fiscal"].ToString().Trim()).AsEnumerable().FirstOrDefault();

                                    strRegimenFiscal = RegimenFiscal == null ? "" : RegimenFiscal.descripcion;
                                    strClaveRegimenFiscal = RegimenFiscal == null ? "" : RegimenFiscal.c_regimenFiscal;
                                }
                            }

                            // A category missing from the dictionary is created, and the
                            // dictionary is rebuilt from the stored catalog. Later rows with the
                            // same name then find it and do not insert it again.
                            string strCategoriaCliente = dr["CategoriaCliente"].ToString().ToUpperInvariant().Trim();
                            if (!dCategoriasClientes.ContainsKey(strCategoriaCliente))
                            {
                                CategoriasClientes.AgregarCategoriaCliente(Token.IdLicencia, Token.IdUsuario, strCategoriaCliente);

                                dCategoriasClientes.Clear();
                                dtCategoriasClientes = CategoriasClientes.ObtenerCategoriasCliente(Token.IdLicencia, Token.IdUsuario);
                                foreach (System.Data.DataRow dro in dtCategoriasClientes.Rows)
                                    if (!dCategoriasClientes.ContainsKey(dro["CategoriaCliente"].ToString().ToUpperInvariant()))
                                        dCategoriasClientes.Add(dro["CategoriaCliente"].ToString().ToUpperInvariant(), Convert.ToInt32(dro["IdCategoriaCliente"].ToString()));
                            }

                            // The id lookup uses the trimmed original text, not the upper-cased
                            // dictionary key.
                            int IdCategoriaCliente = CategoriasClientes.ObtenerIdCategoriaClientePorCategoriaCliente(Token.IdLicencia, Token.IdUsuario, dr["CategoriaCliente"].ToString().Trim());

                            // Zones follow the same create-then-rebuild pattern as client
                            // categories, keyed by the upper-cased Nombre.
                            string nom = dr["Zona"].ToString().ToUpperInvariant().Trim();
                            if (!dZonas.ContainsKey(nom))
                            {
                                Zonas.AgregarZona(Token.IdLicencia, Token.IdUsuario, nom);

                                dZonas.Clear();
                                dtZonas = Zonas.ObtenerZonas(Token.IdLicencia, Token.IdUsuario);
                                foreach (System.Data.DataRow dre in dtZonas.Rows)
                                {
                                    if (!dZonas.ContainsKey(dre["Nombre"].ToString().ToUpperInvariant()))
                                        dZonas.Add(dre["Nombre"].ToString().ToUpperInvariant(), Convert.ToInt32(dre["IdZona"].ToString()));
                                }
                            }

                            int Zona = Zonas.ObtenerIdZonaPorNombreZona(Token.IdLicencia, Token.IdUsuario, dr["Zona"].ToString().Trim());
                            string NombreCategoriaPrecio = dr["CategoriaPrecio"].ToString().ToUpperInvariant().Trim();
                            // A new price category is created with a value of 0.00, and its
                            // returned id is not used; the id is fetched by name just below.
                            decimal poi = 0.00M;
                            if (!dCategoriasPrecios.ContainsKey(NombreCategoriaPrecio))
                            {
                                CategoriasPrecios.AgregarCategoriaPrecioRetornaId(Token.IdLicencia, Token.IdUsuario, NombreCategoriaPrecio, poi);

                                dCategoriasPrecios.Clear();
                                dtCategoriasPrecios = CategoriasPrecios.ObtenerCategoriasPrecios(Token.IdLicencia, Token.IdUsuario);
                                foreach (System.Data.DataRow dre in dtCategoriasPrecios.Rows)
                                {
                                    if (!dCategoriasPrecios.ContainsKey(dre["CategoriaPrecio"].ToString().ToUpperInvariant()))
                                        dCategoriasPrecios.Add(dre["CategoriaPrecio"].ToString().ToUpperInvariant(), Convert.ToInt32(dre["IdCategoriaPrecio"].ToString()));
                                }
                            }
                            int CategoriaPrecio = CategoriasPrecios.ObtenerIdCategoriasPrecios(Token.IdLicencia, Token.IdUsuario, NombreCategoriaPrecio);

                            // With an existing client, a change in any of the compared fields
                            // triggers an update. Ids are compared as strings, so Zona 5 against
                            // IdZona 5 both become "5" and count as equal.
                            if (Cliente != null)
                            {
                                // Each stored text field is trimmed before comparing with the
                                // trimmed cell, so differences that are only surrounding spaces do
                                // not count as changes. PrecioProducto is compared as its ToString
                                // text against the raw cell text.
                                if (Cliente.NumeroCliente.Trim() != dr["Numero_Cliente"].ToString().Trim() ||
                                Cliente.Zona.IdZona.ToString().Trim() != Zona.ToString().Trim() ||
                                Cliente.RazonSocial.Trim() != dr["Razon_Social"].ToString().Trim() ||
                                Cliente.RFC.Trim() != dr["RFC"].ToString().Trim() ||
                                Cliente.EstatusCliente.IdEstatusCliente.ToString().Trim() != IdEstatusCliente.ToString().Trim() ||
                                Cliente.Ciudad.IdCiudad.ToString().Trim() != IdCiudad.ToString().Trim() ||
                                Cliente.Calle.Trim() != dr["Calle"].ToString().Trim() ||
                                Cliente.NoExt.Trim() != dr["No_Ext"].ToString().Trim() ||
                                Cliente.NoInt.Trim() != dr["No_Int"].ToString().Trim() ||
                                Cliente.Colonia.Trim() != dr["Colonia"].ToString().Trim() ||
                                Cliente.Municipio.Trim() != dr["Municipio"].ToString().Trim() ||
                                Cliente.CP.Trim() != dr["CP"].ToString().Trim() ||
                                Cliente.Telefono1.Trim() != dr["Telefono1"].ToString().Trim() ||
                                Cliente.Telefono2.Trim() != dr["Telefono2"].ToString().Trim() ||
                                Cliente.Telefono3.Trim() != dr["Telefono3"].ToString().Trim() ||
                                Cliente.NombreContacto.Trim() != dr["Nombre_Contacto"].ToString().Trim() ||
                                Cliente.CorreoContacto.Trim() != dr["Correo_Contacto"].ToString().Trim() ||
                                Cliente.CategoriaCliente.IdCategoriaCliente.ToString().Trim() != IdCategoriaCliente.ToString().Trim() ||
                                Cliente.CategoriaPrecio.IdCategoriaPrecio.ToString().Trim() != CategoriaPrecio.ToString().Trim() ||
                                Cliente.AliasCliente.Trim() != dr["Alias_Cliente"].ToString().Trim() ||
                                Cliente.RegimenFiscal.Trim() != strRegimenFiscal ||
                                Cliente.ClaveRegimenFiscal.Trim() != strClaveRegimenFiscal ||
                                Cliente.PrecioProducto.ToString().Trim() != dr["Precio_Producto"].ToString().Trim())
                                {
                                    // Precio_Producto and Frecuencia_Visita are converted with
                                    // Convert.ToInt32, so a non-numeric cell throws and the row
                                    // falls to the per-row catch.
                                    bool ok = IxdeRex.Clientes.ModificarCliente(Token.IdLicencia, Token.IdUsuario, Cliente.IdCliente, dr["Numero_Cliente"].ToString().Trim(),
                                    Zona, dr["Razon_Social"].ToString().Trim(), dr["RFC"].ToString().Trim(), IdEstatusCliente, IdCiudad,
                                    dr["Calle"].ToString().Trim(), dr["No_Ext"].ToString().Trim(), dr["No_Int"].ToString().Trim(), dr["Colonia"].ToString().Trim(),
                                    dr["Municipio"].ToString().Trim(), dr["CP"].ToString().Trim(), dr["Telefono1"].ToString().Trim(), dr["Telefono2"].ToString().Trim(),
                                    dr["Telefono3"].ToString().Trim(), dr["Nombre_Contacto"].ToString().Trim(), dr["Correo_Contacto"].ToString().Trim(), IdCategoriaCliente,
                                    CategoriaPrecio, strRazonSocial, dr["Alias_Cliente"].ToString().Trim(), dr["Referencia_Domicilio"].ToString().Trim(),
                                    Convert.ToInt32(dr["Precio_Producto"]), Convert.ToInt32(dr["Frecuencia_Visita"]), iRegistrosError, fPagoInicial, fPagoFinal,
                                    Sesion.IdEmpresa, Moneda.IdMoneda, bDesglosarImpuestos, strClaveRegimenFiscal, strRegimenFiscal);

                                    // Billing data is written even when ModificarCliente returned
                                    // false. Both calls must succeed for the row to count as
                                    // updated.
                                    bool ok2 = IxdeRex.Clientes.ModificarDatosFacturacion(Token.IdLicencia, Token.IdUsuario, Cliente.IdCliente, dr["Metodo_Pago"].ToString().Trim(),
                                    dr["Referencia_Pago"].ToString().Trim(), "", "", "", "",
                                    dr["Clave_UsoCFDI"].ToString().ToUpperInvariant().Trim(), UsoCFDI == null ? "" : UsoCFDI.descripcion);

                                    // RegistrosProcesados has not yet been incremented for this
                                    // row, so on the first row this step shows "Avance: 0/N", and
                                    // the shared step after the try then shows "Avance: 1/N".
                                    if (ok && ok2)
                                    {
                                        iRegistrosActualizados++;
                                        ReportarProgreso.RegistrosExito++;
                                        ReportarProgreso.Add(new Entidades.PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() + " Clientes.", Entidades.EEstatusProgreso.Progreso, ""));
                                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                                    }
                                    else
                                    {
                                        // A failed update is recorded in three places: the error
                                        // count, the BitacoraError text with "Error| … ||"
                                        // markers, and a custom log entry.
                                        ReportarProgreso.RegistrosError++;
                                        ReportarProgreso.BitacoraError += "Error| Error al actualizar el cliente: " + dr["Numero_Cliente"].ToString().Trim() + dr["Razon_Social"].ToString() + " : Revisar la Bitácora de Errores ||";
                                        LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al actualizar el cliente " + dr["Numero_Cliente"].ToString().Trim() + dr["Razon_Social"].ToString(), "Revise un registro anterior para los detalles.", "Sincronizaciones.Clientes.ImportarDesdeExcel.cs");
                                    }
                                }
                                else
                                {
                                    // An unchanged client still counts toward RegistrosExito, so
                                    // the success count includes the added, updated and unchanged
                                    // clients together.
                                    iRegistrosSin_Cambios++;
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new Entidades.PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() + "Clientes.", Entidades.EEstatusProgreso.Progreso, ""));
                                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                                }
                            }
                            else
                            {
                                // The returned id is passed straight to ModificarDatosFacturacion
                                // below. A new client counts as added only when the id is greater
                                // than 0 and the billing update succeeded.
                                int id = IxdeRex.Clientes.AgregarCliente(Token.IdLicencia, Token.IdUsuario, dr["Numero_Cliente"].ToString().Trim(),
                                Zona, dr["Razon_Social"].ToString().Trim(), dr["RFC"].ToString().Trim(), IdEstatusCliente, IdCiudad,
                                dr["Calle"].ToString().Trim(), dr["No_Ext"].ToString().Trim(), dr["No_Int"].ToString().Trim(), dr["Colonia"].ToString().Trim(),
                                dr["Municipio"].ToString().Trim(), dr["CP"].ToString().Trim(), dr["Telefono1"].ToString().Trim(), dr["Telefono2"].ToString().Trim(),
                                dr["Telefono3"].ToString().Trim(), dr["Nombre_Contacto"].ToString().Trim(), dr["Correo_Contacto"].ToString().Trim(), IdCategoriaCliente,
                                CategoriaPrecio, strRazonSocial, dr["Alias_Cliente"].ToString().Trim(), dr["Referencia_Domicilio"].ToString().Trim(), Convert.ToInt32(dr["Precio_Producto"]),
                                Convert.ToInt32(dr["Frecuencia_Visita"]), iRegistrosError, fPagoInicial, fPagoFinal, Sesion.IdEmpresa,
                                Moneda.IdMoneda, bDesglosarImpuestos, strClaveRegimenFiscal, strRegimenFiscal);

                                bool ok2 = IxdeRex.Clientes.ModificarDatosFacturacion(Token.IdLicencia, Token.IdUsuario, id, dr["Metodo_Pago"].ToString().Trim(),
                                dr["Referencia_Pago"].ToString().Trim(), "", "", "", "",
                                dr["Clave_UsoCFDI"].ToString().ToUpperInvariant().Trim(), UsoCFDI == null ? "" : UsoCFDI.descripcion);

                                if (id > 0 && ok2)
                                {
                                    iRegistrosAgregados++;
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new Entidades.PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() + " Clientes.", Entidades.EEstatusProgreso.Progreso, ""));
                                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                                }
                                else
                                {
                                    // A failed insert is logged the same way as a failed update,
                                    // with the number and business name joined together in the
                                    // message.
                                    ReportarProgreso.RegistrosError++;
                                    ReportarProgreso.BitacoraError += "Error| Error al agregar el cliente: " + dr["Numero_Cliente"].ToString().Trim() + dr["Razon_Social"].ToString() + " : Revisar la Bitácora de Errores ||";
                                    LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al agregar el cliente " + dr["Numero_Cliente"].ToString().Trim() + dr["Razon_Social"].ToString(), "Revise un registro anterior para los detalles.", "Sincronizaciones.Clientes.ImportarDesdeExcel.cs");
                                }
                            }
                        }
                        catch (OperationCanceledException)
                        { throw; }
                        catch (Exception ex)
                        {
                            ReportarProgreso.RegistrosError++;
                            ReportarProgreso.BitacoraError += "Error| Error al importar el cliente: " + dr["Numero_Cliente"].ToString().Trim() + " : Revisar la Bitácora de Errores ||";
                            LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar el cliente " + dr["Numero_Cliente"].ToString(), ex.ToString(), "Sincronizaciones.Productos.ImportarDesdeExcel.cs");
                        }

                        // This runs for every row whether it succeeded or failed, so at the end
                        // RegistrosProcesados equals TotalRegistros unless the import was
                        // cancelled.
                        ReportarProgreso.RegistrosProcesados++;
                        ReportarProgreso.Add(new Entidades.PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados.ToString() + "/" + ReportarProgreso.TotalRegistros.ToString() + " Clientes.",
                            Entidades.EEstatusProgreso.Progreso, ""));
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                    }

                    // The summary is appended to BitacoraExito as three "Exito| … ||" segments,
                    // even when every count is zero.
                    ReportarProgreso.BitacoraExito += "Exito| Se agregaron: " + iRegistrosAgregados.ToString() + " Cliente(s) ||";
                    ReportarProgreso.BitacoraExito += "Exito| Se actualizaron: " + iRegistrosActualizados.ToString() + " Cliente(s) ||";
                    ReportarProgreso.BitacoraExito += "Exito| Sin cambios: " + iRegistrosSin_Cambios.ToString() + " Cliente(s) ||";

                    // The Terminado step reports the total row count, not the number of rows that
                    // succeeded.
                    ReportarProgreso.Add(new Entidades.PasoProgreso("Clientes Procesados " + ReportarProgreso.TotalRegistros, Entidades.EEstatusProgreso.Terminado, ""));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);

                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, Entidades.ETipoBitacoraOperacion.Operación,
                    "ImportarDatos", "Se finalizó la importación de clientes en la empresa: " + Sesion.IdEmpresa);
                }
                else
                {
                    ReportarProgreso.Add(new Entidades.PasoProgreso("No ha agregado ningún cliente.", Entidades.EEstatusProgreso.Terminado, ""));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }
            }
            catch (OperationCanceledException)
            {

            }
            catch (Exception ex)
            {
                // The null check matters here because the argument validation can reach this
                // handler when ReportarProgreso is the argument that was null.
                if (ReportarProgreso != null)
                {
                    ReportarProgreso.Add(new Entidades.PasoProgreso("Ocurrió un error al importar los clientes", Entidades.EEstatusProgreso.Terminado, ""));
                    ReportarProgreso.BitacoraError += "Error| " + ex.Message + " ||";
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }
                // The full exception goes to the error log, while only ex.Message is appended to
                // BitacoraError.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Clientes.ImportarDesdeExcel.cs");
            }
        }
    }
}
