using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using Newtonsoft.Json;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Contiene todos los métodos para administrar la información de los Tipos de Cambio con la Base de Datos.
    /// </summary>
    public static class LNTiposCambio
    {
        #region Public

        /// <summary>
        /// Returns the data-layer table for the given date, or an empty table when Token or Sesion
        /// is null or the query throws; only the second case is logged.
        /// </summary>
        public static DataTable ObtenerTipoCambioPorFechaAplica(EToken Token, ESesion Sesion, DateTime FechaAplica)
        {
            DataTable Respuesta = new DataTable();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                Respuesta = TiposCambio.ObtenerTipoCambioPorFechaAplica(Token.IdLicencia, Token.IdUsuario, FechaAplica);
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNTiposCambio.ObtenerTipoCambioPorFechaAplica");
            }
            return Respuesta;
        }
        /// <summary>
        /// Returns false both when the data layer rejects the insert and when it fails; the
        /// operations log entry is written only on success.
        /// </summary>
        public static bool AgregarTipoCambio(EToken Token, ESesion Sesion, decimal Valor, DateTime FechaAplica)
        {
            bool Correcto = false;
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                Correcto = TiposCambio.AgregarTipoCambio(Token.IdLicencia, Token.IdUsuario, Valor, FechaAplica);

                // The log text formats the value with four decimals, so 17.123456 is recorded as
                // 17.1235.
                if (Correcto)
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNTiposCambio.AgreagrTipoCambio", $"Se agregó el tipo de cambio: {Valor.ToString("0.0000")} con fecha: {FechaAplica.ToShortDateString()}");
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNTiposCambio.ObtenerTipoCambioPorFechaAplica");
            }
            return Correcto;
        }
        /// <summary>
        /// Same contract as AgregarTipoCambio: false on a null Token or Sesion, on rejection or on
        /// failure; the log entry is written only when the change is confirmed.
        /// </summary>
        public static bool ModificarTipoCambio(EToken Token, ESesion Sesion, int IdTipoCambio, decimal Valor, DateTime FechaAplica)
        {
            bool Correcto = false;
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                Correcto = TiposCambio.ModificarTipoCambio(Token.IdLicencia, Token.IdUsuario, IdTipoCambio, Valor, FechaAplica);

                if (Correcto)
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNTiposCambio.AgreagrTipoCambio", $"Se modificó el tipo de cambio con Id:{IdTipoCambio} nuevo: {Valor.ToString("0.0000")} con fecha: {FechaAplica.ToShortDateString()}");
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNTiposCambio.ObtenerTipoCambioPorFechaAplica");
            }
            return Correcto;
        }

        /// <summary>
        /// Obtiene los Tipos Cambio del Sistema. Independientemente del usuario utilizado serán los mismos tipos de cambio.
        /// </summary>         
        /// <param name="Token">Token que identifica de forma única al Usuario y a la Licencia</param>
        /// <param name="Sesion">Sesión abierta del Usuario</param>
        /// <param name="IdRol">Id del Rol<see cref="ERol"/> </param>
        /// <returns>Lista de Tipos Cambio</returns>
        public static List<ETipoCambio> ObtenerPorPermiso(EToken Token, ESesion Sesion, int IdRol, DateTime FechaInicial, DateTime FechaFinal)
        {
            List<ETipoCambio> TiposCambios = new List<ETipoCambio>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                // Unlike the other list overload, this one filters by the role and by the company
                // of the open session.
                DataTable Resultado = TiposCambio.Obtener(Token.IdLicencia, Token.IdUsuario, IdRol, Sesion.IdEmpresa, FechaInicial, FechaFinal);
                if (Resultado != null && Resultado.Rows.Count > 0)
                    TiposCambios = Resultado.AsEnumerable().Select(dr => new ETipoCambio(dr)).ToList();
            }
            catch (ArgumentNullException)
            {
                // On a null argument the caller gets an empty list and nothing is logged.
                TiposCambios.Clear();
            }
            catch (Exception Ex)
            {
                // A partially built list is never returned; any failure yields an empty list.
                TiposCambios.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNTiposCambio.cs.Obtener");
            }
            return TiposCambios;
        }

        /// <summary>
        /// Obtiene los Tipos Cambio del Sistema. Independientemente del usuario utilizado serán los mismos tipos de cambio.
        /// </summary>         
        /// <param name="Token">Token que identifica de forma única al Usuario y a la Licencia</param>
        /// <param name="Sesion">Sesión abierta del Usuario</param>
        /// <returns>Lista de Tipos Cambio</returns>
        public static List<ETipoCambio> Obtener(EToken Token, ESesion Sesion, DateTime FechaInicial, DateTime FechaFinal)
        {
            List<ETipoCambio> TiposCambios = new List<ETipoCambio>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                // Not filtered by company or role; only license, user and date range are passed.
                DataTable Resultado = TiposCambio.Obtener(Token.IdLicencia, Token.IdUsuario, FechaInicial, FechaFinal);
                if (Resultado != null && Resultado.Rows.Count > 0)
                    TiposCambios = Resultado.AsEnumerable().Select(dr => new ETipoCambio(dr)).ToList();
            }
            catch (ArgumentNullException)
            {
                TiposCambios.Clear();
            }
            catch (Exception Ex)
            {
                TiposCambios.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNTiposCambio.cs.Obtener");
            }
            return TiposCambios;
        }

        /// <summary>
        /// Obtiene el tipo de cambio que cumple con los criterios del Sistema. Independientemente del usuario utilizado será el mismo tipo de cambio.
        /// </summary>
        /// <param name="Token">Token que identifica de forma única al Usuario y a la Licencia</param>
        /// <param name="Sesion">Sesión abierta del Usuario</param>
        /// <param name="IdEmpresa">Id de la empresa</param>
        /// <param name="ClaveMoneda">Clave de la moneda a buscar en los tipos de cambio</param>
        /// <param name="FechaAplica">Fecha en que aplica el tipo de cambio</param>
        /// <returns>Tipo Cambio</returns>
        public static ETipoCambio Obtener(EToken Token, ESesion Sesion, int IdEmpresa, string ClaveMoneda, DateTime FechaAplica)
        {
            // When nothing matches, the default-constructed entity comes back instead of null, so
            // callers must check its IdTipoCambio rather than test for null.
            ETipoCambio TipoCambio = new ETipoCambio();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                DataTable Resultado = TiposCambio.Obtener(Token.IdLicencia, Token.IdUsuario, IdEmpresa, ClaveMoneda, FechaAplica);
                if (Resultado != null && Resultado.Rows.Count > 0)
                    TipoCambio = Resultado.AsEnumerable().Select(dr => new ETipoCambio(dr)).FirstOrDefault();
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNTiposCambio.cs.Obtener");
            }
            return TipoCambio;
        }

        /// <summary>
        /// Obtiene el tipo de cambio de la empresa seleccionada
        /// </summary>
        /// <param name="Token">EToken que identifica de forma única al Usuario y a la Licencia</param>
        /// <param name="Sesion">Sesión abierta del Usuario</param>
        /// <param name="IdEmpresa">Id de la emoresa</param>
        public static ETipoCambio ObtenerPorEmpresa(EToken Token, ESesion Sesion, int IdEmpresa)
        {
            // Never returns null; an empty entity means no rate was found or the lookup failed.
            ETipoCambio TipoCambio = new ETipoCambio();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                DataTable Resultado = TiposCambio.ObtenerPorEmpresa(Token.IdLicencia, Token.IdUsuario, IdEmpresa);

                if (Resultado != null && Resultado.Rows.Count > 0)
                    TipoCambio = new ETipoCambio(Resultado.Rows[0]);
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNTiposCambio.cs.ObtenerPorEmpresa");
            }
            return TipoCambio;
        }

        /// <summary>
        /// Obtiene el tipo cambio ya sea dado el Id
        /// </summary>
        /// <param name="Token">EToken que identifica de forma única al Usuario y a la Licencia</param>
        /// <param name="Sesion">Sesión abierta del Usuario</param>
        /// <param name="IdTipoCambio">Identificador del TipoCambio</param>
        /// <returns>Tipo Cambio</returns>
        public static ETipoCambio Obtener(EToken Token, ESesion Sesion, int IdTipoCambio)
        {
            // Never returns null; Modificar relies on this when it reads the IdTipoCambio of the
            // result.
            ETipoCambio TipoCambio = new ETipoCambio();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                DataTable Resultado = TiposCambio.Obtener(Token.IdLicencia, Token.IdUsuario, IdTipoCambio);
                if (Resultado != null && Resultado.Rows.Count > 0)
                    TipoCambio = new ETipoCambio(Resultado.Rows[0]);
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNTiposCambio.cs.Obtener");
            }
            return TipoCambio;
        }

        /// <summary>
        /// Agrega un nuevo tipo de cambio
        /// </summary>
        /// <param name="Token">Token que identifica de forma única al Usuario y a la Licencia</param>
        /// <param name="Sesion">Sesión abierta del Usuario</param>
        /// <param name="TipoCambio">Objeto que representa el Tipo de Cambio a Insertar</param>
        public static EResultado Agregar(EToken Token, ESesion Sesion, ETipoCambio TipoCambio)
        {
            EResultado Resultado = new EResultado();
            try
            {
                if (Token == null || TipoCambio == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : TipoCambio == null ? nameof(TipoCambio) : "Sesión");

                // The duplicate check runs before the field checks so that every problem is
                // accumulated into a single message.
                DataTable TipoCambioExistente = TiposCambio.Obtener(Token.IdLicencia, Token.IdUsuario, TipoCambio.IdEmpresa, TipoCambio.ClaveMoneda, TipoCambio.FechaAplica);
                if ((TipoCambioExistente?.Rows.Count ?? 0) > 0)
                    Resultado.Info.Mensaje += "El tipo de cambio ya existe en la empresa seleccionada.\n";

                if (TipoCambio.IdEmpresa <= 0)
                    Resultado.Info.Mensaje += "La empresa del tipo de cambio no es válida.\n";

                // A null ClaveMoneda makes Trim throw NullReferenceException, which is caught
                // below, logged, and reported with the generic message.
                if (string.IsNullOrWhiteSpace(TipoCambio.ClaveMoneda.Trim()))
                    Resultado.Info.Mensaje += "La clave moneda del tipo de cambio no es válida.\n";

                // DateTime.MinValue is the value of an unset date, so it is treated as missing.
                if (TipoCambio.FechaAplica == DateTime.MinValue)
                    Resultado.Info.Mensaje += "La fecha de la tipo de cambio no es válida.\n";

                // Any accumulated text means the insert is skipped.
                if (!string.IsNullOrWhiteSpace(Resultado.Info.Mensaje.ToString()))
                {
                    Resultado.Exito = false;
                    return Resultado;
                }

                DataTable Respuesta = TiposCambio.Agregar(Token.IdLicencia, Token.IdUsuario, TipoCambio.Valor, TipoCambio.FechaAplica, TipoCambio.IdEmpresa, TipoCambio.ClaveMoneda);
                // The data layer is expected to return the new row; an empty table means the
                // insert did not happen.
                if (Respuesta.Rows.Count > 0)
                {
                    Resultado.Exito = true;
                    // Writes the generated key back into the caller's object so the log entry and
                    // the caller see the stored Id.
                    TipoCambio.IdTipoCambio = Convert.ToInt32(Respuesta.Rows[0]["IdTipoCambio"]);
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNTiposCambio.Agregar", $"El usuario :{Token.IdUsuario.ToString()} agregó el tipo cambio:{TipoCambio.ClaveMoneda} Valor :{TipoCambio.Valor.ToString()}\n\n{JsonConvert.SerializeObject(TipoCambio)}");
                }
                else
                {
                    Resultado.Exito = false;
                    Resultado.Info.Mensaje = "Ocurrió un error al agregar el tipo de cambio. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException Ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = Ex.Message;
            }
            catch (InvalidOperationException Iox)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = Iox.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNTiposCambio.Agregar");
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = "Ocurrió un error al agregar el tipo de cambio. Consulte la bitácora de errores para más detalles.";
            }
            return Resultado;
        }

        /// <summary>
        /// Modifica la información de un Tipo de Cambio existente.
        /// </summary>
        /// <param name="Token">Token que identifica de forma única al Usuario y a la Licencia</param>
        /// <param name="Sesion">Sesión abierta del Usuario</param>
        /// <param name="TipoCambio">Objeto que representa el Tipo de Cambio a Modificar</param>
        public static EResultado Modificar(EToken Token, ESesion Sesion, ETipoCambio TipoCambio)
        {
            EResultado Resultado = new EResultado();
            try
            {
                if (Token == null || TipoCambio == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : TipoCambio == null ? nameof(TipoCambio) : "Sesión");

                ETipoCambio TipoCambioActual;
                // A positive Id identifies the record directly; otherwise the record is located by
                // company, currency and date, and its Id is adopted.
                if (TipoCambio.IdTipoCambio > 0)
                    TipoCambioActual = Obtener(Token, Sesion, TipoCambio.IdTipoCambio);
                else
                {
                    TipoCambioActual = Obtener(Token, Sesion, TipoCambio.IdEmpresa, TipoCambio.ClaveMoneda, TipoCambio.FechaAplica);
                    // When no record matches, this copies the Id of an empty entity, so the
                    // Modificar call below runs against that Id.
                    TipoCambio.IdTipoCambio = TipoCambioActual.IdTipoCambio;
                }

                DataTable TipoCambioExistente = TiposCambio.Obtener(Token.IdLicencia, Token.IdUsuario, TipoCambio.IdEmpresa, TipoCambio.ClaveMoneda, TipoCambio.FechaAplica);
                // A match on company, currency and date counts as a duplicate only when it
                // belongs to a record other than the one being modified.
                if (TipoCambioExistente?.AsEnumerable().Any(dr => new ETipoCambio(dr).IdTipoCambio != TipoCambio.IdTipoCambio) ?? false)
                    Resultado.Info.Mensaje += "El tipo de cambio ya existe en la empresa y fecha seleccionadas.\n";

                if (TipoCambio.IdEmpresa <= 0)
                    Resultado.Info.Mensaje += "La empresa del tipo de cambio no es válida.\n";

                if (string.IsNullOrWhiteSpace(TipoCambio.ClaveMoneda.Trim()))
                    Resultado.Info.Mensaje += "La clave moneda del tipo de cambio no es válida.\n";

                if (TipoCambio.FechaAplica == DateTime.MinValue)
                    Resultado.Info.Mensaje += "La fecha de la tipo de cambio no es válida.\n";

                // Any accumulated text means the update is skipped.
                if (!string.IsNullOrWhiteSpace(Resultado.Info.Mensaje.ToString()))
                {
                    Resultado.Exito = false;
                    return Resultado;
                }

                // The current state is read before this call so the log can record the before and
                // after values as JSON.
                bool ConfirmaOperacion = TiposCambio.Modificar(Token.IdLicencia, Token.IdUsuario, TipoCambio.IdTipoCambio, TipoCambio.ClaveMoneda, TipoCambio.Valor, TipoCambio.FechaAplica);
                if (ConfirmaOperacion)
                {
                    Resultado.Exito = true;
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNTiposCambio.Modificar", $"El usuario :{Token.IdUsuario.ToString()} modificó el tipo cambio :{TipoCambio.ClaveMoneda}\n\nantes: {JsonConvert.SerializeObject(TipoCambioActual)}\n\n Después:{JsonConvert.SerializeObject(TipoCambio)}");
                }
                else
                {
                    Resultado.Exito = false;
                    Resultado.Info.Mensaje = "Ocurrió un error al modificar el tipo de cambio. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException Ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = Ex.Message;
            }
            catch (InvalidOperationException Iox)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = Iox.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNTiposCambio.Modificar");
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = "Ocurrió un error al modificar el tipo de cambio. Consulte la bitácora de errores para más detalles.";
            }
            return Resultado;
        }

        /// <summary>
        /// Obtiene el tipo de cambio en línea de DOF, BANXICO y Google.
        /// </summary>
        /// <param name="Token">Token que identifica de forma única al Usuario y a la Licencia</param>
        /// <param name="Sesion">Sesión abierta del Usuario</param>
        /// <param name="Empresa">Empresa de la que se obtienen las monedas</param>
        /// <returns>Tipo Cambio en línea</returns>
        public static List<ETipoCambio> ObtenerEnLinea(EToken Token, ESesion Sesion, EEmpresa Empresa, DateTime FechaInicial, DateTime FechaFinal)
        {
            List<ETipoCambio> TiposCambios = new List<ETipoCambio>();
            try
            {
                if (Token == null || Empresa == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : Empresa == null ? nameof(Empresa) : "Sesión");

                // The sources are tried one by one, each inside its own try, so a failure in one
                // source does not discard the rates already obtained from another.
                WsBase WS = new WsBase();
                //Tipo de cambio MXN DOF
                if (Empresa.Moneda.Clave == "MXN")
                {
                    try
                    {
                        // The start date is moved back five hours before formatting, so a start
                        // time before 05:00 asks for the previous day; for example, 02:00 on day
                        // 10 becomes day 9.
                        TipoCambioDOF TCurl = WS.Get<TipoCambioDOF>
                        ($"https://sidofqa.segob.gob.mx/dof/sidof/indicadores/158/{FechaInicial.AddHours(-5).ToString("dd-MM-yyyy")}/{FechaFinal.Date.ToString("dd-MM-yyyy")}");

                        // A code other than 200 is logged using the text of the response; the
                        // rates from that source are then skipped.
                        if (TCurl.MessageCode == 200)
                            TiposCambios.AddRange(TCurl.ListaIndicadores.Select(DOF => (ETipoCambio)DOF));
                        else
                            LNBitacoras.RegistrarError(Token, Sesion, new Exception(TCurl.Response), "LNTiposCambio.ObtenerEnLinea");
                    }
                    catch { }
                    //Tipo de cambio MXN BANXICO
                    try
                    {
                        WsParametro Parametro = new WsParametro("token", "YOUR_BANXICO_TOKEN", EwsTipoParametro.Parametro);
                        TipoCambioBANXICO TCurl = WS.Get<TipoCambioBANXICO>
                        ($"https://www.banxico.org.mx/SieAPIRest/service/v1/series/SF46405,SF46410,SF46406,SF46407,SF290383/datos/{FechaInicial.AddHours(-5).ToString("yyyy-MM-dd")}/{FechaFinal.Date.ToString("yyyy-MM-dd")}", Parametro);

                        // Series with no data are skipped, and each data point gets a reference to
                        // its series before conversion, which the cast can then use.
                        if (TCurl.Bmx.Series.Count > 0)
                            TiposCambios.AddRange(TCurl.Bmx.Series
                            .Where(BANXICO => BANXICO.Datos != null)
                            .SelectMany(BANXICO => BANXICO.Datos.Select(Datos => { Datos.Serie = BANXICO; return (ETipoCambio)Datos; })));
                    }
                    catch { }
                }
                // Only currencies configured for the company survive the filter below, so rates
                // for any other currency are dropped.
                List<EMoneda> MonedasEmpresa = LNMonedas.ObtenerPorEmpresa(Token, Sesion, Empresa.IdEmpresa);
                // Exceptions from the web quote source are swallowed here so the official rates
                // already collected are still returned.
                try { TiposCambios.AddRange(ObtenerEnLineaGoogle(Token, Sesion, Empresa, MonedasEmpresa)); } catch { }
                TiposCambios = TiposCambios.Where(TipoCambio => MonedasEmpresa.Select(Moneda => Moneda.Clave).Contains(TipoCambio.ClaveMoneda)).ToList();
                TiposCambios.ForEach(TipoCambio =>
                {
                    // Online rates get negative temporary Ids of -1, -2, -3… in list order, which
                    // keeps them apart from stored records with positive Ids.
                    TipoCambio.IdTipoCambio = (TiposCambios.IndexOf(TipoCambio) + 1) * -1;
                    TipoCambio.IdEmpresa = Empresa.IdEmpresa;
                    TipoCambio.NombreEmpresa = Empresa.Nombre;
                });
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNTiposCambio.ObtenerEnLinea");
            }
            return TiposCambios;
        }

        /// <summary>
        /// Obtiene el tipo de cambio en línea para todas las monedas dadas
        /// </summary>
        /// <param name="Token">Token que identifica de forma única al Usuario y a la Licencia</param>
        /// <param name="Sesion">Sesión abierta del Usuario</param>
        /// <param name="Empresa">Empresa cuya moneda es la de destino</param>
        /// <param name="MonedasEmpresa">Monedas a consultar; si no se indican se obtienen las de la empresa</param>
        /// <returns>Tipo Cambio en línea</returns>
        public static List<ETipoCambio> ObtenerEnLineaGoogle(EToken Token, ESesion Sesion, EEmpresa Empresa, List<EMoneda> MonedasEmpresa = null)
        {
            List<ETipoCambio> TiposCambios = new List<ETipoCambio>();
            try
            {
                if (Token == null || Empresa == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : Empresa == null ? nameof(Empresa) : "Sesión");

                WsBase WS = new WsBase();

                // Reuses the list passed in by ObtenerEnLinea to avoid a second query; the list is
                // only loaded here when the caller omits it.
                MonedasEmpresa = MonedasEmpresa ?? LNMonedas.ObtenerPorEmpresa(Token, Sesion, Empresa.IdEmpresa);
                // The company's own currency is excluded because quoting it against itself gives
                // no useful rate.
                MonedasEmpresa = MonedasEmpresa.Where(Moneda => Moneda.IdMoneda != Empresa.Moneda.IdMoneda).ToList();


                foreach (EMoneda Moneda in MonedasEmpresa)
                {
                    // One request is made per currency, and the quote pair is source-to-company
                    // currency, for example USD-MXN.
                    var resultados = WS.GetString($"https://www.google.com/finance/quote/{Moneda.Clave}-{Empresa.Moneda.Clave}");
                    // The rate is scraped from an HTML element selected by its CSS classes, so it
                    // depends on the page's markup.
                    string Cambio = Utilerias.getBetween(resultados, "<div class=\"YMlKec fxKbKc\">", "</div>").Trim();
                    decimal Valor = 0;
                    // Text that does not parse as a number produces no entry, so that currency is
                    // missing from the result without any log entry.
                    if (decimal.TryParse(Cambio, out Valor))
                    {
                        ETipoCambio TC = new ETipoCambio
                        {
                            ClaveMoneda = Moneda.Clave,
                            Valor = Valor,
                            IdEmpresa = Empresa.IdEmpresa,
                            Origen = EOrigenTipoCambio.GOOGLE,
                            Descripcion = $"{Empresa.Moneda.Descripcion} a {Moneda.Descripcion}",
                            FechaAplica = DateTime.Now,
                            NombreEmpresa = Empresa.Nombre
                        };

                        TiposCambios.Add(TC);
                    }
                }

            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNTiposCambio.ObtenerEnLinea");
            }
            return TiposCambios;
        }

        /// <summary>
        /// Determina si existe un tipo de cambio
        /// </summary>
        /// <param name="Token">Token que identifica de forma única al Usuario y a la Licencia</param>
        /// <param name="Sesion">Sesión abierta del Usuario</param>
        /// <param name="TipoCambio">Tipo de cambio</param>
        public static bool Existe(EToken Token, ESesion Sesion, ETipoCambio TipoCambio)
        {
            bool Existe = false;
            try
            {
                if (Token == null || TipoCambio == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : TipoCambio == null ? nameof(TipoCambio) : "Sesión");

                DataTable TipoCambioExistente = TiposCambio.Obtener(Token.IdLicencia, Token.IdUsuario, TipoCambio.IdEmpresa, TipoCambio.ClaveMoneda, TipoCambio.FechaAplica);
                Existe = (TipoCambioExistente?.Rows.Count ?? 0) > 0;
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNTiposCambio.Agregar");
                // When the lookup fails the method reports that the rate exists, so callers hold
                // back instead of creating a possible duplicate.
                Existe = true;
            }
            return Existe;
        }
        #endregion
    }
}
