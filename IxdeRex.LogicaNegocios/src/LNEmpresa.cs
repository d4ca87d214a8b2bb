/*
 * Business-layer operations on companies for the licence and user carried in an EToken. Reads call
 * the Empresas data layer, get a DataTable back and map its rows into EEmpresa, EEmpresaMenu,
 * EEmpresaCombo or EEmpresaExtra. Writes first check their input and gather every problem into one
 * message, then call Empresas and record the outcome through LNBitacoras. Most read methods treat
 * a null Token as a quiet empty result, and other exceptions are logged with RegistrarError. The
 * modify methods call ObtenerEmpresa first to keep a before snapshot, and
 * EjecutarEliminacionProgramada feeds ObtenerConEliminacionProgramada into Eliminar for each
 * licence.
 */
using IxdeRex.Entidades;
using IdentidadesWeb.Entidades;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using static MoreLinq.Extensions.DistinctByExtension;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Holds no fields, so calls share no state; each method depends only on its arguments and the
    /// data layer.
    /// </summary>
    public static class LNEmpresa
    {

        #region Funciones


        /// <summary>
        /// Obtiene los datos de una empresa.
        /// </summary>
        /// <param name="Token">Token generado en la autenticación por el usuario.</param>
        /// <param name="Sesion">Sesión del empleado actual.</param>
        /// <param name="idEmpresa">Id de la empresa.</param>
        /// <returns></returns>
        public static EEmpresa ObtenerEmpresa(EToken Token, ESesion Sesion, int idEmpresa)
        {
            // Starts as an empty EEmpresa, so callers never receive null: a null Token, a missing
            // row or a logged exception all return this default object.
            EEmpresa empresa = new EEmpresa();
            try
            {
                // The throw is caught a few lines below and swallowed without logging, so a null
                // Token looks the same as "not found". Sesion may be null here; it is only passed
                // on to the error log.
                if (Token == null) { throw new ArgumentNullException("Token"); }

                DataTable dt = Empresas.ObtenerEmpresa(Token.IdLicencia, Token.IdUsuario, idEmpresa);
                // Only the first row is used; any further rows for the same id are ignored.
                if (dt is not null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    empresa = new EEmpresa(dr);
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNEmpresa.cs");
            }

            return empresa;
        }

        /// <summary>
        /// Obtiene las empresas de un usuario
        /// </summary>
        /// <returns></returns>
        public static List<EEmpresa> ObtenerPorUsuario(EToken Token, ESesion Sesion)
        {
            // An empty list is the result for a null Token, for no rows or for any exception,
            // never null.
            List<EEmpresa> Lista = new List<EEmpresa>();
            try
            {
                if (Token == null) { throw new ArgumentNullException("Token"); }

                // The token's user id goes in both the third and fourth argument, and the last
                // flag is false. ObtenerEmpresasStandAlone makes the same call and then filters
                // the result.
                DataTable dt = Empresas.ObtenerEmpresasPorUsuario(Token.IdLicencia, Token.IdUsuario, Token.IdUsuario, false);
                if (dt is not null && dt.Rows.Count > 0)
                    Lista = dt.AsEnumerable().Select(dr => new EEmpresa(dr)).ToList();
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNEmpresa.ObtenerEmpresas");
            }

            return Lista;
        }


        /// <summary>
        /// Obtiene las empresas que no son STANDALONE de un usuario
        /// </summary>
        /// <returns></returns>
        public static List<EEmpresa> ObtenerTodas(EToken Token, ESesion Sesion)
        {
            List<EEmpresa> Lista = new List<EEmpresa>();
            try
            {
                if (Token == null) { throw new ArgumentNullException("Token"); }

                // Backed by Empresas.ObtenerTodasLasEmpresas, a different data-layer call from
                // Empresas.ObtenerTodas, which the two-argument Obtener and ObtenerParaCombo use.
                // Check which set of rows a caller expects before swapping one method for the
                // other.
                DataTable dt = Empresas.ObtenerTodasLasEmpresas(Token.IdLicencia, Token.IdUsuario);
                if (dt is not null && dt.Rows.Count > 0)
                    Lista = dt.AsEnumerable().Select(dr => new EEmpresa(dr)).ToList();
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNEmpresa.ObtenerEmpresas");
            }

            return Lista;
        }


        /// <summary>
        /// Obtiene las empresas que no son STANDALONE de un usuario
        /// </summary>
        /// <returns></returns>
        public static List<EEmpresa> Obtener(EToken Token, ESesion Sesion)
        {
            List<EEmpresa> Lista = new List<EEmpresa>();
            try
            {
                if (Token == null) { throw new ArgumentNullException("Token"); }

                // Same shape as ObtenerTodas above, but backed by Empresas.ObtenerTodas.
                // ObtenerParaCombo reads the same call, so this list and the combo come from one
                // source.
                DataTable dt = Empresas.ObtenerTodas(Token.IdLicencia, Token.IdUsuario);
                if (dt is not null && dt.Rows.Count > 0)
                    Lista = dt.AsEnumerable().Select(dr => new EEmpresa(dr)).ToList();
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNEmpresa.ObtenerEmpresas");
            }

            return Lista;
        }


        /// <summary>
        /// Obtiene la empresa a consultar por su ID.
        /// </summary>
        /// <returns></returns>
        public static EEmpresa Obtener(EToken Token, ESesion Sesion, int idEmpresa, bool Extras)
        {
            // This overload is chosen by the fourth, bool argument. With only three arguments the
            // compiler picks the EEmpresaMenu overload below.
            EEmpresa empresa = new EEmpresa();
            try
            {
                if (Token == null) { throw new ArgumentNullException("Token"); }

                DataTable dt = new DataTable();
                // With Extras set, the row comes from Empresas.ObtenerEmpresaExtras, the query
                // that ObtenerEmpresasExtra maps. Otherwise it comes from Empresas.ObtenerEmpresa,
                // as in ObtenerEmpresa. Either way only row 0 becomes the EEmpresa.
                if (Extras) dt = Empresas.ObtenerEmpresaExtras(Token.IdLicencia, Token.IdUsuario, idEmpresa);
                else dt = Empresas.ObtenerEmpresa(Token.IdLicencia, Token.IdUsuario, idEmpresa);

                if (dt is not null && dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    empresa = new EEmpresa(dr);
                }

                // Disposed once EEmpresa has been built from its first row; nothing below reads dt
                // again.
                dt?.Dispose();
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNEmpresa.cs");
            }

            return empresa;
        }


        /// <summary>
        /// Obtiene la empresa a consultar por su ID.
        /// </summary>
        /// <returns></returns>
        public static EEmpresaMenu Obtener(EToken Token, ESesion Sesion, int IdEmpresa)
        {
            // Defaults to an empty EEmpresaMenu, so a null Token, no row or an error all return an
            // object rather than null.
            EEmpresaMenu Empresa = new EEmpresaMenu();

            try
            {
                if (Token == null) { throw new ArgumentNullException("Token"); }

                // Only row 0 is mapped, and the EEmpresaMenu constructor gets an empty string as
                // its second argument.
                DataTable dt = Empresas.ObtenerParaMenu(Token.IdLicencia, Token.IdUsuario, IdEmpresa);
                if (dt is not null && dt.Rows.Count > 0)
                    Empresa = new EEmpresaMenu(dt.Rows[0], "");
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNEmpresa.Obtener");
            }

            return Empresa;
        }


        /// <summary>
        /// Obtiene las empresas que no son STANDALONE de un usuario
        /// </summary>
        /// <returns></returns>
        public static List<EEmpresa> ObtenerEmpresasStandAlone(EToken Token, ESesion Sesion)
        {
            List<EEmpresa> Lista = new List<EEmpresa>();
            try
            {
                // Unlike ObtenerPorUsuario, this method also stops on a null Sesion. Both cases
                // are swallowed, so the caller simply gets an empty list.
                if (Token == null || Sesion == null) { throw new ArgumentNullException((Token == null) ? "Token" : "Sesión"); }

                // Same data-layer call and arguments as ObtenerPorUsuario; only the filter on
                // return differs.
                DataTable dt = Empresas.ObtenerEmpresasPorUsuario(Token.IdLicencia, Token.IdUsuario, Token.IdUsuario, false);
                if (dt is not null && dt.Rows.Count > 0)
                    Lista = dt.AsEnumerable().Select(dr => new EEmpresa(dr)).ToList();
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNEmpresa.ObtenerEmpresas");
            }

            // The filter runs after the try, so it also applies to the empty list of the error
            // paths. It keeps only companies whose TipoLicencia is not StandAlone: from three
            // companies where two are StandAlone, one is returned.
            return Lista.Where(Empresa => Empresa.TipoLicencia != ETipoLicencia.StandAlone).ToList();
        }

        /// <summary>
        /// Obtiene las empresas de un usuario
        /// </summary>
        /// <returns></returns>
        public static List<EEmpresa> ObtenerEmpresasSync(EToken Token, ESesion Sesion, int IdRol)
        {
            List<EEmpresa> Lista = new List<EEmpresa>();
            try
            {
                // Both Token and Sesion are required, because Sesion.IdEmpresa (the session's
                // current company) is sent to the query together with the caller-given IdRol.
                if (Token == null || Sesion == null) { throw new ArgumentNullException((Token == null) ? "Token" : "Sesión"); }

                DataTable dt = Empresas.ObtenerEmpresasSync(Token.IdLicencia, Token.IdUsuario, IdRol, Sesion.IdEmpresa);
                if (dt is not null && dt.Rows.Count > 0)
                    Lista = dt.AsEnumerable().Select(dr => new EEmpresa(dr)).ToList();
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNEmpresa.ObtenerEmpresasSync");
            }

            return Lista;
        }


        /// <summary>
        /// Obtiene las empresas para el combo con la opción "Todas" opcional.
        /// </summary>
        /// <returns></returns>
        public static List<EEmpresaCombo> ObtenerParaCombo(EToken Token, ESesion Sesion, bool OpcionTodas = true)
        {
            // Returned as is when the query yields no rows, so an empty result gets no "Todas"
            // entry even when OpcionTodas is true.
            List<EEmpresaCombo> Lista = new List<EEmpresaCombo>();
            try
            {
                if (Token == null) { throw new ArgumentNullException("Token"); }

                // Same data-layer call as the two-argument Obtener. Each row becomes an
                // EEmpresaCombo with an empty string as its second constructor argument.
                DataTable dt = Empresas.ObtenerTodas(Token.IdLicencia, Token.IdUsuario);
                if (dt is not null && dt.Rows.Count > 0)
                {
                    Lista = dt.AsEnumerable().Select(dr => new EEmpresaCombo(dr, "")).ToList();
                    // The "Todas" entry goes to position 0 with IdEmpresa 0 and an empty RFC. With
                    // 3 companies and OpcionTodas true, the list has 4 items, "Todas" first.
                    if (OpcionTodas)
                        Lista.Insert(0, new EEmpresaCombo() { IdEmpresa = 0, Nombre = "Todas", RazonSocial = "Todas", RFC = "" });
                }

            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNEmpresa.ObtenerEmpresas");
            }

            return Lista;
        }


        /// <summary>
        /// Obtiene las empresas con eliminación programada.
        /// </summary>
        /// <returns></returns>
        public static List<EEmpresa> ObtenerConEliminacionProgramada(EToken Token, ESesion Sesion, DateTime Fecha)
        {
            List<EEmpresa> Lista = new List<EEmpresa>();
            try
            {
                if (Token == null) { throw new ArgumentNullException("Token"); }

                // Fecha is passed straight to the data layer; EjecutarEliminacionProgramada calls
                // this with today's date for each licence.
                DataTable dt = Empresas.ObtenerConEliminacionProgramada(Token.IdLicencia, Token.IdUsuario, Fecha);
                if (dt is not null && dt.Rows.Count > 0)
                    Lista = dt.AsEnumerable().Select(dr => new EEmpresa(dr)).ToList();
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNEmpresa.ObtenerEmpresas");
            }

            return Lista;
        }


        /// <summary>
        /// Obtiene los datos de una empresa como DataTable.
        /// </summary>
        /// <param name="Token">Token generado en la autenticación por el usuario.</param>
        /// <param name="Sesion">Sesión del empleado actual.</param>
        /// <param name="idEmpresa">Id de la empresa.</param>
        /// <returns></returns>
        public static DataTable ObtenerDTEmpresa(EToken Token, ESesion Sesion, int idEmpresa)
        {
            // Starts as a new table, so a null Token or Sesion returns a table with no columns and
            // no rows instead of null.
            DataTable dt = new DataTable();
            try
            {
                //Lanzar exception sin parámetros.
                if (Token == null || Sesion == null) { throw new ArgumentNullException((Token == null) ? "Token" : "Sesión"); }

                // The table from the data layer is handed to the caller undisposed, so the caller
                // owns it. It is the same query as ObtenerEmpresa, without the mapping to
                // EEmpresa.
                dt = Empresas.ObtenerEmpresa(Token.IdLicencia, Token.IdUsuario, idEmpresa);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNEmpresa.ObtenerDTEmpresa");
            }

            return dt;
        }


        /// <summary>
        /// Agrega una empresa.
        /// </summary>
        public static EResultado AgregarEmpresa(EToken Token, ESesion Sesion, EEmpresa Empresa, bool ValidarDigitoVerificadorRFC)
        {
            EResultado info = new EResultado();
            try
            {
                // A null Token, Empresa or Sesion is caught below. Its ArgumentNullException
                // message, which includes the parameter name, becomes the result message without
                // any logging.
                if (Token == null || Empresa == null || Sesion == null) { throw new ArgumentNullException((Token == null ? "Token" : Empresa == null ? "Empresa" : "Sesión")); }

                // The RFC is checked after trimming, and its own error text is appended further
                // down only if it failed. Rfc itself is sent untrimmed to the insert.
                EResultado validaRFC = Utilerias.ValidarRFC(Empresa.Rfc.Trim(), ValidarDigitoVerificadorRFC);
                var regex = new Regex(@"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$", RegexOptions.None,
                                          TimeSpan.FromMilliseconds(500));
                // Name pattern: the lookahead rejects text made only of spaces. The allowed
                // characters are ASCII letters, ñ and Ñ, digits, space, CR and LF. So "Ferreteria
                // Norte 2" passes, while accented text such as "Ferretería" fails.
                var regexNombre = new Regex(@"^(?! *$)[a-zA-ZñÑ0-9 \r\n ñ Ñ]+$", RegexOptions.None,
                                           TimeSpan.FromMilliseconds(500));

                // The duplicate check uses the untrimmed Nombre, while the format check below
                // trims it first.
                if (Empresas.ExisteEmpresa(Token.IdLicencia, Token.IdUsuario, Empresa.Nombre))
                    info.Info.Mensaje += "La empresa ya existe!.\n";

                // Every check runs even after one fails, and each appends a line ending in \n, so
                // the caller gets all problems at once.
                if (string.IsNullOrWhiteSpace(Empresa.Nombre.Trim()) || !regexNombre.IsMatch(Empresa.Nombre.Trim()))
                    info.Info.Mensaje += "El Nombre de la Empresa no es válido, solamente admite caracteres alfanuméricos.\n";

                if (!validaRFC.Exito)
                    info.Info.Mensaje += validaRFC.Info.Mensaje.ToString();

                // Trim on a null Nombre, Rfc, RazonSocial, CP, RegimenFiscal or CorreoContacto
                // throws NullReferenceException. That reaches the general catch, is logged and
                // returns the generic error text.
                if (string.IsNullOrWhiteSpace(Empresa.RazonSocial.Trim()))
                    info.Info.Mensaje += "La Razón Social no es válida.\n";

                if (string.IsNullOrWhiteSpace(Empresa.CP.Trim()))
                    info.Info.Mensaje += "El CP no es válido.\n";

                if (string.IsNullOrWhiteSpace(Empresa.RegimenFiscal.Trim()))
                    info.Info.Mensaje += "El regimen fiscal no es válida.\n";

                // The email is optional: a blank CorreoContacto skips the format check entirely.
                if (!string.IsNullOrWhiteSpace(Empresa.CorreoContacto.Trim()))
                    if (!regex.IsMatch(Empresa.CorreoContacto.Trim()))
                        info.Info.Mensaje += "El Correo Electrónico no tiene el formato válido.\n";


                // Any gathered text means at least one check failed. Returning here ensures
                // nothing is inserted when validation fails.
                if (!string.IsNullOrWhiteSpace(info.Info.Mensaje.ToString()))
                {
                    info.Exito = false;
                    return info;
                }

                // Ciudad and CategoriaEmpresa must be non-null, because their ids are read here.
                // TipoLicencia is sent as its integer value.
                int idEmpresa = Empresas.AgregarEmpresaRetId(Token.IdLicencia, Token.IdUsuario, Empresa.Nombre, Empresa.RazonSocial, Empresa.Rfc, Empresa.Calle, Empresa.NoExt,
                                Empresa.NoInt, Empresa.Colonia, Empresa.Ciudad.IdCiudad, Empresa.Municipio, Empresa.CP, Empresa.Telefono1, Empresa.Telefono2, Empresa.Telefono3, Empresa.NombreContacto,
                                Empresa.CorreoContacto, Empresa.CategoriaEmpresa.IdCategoriaEmpresa, Empresa.ImporteAnualFacturado, Empresa.ReferenciaDomicilio,
                                Empresa.RegimenFiscal, Empresa.ClaveRegimenFiscal, Convert.ToInt32(Empresa.TipoLicencia), Empresa.ConexionCONTPAQi, Empresa.FacturacionGlobal, Empresa.NumeroDecimales);
                // The data layer returns the new id, and only a positive id counts as success.
                if (idEmpresa > 0)
                {
                    info.Exito = true;
                    // On success Mensaje carries the new id as text: id 42 gives "42". Callers
                    // parse it rather than show it.
                    info.Info.Mensaje = idEmpresa.ToString();
                    // The operation log stores the acting user id, the company name and the whole
                    // Empresa serialized as JSON.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNEmpresa.AgregarEmpresa", "El usuario :" + Token.IdUsuario + " agregó la empresa:" + Empresa.Nombre + "\n\n"
                        + JsonConvert.SerializeObject(Empresa));
                }
                else
                {
                    // A non-positive id produces the generic message, but no RegistrarError entry
                    // is written here.
                    info.Exito = false;
                    info.Info.Mensaje = "Ocurrió un error al agregar la empresa. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException aNEx)
            {
                // ArgumentNullException and InvalidOperationException return their own message and
                // are not sent to RegistrarError; only the last catch logs.
                info.Info.Estado = EstadoEntidad.Error;
                info.Info.Mensaje = aNEx.Message;
            }
            catch (InvalidOperationException iOEx)
            {
                info.Info.Estado = EstadoEntidad.Error;
                info.Info.Mensaje = iOEx.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNEmpresa.AgregarEmpresa");
                info.Info.Estado = EstadoEntidad.Error;
                info.Info.Mensaje = "Ocurrió un error al agregar la empresa. Consulte la bitácora de errores para más detalles.";
            }

            return info;
        }

        /// <summary>
        /// Modifica datos del negocio, empresa con se registró al sistema.
        /// </summary>
        /// <param name="Empresa">Objeto empresa el cual contiene los valores a guardar.</param>
        /// <returns>Regresa Exito = 1 si todo es correcto, Exito = 0 si algo ocurrió</returns>
        public static EResultado ModificarEmpresa(EToken Token, ESesion Sesion, EEmpresa Empresa, bool ValidarDigitoVerificadorRFC)
        {
            EResultado info = new EResultado();
            try
            {
                if (Token == null || Empresa == null || Sesion == null) { throw new ArgumentNullException((Token == null ? "Token" : Empresa == null ? "TipoCaracteristica" : "Sesión")); }

                EResultado validaRFC = Utilerias.ValidarRFC(Empresa.Rfc.Trim(), ValidarDigitoVerificadorRFC);
                // Snapshot of the stored company, taken before the update. It is used for the
                // duplicate-name test and logged as "antes". An unknown id yields an empty
                // EEmpresa.
                EEmpresa EmpresaAntes = ObtenerEmpresa(Token, Sesion, Empresa.IdEmpresa);
                var regex = new Regex(@"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$", RegexOptions.None,
                                          TimeSpan.FromMilliseconds(500));

                // Lacks the repeated " ñ Ñ" of AgregarEmpresa's pattern, yet the character class
                // accepts the same characters, so both methods accept the same names.
                var regexNombre = new Regex(@"^(?! *$)[a-zA-ZñÑ0-9 \r\n]+$", RegexOptions.None,
                                          TimeSpan.FromMilliseconds(500));

                // An existing name is only an error when it differs from the stored one. Keeping
                // "Norte" as "Norte" passes; renaming to an existing "Sur" fails. The !=
                // comparison is exact and case-sensitive.
                if (Empresas.ExisteEmpresa(Token.IdLicencia, Token.IdUsuario, Empresa.Nombre) && EmpresaAntes.Nombre != Empresa.Nombre)
                    info.Info.Mensaje += "La empresa ya existe!.\n";


                if (string.IsNullOrWhiteSpace(Empresa.Nombre.Trim()) || !regexNombre.IsMatch(Empresa.Nombre.Trim()))
                    info.Info.Mensaje += "El Nombre de la Empresa no es válido, solamente admite caracteres alfanuméricos.\n";

                if (!validaRFC.Exito)
                    info.Info.Mensaje += validaRFC.Info.Mensaje.ToString();

                if (string.IsNullOrWhiteSpace(Empresa.RazonSocial.Trim()))
                    info.Info.Mensaje += "La Razón Social no es válida.\n";

                if (string.IsNullOrWhiteSpace(Empresa.CP.Trim()))
                    info.Info.Mensaje += "El CP no es válido.\n";

                if (string.IsNullOrWhiteSpace(Empresa.RegimenFiscal.Trim()))
                    info.Info.Mensaje += "El regimen fiscal no es válida.\n";

                if (!string.IsNullOrWhiteSpace(Empresa.CorreoContacto.Trim()))
                    if (!regex.IsMatch(Empresa.CorreoContacto.Trim()))
                        info.Info.Mensaje += "El Correo Electrónico no tiene el formato válido.\n";


                if (!string.IsNullOrWhiteSpace(info.Info.Mensaje.ToString()))
                {
                    info.Exito = false;
                    return info;
                }


                // Beyond what AgregarEmpresa sends, this also reads Moneda, Moneda2, all ten
                // Extras price-list currencies and Extras.BuscarImpuestosEn. Every one of those
                // objects must be non-null, or the call throws into the general catch.
                bool r = Empresas.ModificarEmpresa(Token.IdLicencia, Token.IdUsuario, Empresa.IdEmpresa, Empresa.Nombre, Empresa.RazonSocial, Empresa.Rfc, Empresa.Calle, Empresa.NoExt,
                                Empresa.NoInt, Empresa.Colonia, Empresa.Ciudad.IdCiudad, Empresa.Municipio, Empresa.CP, Empresa.Telefono1, Empresa.Telefono2, Empresa.Telefono3, Empresa.NombreContacto,
                                Empresa.CorreoContacto, Empresa.CategoriaEmpresa.IdCategoriaEmpresa, Empresa.ImporteAnualFacturado, Empresa.ReferenciaDomicilio,
                                Empresa.RegimenFiscal, Empresa.ClaveRegimenFiscal, Convert.ToInt32(Empresa.TipoLicencia), Empresa.ConexionCONTPAQi, Empresa.FacturacionGlobal, Empresa.Moneda.IdMoneda, Empresa.NumeroDecimales,
                                Empresa.Extras.MonedaPrecioProducto1.IdMoneda, Empresa.Extras.MonedaPrecioProducto2.IdMoneda, Empresa.Extras.MonedaPrecioProducto3.IdMoneda, Empresa.Extras.MonedaPrecioProducto4.IdMoneda, Empresa.Extras.MonedaPrecioProducto5.IdMoneda,
                                Empresa.Extras.MonedaPrecioProducto6.IdMoneda, Empresa.Extras.MonedaPrecioProducto7.IdMoneda, Empresa.Extras.MonedaPrecioProducto8.IdMoneda, Empresa.Extras.MonedaPrecioProducto9.IdMoneda, Empresa.Extras.MonedaPrecioProducto10.IdMoneda,
                                Empresa.Moneda2.IdMoneda, Empresa.Extras.BuscarImpuestosEn);

                // True from the data layer counts as success; the log then holds both JSON
                // snapshots, before and after.
                if (r)
                {
                    info.Exito = true;
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNEmpresa.ModificarEmpresa", "El usuario :" + Token.IdUsuario + " modificó la empresa:" + Empresa.Nombre + "\n\nantes: " + JsonConvert.SerializeObject(EmpresaAntes) + "\n\n Después:" + JsonConvert.SerializeObject(Empresa));
                }
                else
                {
                    info.Exito = false;
                    info.Info.Mensaje = "Ocurrió un error al modificar la empresa. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException aNEx)
            {
                info.Info.Estado = EstadoEntidad.Error;
                info.Info.Mensaje = aNEx.Message;
            }
            catch (InvalidOperationException iOEx)
            {
                info.Info.Estado = EstadoEntidad.Error;
                info.Info.Mensaje = iOEx.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNEmpresa.Modificarempresa");
                info.Info.Estado = EstadoEntidad.Error;
                info.Info.Mensaje = "Ocurrió un error al modificar la empresa. Consulte la bitácora de errores para más detalles.";
            }

            return info;
        }


        /// <summary>
        /// Modifica datos de la empresa para la conexión del Transfer CONTPAQI.
        /// </summary>
        /// <param name="Empresa">Objeto empresa el cual contiene los valores a guardar.</param>
        /// <returns>Regresa Exito = 1 si todo es correcto, Exito = 0 si algo ocurrió</returns>
        public static EResultado ModificarConexionCONTPAQ(EToken Token, ESesion Sesion, EEmpresa Empresa)
        {
            EResultado info = new EResultado();
            // Set to empty so the message check below starts from a known value.
            info.Info.Mensaje = "";
            try
            {
                if (Token == null || Empresa == null || Sesion == null) { throw new ArgumentNullException((Token == null ? "Token" : Empresa == null ? "TipoCaracteristica" : "Sesión")); }

                // Before snapshot for the log, read before the data layer changes the row.
                EEmpresa EmpresaAntes = ObtenerEmpresa(Token, Sesion, Empresa.IdEmpresa);

                if (!string.IsNullOrWhiteSpace(info.Info.Mensaje.ToString()))
                {
                    info.Exito = false;
                    return info;
                }


                // Only the Transfer licence, the database name and the DSL GUID are written; a
                // null GUID is sent as Guid.Empty.
                bool r = Empresas.ModificarConexionCONTPAQEmpresa(Token.IdLicencia, Token.IdUsuario,
                            Empresa.IdEmpresa, Empresa.LicenciaTransfer, Empresa.NombreBDTransfer, Empresa.GUIDDSLComercialPremium ?? Guid.Empty);

                if (r)
                {
                    info.Exito = true;
                    // The log holds the full before and after objects as JSON, even though only
                    // the three connection fields were written.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNEmpresa.ModificarConexionCONTPAQ", "El usuario :" + Token.IdUsuario + " modificó la empresa:" + Empresa.Nombre + "\n\nantes: " + JsonConvert.SerializeObject(EmpresaAntes) + "\n\n Después:" + JsonConvert.SerializeObject(Empresa));
                }
                else
                {
                    info.Exito = false;
                    info.Info.Mensaje = "Ocurrió un error al modificar la empresa. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException aNEx)
            {
                info.Info.Estado = EstadoEntidad.Error;
                info.Info.Mensaje = aNEx.Message;
            }
            catch (InvalidOperationException iOEx)
            {
                info.Info.Estado = EstadoEntidad.Error;
                info.Info.Mensaje = iOEx.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNEmpresa.Modificarempresa");
                info.Info.Estado = EstadoEntidad.Error;
                info.Info.Mensaje = "Ocurrió un error al modificar la empresa. Consulte la bitácora de errores para más detalles.";
            }

            return info;
        }


        /// <summary>
        /// Modifica la eliminación programada de la empresa.
        /// </summary>
        /// <param name="Token">Token generado en la autenticación por el usuario.</param>
        /// <param name="Sesion">Sesión del empleado actual.</param>
        /// <param name="Empresa">Empresa.</param>
        /// <param name="EliminacionProgramada">Bandera con la programación de la eliminación.</param>
        /// <param name="FechaParaEliminacion">Fecha para la eliminación</param>
        /// <returns></returns>
        public static EResultado ModificarEliminacionProgramada(EToken Token, ESesion Sesion, EEmpresa Empresa, bool EliminacionProgramada, DateTime? FechaParaEliminacion)
        {
            EResultado info = new EResultado();
            info.Info.Mensaje = "";
            bool r;
            try
            {
                //Lanzar exception sin parámetros.
                if (Token == null || Empresa == null || Sesion == null) { throw new ArgumentNullException((Token == null) ? "Token" : (Empresa == null) ? "Empresa" : "Sesión"); }

                // A null date counts as today and passes; otherwise the date must be today or
                // later. The comparison is against midnight today, so any time today passes and
                // yesterday at 23:59 fails.
                if ((FechaParaEliminacion ?? DateTime.Now.Date) >= DateTime.Now.Date)
                {
                    // The flag and the possibly null date are sent to the data layer as given.
                    r = Empresas.ModificarEliminacionProgramadaEmpresa(Token.IdLicencia, Token.IdUsuario, Empresa.IdEmpresa, EliminacionProgramada, FechaParaEliminacion);

                    if (r)
                    {
                        info.Exito = true;

                        // The log entry is written in a background task that the method does not
                        // wait for. The result returns first, and an exception inside the task,
                        // such as a failed user lookup, never reaches the catch blocks below.
                        Task.Run(() =>
                        {
                            // The user is loaded only to put their Nombre in the log text.
                            EUsuario Usuario = LNUsuario.ObtenerUsuarioPorId(Token, Sesion);

                            LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNEmpresa.ModificarEliminacionProgramada", "El usuario: " + Usuario.Nombre + " programó la eliminación de la la empresa: " + Empresa.Nombre);
                        });
                    }
                    else
                    {
                        info.Exito = false;
                        info.Info.Mensaje = "Ocurrió un error al programar la eliminación de la empresa. Consulte la bitácora de errores para más detalles.";
                    }
                }
                else
                {
                    info.Exito = false;
                    info.Info.Mensaje = "La fecha seleccionada debe de ser igual o mayor a la fecha actual.";
                }
            }
            catch (ArgumentNullException aNEx)
            {
                info.Info.Estado = EstadoEntidad.Error;
                info.Info.Mensaje = aNEx.Message;
            }
            catch (InvalidOperationException iOEx)
            {
                info.Info.Estado = EstadoEntidad.Error;
                info.Info.Mensaje = iOEx.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNEmpresa.ModificarEliminacionProgramada");
                info.Info.Estado = EstadoEntidad.Error;
                info.Info.Mensaje = "Ocurrió un error al programar la eliminación de la empresa. Consulte la bitácora de errores para más detalles.";
            }
            return info;
        }


        /// <summary>
        /// Clonar la empresa.
        /// </summary>
        /// <param name="Token">Token generado en la autenticación por el usuario.</param>
        /// <param name="Sesion">Sesión del empleado actual.</param>
        /// <param name="EmpresaClonar">Empresa a clonar con sus datos.</param>
        /// <returns></returns>
        public static EResultado Clonar(EToken Token, ESesion Sesion, EEmpresaClonar EmpresaClonar)
        {
            EResultado info = new EResultado();
            info.Info.Mensaje = "";
            try
            {
                //Lanzar exception sin parámetros.
                if (Token == null || EmpresaClonar == null || Sesion == null) { throw new ArgumentNullException((Token == null) ? "Token" : (EmpresaClonar == null) ? "Empresa" : "Sesión"); }

                // Blank nicknames and a non-positive IdEmpresa are reported together. A null
                // NickNameOrigen or NickNameDestino makes Trim throw into the general catch.
                if (string.IsNullOrWhiteSpace(EmpresaClonar.NickNameOrigen.Trim()))
                    info.Info.Mensaje += "La Licncia de origen no es válida.\n";

                if (string.IsNullOrWhiteSpace(EmpresaClonar.NickNameDestino.Trim()))
                    info.Info.Mensaje += "La Licncia de destino no es válida.\n";

                if (EmpresaClonar.IdEmpresa <= 0)
                    info.Info.Mensaje += "La empresa a clonar no es válida.\n";


                if (!string.IsNullOrWhiteSpace(info.Info.Mensaje.ToString()))
                {
                    info.Exito = false;
                    return info;
                }

                // This start entry is written before cloning, so it exists even if the clone
                // fails; the completion entry below is written only on success.
                LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNEmpresa.Clonar", "El usuario :" + EmpresaClonar.UsuarioRealizaClon + " inició la clonación de la empresa:" + EmpresaClonar.Nombre);

                // The license nicknames get the "CONTPAQMelriVik" prefix, with '@' inserted only
                // when absent. For example, "demo" becomes "CONTPAQMelriVik@demo" and "@demo"
                // becomes "CONTPAQMelriVik@demo". The assignment mutates the caller's object, so
                // calling Clonar twice on it prefixes twice.
                EmpresaClonar.NickNameOrigen = EmpresaClonar.NickNameOrigen.Contains("@") ? "CONTPAQMelriVik" + EmpresaClonar.NickNameOrigen : "CONTPAQMelriVik@" + EmpresaClonar.NickNameOrigen;
                EmpresaClonar.NickNameDestino = EmpresaClonar.NickNameDestino.Contains("@") ? "CONTPAQMelriVik" + EmpresaClonar.NickNameDestino : "CONTPAQMelriVik@" + EmpresaClonar.NickNameDestino;

                // Receives the prefixed nicknames plus the CopiarUsuarios and ClonarCompleta flags
                // unchanged.
                bool r = Empresas.ClonarEmpresa(Token.IdLicencia, Token.IdUsuario, EmpresaClonar.IdEmpresa, EmpresaClonar.CopiarUsuarios, EmpresaClonar.ClonarCompleta, EmpresaClonar.NickNameOrigen, EmpresaClonar.NickNameDestino);

                if (r)
                {
                    info.Exito = true;

                    // Completion is logged in a background task that the method does not wait for.
                    Task.Run(() =>
                    {
                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNEmpresa.Clonar", "El usuario :" + EmpresaClonar.UsuarioRealizaClon + " terminó con éxito la clonación de la empresa:" + EmpresaClonar.Nombre);
                    });
                }
                else
                {
                    info.Exito = false;
                    info.Info.Mensaje = "Ocurrió un error al clonar la empresa. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException aNEx)
            {
                info.Info.Estado = EstadoEntidad.Error;
                info.Info.Mensaje = aNEx.Message;
            }
            catch (InvalidOperationException iOEx)
            {
                info.Info.Estado = EstadoEntidad.Error;
                info.Info.Mensaje = iOEx.Message;
            }
            catch (Exception ex)
            {

                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNEmpresa.Clonar");

                info.Info.Estado = EstadoEntidad.Error;
                info.Info.Mensaje = "Ocurrió un error al clonar la empresa. Consulte la bitácora de errores para más detalles.";
            }

            return info;
        }


        /// <summary>
        /// Limpia las ventas y otros registros de la empresa.
        /// </summary>
        /// <param name="Token">Token generado en la autenticación por el usuario.</param>
        /// <param name="Sesion">Sesión del empleado actual.</param>
        /// <param name="Empresa">Objeto de la empresa a modificar.</param>
        /// <returns></returns>
        public static EResultado AplicarSaldoCero(EToken Token, ESesion Sesion, EEmpresa Empresa)
        {
            EResultado info = new EResultado();
            info.Info.Mensaje = "";
            bool r;
            try
            {
                //Lanzar exception sin parámetros.
                if (Token == null || Empresa == null || Sesion == null) { throw new ArgumentNullException((Token == null) ? "Token" : (Empresa == null) ? "Empresa" : "Sesión"); }


                // Sends Token.NickName along with the company id. Of Empresa, only IdEmpresa is
                // used here, plus Nombre for the log.
                r = Empresas.AplicarSaldoCeroEmpresa(Token.IdLicencia, Token.IdUsuario, Token.NickName, Empresa.IdEmpresa);

                if (r)
                {
                    info.Exito = true;

                    // Logged in the background after success; the method returns without waiting,
                    // and errors inside the task are not seen by the catches below.
                    Task.Run(() =>
                    {
                        EUsuario Usuario = LNUsuario.ObtenerUsuarioPorId(Token, Sesion);

                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNEmpresa.AplicarSaldoCero", "El usuario: " + Usuario.Nombre + " aplicó saldo cero en la empresa: " + Empresa.Nombre);
                    });
                }
                else
                {
                    info.Exito = false;
                    info.Info.Mensaje = "Ocurrió un error al aplicar saldo cero en la empresa. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException aNEx)
            {
                info.Info.Estado = EstadoEntidad.Error;
                info.Info.Mensaje = aNEx.Message;
            }
            catch (InvalidOperationException iOEx)
            {
                info.Info.Estado = EstadoEntidad.Error;
                info.Info.Mensaje = iOEx.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNEmpresa.ModificarEliminacionProgramada");

                info.Info.Estado = EstadoEntidad.Error;
                info.Info.Mensaje = "Ocurrió un error al aplicar saldo cero en la empresa. Consulte la bitácora de errores para más detalles.";
            }
            return info;
        }


        /// <summary>
        /// Elimina una empresa de la base de datos.
        /// </summary>
        /// <param name="Token">Token generado en la autenticación por el usuario.</param>
        /// <param name="Sesion">Sesión del empleado actual.</param>
        /// <param name="Empresa">Objeto de la empresa a eliminar.</param>
        /// <returns></returns>
        public static EResultado Eliminar(EToken Token, ESesion Sesion, EEmpresa Empresa)
        {
            EResultado info = new EResultado();
            info.Info.Mensaje = "";
            bool r;
            try
            {
                //Lanzar exception sin parámetros.
                if (Token == null || Empresa == null || Sesion == null) { throw new ArgumentNullException((Token == null) ? "Token" : (Empresa == null) ? "Empresa" : "Sesión"); }

                // Deleting the current session's company is refused. During
                // EjecutarEliminacionProgramada, this compares against the Sesion passed to the
                // batch.
                if (Empresa.IdEmpresa == Sesion.IdEmpresa)
                    info.Info.Mensaje += "La empresa seleccionada está en uso actualmente, para eliminarla primero cambie de empresa.\n";

                // Both guards run, so both messages can appear together. Each row's Usuario column
                // is joined with ", ": rows "caja1" and "caja2" produce "...por los usuarios:
                // caja1, caja2, para eliminarla...".
                DataTable usuarios = Empresas.EnUsoPorOtrosUsuarios(Token.IdLicencia, Token.IdUsuario, Empresa.IdEmpresa);
                if (usuarios is not null && usuarios.Rows.Count > 0)
                    info.Info.Mensaje += "La empresa seleccionada está en uso por los usuarios: " + string.Join(", ", usuarios.AsEnumerable().Select(dr => dr["Usuario"].ToString())) + ", para eliminarla los usuarios primero tienen que cambiar de empresa.\n";

                if (!string.IsNullOrWhiteSpace(info.Info.Mensaje.ToString()))
                {
                    info.Exito = false;
                    return info;
                }

                // The delete runs only when neither guard added a message.
                r = Empresas.EliminarEmpresa(Token.IdLicencia, Token.IdUsuario, Token.NickName, Empresa.IdEmpresa);

                if (r)
                {
                    info.Exito = true;

                    // Background log as in the other destructive operations; Eliminar returns
                    // before the entry is written.
                    Task.Run(() =>
                    {
                        EUsuario Usuario = LNUsuario.ObtenerUsuarioPorId(Token, Sesion);

                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNEmpresa.Eliminar", "El usuario: " + Usuario.Nombre + " eliminó la empresa: " + Empresa.Nombre);
                    });
                }
                else
                {
                    info.Exito = false;
                    info.Info.Mensaje = "Ocurrió un error al eliminar la empresa. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException aNEx)
            {
                info.Info.Estado = EstadoEntidad.Error;
                info.Info.Mensaje = aNEx.Message;
            }
            catch (InvalidOperationException iOEx)
            {
                info.Info.Estado = EstadoEntidad.Error;
                info.Info.Mensaje = iOEx.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNEmpresa.Eliminar");

                info.Info.Estado = EstadoEntidad.Error;
                info.Info.Mensaje = "Ocurrió un error al eliminar la empresa. Consulte la bitácora de errores para más detalles.";
            }

            return info;
        }


        /// <summary>
        /// Ejecuta la eliminar de las empresas con eliminación programada.
        /// </summary>
        /// <param name="Token">Token generado en la autenticación por el usuario.</param>
        /// <param name="Sesion">Sesión del empleado actual.</param>
        /// <param name="Licencias">Licencias a procesar; si es nulo se obtienen todas.</param>
        public static void EjecutarEliminacionProgramada(EToken Token, ESesion Sesion, List<ELicencia> Licencias = null)
        {
            try
            {
                // A null Token or Sesion ends the batch silently, before any licence is read.
                if (Token == null || Sesion == null) { throw new ArgumentNullException((Token == null) ? "Token" : "Sesión"); }

                // A null list means every licence from LNLicencias.ObtenerLicencias; an empty list
                // processes nothing.
                Licencias = Licencias ?? LNLicencias.ObtenerLicencias(Token, Sesion);

                foreach (var Licencia in Licencias)
                {
                    try
                    {
                        // A fresh token per licence keeps the caller's device and IP but switches
                        // IdLicencia. IdUsuario starts at 0 only to list that licence's users.
                        EToken TokenOtraLicencia = new EToken()
                        {
                            IdLicencia = Licencia.IdLicencia,
                            IdDispositivo = Token.IdDispositivo,
                            IdUsuario = 0,
                            IP = Token.IP
                        };


                        // The first user returned becomes the acting user for that licence; a
                        // licence with no users is skipped.
                        var usuario = LNUsuario.ObtenerUsuarios(TokenOtraLicencia, Sesion).FirstOrDefault();
                        if (usuario is not null)
                        {
                            TokenOtraLicencia.IdUsuario = usuario.IdUsuario;
                            // Today's date, with no time part, is the cutoff sent to the data
                            // layer.
                            var empresas = ObtenerConEliminacionProgramada(TokenOtraLicencia, Sesion, DateTime.Now.Date);
                            foreach (var item in empresas)
                            {
                                // Each company has its own try and empty catch, so one failing
                                // deletion does not stop the rest. The outer try does the same per
                                // licence when its user or company lookup fails.
                                try
                                {
                                    // The same token object is reused for every company, with
                                    // IdEmpresa replaced before each Eliminar call.
                                    TokenOtraLicencia.IdEmpresa = item.IdEmpresa;
                                    // The EResultado is not inspected; a refused or failed
                                    // deletion is not retried, and the loop moves on.
                                    var Resultado = Eliminar(TokenOtraLicencia, Sesion, item);
                                }
                                catch
                                {

                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNEmpresa.EjecutarEliminacionProgramada");
            }
        }


        /// <summary>
        /// Obtiene la lista de 10 empresas con más ventas y sus productos más vendidos
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="Productos"></param>
        /// <returns></returns>
        public static List<EEmpresaTopTen> ObtenerEmpresasTopTen(EToken Token, ESesion Sesion, List<EProductoTopTen> Productos)
        {
            // Inside this method the name Empresas refers to this result list, not to the
            // data-layer class.
            List<EEmpresaTopTen> Empresas = new List<EEmpresaTopTen>();

            try
            {
                // Token is only checked here, never used for a query; the grouping works purely on
                // Productos.
                if (Token == null) { throw new ArgumentNullException("Token"); }

                // Groups by the pair (IdEmpresa, Empresa), so rows with the same id but
                // differently written names form separate entries. A null Productos makes ToLookup
                // throw ArgumentNullException, which is swallowed and gives an empty list.
                var Grouped = Productos.ToLookup(P => (P.IdEmpresa, P.Empresa));
                // Products (1,"A",100), (1,"A",50) and (2,"B",30) give A with 2 products and Total
                // 150, and B with 1 product and Total 30. No sorting or ten-item cut happens here,
                // so count and order follow the input.
                foreach (var Group in Grouped)
                    Empresas.Add(new EEmpresaTopTen()
                    {
                        IdEmpresa = Group.Key.IdEmpresa,
                        Nombre = Group.Key.Empresa,
                        Productos = Grouped[Group.Key].ToList(),
                        Total = Grouped[Group.Key].Sum(P => P.Importe)
                    });
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNEmpresa.ObtenerEmpresasTopTen");
            }

            return Empresas;
        }


        /// <summary>
        /// Obtiene la moneda correspondiente a la lista de precio dada
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="PrecioProducto"></param>
        /// <returns></returns>
        public static EMoneda ObtenerMonedaListaPrecio(this EEmpresa Empresa, int PrecioProducto)
        {
            // A null company returns null; otherwise Extras must be non-null.
            if (Empresa is null)
                return null;

            // Price lists are numbered 1 to 10. Any other number, including 0, negatives or 11,
            // falls back to list 1's currency.
            switch (PrecioProducto)
            {
                case 1:
                    return Empresa.Extras.MonedaPrecioProducto1;
                case 2:
                    return Empresa.Extras.MonedaPrecioProducto2;
                case 3:
                    return Empresa.Extras.MonedaPrecioProducto3;
                case 4:
                    return Empresa.Extras.MonedaPrecioProducto4;
                case 5:
                    return Empresa.Extras.MonedaPrecioProducto5;
                case 6:
                    return Empresa.Extras.MonedaPrecioProducto6;
                case 7:
                    return Empresa.Extras.MonedaPrecioProducto7;
                case 8:
                    return Empresa.Extras.MonedaPrecioProducto8;
                case 9:
                    return Empresa.Extras.MonedaPrecioProducto9;
                case 10:
                    return Empresa.Extras.MonedaPrecioProducto10;
                default:
                    return Empresa.Extras.MonedaPrecioProducto1;
            }
        }


        /// <summary>
        /// Obtiene la lista de las monedas distintas que se pueden usar en las listas de precios
        /// </summary>
        /// <param name="Empresa"></param>
        /// <returns></returns>
        public static List<EMoneda> ObtenerDistintasMonedasListasPrecios(this EEmpresa Empresa)
        {
            if (Empresa is null)
                return null;

            // Collects the ten currencies in list order. Each must be non-null, because Clave is
            // read for every one.
            List<EMoneda> Monedas = new List<EMoneda>();
            Monedas.Add(Empresa.Extras.MonedaPrecioProducto1);
            Monedas.Add(Empresa.Extras.MonedaPrecioProducto2);
            Monedas.Add(Empresa.Extras.MonedaPrecioProducto3);
            Monedas.Add(Empresa.Extras.MonedaPrecioProducto4);
            Monedas.Add(Empresa.Extras.MonedaPrecioProducto5);
            Monedas.Add(Empresa.Extras.MonedaPrecioProducto6);
            Monedas.Add(Empresa.Extras.MonedaPrecioProducto7);
            Monedas.Add(Empresa.Extras.MonedaPrecioProducto8);
            Monedas.Add(Empresa.Extras.MonedaPrecioProducto9);
            Monedas.Add(Empresa.Extras.MonedaPrecioProducto10);

            // DistinctBy keeps the first currency for each Clave, so the order follows the lowest
            // list number. Lists 1–3 in MXN, 4 in USD and 5–10 in MXN give [MXN, USD].
            Monedas = Monedas.DistinctBy(M => M.Clave).ToList();
            return Monedas;
        }


        /// <summary>
        /// Se le enviá la moneda a buscar, si es que la empresa la contiene entre sus monedas de precios regresa true
        /// independientemente de cual precio sea e indica el número de precio.
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="MonedaABuscar"></param>
        /// <param name="PrecioProducto"></param>
        /// <returns></returns>
        public static bool ExisteMonedaEnPrecioProducto(this EEmpresa Empresa, EMoneda MonedaABuscar, out int PrecioProducto)
        {
            // Set before the null check, so the out value is 0 on every false return.
            PrecioProducto = 0;

            if (Empresa is null || MonedaABuscar is null)
                return false;

            // Matching is by IdMoneda, not by Clave as in ObtenerDistintasMonedasListasPrecios,
            // and it stops at the lowest list: USD on lists 4 and 7 gives 4.
            if (Empresa.Extras.MonedaPrecioProducto1.IdMoneda == MonedaABuscar.IdMoneda)
                PrecioProducto = 1;
            else if (Empresa.Extras.MonedaPrecioProducto2.IdMoneda == MonedaABuscar.IdMoneda)
                PrecioProducto = 2;
            else if (Empresa.Extras.MonedaPrecioProducto3.IdMoneda == MonedaABuscar.IdMoneda)
                PrecioProducto = 3;
            else if (Empresa.Extras.MonedaPrecioProducto4.IdMoneda == MonedaABuscar.IdMoneda)
                PrecioProducto = 4;
            else if (Empresa.Extras.MonedaPrecioProducto5.IdMoneda == MonedaABuscar.IdMoneda)
                PrecioProducto = 5;
            else if (Empresa.Extras.MonedaPrecioProducto6.IdMoneda == MonedaABuscar.IdMoneda)
                PrecioProducto = 6;
            else if (Empresa.Extras.MonedaPrecioProducto7.IdMoneda == MonedaABuscar.IdMoneda)
                PrecioProducto = 7;
            else if (Empresa.Extras.MonedaPrecioProducto8.IdMoneda == MonedaABuscar.IdMoneda)
                PrecioProducto = 8;
            else if (Empresa.Extras.MonedaPrecioProducto9.IdMoneda == MonedaABuscar.IdMoneda)
                PrecioProducto = 9;
            else if (Empresa.Extras.MonedaPrecioProducto10.IdMoneda == MonedaABuscar.IdMoneda)
                PrecioProducto = 10;

            if (PrecioProducto > 0)
                return true;

            return false;

        }


        /// <summary>
        /// Obtiene las empresas.
        /// </summary>
        /// <param name="Token">Token generado en la autenticación por el usuario.</param>
        /// <param name="Sesion">Sesión del empleado actual.</param>
        /// <param name="IdEmpresa">Empresa.</param>
        /// <returns></returns>
        public static List<EEmpresaExtra> ObtenerEmpresasExtra(EToken Token, ESesion Sesion, int IdEmpresa)
        {
            List<EEmpresaExtra> Lista = new List<EEmpresaExtra>();
            try
            {
                // A null Token or Sesion is not special-cased here. The ArgumentNullException
                // falls into the general catch and is logged like any other error.
                if (Token == null || Sesion == null) { throw new ArgumentNullException((Token == null) ? "Token" : "Sesión"); }

                // Same query as Obtener with Extras true, but every row is mapped instead of only
                // the first.
                DataTable dt = Empresas.ObtenerEmpresaExtras(Token.IdLicencia, Token.IdUsuario, IdEmpresa);
                if (dt is not null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                        Lista.Add(new EEmpresaExtra(dr));
                }

            }
            catch (Exception ex)
            {
                // Cleared so that a failure partway through the rows returns an empty list rather
                // than a partial one.
                Lista.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNEmpresas.ObtenerEmpresasExtras");
            }

            return Lista;
        }

        #endregion
    }
}
