/*
 * Reads and writes binary records attached to users, such as a profile image, by forwarding to
 * BinariosUsuario with the token's license. Lookups map DataTable rows to EBinariosUsuario. Add
 * and modify turn the data layer's boolean into an EResultado whose message is the file name on
 * success. Exceptions inside each try block are logged through LNBitacoras.RegistrarError and
 * replaced by an empty entity, an empty list or a failed result.
 */
using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios
{
    public static class LNBinariosUsuario
    {
        public static EBinariosUsuario ObtenerPorIdUsuario(EToken Token, ESesion Sesion, int IdUsuario)
        {
            EBinariosUsuario entidad = new EBinariosUsuario();

            try
            {
                // The exception thrown here only reaches the catch, and RegistrarError ignores
                // calls lacking Token or Sesion, so null input silently returns the default
                // entity.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException((Token == null) ? "Token" : "Sesión");

                // The lookup uses the IdUsuario argument, not Token.IdUsuario, so any user under
                // the token's license can be queried. Only the first row is mapped, and no rows
                // yields the default entity.
                var dt = BinariosUsuario.ObtenerPorIdUsuario(IdUsuario, Token.IdLicencia);
                if (dt != null && dt.Rows.Count > 0)
                    entidad = new EBinariosUsuario(dt.Rows[0], "");
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNBinariosUsuario.ObtenerPorIdUsuario");
            }

            return entidad;
        }

        public static List<EBinariosUsuario> Obtener(EToken Token, ESesion Sesion)
        {
            List<EBinariosUsuario> lstBinarios = new List<EBinariosUsuario>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException((Token == null) ? "Token" : "Sesión");

                var tb = BinariosUsuario.Obtener(Token.IdLicencia);
                // The assignment happens after ToList, so a row that fails to map leaves the
                // method returning the earlier empty list, never a partial one.
                if (tb != null && tb.Rows.Count > 0)
                    lstBinarios = tb.AsEnumerable().Select(dr => new EBinariosUsuario(dr, "")).ToList();
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNBinariosUsuario.Obtener");
            }

            return lstBinarios;
        }

        public static EResultado AgregarBinarioPerfilUsuario(EToken Token, ESesion Sesion, byte[] foto, int tipoBinario, string archivo, string ext)
        {
            EResultado entidad = new EResultado();

            try
            {
                // The binary is attached to the calling user, Token.IdUsuario. A null Token fails
                // here and ends in the catch with no log entry, since RegistrarError needs a
                // non-null Token.
                bool ok = BinariosUsuario.AgregarBinarioUsuario(Token.IdLicencia, Token.IdUsuario, ext, archivo, foto, tipoBinario);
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
                    entidad.Info.Mensaje = "Error al modificar la imagen de perfil del usuario";
                }

            }
            catch (Exception ex)
            {
                entidad.Exito = false;
                entidad.Info.Estado = EstadoEntidad.Error;
                entidad.Info.Mensaje = ex.Message;
                // The component label logged here differs from the method name, so searches of the
                // error log for this operation must use this string.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNBinariosUsuario.AgregarImagenPerfilUsuario");
            }

            return entidad;
        }

        public static EResultado ModificarBinarioPerfilUsuario(EToken Token, ESesion Sesion, byte[] foto, int idBinarioUsuario, int tipoBinario, string archivo, string ext)
        {
            EResultado entidad = new EResultado();

            try
            {
                // idBinarioUsuario picks the record to overwrite, while the license and user
                // passed along come from the token.
                bool ok = BinariosUsuario.ModificarBinarioUsuario(Token.IdLicencia, Token.IdUsuario, idBinarioUsuario, ext, archivo, foto, tipoBinario);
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
                    entidad.Info.Mensaje = "Error al modificar la imagen de perfil del usuario";
                }

            }
            catch (Exception ex)
            {
                entidad.Exito = false;
                entidad.Info.Estado = EstadoEntidad.Error;
                entidad.Info.Mensaje = ex.Message;
                // As in the add method, the logged label differs from the method name and is the
                // string to look for in the error log.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNBinariosUsuario.ModificarImagenPerfilUsuario");
            }

            return entidad;
        }

    }
}
