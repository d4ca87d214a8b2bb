using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Contiene la lógica de negocio para el control de las bitácoras
    /// </summary>
    public static class LNBitacoras
    {
        /// <summary>
        /// Agrega un registro a la bitácora
        /// </summary>
        /// <param name="Token">Es el token que contiene los parámetros básicos para la operación</param>
        /// <param name="Sesion">Es la sesión del usuario a registrar</param>
        /// <param name="TipoBitacora">Es el tipo de bitácora a registrar</param>
        /// <param name="Componente">Es el componente que registra el evento</param>
        /// <param name="Valor">Es el valor descriptivo del evento</param>
        /// <returns>Regresa el estatus de la operación</returns>
        public static bool AgregarBitacoraOperacion(EToken Token, ESesion Sesion, ETipoBitacoraOperacion TipoBitacora, string Componente, string Valor)
        {
            // Stays false when Token or Sesion is null, because that case is swallowed without
            // logging.
            bool Resultado = false;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException((Token == null) ? "Token" : "Sesion");

                // The enum is stored as its integer value, so reordering or renumbering
                // ETipoBitacoraOperacion changes the meaning of stored rows.
                Resultado = IxdeRex.Bitacora.Agregar(Token.IdLicencia, Token.IdUsuario, Sesion.IdSesion, Convert.ToInt32(TipoBitacora), Componente, Valor);
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                // Every error from the operation log methods is recorded under the same component
                // string, regardless of the method.
                RegistrarError(Token, Sesion, ex, "LNBitacoraSW.cs");
            }

            return Resultado;
        }

        /// <summary>
        /// Agrega un registro a la bitácora
        /// </summary>
        /// <param name="Token">Es el token que contiene los parámetros básicos para la operación</param>
        /// <param name="Sesion">Es la sesión del usuario a registrar</param>
        /// <param name="TipoBitacora">Es el tipo de bitácora a registrar</param>
        /// <param name="Componente">Es el componente que registra el evento</param>
        /// <param name="Valor">Es el valor descriptivo del evento</param>
        /// <returns>Regresa el estatus de la operación</returns>
        public static bool AgregarBitacoraOperacion(EToken Token, ESesion Sesion, ETipoBitacoraOperacion TipoBitacora, string Componente, string Valor, DateTime Inicio, DateTime Fin)
        {
            // Same as the overload above, but it also stores explicit start and end times instead
            // of letting the data layer set them.
            bool Resultado = false;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException((Token == null) ? "Token" : "Sesion");

                Resultado = IxdeRex.Bitacora.Agregar(Token.IdLicencia, Token.IdUsuario, Sesion.IdSesion, Convert.ToInt32(TipoBitacora), Componente, Valor, Inicio, Fin);
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                RegistrarError(Token, Sesion, ex, "LNBitacoraSW.cs");
            }

            return Resultado;
        }

        /// <summary>
        /// Actualiza la fecha y hora fin de la operación en base al identificador de la bitácora
        /// </summary>
        /// <param name="Token">Es el token que contiene los parámetros básicos para la operación</param>
        /// <param name="Sesion">Es la sesión del usuario a registrar</param>
        /// <param name="entidad">Es la bitácora que actualizará la fecha y hora fin de la operación</param>
        public static bool ActualizarFechaHoraFinBitacora(EToken Token, ESesion Sesion, EBitacoraOperacion entidad)
        {
            // Sesion is not checked here. A null Sesion still lets the update run, and only error
            // logging is skipped.
            bool Resultado = false;

            try
            {
                if (Token == null || entidad == null)
                    throw new ArgumentNullException((Token == null) ? "token" : "entidad");

                // The data layer returns the stored end time. It is copied back onto the entity,
                // so the caller sees the database clock rather than a local one.
                var tb = IxdeRex.Bitacora.ActualizarFechaHoraFin(Token.IdLicencia, Token.IdUsuario, entidad.IdBitacoraOperacion);
                if (tb != null && tb.Rows.Count > 0)
                {
                    // Returns true only when a row came back. An update that returns no row leaves
                    // the entity untouched and returns false.
                    entidad.FechaHoraFin = Convert.ToDateTime(tb.Rows[0]["FechaHoraFin"]);
                    Resultado = true;
                }
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                RegistrarError(Token, Sesion, ex, "LNBitacoraSW.cs");
            }

            return Resultado;
        }

        /// <summary>
        /// Agrega un registro a la bitácora regresando la entidad generada
        /// </summary>
        /// <param name="Token">Es el token que contiene los parámetros básicos para la operación</param>
        /// <param name="TipoBitacora">Es el tipo de bitácora a registrar</param>
        /// <param name="Componente">Es el componente que registra el evento</param>
        /// <param name="Valor">Es el valor descriptivo del evento</param>
        /// <returns>Entidad de la bitácora</returns>
        public static EBitacoraOperacion AgregarBitacoraOperacionRetEntidad(EToken Token, ESesion Sesion, ETipoBitacoraOperacion TipoBitacora, string Componente, string Valor)
        {
            // Returns a new, empty entity on any failure. The IdBitacoraOperacion of that entity
            // then cannot be used with ActualizarFechaHoraFinBitacora.
            EBitacoraOperacion entidad = new EBitacoraOperacion();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException((Token == null) ? "token" : "Sesión");

                // The inserted row is read back so that the caller gets the generated id, to close
                // the operation later.
                var tb = IxdeRex.Bitacora.AgregarRetDt(Token.IdLicencia, Token.IdUsuario, Sesion.IdSesion, Convert.ToInt32(TipoBitacora), Componente, Valor);
                if (tb != null && tb.Rows.Count > 0)
                {
                    var dr = tb.Rows[0];
                    entidad = new EBitacoraOperacion(dr);
                }
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                RegistrarError(Token, Sesion, ex, "LNBitacoraSW.cs");
            }

            return entidad;
        }

        /// <summary>
        /// Registra el error en la bitácora de la base de datos asociada a la licencia
        /// </summary>
        /// <param name="Token">Es el token que contiene los parámetros básicos para la operación</param>
        /// <param name="Sesion">Es la sesión del usuario a registrar</param>
        /// <param name="ex">Es la clase excepción del error a registrar</param>
        /// <param name="Componente">Es el componente donde se produjo el error</param>
        /// <returns>Regresa el identificador de la bitácora</returns>
        public static int RegistrarError(EToken Token, ESesion Sesion, Exception ex, string Componente)
        {
            // 0 means nothing was logged, either because an argument was null or because the write
            // failed.
            int exito = 0;

            // This method must never throw, because every catch block in this layer calls it. An
            // exception here would escape those handlers.
            try
            {
                if (Token != null && Sesion != null && ex != null)
                    exito = Sql.RegistrarError(Token.IdLicencia, Token.IdUsuario, ex.Message, ex.ToString(), Componente, Sesion.IdSesion);
            }
            catch
            {
                // No es necesario
            }

            return exito;
        }

        /// <summary>
        /// Registra el error en la bitácora de la base de datos principal
        /// </summary>
        /// <param name="Token">Es el token que contiene los parámetros básicos para la operación</param>
        /// <param name="Sesion">Es la sesión del usuario a registrar</param>
        /// <param name="ex">Es la clase excepción del error a registrar</param>
        /// <param name="Componente">Es el componente donde se produjo el error</param>
        /// <returns>Regresa el identificador de la bitácora</returns>
        public static int RegistrarErrorBDPrincipal(EToken Token, ESesion Sesion, Exception ex, string Componente)
        {
            // Same contract as RegistrarError, but it writes to the main database and does not
            // record the session id.
            int exito = 0;

            try
            {
                if (Token != null && Sesion != null && ex != null)
                    exito = Sql.RegistrarErrorBDPrincipal(Token.IdLicencia, Token.IdUsuario, ex.Message, ex.ToString(), Componente);
            }
            catch
            {
                // No es necesario
            }

            return exito;
        }

        /// <summary>
        /// Registra el error en la bitácora de la base de datos asociada a la licencia
        /// </summary>
        /// <param name="Token">Es el token que contiene los parámetros básicos para la operación</param>
        /// <param name="Sesion">Es el identificador de la sesion del usuario</param>
        /// <param name="Error">Es el mensaje personalizado a registrar</param>
        /// <param name="PilaError">Es la pila de error</param>
        /// <param name="Componente">Es el componente donde se produjo el error</param>
        /// <returns>Regresa el identificador de la bitácora</returns>
        public static int RegistrarErrorPersonalizado(EToken Token, ESesion Sesion, string Error, string PilaError, string Componente)
        {
            // Lets the caller log an error without an Exception object by passing the message and
            // the stack text directly.
            int exito = 0;

            try
            {
                if (Token != null && Sesion != null)
                    exito = Sql.RegistrarError(Token.IdLicencia, Token.IdUsuario, Error, PilaError, Componente, Sesion.IdSesion);
            }
            catch
            {
                // No es necesario
            }

            return exito;
        }

        /// <summary>
        /// Agrega un registro a la bitácora de servicios de MELRIVIK SW
        /// </summary>
        /// <param name="token">Es el token que contiene los parámetros básicos para la operación</param>
        /// <param name="bitacora">Es la bitácora de servicios MELRIVIK SW</param>
        /// <returns>Regresa el identificador de la bitácora</returns>
        public static int AgregarBitacoraSW(EToken token, ESesion Sesion, EBitacoraSW bitacora)
        {
            // Sesion is only used for logging a failure, and a null Sesion does not block the
            // insert. Returns 0 when nothing was written.
            int IdBitacoraSW = 0;

            try
            {
                if (token != null && bitacora != null)
                    IdBitacoraSW = BitacoraSW.AgregarBitacoraSW(token.IdLicencia, token.IdUsuario, bitacora.ServicioWeb, bitacora.Metodo, bitacora.Registro, bitacora.IP, (int)bitacora.Estatus);
            }
            catch (Exception ex)
            {
                RegistrarError(token, Sesion, ex, "LNBitacoraSW.AgregarBitacoraSW");
            }

            return IdBitacoraSW;
        }

        /// <summary>
        /// Actualiza el estatus de la bitácora de servicios MELRIVIK SW
        /// </summary>
        /// <param name="token">Es el token que contiene los parámetros básicos para la operación</param>
        /// <param name="bitacora">Es la bitácora de servicios MELRIVIK SW</param>
        /// <param name="respuesta">Es la respuesta enviada en el método</param>
        /// <returns>Regresa la confirmación de la operación</returns>
        public static bool ActualizarEstatusBitacora(EToken token, ESesion Sesion, EBitacoraSW bitacora, string respuesta)
        {
            // Uses bitacora.IdBitacoraSW, so the entity must carry the id returned by
            // AgregarBitacoraSW.
            bool exito = false;

            try
            {
                if (token != null && bitacora != null)
                    if (BitacoraSW.ActualizarEstatusBitacoraSW(token.IdLicencia, token.IdUsuario, bitacora.IdBitacoraSW, (int)bitacora.Estatus, respuesta))
                        exito = true;
            }
            catch (Exception ex)
            {
                RegistrarError(token, Sesion, ex, "LNBitacoraSW.ActualizarEstatusBitacora");
            }

            return exito;
        }

        /// <summary>
        /// Obtiene la lista de registros de la bitácora de operación
        /// </summary>
        /// <param name="token">Es el token que contiene los parámetros básicos para la operación</param>
        /// <param name="Sesion">Es la sesión del usuario que realiza la operación</param>
        /// <param name="FechaInicial">Es la fecha inicial a consultar</param>
        /// <param name="FechaFinal">Es la fecha final a consultar</param>
        /// <param name="TipoBitacoraOperacion">Es el tipo de operación</param>
        /// <returns>Retorna la lista de registros de la bitácora de operación</returns>
        public static List<EBitacoraOperacion> ObtenerBitacoraOperacion(EToken token, ESesion Sesion, int IdRol, DateTime FechaInicial, DateTime FechaFinal, ETipoBitacoraOperacion TipoBitacoraOperacion)
        {
            // The company comes from the session, while the role is passed by the caller. Both are
            // sent to the data layer as filters.
            List<EBitacoraOperacion> entidades = new List<EBitacoraOperacion>();

            try
            {
                if (token == null || Sesion == null)
                    throw new ArgumentNullException((token == null) ? "token" : "Sesión");

                // The operation type is sent as its integer value.
                var tb = IxdeRex.Bitacora.ObtenerBitacoraOperacion(token.IdLicencia, token.IdUsuario, IdRol, Sesion.IdEmpresa, FechaInicial, FechaFinal, Convert.ToInt32(TipoBitacoraOperacion));
                if (tb != null && tb.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow dr in tb.Rows)
                        entidades.Add(new EBitacoraOperacion(dr));
                }
            }
            catch (ArgumentNullException)
            {
                // Clearing keeps the contract that any failure returns an empty list, never a
                // partial one.
                entidades.Clear();
            }
            catch (Exception ex)
            {
                entidades.Clear();
                RegistrarError(token, Sesion, ex, "LNBitacoras.ObtenerBitacoraOperacion");
            }

            return entidades;
        }

        /// <summary>
        /// Obtiene la lista de las operaciones más realizadas
        /// </summary>
        /// <param name="token">Es el token que contiene los parámetros básicos para la operación</param>
        /// <param name="Sesion">Es la sesión del usuario que realiza la operación</param>
        /// <param name="Parametros">Son el intervalo de tiempo y el decremento a aplicar en la consulta</param>
        /// <returns>Retorna la lista de las operaciones más realizadas</returns>
        public static List<EBitacoraOperacionTop> MasUsados(EToken token, ESesion Sesion, OperacionTopParametros Parametros)
        {
            // Returns an empty list when any of the three arguments is null.
            List<EBitacoraOperacionTop> Entidades = new List<EBitacoraOperacionTop>();

            try
            {
                if (token == null || Sesion == null || Parametros == null)
                    throw new ArgumentNullException((token == null) ? "token" : (Sesion == null) ? "Sesión" : "Parametros");

                // Interval and decrement are passed through unchanged. How they rank the rows is
                // decided in the data layer.
                var tb = IxdeRex.Bitacora.BitacoraOperacionMasUsados(token.IdLicencia, token.IdUsuario, Parametros.Intervalo, Parametros.Decremento);
                if (tb != null && tb.Rows.Count > 0)
                    Entidades = tb.AsEnumerable().Select(dr =>
                    {
                        EBitacoraOperacionTop entidad = new EBitacoraOperacionTop(dr);
                        // Each row must include a NombrePermisoBase column. A missing column
                        // throws, and the whole list is discarded.
                        entidad.ClaseIcono = LNPermisos.AsignarIconoPermiso(dr["NombrePermisoBase"].ToString());
                        return entidad;
                    }
                    ).ToList();
            }
            catch (ArgumentNullException)
            {
                Entidades.Clear();
            }
            catch (Exception ex)
            {
                Entidades.Clear();
                RegistrarError(token, Sesion, ex, "LNBitacoras.MasUsados");
            }

            return Entidades;
        }

        /// <summary>
        /// Obtiene la lista de registros de la bitácora de errores
        /// </summary>
        /// <param name="token">Es el token que contiene los parámetros básicos para la operación</param>
        /// <param name="Sesion">Es la sesión del usuario que realiza la operación</param>
        /// <param name="FechaInicial">Es la fecha inicial a consultar</param>
        /// <param name="FechaFinal">Es la fecha final a consultar</param>
        /// <returns>Retorna la lista de registros de la bitácora de errores</returns>
        public static List<EBitacoraError> ObtenerBitacoraError(EToken token, ESesion Sesion, int IdRol, DateTime FechaInicial, DateTime FechaFinal)
        {
            // Merges two sources: general errors first, then the errors from BitacoraTimbrado. The
            // result is not sorted across the two sources.
            List<EBitacoraError> entidades = new List<EBitacoraError>();

            try
            {
                if (token == null || Sesion == null)
                    throw new ArgumentNullException((token == null) ? "token" : "Sesión");

                var tb = IxdeRex.Bitacora.ObtenerBitacoraError(token.IdLicencia, token.IdUsuario, IdRol, Sesion.IdEmpresa, FechaInicial, FechaFinal);
                
                // Both queries run before either result is read. A failure in the second query
                // discards the first result as well.
                var tbT = IxdeRex.BitacoraTimbrado.ObtenerBitacoraError(token.IdLicencia, token.IdUsuario, IdRol, Sesion.IdEmpresa, FechaInicial, FechaFinal);

                if (tb != null && tb.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow dr in tb.Rows)
                        entidades.Add(new EBitacoraError(dr));
                }

                if (tbT != null && tbT.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow dr in tbT.Rows)
                        entidades.Add(new EBitacoraError(dr));
                }

            }
            catch (ArgumentNullException)
            {
                entidades.Clear();
            }
            catch (Exception ex)
            {
                entidades.Clear();
                RegistrarError(token, Sesion, ex, "LNBitacoras.ObtenerBitacoraError");
            }

            return entidades;
        }

        /// <summary>
        /// Obtiene la lista de registros de la bitácora de servicios de MELRIVIK SW
        /// </summary>
        /// <param name="token">Es el token que contiene los parámetros básicos para la operación</param>
        /// <param name="Sesion">Es la sesión del usuario que realiza la operación</param>
        /// <param name="FechaInicial">Es la fecha inicial a consultar</param>
        /// <param name="FechaFinal">Es la fecha final a consultar</param>
        /// <returns>Retorna la lista de registros de la bitácora de servicios de MELRIVIK SW</returns>
        public static List<EBitacoraSW> ObtenerBitacoraSW(EToken token, ESesion Sesion, int IdRol, DateTime FechaInicial, DateTime FechaFinal)
        {
            // Same empty-on-failure contract as the other log listings.
            List<EBitacoraSW> entidades = new List<EBitacoraSW>();

            try
            {
                if (token == null || Sesion == null)
                    throw new ArgumentNullException((token == null) ? "token" : "Sesión");

                var tb = IxdeRex.Bitacora.ObtenerBitacoraSW(token.IdLicencia, token.IdUsuario, IdRol, Sesion.IdEmpresa, FechaInicial, FechaFinal);
                if (tb != null && tb.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow dr in tb.Rows)
                        entidades.Add(new EBitacoraSW(dr));
                }
            }
            catch (ArgumentNullException)
            {
                entidades.Clear();
            }
            catch (Exception ex)
            {
                entidades.Clear();
                RegistrarError(token, Sesion, ex, "LNBitacoras.ObtenerBitacoraSW");
            }

            return entidades;
        }

        /// <summary>
        /// Obtiene la lista de tipos de registros que se encuentran en las bitácoras
        /// </summary>
        /// <param name="token">Es el token que contiene los parámetros básicos para la operación</param>
        /// <param name="Sesion">Es la sesión del usuario que realiza la operación</param>
        /// <returns>Retorna la lista de tipos de registro que se encuentran en las bitácoras</returns>
        public static List<ETipoBitacoraOperacion> ObtenerTiposBitacora(EToken token, ESesion Sesion)
        {
            // The distinct operation types present in the log for the license.
            List<ETipoBitacoraOperacion> entidades = new List<ETipoBitacoraOperacion>();

            try
            {
                if (token == null || Sesion == null)
                    throw new ArgumentNullException((token == null) ? "token" : "Sesión");

                var tb = IxdeRex.Bitacora.ObtenerTiposBitacora(token.IdLicencia, token.IdUsuario);
                if (tb != null && tb.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow dr in tb.Rows)
                        entidades.Add((ETipoBitacoraOperacion)(dr["IdTipoBitacoraOperacion"] as int?).GetValueOrDefault());
                }
            }
            catch (ArgumentNullException)
            {
                entidades.Clear();
            }
            catch (Exception ex)
            {
                entidades.Clear();
                RegistrarError(token, Sesion, ex, "LNBitacoras.ObtenerTiposBitacora");
            }

            return entidades;
        }

        /// <summary>
        /// Limpia el contenido de las bitácoras basado en la fecha inclusiva
        /// </summary>
        /// <param name="Token">Es el token que contiene los parámetros básicos para la operación</param>
        /// <param name="Sesion">Es la sesión del usuario que realiza la operación</param>
        /// <param name="TipoBitacora">Es el tipo de bitácora a limpiar</param>
        /// <param name="FechaHora">Es la fecha y hora límite en la cual se limpiarán los registros de la bitácora con menor antigüedad</param>
        /// <returns>Regresa el estatus de la operación</returns>
        public static bool Limpiar(EToken Token, ESesion Sesion, ETipoBitacora TipoBitacora, DateTime FechaHora)
        {
            // TipoBitacora selects which log is purged. Any row with a time up to and including
            // FechaHora is removed, as stated in the summary.
            bool Resultado = false;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException((Token == null) ? "token" : "Sesión");

                // Returns false when Token or Sesion is null, with nothing deleted and nothing
                // logged.
                Resultado = IxdeRex.Bitacora.Limpiar(Token.IdLicencia, Token.IdUsuario, TipoBitacora, FechaHora);
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                RegistrarError(Token, Sesion, ex, "LNBitacoras.Limpiar");
            }

            return Resultado;
        }

    }
}
