/*
 * Provides read, insert and update operations on binary attachments of route-visit notes for
 * callers holding an EToken and ESesion, forwarding each call to BinariosNotasRutasVisitas with
 * the token's license. Reads map the returned DataTable rows to EBinariosNotasVisitas, and writes
 * wrap the data layer's boolean outcome in an EResultado. Exceptions raised inside each method's
 * try block go to LNBitacoras.RegistrarError and are replaced by an empty entity, an empty list or
 * a failed result.
 */
using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios
{
    public static class LNBinariosNotasRutasVisitas
    {
        public static EBinariosNotasVisitas ObtenerPorIdNotaRutaVisita(EToken Token, ESesion Sesion, int idNotaRutaVisita)
        {
            EBinariosNotasVisitas entidad = new EBinariosNotasVisitas();

            try
            {
                // The exception thrown here only reaches the catch below, and RegistrarError
                // writes nothing unless both Token and Sesion are non-null, so the caller just
                // gets the default entity and no log entry.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException((Token == null) ? "Token" : "Sesión");

                var dt = BinariosNotasRutasVisitas.ObtenerPorIdNotaRutaVisita(idNotaRutaVisita, Token.IdLicencia);
                // Only the first row is mapped. A null table or zero rows leaves the
                // default-constructed entity, which the caller cannot tell apart from a failed
                // query.
                if (dt != null && dt.Rows.Count > 0)
                    entidad = new EBinariosNotasVisitas(dt.Rows[0], "");
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNBinariosNotasRutasVisitas.ObtenerPorIdNotaRutaVisita");
            }

            return entidad;
        }

        public static List<EBinariosNotasVisitas> Obtener(EToken Token, ESesion Sesion)
        {
            List<EBinariosNotasVisitas> lstBinarios = new List<EBinariosNotasVisitas>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException((Token == null) ? "Token" : "Sesión");

                var tb = BinariosNotasRutasVisitas.Obtener(Token.IdLicencia);
                // The list is replaced only after ToList completes, so if mapping any row throws,
                // the method returns the original empty list rather than a partial one.
                if (tb != null && tb.Rows.Count > 0)
                    lstBinarios = tb.AsEnumerable().Select(dr => new EBinariosNotasVisitas(dr, "")).ToList();
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNBinariosNotasRutasVisitas.Obtener");
            }

            return lstBinarios;
        }

        public static EResultado AgregarBinarioNotaRutaVisita(EToken Token, ESesion Sesion, int idNotaRutaVisita, byte[] foto, int tipoBinario, string archivo, string ext)
        {
            EResultado entidad = new EResultado();

            try
            {
                // The owning user comes from Token.IdUsuario, not from a parameter. The data call
                // takes ext, archivo, foto in a different order than this method's signature.
                // Token is used here without a null check, so a null Token ends in the catch with
                // a failed result and no log entry.
                bool ok = BinariosNotasRutasVisitas.AgregarBinarioNotaRutaVisita(Token.IdLicencia, idNotaRutaVisita, Token.IdUsuario, ext, archivo, foto, tipoBinario);
                if (ok)
                {
                    entidad.Exito = true;
                    entidad.Info.Estado = EstadoEntidad.Correcto;
                    // On success the message carries the file name back to the caller instead of a
                    // status text.
                    entidad.Info.Mensaje = archivo;
                }
                else
                {
                    entidad.Exito = false;
                    entidad.Info.Estado = EstadoEntidad.Error;
                    entidad.Info.Mensaje = "Error al agregar el binario de la nota";
                }
            }
            catch (Exception ex)
            {
                entidad.Exito = false;
                entidad.Info.Estado = EstadoEntidad.Error;
                // The caller sees only the exception message, while RegistrarError stores the full
                // ex.ToString() text.
                entidad.Info.Mensaje = ex.Message;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNBinariosNotasRutasVisitas.AgregarBinarioNotaRutaVisita");
            }

            return entidad;
        }

        public static EResultado ModificarBinarioNotaRutaVisita(EToken Token, ESesion Sesion, byte[] foto, int idBinarioGastosArchivos, int tipoBinario, string archivo, string ext)
        {
            EResultado entidad = new EResultado();

            try
            {
                // idBinarioGastosArchivos selects the stored binary to overwrite. The license and
                // the user stamped on the change both come from the token.
                bool ok = BinariosNotasRutasVisitas.ModificarBinarioNotaRutaVisita(Token.IdLicencia, Token.IdUsuario, idBinarioGastosArchivos, ext, archivo, foto, tipoBinario);
                if (ok)
                {
                    entidad.Exito = true;
                    entidad.Info.Estado = EstadoEntidad.Correcto;
                    entidad.Info.Mensaje = archivo;
                }
                else
                {
                    entidad.Exito = false;
                    entidad.Info.Estado = EstadoEntidad.Error;
                    entidad.Info.Mensaje = "Error al modificar el binario de la nota";
                }
            }
            catch (Exception ex)
            {
                entidad.Exito = false;
                entidad.Info.Estado = EstadoEntidad.Error;
                entidad.Info.Mensaje = ex.Message;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNBinariosNotasRutasVisitas.ModificarBinarioNotaRutaVisita");
            }

            return entidad;
        }

    }
}
