/*
 * Reads and changes role records for a license through the Sql helper, using stored procedures or
 * inline parameterized queries. Each method wraps one database call and catches any exception. It
 * logs the exception with RegistrarError under the given license, user and this file's name, then
 * returns a fallback instead of throwing: an empty table, false, null or 0. Callers therefore
 * cannot tell a failed call from an empty or negative result except through the error log.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static class Roles
    {
        public static DataTable ObtenerRoles(int idLicencia, int idUsuario, bool soloVisibles)
        {
            DataTable retorna;
            try
            {
                retorna = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerRoles",
                    new Sql.Parametro("@SoloVisibles", SqlDbType.Bit, soloVisibles)
                    );
            }
            catch (Exception ex)
            {
                // A failure yields a new DataTable with no columns or rows rather than null.
                retorna = new DataTable();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Roles.cs");
            }
            return retorna;
        }

        /// <summary>
        /// The bool reports only whether EjecutarSP threw; true is returned whenever the call
        /// completes without an exception.
        /// </summary>
        public static bool AgregarRol(int idLicencia, int idUsuario, string rol, string descripcion, bool visible)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarRol",
                    new Sql.Parametro("@Rol", SqlDbType.NVarChar, rol),
                    new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, descripcion),
                    new Sql.Parametro("@Visible", SqlDbType.Bit, visible)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Roles.cs");
                return false;
            }
            return true;
        }

        /// <summary>
        /// As with AgregarRol, false means an exception was caught and logged.
        /// </summary>
        public static bool EliminarRol(int idLicencia, int idUsuario, int idRol)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "EliminarRol",
                    new Sql.Parametro("@IdRol", SqlDbType.Int, idRol)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Roles.cs");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same pattern as AgregarRol: true unless EjecutarSP throws.
        /// </summary>
        public static bool ModificarRol(int idLicencia, int idUsuario, int idRol, string rol, string descripcion, bool visible)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarRol",
                    new Sql.Parametro("@IdRol", SqlDbType.Int, idRol),
                    new Sql.Parametro("@Rol", SqlDbType.NVarChar, rol),
                    new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, descripcion),
                    new Sql.Parametro("@Visible", SqlDbType.NVarChar, visible)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Roles.cs");
                return false;
            }
            return true;
        }

        public static bool ExisteRol(int idLicencia, int idUsuario, string Rol)
        {
            try
            {
                // Existence is decided by whether the ExisteRol procedure's scalar is non-null. An
                // exception also gives false, so an error looks the same as a missing role.
                return (Sql.ObtenerEscalar(idLicencia, "ExisteRol", CommandType.StoredProcedure,
                    new Sql.Parametro("@Rol", SqlDbType.NVarChar, Rol)) != null);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Roles.cs");
                return false;
            }
        }

        public static int? ObtenerIdRolPorNombreRol(int idLicencia, int idUsuario, string rol)
        {
            try
            {
                // The (int?) cast unboxes an int or turns a null reference into null. Any other
                // result type, such as DBNull, throws InvalidCastException and ends in the logged
                // null return.
                return (int?)Sql.ObtenerEscalar(idLicencia, "SELECT IdRol FROM Roles WHERE Rol = @Rol", CommandType.Text,
                    new Sql.Parametro("@Rol", SqlDbType.NVarChar, rol));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Roles.cs");
                return null;
            }
        }

        public static int ObtenerIdRolPorIdUsuario(int idLicencia, int idUsuario, int idUsuarioBuscado)
        {
            try
            {
                // Unlike the by-name lookup, this casts to a non-nullable int, so a null scalar
                // throws and is logged. Callers see 0 both for a user with no result and for any
                // error.
                return (int)Sql.ObtenerEscalar(idLicencia, "SELECT IdRol FROM Usuarios WHERE IdUsuario = @IdUsuario ", CommandType.Text,
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioBuscado));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Roles.cs");
                return 0;
            }
        }
    }
}
