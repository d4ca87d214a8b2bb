/*
 * Wraps the data layer's concurrency records, which are queried, added and deleted by license,
 * user, device, session id, entity or timeout. Every method except
 * ObtenerSesionesConcurrentesActuales reports its outcome in an EResultado. On success, Exito is
 * true, Estado is Correcto and Mensaje carries the data-layer answer. On a false answer, a missing
 * row or an exception, Exito is false, Estado is Error and Mensaje is 0, and exceptions are also
 * logged through LNBitacoras. Both add methods first call ObtenerNumeroConcurrencias to read the
 * license's allowed count.
 */
using System;
using System.Data;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNConcurrencias
    {
        #region Métodos

        /// <summary>
        /// Obtiene el Número de sesiones concurrentes permitidas para la licencia
        /// </summary>
        /// <param name="Token">Token de la licencia a consultar</param>
        /// <returns>Número de sesiones concurrentes</returns>
        public static EResultado ObtenerNumeroConcurrencias(EToken Token, ESesion Sesion)
        {
            // Mensaje receives the license row's Concurrencias column as an int. A null or empty
            // license table produces the same failure shape as an exception, with Mensaje set to
            // 0.
            EResultado result = new EResultado();
            try
            {
                DataTable dt = Licencias.ObtenerLicencia(Token.IdLicencia);
                if (dt != null && dt.Rows.Count > 0)
                {
                    result.Exito = true;
                    result.Info.Estado = EstadoEntidad.Correcto;
                    // Convert.ToInt32 throws if the column is DBNull, and that exception is
                    // handled by the catch below.
                    result.Info.Mensaje = Convert.ToInt32(dt.Rows[0]["Concurrencias"]);
                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.Error;
                    result.Info.Mensaje = 0;
                }
            }
            catch (Exception ex)
            {
                // Exito may already be true when Convert.ToInt32 throws, so the catch sets all
                // three fields back to their failure values.
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.Error;
                result.Info.Mensaje = 0;

                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConcurrencias.ObtenerNumeroConcurrencias");
            }

            return result;
        }

        /// <summary>
        /// Obtiene el Número de sesiones concurrentes actualmente en BB.DD.
        /// </summary>
        /// <param name="Token">Token de la licencia a consultar</param>
        /// <returns>Número de sesiones concurrentes actuales</returns>
        public static EResultado ObtenerNumeroConcurrenciasActuales(EToken Token, ESesion Sesion)
        {
            // Returns the same data-layer count as ObtenerSesionesConcurrentesActuales, wrapped in
            // an EResultado. The only way to fail is an exception, for example from a null Token.
            EResultado result = new EResultado();
            try
            {
                int concurrencias = Concurrencias.ObtenerSesionesConcurrentesActuales(Token.IdLicencia, Token.IdUsuario);
                result.Exito = true;
                result.Info.Estado = EstadoEntidad.Correcto;
                result.Info.Mensaje = Convert.ToInt32(concurrencias);
            }
            catch (Exception ex)
            {
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.Error;
                result.Info.Mensaje = 0;

                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConcurrencias.ObtenerNumeroConcurrenciasActuales");
            }

            return result;
        }

        /// <summary>
        /// Obtiene el Número de sesiones concurrentes actualmente en BB.DD.
        /// </summary>
        /// <param name="Token">Token de la licencia a consultar</param>
        /// <returns>Número de sesiones concurrentes actuales</returns>
        public static int ObtenerSesionesConcurrentesActuales(EToken Token, ESesion Sesion)
        {
            // Returns 0 when the call throws, so by the value alone a caller cannot tell a failure
            // from zero current sessions.
            int concurrencias = 0;
            try
            {
                concurrencias = Concurrencias.ObtenerSesionesConcurrentesActuales(Token.IdLicencia, Token.IdUsuario);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConcurrencias.ObtenerSesionesConcurrentesActuales");
            }

            return concurrencias;
        }

        /// <summary>
        /// Agrega una concurrencia para la aplicación
        /// </summary>
        /// <param name="Token">Token de la licencia</param>
        /// <returns>Resultado de la operación</returns>
        public static EResultado AgregarConcurrenciaApp(EToken Token, ESesion Sesion, EBitacoraSW bitacoraSW)
        {
            // The record is registered for the token's license, user and device and labelled with
            // bitacoraSW's web service and method. A null bitacoraSW ends in the catch block.
            EResultado result = new EResultado();
            try
            {
                // Obtenemos las concurrencias permitidas de la licencia
                int concurrencias = Convert.ToInt32(LNConcurrencias.ObtenerNumeroConcurrencias(Token, Sesion).Info.Mensaje);
                // The limit comes from ObtenerNumeroConcurrencias; if that lookup fails its
                // Mensaje is 0, so 0 is passed as the limit. The label is ServicioWeb + "/" +
                // Metodo, so "Ventas" and "Guardar" give "Ventas/Guardar". The values 0, two empty
                // strings and 900 are fixed.
                int Resultado = Concurrencias.AgregarConcurrenciaApp(Token.IdLicencia, Token.IdUsuario, 0, "", "", bitacoraSW.ServicioWeb + "/" + bitacoraSW.Metodo, 900, Token.IdDispositivo, concurrencias);
                // Here the data layer signals success with 0, and any other value is a failure. On
                // success Mensaje is also 0, so only Exito and Estado tell the two outcomes apart.
                if (Resultado == 0)
                {
                    result.Exito = true;
                    result.Info.Estado = EstadoEntidad.Correcto;
                    result.Info.Mensaje = Resultado;
                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.Error;
                    result.Info.Mensaje = 0;
                }
            }
            catch (Exception ex)
            {
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.Error;
                result.Info.Mensaje = 0;

                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConcurrencias.AgregarConcurrenciaApp");
            }

            return result;
        }

        /// <summary>
        /// Agrega una concurrencia para una entidad
        /// </summary>
        /// <param name="Token">Token de la licencia</param>
        /// <returns>Resultado de la operación</returns>
        public static EResultado AgregarConcurrencia(EToken Token, int IdEntidad, string TipoEntidad, ESesion Sesion, string Pagina)
        {
            // The allowed count is read before the add call. ObtenerNumeroConcurrencias catches
            // and logs its own errors, so a failing license lookup does not stop the add below.
            EResultado result = new EResultado();
            try
            {
                // Obtenemos las concurrencias permitidas de la licencia
                int concurrencias = Convert.ToInt32(LNConcurrencias.ObtenerNumeroConcurrencias(Token, Sesion).Info.Mensaje);
                // The record is keyed by entity id, entity type, the session's SessionId and the
                // page. A null Sesion throws here, and the exception is caught and logged.
                bool Resultado = Concurrencias.AgregarConcurrencia(Token.IdLicencia, Token.IdUsuario, IdEntidad, TipoEntidad, Sesion.SessionId, Pagina);
                if (Resultado)
                {
                    result.Exito = true;
                    result.Info.Estado = EstadoEntidad.Correcto;
                    // Mensaje holds the boolean true on success but the int 0 on failure, so
                    // callers that read it must handle both types. The same holds for every
                    // boolean-returning method below.
                    result.Info.Mensaje = Resultado;
                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.Error;
                    result.Info.Mensaje = 0;
                }
            }
            catch (Exception ex)
            {
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.Error;
                result.Info.Mensaje = 0;

                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConcurrencias.AgregarConcurrencia");
            }

            return result;
        }

        /// <summary>
        /// Elimina las concurrencias
        /// </summary>
        /// <param name="Token">Token de la licencia</param>
        /// <returns>Resultado de la operación</returns>
        public static EResultado EliminarConcurrencias(EToken Token, ESesion Sesion)
        {
            // The outcome depends only on the data layer's boolean; Sesion is used only when an
            // error is logged.
            EResultado result = new EResultado();
            try
            {
                // Deletes the records matching the token's user id and device id.
                bool Resultado = Concurrencias.EliminarConcurrenciaPorUsuarioPorDispositivo(Token.IdLicencia, Token.IdUsuario, Token.IdDispositivo);
                if (Resultado)
                {
                    result.Exito = true;
                    result.Info.Estado = EstadoEntidad.Correcto;
                    result.Info.Mensaje = Resultado;
                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.Error;
                    result.Info.Mensaje = 0;
                }
            }
            catch (Exception ex)
            {
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.Error;
                result.Info.Mensaje = 0;

                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConcurrencias.EliminarConcurrencias");
            }

            return result;
        }

        /// <summary>
        /// Elimina las concurrencias
        /// </summary>
        /// <param name="Token">Token de la licencia</param>
        /// <returns>Resultado de la operación</returns>
        public static EResultado EliminarConcurrenciasPorEntidadPorUsuario(EToken Token, ESesion Sesion, int IdEntidad, string TipoEntidad, int IdUsuarioConcurrencia)
        {
            EResultado result = new EResultado();
            try
            {
                // The data layer receives the token's user id and IdUsuarioConcurrencia together
                // with the entity id and type.
                bool Resultado = Concurrencias.EliminarConcurrenciasPorEntidadPorUsuario(Token.IdLicencia, Token.IdUsuario, IdEntidad, TipoEntidad, IdUsuarioConcurrencia);
                if (Resultado)
                {
                    result.Exito = true;
                    result.Info.Estado = EstadoEntidad.Correcto;
                    result.Info.Mensaje = Resultado;
                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.Error;
                    result.Info.Mensaje = 0;
                }
            }
            catch (Exception ex)
            {
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.Error;
                result.Info.Mensaje = 0;

                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConcurrencias.EliminarConcurrenciasPorEntidadPorUsuario");
            }

            return result;
        }

        /// <summary>
        /// Elimina las concurrencias
        /// </summary>
        /// <param name="Token">Token de la licencia</param>
        /// <returns>Resultado de la operación</returns>
        public static EResultado EliminarPorTipoEntidadPorUsuario(EToken Token, ESesion Sesion, string TipoEntidad, int IdUsuarioConcurrencia)
        {
            EResultado result = new EResultado();
            try
            {
                // Unlike the other methods, this call does not send the token's user id.
                // IdUsuarioConcurrencia takes the user position and is followed by the entity
                // type.
                bool Resultado = Concurrencias.EliminarConcurrenciasPorTipoEntidadPorUsuario(Token.IdLicencia, IdUsuarioConcurrencia, TipoEntidad);
                if (Resultado)
                {
                    result.Exito = true;
                    result.Info.Estado = EstadoEntidad.Correcto;
                    result.Info.Mensaje = Resultado;
                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.Error;
                    result.Info.Mensaje = 0;
                }
            }
            catch (Exception ex)
            {
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.Error;
                result.Info.Mensaje = 0;

                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConcurrencias.EliminarPorTipoEntidadPorUsuario");
            }

            return result;
        }

        /// <summary>
        /// Elimina las concurrencias pasado timeout
        /// </summary>
        /// <param name="Token">Token de la licencia</param>
        /// <returns>Resultado de la operación</returns>
        public static EResultado EliminarConcurrenciasPasadoTimeout(EToken Token, ESesion Sesion, int TimeOut)
        {
            EResultado result = new EResultado();
            try
            {
                // TimeOut is passed to the data layer unchanged. No range check is made here, so 0
                // or a negative value arrives as it is.
                bool Resultado = Concurrencias.EliminarConcurrenciasPasadoTimeout(Token.IdLicencia, Token.IdUsuario, TimeOut);
                if (Resultado)
                {
                    result.Exito = true;
                    result.Info.Estado = EstadoEntidad.Correcto;
                    result.Info.Mensaje = Resultado;
                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.Error;
                    result.Info.Mensaje = 0;
                }
            }
            catch (Exception ex)
            {
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.Error;
                result.Info.Mensaje = 0;

                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConcurrencias.EliminarConcurrenciasPasadoTimeout");
            }

            return result;
        }

        /// <summary>
        /// Elimina las concurrencias de una entidad.
        /// </summary>
        /// <param name="Token">Token de la licencia</param>
        /// <returns>Resultado</returns>
        public static EResultado EliminarConcurrenciasPorEntidad(EToken Token, ESesion Sesion, int IdEntidad, string TipoEntidad)
        {
            EResultado result = new EResultado();
            try
            {
                // Deletes by entity id and type; the token's user id is passed as well.
                bool Resultado = Concurrencias.EliminarConcurrenciasPorEntidad(Token.IdLicencia, Token.IdUsuario, IdEntidad, TipoEntidad);
                if (Resultado)
                {
                    result.Exito = true;
                    result.Info.Estado = EstadoEntidad.Correcto;
                    result.Info.Mensaje = Resultado;
                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.Error;
                    result.Info.Mensaje = 0;
                }
            }
            catch (Exception ex)
            {
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.Error;
                result.Info.Mensaje = 0;

                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConcurrencias.EliminarConcurrenciasPorEntidad");
            }

            return result;
        }

        /// <summary>
        /// Existe concurrencia por id entidad
        /// </summary>
        /// <param name="Token">Token de la licencia</param>
        /// <returns>Resultado de la consulta</returns>
        public static EResultado ExisteConcurrenciaPorIdEntidad(EToken Token, ESesion Sesion, int IdEntidad, string TipoEntidad)
        {
            EResultado result = new EResultado();
            try
            {
                // A false answer (not found) is reported exactly like an exception: Exito false,
                // Estado Error, Mensaje 0. Callers cannot tell the two apart from the result.
                bool Resultado = Concurrencias.ExisteConcurrenciaPorIdEntidad(Token.IdLicencia, Token.IdUsuario, IdEntidad, TipoEntidad);
                if (Resultado)
                {
                    result.Exito = true;
                    result.Info.Estado = EstadoEntidad.Correcto;
                    result.Info.Mensaje = Resultado;
                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.Error;
                    result.Info.Mensaje = 0;
                }
            }
            catch (Exception ex)
            {
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.Error;
                result.Info.Mensaje = 0;

                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConcurrencias.ExisteConcurrenciaPorIdEntidad");
            }

            return result;
        }

        /// <summary>
        /// Existe concurrencia por entidad para la sesión actual
        /// </summary>
        /// <param name="Token">Token de la licencia</param>
        /// <returns>Resultado de la consulta</returns>
        public static EResultado ExisteConcurrenciaPorEntidadPorSessionId(EToken Token, ESesion Sesion, int IdEntidad, string TipoEntidad)
        {
            EResultado result = new EResultado();
            try
            {
                // Works like ExisteConcurrenciaPorIdEntidad but also matches on the session's
                // SessionId. A null Sesion throws here and is logged by the catch block, which
                // returns the same failure shape.
                bool Resultado = Concurrencias.ExisteConcurrenciaPorEntidadPorSessionId(Token.IdLicencia, Token.IdUsuario, IdEntidad, TipoEntidad, Sesion.SessionId);
                if (Resultado)
                {
                    result.Exito = true;
                    result.Info.Estado = EstadoEntidad.Correcto;
                    result.Info.Mensaje = Resultado;
                }
                else
                {
                    result.Exito = false;
                    result.Info.Estado = EstadoEntidad.Error;
                    result.Info.Mensaje = 0;
                }
            }
            catch (Exception ex)
            {
                result.Exito = false;
                result.Info.Estado = EstadoEntidad.Error;
                result.Info.Mensaje = 0;

                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConcurrencias.ExisteConcurrenciaPorEntidadPorSessionId");
            }

            return result;
        }
        #endregion
    }
}
