/*
 * Writes and reads operation logs, web-service logs and error records through the IxdeRex data
 * classes (Bitacora, BitacoraSW, Sql). Every method takes the caller's token and session, and most
 * use the token's license and user ids. Most methods treat a missing token or session as a quiet
 * no-op, returning false, 0 or an empty object. Any other exception is passed to RegistrarError.
 * RegistrarError is the shared error sink for this class and for the other business classes. It
 * swallows its own failures, so reporting an error never throws.
 */
using IxdeRex;
using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;

namespace MelriVik.UtileriasDevExpress.LogicaNegocios
{
    public static class LNBitacoras
    {
        /// <summary>
        /// Writes one operation log row tied to the token's license and user and to the session id,
        /// with the enum stored as its integer value. A missing token or session returns false
        /// silently. Other failures are recorded through RegistrarError and also return false.
        /// </summary>
        public static bool AgregarBitacoraOperacion(EToken Token, ESesion Sesion, ETipoBitacoraOperacion TipoBitacora, string Componente, string Valor)
        {
            bool Exito = false;
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");
                Exito = Bitacora.Agregar(Token.IdLicencia, Token.IdUsuario, Sesion.IdSesion, Convert.ToInt32(TipoBitacora), Componente, Valor);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                RegistrarError(Token, Sesion, ex, "LNBitacoraSW.cs");
            }
            return Exito;
        }
        /// <summary>
        /// Actualiza la fecha fin de una Bitacora de Operacion
        /// </summary>
        public static bool ActualizarFechaHoraFinBitacora(EToken Token, ESesion Sesion, EBitacoraOperacion entidad)
        {
            bool Respuesta = false;
            try
            {
                // Sesion is not checked here because it is only used when recording an error.
                if (Token == null || entidad == null)
                    throw new ArgumentNullException(Token == null ? "token" : "entidad");
                DataTable DT = Bitacora.ActualizarFechaHoraFin(Token.IdLicencia, Token.IdUsuario, entidad.IdBitacoraOperacion);
                if (!(DT is null) && DT.Rows.Count > 0)
                {
                    // Only the first returned row is read. The entity passed in is updated in
                    // place, so the caller sees the stored end time without a second query.
                    entidad.FechaHoraFin = Convert.ToDateTime(DT.Rows[0]["FechaHoraFin"]);
                    Respuesta = true;
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex) { RegistrarError(Token, Sesion, ex, "LNBitacoraSW.cs"); }
            return Respuesta;
        }
        /// <summary>
        /// Unlike AgregarBitacoraOperacion, this returns the stored row as an entity. On missing
        /// arguments, an empty result table or an error, the caller gets a default-constructed
        /// EBitacoraOperacion, never null.
        /// </summary>
        public static EBitacoraOperacion AgregarBitacoraOperacionRetEntidad(EToken Token, ESesion Sesion, ETipoBitacoraOperacion TipoBitacora, string Componente, string Valor)
        {
            EBitacoraOperacion Resultado = new EBitacoraOperacion();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "token" : "Sesión");
                DataTable DT = Bitacora.AgregarRetDt(Token.IdLicencia, Token.IdUsuario, Sesion.IdSesion, Convert.ToInt32(TipoBitacora), Componente, Valor);
                if (!(DT is null) && DT.Rows.Count > 0)
                {
                    DataRow row = DT.Rows[0];
                    Resultado = new EBitacoraOperacion(row);
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                RegistrarError(Token, Sesion, ex, "LNBitacoraSW.cs");
            }
            return Resultado;
        }

        /// <summary>
        /// It needs the token, the session and the exception, and stores both the message and the
        /// full ToString text with the session id. It swallows its own failures and returns 0 when
        /// nothing was stored.
        /// </summary>
        public static int RegistrarError(EToken Token, ESesion Sesion, Exception ex, string Componente)
        {
            int id = 0;
            try
            {
                if (Token != null && Sesion != null && ex != null)
                    id = Sql.RegistrarError(Token.IdLicencia, Token.IdUsuario, ex.Message, ex.ToString(), Componente, Sesion.IdSesion);
			}
            catch
            {
            }

            return id;
        }
        /// <summary>
        /// Same path as RegistrarError, but the message and stack text are given directly for
        /// errors that are not exceptions. It returns 0 when the token or session is null or the
        /// write fails.
        /// </summary>
        public static int RegistrarErrorPersonalizado(EToken Token, ESesion Sesion, string Error, string PilaError, string Componente)
        {
            int result = 0;
            try
            {
                if (Token != null && Sesion != null)
                    result = Sql.RegistrarError(Token.IdLicencia, Token.IdUsuario, Error, PilaError, Componente, Sesion.IdSesion);
			}
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// Only the token and bitacora are required. Sesion is just passed on to RegistrarError,
        /// which skips recording when it is null. The status enum is stored as an int, and the new
        /// id is returned, or 0.
        /// </summary>
        public static int AgregarBitacoraSW(EToken token, ESesion Sesion, EBitacoraSW bitacora)
        {
            int id = 0;
            try
            {
                if (token != null && bitacora != null)
                    id = BitacoraSW.AgregarBitacoraSW(token.IdLicencia, token.IdUsuario, bitacora.ServicioWeb, bitacora.Metodo, bitacora.Registro, bitacora.IP, (int)bitacora.Estatus);
            }
            catch (Exception ex) { RegistrarError(token, Sesion, ex, "LNBitacoraSW.AgregarBitacoraSW"); }
            return id;
        }
        public static bool ActualizarEstatusBitacora(EToken token, ESesion Sesion, EBitacoraSW bitacora, string respuesta)
        {
            bool actualizado = false;
            try
            {
                if (token != null && bitacora != null)
                    if (BitacoraSW.ActualizarEstatusBitacoraSW(token.IdLicencia, token.IdUsuario, bitacora.IdBitacoraSW, (int)bitacora.Estatus, respuesta))
                        actualizado = true;
            }
            catch (Exception ex) { RegistrarError(token, Sesion, ex, "LNBitacoraSW.ActualizarEstatusBitacora"); }
            return actualizado;
        }
        /// <summary>
        /// Obtiene las Bitacoras de Operacion
        /// </summary>
        public static List<EBitacoraOperacion> ObtenerBitacoraOperacion(EToken token, ESesion Sesion,int IdRol, DateTime FechaInicial, DateTime FechaFinal, ETipoBitacoraOperacion TipoBitacoraOperacion)
        {
            List<EBitacoraOperacion> Lista = new List<EBitacoraOperacion>();
            try
            {
                // Sesion is required here because the query is filtered by Sesion.IdEmpresa along
                // with the role, the date range and the operation type.
                if (token is null || Sesion is null)
                    throw new ArgumentNullException(token is null ? nameof(token) : "Sesión");
                DataTable TablaBitacora = Bitacora.ObtenerBitacoraOperacion(token.IdLicencia, token.IdUsuario,IdRol, Sesion.IdEmpresa, FechaInicial, FechaFinal, Convert.ToInt32(TipoBitacoraOperacion));
                if (TablaBitacora != null && TablaBitacora.Rows.Count > 0)
                    foreach (DataRow DR in TablaBitacora.Rows)
                        Lista.Add(new EBitacoraOperacion(DR));
            }
			catch (ArgumentNullException) { Lista.Clear(); }
			catch (Exception ex) { Lista.Clear(); RegistrarError(token, Sesion, ex, "LNBitacoras.ObtenerBitacoraOperacion"); }
            return Lista;
        }
    }
}
