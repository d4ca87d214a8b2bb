/*
 * Provides static calls for reading and changing user records in a per-licence database, covering
 * each user's status, role, password, profile fields, company assignments and permission lists.
 * Every method forwards idLicencia to the Sql helper and either names a stored procedure or sends
 * a constant SQL text, with all varying values passed as typed Sql.Parametro objects. Every method
 * catches any exception and records it through Sql.RegistrarError with the licence, an acting user
 * id or null, the message, the full exception text and a source tag. It then returns a neutral
 * value: false, 0 or an empty DataTable. The class keeps no state between calls, so no method
 * depends on another having run first.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Entity;
using IxdeRex.Entidades;

namespace IxdeRex
{
    public static class Usuarios
    {
        #region INSERTS

        /// <summary>
        /// Runs the AgregarUsuario procedure and reports success as a bool. It returns true only
        /// when the helper returns a non-null table with at least one row. It returns false for a
        /// null table, an empty table or any exception. AgregarUsuarioRetID and AgregarUsuarioRetDT
        /// send the same procedure the same eight parameters and differ only in how they read the
        /// result, so a parameter change belongs in all three.
        /// </summary>
        public static bool AgregarUsuario(int idLicencia, int idUsuario, int idRol, int idStatusUsuario, string usuario, string contrasena, string nombre, string Email,
            bool EsGerente)
        {
            DataTable dtRes = new DataTable();

            try
            {
                // @IdUsuario carries the acting user id passed in, the same id that is logged on
                // error. AgregarUsuarioRetID reads an IdUsuario column back from the first result
                // row.
                dtRes = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarUsuario",
                        new Sql.Parametro("@IdRol", SqlDbType.Int, idRol),
                        new Sql.Parametro("@IdStatusUsuario", SqlDbType.Int, idStatusUsuario),
                        new Sql.Parametro("@Usuario", SqlDbType.NVarChar, usuario),
                        new Sql.Parametro("@Contrasena", SqlDbType.NVarChar, contrasena),
                        new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre),
                        new Sql.Parametro("@Email", SqlDbType.NVarChar, Email),
                        new Sql.Parametro("@EsGerente", SqlDbType.Bit, EsGerente),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                // Only the row count is tested; no column is read, so any row the procedure emits
                // counts as success.
                if (dtRes != null)
                {
                    if (dtRes.Rows.Count > 0)
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so a caller cannot tell a failed insert from a
                // procedure that simply returned no rows.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
                return false;
            }
        }

        /// <summary>
        /// Same insert as AgregarUsuario, but returns the IdUsuario value of the first result row.
        /// Example: a first row whose IdUsuario is 57 returns 57. If that cell holds DBNull,
        /// Convert.ToInt32 throws InvalidCastException, which is caught and logged, and the method
        /// returns 0. A null or empty table also returns 0.
        /// </summary>
        public static int AgregarUsuarioRetID(int idLicencia, int idUsuario, int idRol, int idStatusUsuario, string usuario, string contrasena, string nombre, string Email,
            bool EsGerente)
        {
            DataTable dtRes = new DataTable();
            // 0 is the failure value callers must test for. It survives on every path that does
            // not reach the assignment below.
            int NuevoIdUsuario = 0;

            try
            {
                dtRes = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarUsuario",
                        new Sql.Parametro("@IdRol", SqlDbType.Int, idRol),
                        new Sql.Parametro("@IdStatusUsuario", SqlDbType.Int, idStatusUsuario),
                        new Sql.Parametro("@Usuario", SqlDbType.NVarChar, usuario),
                        new Sql.Parametro("@Contrasena", SqlDbType.NVarChar, contrasena),
                        new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre),
                        new Sql.Parametro("@Email", SqlDbType.NVarChar, Email),
                        new Sql.Parametro("@EsGerente", SqlDbType.Bit, EsGerente),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                if (dtRes != null)
                {
                    // A result without an IdUsuario column makes the indexer throw
                    // ArgumentException, which the catch turns into a logged error and a 0 result.
                    if (dtRes.Rows.Count > 0)
                        NuevoIdUsuario = Convert.ToInt32(dtRes.Rows[0]["IdUsuario"]);
                }
            }
            catch (Exception ex)
            {
                // NuevoIdUsuario is still 0 here, because the conversion either completes in one
                // expression or throws before assigning.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
            }

            return NuevoIdUsuario;
        }

        /// <summary>
        /// Same insert, but hands the procedure's table to the caller unchanged so any returned
        /// column can be read. On an exception the caller gets the empty table created below, which
        /// has no columns or rows. If the helper itself returns null, null is passed on, so callers
        /// should test for both cases.
        /// </summary>
        public static DataTable AgregarUsuarioRetDT(int idLicencia, int idUsuario, int idRol, int idStatusUsuario, string usuario, string contrasena, string nombre, string Email,
            bool EsGerente)
        {
            DataTable dtRes = new DataTable();

            try
            {
                dtRes = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarUsuario",
                        new Sql.Parametro("@IdRol", SqlDbType.Int, idRol),
                        new Sql.Parametro("@IdStatusUsuario", SqlDbType.Int, idStatusUsuario),
                        new Sql.Parametro("@Usuario", SqlDbType.NVarChar, usuario),
                        new Sql.Parametro("@Contrasena", SqlDbType.NVarChar, contrasena),
                        new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre),
                        new Sql.Parametro("@Email", SqlDbType.NVarChar, Email),
                        new Sql.Parametro("@EsGerente", SqlDbType.Bit, EsGerente),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
            }

            return dtRes;
        }

        #endregion

        #region EXISTE

        /// <summary>
        /// Runs ExisteUsuario as a scalar and returns true for any non-null result. The value is
        /// not inspected, so a returned 0 or false would still yield true. An exception yields
        /// false, which a caller cannot tell apart from a name that is absent. Errors are logged
        /// with a null user id because the method receives none.
        /// </summary>
        public static bool ExisteUsuario(int idLicencia, string usuario)
        {
            try
            {
                object objRes = Sql.ObtenerEscalar(idLicencia, "ExisteUsuario",
                        CommandType.StoredProcedure,
                        new Sql.Parametro("@Usuario", SqlDbType.NVarChar, usuario));

                if (objRes != null)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "Usuarios.cs");
                return false;
            }
        }

        /// <summary>
        /// Reads one user's EsPropietario flag with an inline query. It returns false when no row
        /// matches, when the table is null, or on any exception, so false means either not owner or
        /// could not tell. A NULL in the column makes Convert.ToBoolean throw, which also ends in
        /// false.
        /// </summary>
        public static bool EsUsuarioPropietario(int idLicencia, int IdUsuario)
        {
            DataTable dtRes = new DataTable();
            try
            {
                dtRes = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT EsPropietario FROM Usuarios WHERE IdUsuario = @IdUsuario",
                            new Sql.Parametro("@IdUsuario", SqlDbType.NVarChar, IdUsuario));

                // The && short-circuit keeps Rows from being touched on a null table, and only the
                // first row is read.
                if (dtRes != null && dtRes.Rows.Count > 0)
                    return Convert.ToBoolean(dtRes.Rows[0]["EsPropietario"]);
                else
                    return false;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "Usuarios.cs");
                return false;
            }
        }
        #endregion

        #region UPDATES

        public static bool ModificarUsuario(int idLicencia, int idUsuario, int idUsuarioMod, int idRol, int idStatusUsuario, string usuario, string contrasena, 
            string nombre, string Email, bool EsGerente, string ClaveGerente, bool UsaApiDramelin, string ClaveApiDramelin)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarUsuario",
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioMod),
                        new Sql.Parametro("@IdRol", SqlDbType.Int, idRol),
                        new Sql.Parametro("@IdStatusUsuario", SqlDbType.Int, idStatusUsuario),
                        new Sql.Parametro("@Usuario", SqlDbType.NVarChar, usuario),
                        new Sql.Parametro("@Contrasena", SqlDbType.NVarChar, contrasena),
                        new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre),
                        new Sql.Parametro("@Email", SqlDbType.NVarChar, Email),
                        new Sql.Parametro("@EsGerente", SqlDbType.Bit, EsGerente),
                        new Sql.Parametro("@ClaveGerente", SqlDbType.NVarChar, ClaveGerente),
                        new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuario),
                        new Sql.Parametro("@UsaApiDramelin", SqlDbType.Bit, UsaApiDramelin),
                        new Sql.Parametro("@ClaveApiDramelin", SqlDbType.NVarChar, ClaveApiDramelin));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
                return false;
            }

            // Reached only when the call above did not throw.
            return true;
        }

        /// <summary>
        /// Sets the owner flag that EsUsuarioPropietario reads back, targeting idUsuarioMod and
        /// recording idUsuario as the changer. Like the other updates, it returns true unless the
        /// call throws.
        /// </summary>
        public static bool ModificarEsPropietarioUsuario(int idLicencia, int idUsuario, int idUsuarioMod, bool EsPropietario)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarEsPropietarioUsuario",
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioMod),
                        new Sql.Parametro("@EsPropietario", SqlDbType.Bit, EsPropietario),
                        new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
                return false;
            }

            return true;
        }
        public static bool ModificarImagenPerfilUsuario(int idLicencia, int idUsuario, int idUsuarioMod, string UrlImagenPerfil)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarURLUsuario",
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                        new Sql.Parametro("@UrlImagenPerfil", SqlDbType.NVarChar, UrlImagenPerfil),
                        new Sql.Parametro("@IdUsuarioModificar", SqlDbType.Int, idUsuarioMod));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
                return false;
            }

            return true;
        }

        public static bool ModificarNombreUsuario(int idLicencia, int idUsuario, int IdUsuarioCambio, string Nombre)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarNombreUsuario",
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuarioCambio),
                        new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre),
                        new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
                return false;
            }

            return true;
        }

        public static bool ModificarURLUsuario(int idLicencia, int idUsuario, int idUsuarioModificar, string UrlImagenPerfil)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarURLUsuario",
                        new Sql.Parametro("@IdUsuarioModificar", SqlDbType.Int, idUsuarioModificar),
                        new Sql.Parametro("@UrlImagenPerfil", SqlDbType.NVarChar, UrlImagenPerfil),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stores the IdCONTPAQ text for user idUsuarioModificar, using the same acting/target
        /// mapping as the URL methods above. It returns true unless the procedure call throws.
        /// </summary>
        public static bool ModificarIdCONTPAQUsuario(int idLicencia, int idUsuario, int idUsuarioModificar, string IdCONTPAQ)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarIdCONTPAQUsuario",
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                        new Sql.Parametro("@IdUsuarioModificar", SqlDbType.Int, idUsuarioModificar),
                        new Sql.Parametro("@IdCONTPAQ", SqlDbType.NVarChar, IdCONTPAQ));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike the other updates, this sends inline SQL instead of naming a procedure. It writes
        /// the same Email into both the Usuario and Email columns, so afterwards
        /// ObtenerUsuarioPorUsuario finds the user by that address. FechaHoraCambio comes from the
        /// server clock through GETDATE(), not from the client. As in ModificarNombreUsuario, the
        /// argument called IdUsuarioCambio picks the row, and idUsuario is stored as the changer.
        /// </summary>
        public static bool ModificarEmailCONTPAQ(int idLicencia, int idUsuario, int IdUsuarioCambio, string Email)
        {
            try
            {
                // The builder gets one constant string. The statement text never varies between
                // calls; only the parameter values do.
                StringBuilder Consulta = new StringBuilder();
                Consulta.Append(@"UPDATE Usuarios SET
                                                    Usuario = @Email,
		                                            Email = @Email,
		                                            IdUsuarioCambio = @IdUsuarioCambio,
		                                            FechaHoraCambio = GETDATE()
	                                            WHERE IdUsuario = @IdUsuario");

                // @Email appears twice in the statement but is supplied once; SQL Server binds
                // both uses to that single value.
                Sql.EjecutarQuery(idLicencia, Consulta.ToString(), 
                                                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuarioCambio),
                                                    new Sql.Parametro("@Email", SqlDbType.NVarChar, Email),
                                                    new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the fixed status id 2 for user idUsuarioBloquear through ModificarStatusUsuario.
        /// Calling ModificarStatusUsuario(idLicencia, idUsuario, idUsuarioBloquear, 2) sends an
        /// identical request. If the ids in the status table change, this constant has to change
        /// with them.
        /// </summary>
        public static bool BloquearUsuario(int idLicencia, int idUsuario, int idUsuarioBloquear)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarStatusUsuario",
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioBloquear),
                        new Sql.Parametro("@IdStatusUsuario", SqlDbType.Int, 2),
                        new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Identical to BloquearUsuario except that it writes status id 4. Only the constant
        /// differs between the two methods.
        /// </summary>
        public static bool BajaUsuario(int idLicencia, int idUsuario, int idUsuarioBaja)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarStatusUsuario",
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioBaja),
                        new Sql.Parametro("@IdStatusUsuario", SqlDbType.Int, 4),
                        new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
                return false;
            }

            return true;
        }

        /// <summary>
        /// General form of the two methods above. idStatusUsuario is passed through with no check
        /// in this method; ObtenerStatusUsuarios lists the values the status table holds.
        /// </summary>
        public static bool ModificarStatusUsuario(int idLicencia, int idUsuario, int idUsuarioModificar, int idStatusUsuario)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarStatusUsuario",
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioModificar),
                        new Sql.Parametro("@IdStatusUsuario", SqlDbType.Int, idStatusUsuario),
                        new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes IdEmpresaEnUso for user idUsuarioModificar. ObtenerUsuarios,
        /// ObtenerUsuariosPorRol, ObtenerUsuarioPorId and ObtenerUsuarioPorUsuario later return
        /// that value in a column of the same name.
        /// </summary>
        public static bool ModificarIdEmpresaEnUsoUsuario(int idLicencia, int idUsuario, int idUsuarioModificar, int IdEmpresaEnUso)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarIdEmpresaEnUsoUsuario",
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioModificar),
                        new Sql.Parametro("@IdEmpresaEnUso", SqlDbType.Int, IdEmpresaEnUso),
                        new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The new password text reaches ModificarContrasena exactly as received; this method does
        /// not transform it. idUsuarioModificar is the user whose password changes.
        /// </summary>
        public static bool CambiarContrasena(int idLicencia, int idUsuario, int idUsuarioModificar, string contNueva)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarContrasena",
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioModificar),
                        new Sql.Parametro("@Contrasena", SqlDbType.NVarChar, contNueva),
                        new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Moves user idUsuarioModificar to role idRol through ModificarRolUsuario. The permission
        /// queries below look up DetallePermisos by that IdRol, so this call changes their
        /// TienePermiso values for the user.
        /// </summary>
        public static bool AsignarRol(int idLicencia, int idUsuario, int idUsuarioModificar, int idRol)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarRolUsuario",
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioModificar),
                        new Sql.Parametro("@IdRol", SqlDbType.Int, idRol),
                        new Sql.Parametro("@IdUsuarioCambio", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
                return false;
            }

            return true;
        }
        #endregion

        #region SELECTS

        /// <summary>
        /// Returns every user with role and status details, ordered by Usuario. The LEFT JOINs keep
        /// users whose IdRol or IdStatusUsuario has no match, with NULL in the joined columns.
        /// EsVendedor and EsAlmacenista are 1 when any Vendedores or Almacenistas row points at the
        /// user, with no company or Baja filter, unlike ObtenerUsuarioMenu. This is the only select
        /// that also returns UsaApiDramelin, ClaveApiDramelin and IdCONTPAQ. idUsuario is used only
        /// for logging.
        /// </summary>
        public static DataTable ObtenerUsuarios(int idLicencia, int idUsuario)
        {
            DataTable dtUsuarios = new DataTable();
            try
            {
                // In LIKE '@%' the @ is literal text inside a string, not a parameter. A role
                // named '@abc' is shown as '@Permisos x Usuario', while 'Ventas' passes through
                // unchanged; the real name can still be reached through R.IdRol.
                dtUsuarios = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT U.IdUsuario, U.Usuario,  U.Nombre, U.Contrasena, CASE WHEN R.Rol LIKE '@%' THEN '@Permisos x Usuario' ELSE R.Rol END AS Rol,
		                                                            R.IdRol, R.Descripcion, R.Visible, S.StatusUsuario, S.IdStatusUsuario, U.Email, U.EsGerente, U.EsPropietario, U.ClaveGerente,
		                                                            CASE WHEN (SELECT COUNT(*) FROM Vendedores WHERE IdUsuario = U.IdUsuario) > 0 THEN 1 ELSE 0 END AS EsVendedor,
		                                                            CASE WHEN (SELECT COUNT(*) FROM Almacenistas WHERE IdUsuario = U.IdUsuario) > 0 THEN 1 ELSE 0 END AS EsAlmacenista,
		                                                            U.UrlImagenPerfil, U.IdUsuarioAlta, U.FechaHoraAlta, U.IdUsuarioCambio, U.FechaHoraCambio, U.IdEmpresaEnUso,
                                                                    U.UsaApiDramelin, U.ClaveApiDramelin, U.IdCONTPAQ
	                                                            FROM Usuarios U
		                                                            LEFT JOIN Roles R ON R.IdRol = U.IdRol
		                                                            LEFT JOIN StatusUsuarios S ON S.IdStatusUsuario = U.IdStatusUsuario
	                                                            ORDER BY U.Usuario");                
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
            }

            return dtUsuarios;
        }

        public static DataTable ObtenerUsuariosPorRol(int idLicencia, int idUsuario, int IdRol)
        {
            DataTable dtUsuarios = new DataTable();
            try
            {
                dtUsuarios = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT 
                                                                    U.IdUsuario,U.Usuario,U.Nombre,U.Contrasena,CASE WHEN R.Rol LIKE '@%' THEN '@Permisos x Usuario' ELSE R.Rol END AS Rol,
                                                                    R.IdRol,R.Descripcion,R.Visible,S.StatusUsuario,S.IdStatusUsuario,U.Email,u.EsGerente,u.EsPropietario,
                                                                    CASE WHEN(SELECT COUNT(*) FROM Vendedores WHERE IdUsuario = U.IdUsuario) > 0 THEN 1 ELSE 0 END AS EsVendedor,
                                                                    CASE WHEN(SELECT COUNT(*) FROM Almacenistas WHERE IdUsuario = U.IdUsuario) > 0 THEN 1 ELSE 0 END AS EsAlmacenista,
                                                                    u.UrlImagenPerfil,u.IdUsuarioAlta,u.FechaHoraAlta,u.IdUsuarioCambio,u.FechaHoraCambio,U.IdEmpresaEnUso
                                                                FROM Usuarios U
                                                                    LEFT JOIN Roles R ON R.IdRol = U.IdRol
                                                                    LEFT JOIN StatusUsuarios S ON S.IdStatusUsuario = U.IdStatusUsuario
                                                                WHERE U.IdRol = @IdRol
                                                                ORDER BY U.Usuario",
                        new Sql.Parametro("@IdRol", SqlDbType.Int, IdRol));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
            }

            return dtUsuarios;
        }


        /// <summary>
        /// Orden is sent to the procedure as plain text. How it affects the order is decided inside
        /// the procedure.
        /// </summary>
        public static DataTable ObtenerUsuariosOrdenPorASC(int idLicencia, int idUsuario, string Orden)
        {
            DataTable dtUsuarios = new DataTable();
            try
            {
                dtUsuarios = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerUsuariosOrdenPorASC",
                        new Sql.Parametro("@Orden", SqlDbType.NVarChar, Orden));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
            }

            return dtUsuarios;
        }

        /// <summary>
        /// No parameters reach the procedure; idUsuario only tags a logged error. The caller gets
        /// the empty table if the call throws.
        /// </summary>
        public static DataTable ObtenerUsuariosGerentes(int idLicencia, int idUsuario)
        {
            DataTable dtUsuarios = new DataTable();
            try
            {
                dtUsuarios = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerUsuariosGerentes");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
            }

            return dtUsuarios;
        }

        /// <summary>
        /// The helper's table is returned without a null check. Only the exception path guarantees
        /// a non-null, empty table.
        /// </summary>
        public static DataTable ObtenerStatusUsuarios(int idLicencia, int idUsuario)
        {
            try
            {
                DataTable dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerStatusUsuarios");

                return dt;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");

                return new DataTable();
            }
        }

        public static DataTable ObtenerPermisosDeAcceso(int idLicencia, int idUsuario)
        {
            try
            {
                DataTable dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerPermisosPorUsuarioPorTipo",
                                                 new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                                 new Sql.Parametro("@TipoPermiso", SqlDbType.Int, 1));

                return dt;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
                return new DataTable();
            }
        }

        /// <summary>
        /// Same call shape as ObtenerPermisosDeAcceso, but against
        /// ObtenerPermisosPorUsuarioPorTipoApp, also with type 1.
        /// </summary>
        public static DataTable ObtenerPermisosDeAccesoApp(int idLicencia, int idUsuario)
        {
            try
            {
                DataTable dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerPermisosPorUsuarioPorTipoApp",
                                                 new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                                 new Sql.Parametro("@TipoPermiso", SqlDbType.Int, 1));

                return dt;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
                return new DataTable();
            }
        }

        /// <summary>
        /// Scalar check through ObtenerSolicitarCambioContrasena. Any non-null result gives true
        /// whatever its value; null or an exception gives false. Errors are logged with a null user
        /// id.
        /// </summary>
        public static bool SolicitarCambioContrasena(int idLicencia, int idUsuario)
        {
            try
            {
                object objRes = Sql.ObtenerEscalar(idLicencia, "ObtenerSolicitarCambioContrasena",
                        CommandType.StoredProcedure,
                        new Sql.Parametro("@IdUsuario", SqlDbType.NVarChar, idUsuario));

                if (objRes != null)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "Usuarios.cs");
                return false;
            }
        }

        /// <summary>
        /// Returns one user's row with the joined role and status columns and the vendor and
        /// warehouse flags, like ObtenerUsuarios but without the Dramelin fields and IdCONTPAQ. An
        /// unknown id gives an empty table, the same as a failure.
        /// </summary>
        public static DataTable ObtenerUsuarioPorId(int idLicencia, int idUsuario)
        {
            try
            {
                DataTable dtUsuario = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT U.IdUsuario, U.Contrasena, U.Contrasena, U.Usuario, U.Nombre, CASE WHEN R.Rol LIKE '@%' THEN '@Permisos x Usuario' ELSE R.Rol END AS Rol,
		                                                                        R.IdRol, R.Descripcion, R.Visible, S.StatusUsuario, S.IdStatusUsuario, U.Email, U.EsGerente, U.ClaveGerente, U.EsPropietario,
		                                                                        CASE WHEN (SELECT COUNT(*) FROM Vendedores WHERE IdUsuario = U.IdUsuario) > 0 THEN 1 ELSE 0 END AS EsVendedor,
		                                                                        CASE WHEN (SELECT COUNT(*) FROM Almacenistas WHERE IdUsuario = U.IdUsuario) > 0 THEN 1 ELSE 0 END AS EsAlmacenista,
		                                                                        U.UrlImagenPerfil, U.IdUsuarioAlta, U.FechaHoraAlta, U.IdUsuarioCambio, U.FechaHoraCambio, U.IdEmpresaEnUso
	                                                                        FROM Usuarios U
		                                                                        LEFT JOIN Roles R ON R.IdRol = U.IdRol
		                                                                        LEFT JOIN StatusUsuarios S ON S.IdStatusUsuario = U.IdStatusUsuario
	                                                                        WHERE IdUsuario = @IdUsuario
	                                                                        ORDER BY U.Usuario",
                            new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return dtUsuario;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.cs");
                return new DataTable();
            }
        }


        /// <summary>
        /// Looks a user up by the Usuario column, the column ModificarEmailCONTPAQ overwrites with
        /// an email. TOP 1 has no ORDER BY, so if several rows share the name, SQL Server may
        /// return any one of them. Errors are logged with a null user id and a method-level tag.
        /// </summary>
        public static DataTable ObtenerUsuarioPorUsuario(int idLicencia, string Usuario)
        {
            try
            {
                DataTable dtUsuario = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT TOP 1
	                                                                            U.IdUsuario, 
	                                                                            U.Contrasena, 
	                                                                            U.Usuario, 
	                                                                            U.Nombre, 
	                                                                            CASE WHEN R.Rol LIKE '@%' THEN '@Permisos x Usuario' ELSE R.Rol END AS Rol,
	                                                                            R.IdRol, 
	                                                                            R.Descripcion, 
	                                                                            R.Visible, 
	                                                                            S.StatusUsuario, 
	                                                                            S.IdStatusUsuario,
	                                                                            U.Email, 
	                                                                            u.EsGerente, 
	                                                                            u.EsPropietario, 
	                                                                            CASE WHEN (SELECT COUNT(*) FROM Vendedores WHERE IdUsuario = U.IdUsuario) > 0 THEN 1 ELSE 0 END AS EsVendedor,
	                                                                            CASE WHEN (SELECT COUNT(*) FROM Almacenistas WHERE IdUsuario = U.IdUsuario) > 0 THEN 1 ELSE 0 END AS EsAlmacenista,
	                                                                            u.UrlImagenPerfil,
	                                                                            u.IdUsuarioAlta,
	                                                                            u.FechaHoraAlta,
	                                                                            u.IdUsuarioCambio,
	                                                                            u.FechaHoraCambio,
	                                                                            u.IdEmpresaEnUso
                                                                            FROM Usuarios U
	                                                                            LEFT JOIN Roles R ON R.IdRol = U.IdRol
	                                                                            LEFT JOIN StatusUsuarios S ON S.IdStatusUsuario = U.IdStatusUsuario
                                                                            WHERE Usuario = @Usuario",
                            new Sql.Parametro("@Usuario", SqlDbType.NVarChar, Usuario));

                return dtUsuario;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "Usuarios.ObtenerUsuarioPorUsuario");
                return new DataTable();
            }
        }

        /// <summary>
        /// Returns one row for user IdUsuarioObtener with role, manager and owner flags and the
        /// profile image; IdUsuario is used only when logging. Here EsVendedor and EsAlmacenista
        /// depend on IdEmpresa. Each is 1 only when the user has a Vendedores or Almacenistas row
        /// with Baja = 0 whose almacén belongs to that company.
        /// </summary>
        public static DataTable ObtenerUsuarioMenu(int idLicencia, int IdUsuario, int IdEmpresa, int IdUsuarioObtener)
        {
            try
            {
                // The derived tables can match a user more than once: two active vendor rows in
                // company 5 join into two result rows. TOP 1 keeps one, and because both rows
                // carry EsVendedor 1 the flags are unaffected. The filter on e.IdEmpresa drops
                // vendor rows whose almacén or company failed to join, so the inner LEFT JOINs
                // behave like inner joins.
                DataTable dtUsuario = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT TOP 1
                                                                                U.IdUsuario, U.Usuario, CASE WHEN R.Rol LIKE '@%' THEN '@Permisos x Usuario' ELSE R.Rol END AS Rol,
		                                                                        U.EsGerente, U.EsPropietario,
		                                                                        CASE WHEN V.IdVendedor IS NOT NULL THEN 1 ELSE 0 END AS EsVendedor,
		                                                                        CASE WHEN A.IdAlmacenista IS NOT NULL THEN 1 ELSE 0 END AS EsAlmacenista,
		                                                                        U.UrlImagenPerfil
	                                                                        FROM Usuarios U
		                                                                        LEFT JOIN Roles R ON R.IdRol = U.IdRol
		                                                                        LEFT JOIN StatusUsuarios S ON S.IdStatusUsuario = U.IdStatusUsuario
																				LEFT JOIN (
																									SELECT    
																										V.IdVendedor, 
																										V.IdUsuario
																									FROM dbo.Vendedores V
																										LEFT JOIN dbo.Almacenes A ON A.IdAlmacen = V.IdAlmacen
																										LEFT JOIN dbo.Empresas e ON A.IdEmpresa = e.IdEmpresa
																									WHERE e.IdEmpresa = @IdEmpresa AND V.Baja = 0
																								) V ON V.IdUsuario = U.IdUsuario
																									LEFT JOIN (
																									SELECT     
																										a.IdAlmacenista, 
																										a.IdUsuario
																									FROM dbo.Almacenistas a
																										LEFT JOIN dbo.Almacenes alm ON alm.IdAlmacen = a.IdAlmacen
																										JOIN dbo.Empresas e ON e.IdEmpresa = alm.IdEmpresa
																									WHERE e.IdEmpresa = @IdEmpresa AND a.Baja = 0
																								) A ON A.IdUsuario = U.IdUsuario
	                                                                        WHERE U.IdUsuario = @IdUsuario",
                            new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuarioObtener),
                            new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));

                return dtUsuario;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, IdUsuario, ex.Message, ex.ToString(), "Usuarios.ObtenerUsuarioMenu");
                return new DataTable();
            }
        }

        /// <summary>
        /// Lists app permissions of type 'Permitir' whose Referencia equals Pantalla. TienePermiso
        /// is 1 when DetallePermisos holds a row for that permission and role. The role comes from
        /// the IdRol argument and is not looked up from idUsuario, which only tags errors. Errors
        /// are logged under the tag "Permisos.cs".
        /// </summary>
        public static DataTable ObtenerPermisosOperacionAppPorPantalla(int idLicencia, int idUsuario, int IdRol, string Pantalla)
        {            
            try
            {
                // D.IdRol = @IdRol sits in the ON clause so that permissions the role lacks still
                // appear with TienePermiso 0. Moved to WHERE, the condition would drop those rows
                // and only granted permissions would come back.
                DataTable dtPermisos = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT P.IdPermiso, P.Nombre, P.Permiso, P.Descripcion, P.IdPermisoBase, P.Orden,
                                P.Referencia, CASE WHEN D.IdDetallePermiso IS NULL THEN 0 ELSE 1 END AS TienePermiso,
                                P.Visible
                            FROM Permisos P
	                            INNER JOIN TiposPermisos T ON T.IdTipoPermiso = P.IdTipoPermiso
	                            LEFT JOIN DetallePermisos D ON D.IdPermiso = P.IdPermiso AND D.IdRol = @IdRol
                            WHERE
	                            T.Nombre = 'Permitir'
	                            AND P.Referencia = @Referencia
	                            AND P.App = 1
                        ", new Sql.Parametro("@IdRol", SqlDbType.Int, IdRol),
                        new Sql.Parametro("@Referencia", SqlDbType.NVarChar, Pantalla));

                return dtPermisos;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Permisos.cs");
                return new DataTable();
            }

        }

        /// <summary>
        /// Covers every screen instead of one Referencia and finds the role from the user's IdRol
        /// with a subquery. The type filter, App = 1 and the TienePermiso rule match
        /// ObtenerPermisosOperacionAppPorPantalla.
        /// </summary>
        public static DataTable ObtenerPermisosOperacionApp(int idLicencia, int idUsuario)
        {
            try
            {
                // If no user has @IdUsuario, the subquery yields NULL and the equality is never
                // true. Every permission then comes back with TienePermiso 0 instead of an error.
                DataTable dtPermisos = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT P.IdPermiso, P.Nombre, P.Permiso, P.Descripcion, P.IdPermisoBase, P.Orden,
                                P.Referencia, CASE WHEN D.IdDetallePermiso IS NULL THEN 0 ELSE 1 END AS TienePermiso,
                                P.Visible
                            FROM Permisos P
	                            INNER JOIN TiposPermisos T ON T.IdTipoPermiso = P.IdTipoPermiso
	                            LEFT JOIN DetallePermisos D ON D.IdPermiso = P.IdPermiso AND D.IdRol = (SELECT IdRol FROM Usuarios WHERE IdUsuario = @IdUsuario)
                            WHERE
	                            T.Nombre = 'Permitir'	                            
	                            AND P.App = 1
                        ", new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return dtPermisos;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Permisos.cs");
                return new DataTable();
            }
        }

        /// <summary>
        /// Returns all columns of Permisos, DetallePermisos and TiposPermisos for app permissions
        /// whose Referencia is 'AppVR', of any type, and adds TP.Nombre as TipoPermiso plus the
        /// TienePermiso flag. Because TiposPermisos is LEFT JOINed, permissions with no matching
        /// type are kept with TipoPermiso NULL. The role is resolved from the user as in
        /// ObtenerPermisosOperacionApp, so an unknown user gives TienePermiso 0 throughout.
        /// </summary>
        public static DataTable ObtenerPermisosAppVR(int idLicencia, int idUsuario)
        {
            try
            {
                DataTable dtPermisos = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT *, TP.Nombre TipoPermiso, CASE WHEN D.IdDetallePermiso IS NULL THEN 0 ELSE 1 END AS TienePermiso
                            FROM Permisos P
	                            LEFT JOIN DetallePermisos D ON D.IdPermiso = P.IdPermiso AND D.IdRol = (SELECT IdRol FROM Usuarios WHERE IdUsuario = @IdUsuario)
                                LEFT JOIN TiposPermisos TP ON TP.IdTipoPermiso = P.IdTipoPermiso
                            WHERE
	                            P.Referencia = 'AppVR'	                            
	                            AND P.App = 1
                        ", new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return dtPermisos;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Permisos.cs");
                return new DataTable();
            }
        }
        #endregion

        #region USUARIOS-EMPRESAS
        /// <summary>
        /// PERMITE AGREGAR UN USUARIO A UNA EMPRESA Y DEVUELVE EL ID DEL REGISTRO AGREGADO
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdUsuarioAgregar"></param>
        /// <param name="IdEmpresa"></param>
        /// <returns></returns>
        public static DataTable AgregarUsuarioEmpresa(int idLicencia, int idUsuario, int IdUsuarioAgregar, int? IdEmpresa)
        {
            // On an exception the caller gets this empty table. A null from the helper is passed
            // on as null. The column that carries the new record's id is set by the
            // AgregarUsuarioEmpresa procedure.
            DataTable dtRes = new DataTable();

            try
            {                
                dtRes = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarUsuarioEmpresa",
                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                        new Sql.Parametro("@IdUsuarioAgregar", SqlDbType.Int, IdUsuarioAgregar),
                        new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.AgregarUsuarioEmpresa");
            }

            return dtRes;
        }

        /// <summary>
        /// PERMITE ELIMINAR LA ASIGNACIÓN DE USUARIO-EMPRESA
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdUsuarioEmpresa"></param>
        /// <returns></returns>
        public static bool EliminarUsuarioEmpresa(int idLicencia, int idUsuario, int IdUsuarioEmpresa)
        {
            // Starts false so that an exception leaves the method reporting failure.
            bool Resultado = false;

            try
            {
                // The delete runs through ObtenerEscalar instead of EjecutarSP so that the
                // procedure's returned value can be tested; a non-null scalar counts as success.
                // Only IdUsuarioEmpresa reaches the procedure, and idUsuario is used only for
                // logging.
                object objRes = Sql.ObtenerEscalar(idLicencia, "EliminarUsuarioEmpresa",
                        CommandType.StoredProcedure,
                        new Sql.Parametro("@IdUsuarioEmpresa", SqlDbType.Int, IdUsuarioEmpresa));

                if (objRes != null)
                    Resultado = true;
                else
                    Resultado = false;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.EliminarUsuarioEmpresa");
            }

            return Resultado;
        }

        /// <summary>
        /// PERMITE OBTENER TODOS LOS USUARIOS-EMPRESAS
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <returns></returns>
        public static DataTable ObtenerUsuariosEmpresas(int idLicencia, int idUsuario)
        {
            // The procedure receives no parameters and returns every assignment. The empty table
            // is returned if the call throws.
            DataTable dtUsuariosEmpresas = new DataTable();

            try
            {                
                dtUsuariosEmpresas = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerUsuariosEmpresas");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.ObtenerUsuariosEmpresas");
            }

            return dtUsuariosEmpresas;
        }

        /// <summary>
        /// PERMITE OBTENER UN LISTADO DE LOS USUARIOS-EMPRESAS POR USUARIO
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdUsuarioObtener"></param>
        /// <returns></returns>
        public static DataTable ObtenerUsuariosEmpresasPorUsuario(int idLicencia, int idUsuario, int IdUsuarioObtener)
        {
            DataTable dtUsuariosEmpresas = new DataTable();

            try
            {
                // IdUsuarioObtener, not the acting idUsuario, is the user whose assignments are
                // listed, and it is sent as @IdUsuario.
                dtUsuariosEmpresas = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerUsuariosEmpresasPorUsuario",
                            new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuarioObtener));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.ObtenerUsuariosEmpresasPorUsuario");
            }

            return dtUsuariosEmpresas;
        }

        /// <summary>
        /// PERMITE OBTENER EL REGISTRO DE USUARIO-EMPRESA
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdUsuarioEmpresa"></param>
        /// <returns></returns>
        public static DataTable ObtenerUsuarioEmpresa(int idLicencia, int idUsuario, int IdUsuarioEmpresa)
        {
            DataTable dtUsuariosEmpresas = new DataTable();
            try
            {
                // Reads one assignment row directly by key. An unknown IdUsuarioEmpresa gives an
                // empty table, as does an exception, so callers should check Rows.Count to tell
                // whether a row was found.
                dtUsuariosEmpresas = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM UsuariosEmpresas WHERE IdUsuarioEmpresa = @IdUsuarioEmpresa",
                                                    new Sql.Parametro("@IdUsuarioEmpresa", SqlDbType.Int, IdUsuarioEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Usuarios.ObtenerUsuarioEmpresa");
            }

            return dtUsuariosEmpresas;
        }
        #endregion
    }
}
