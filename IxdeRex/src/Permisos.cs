/*
 * Wraps the permission reads and writes against the database behind static methods. Each method
 * passes its license id and SQL (a stored procedure name or inline text) with typed parameters to
 * the Sql helper. Every method catches any exception, logs it through Sql.RegistrarError tagged
 * with this file name, and returns false or an empty DataTable, so callers never see an exception.
 * Role grants live in DetallePermisos rows keyed by role, permission and optional company and
 * warehouse. Report permissions are ordinary Permisos rows whose Permiso code is built as
 * "Reporte_" plus the report id.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class Permisos
    {
        #region Métodos

        /// <summary>
        /// Grants a permission to a role, optionally scoped to a company and warehouse; idUsuario
        /// is used only when logging an error, and true means only that no exception was thrown.
        /// </summary>
        public static bool AgregarDetallePermiso(int idLicencia, int idUsuario, int idRol, int idPermiso, int? idEmpresa, int? idAlmacen)
        {
            try
            {
                Sql.EjecutarSP(
                    idLicencia,
                    "AgregarDetallePermiso",
                    new Sql.Parametro("@IdRol", SqlDbType.Int, idRol),
                    new Sql.Parametro("@IdPermiso", SqlDbType.Int, idPermiso),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen)
                );

                // Reached only when EjecutarSP returned without throwing; the procedure's own
                // outcome is not inspected.
                return true;
            }
            catch(Exception ex)
            {
                // Logging happens before returning false, so a failure is recorded even though the
                // caller only sees the boolean.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Permisos.cs");

                return false;
            }
        }

        /// <summary>
        /// Removes one role grant using the same four keys AgregarDetallePermiso takes, so a grant
        /// added with a company or warehouse scope must be removed with that same scope.
        /// </summary>
        public static bool EliminarDetallePermiso(int idLicencia, int idUsuario, int idRol, int idPermiso, int? idEmpresa, int? idAlmacen)
        {
            try
            {
                Sql.EjecutarSP(
                    idLicencia, 
                    "EliminarDetallePermiso",
                    new Sql.Parametro("@IdRol", SqlDbType.Int, idRol),
                    new Sql.Parametro("@IdPermiso", SqlDbType.Int, idPermiso),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen)
                );

               return true;
            }

            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Permisos.cs");

                return false;
            }
        }

        /// <summary>
        /// Removes a role's grants in one call by passing only the role id to the procedure.
        /// </summary>
        public static bool EliminarPermisosPorRol(int idLicencia, int idUsuario, int idRol)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "EliminarPermisosPorRol",
                new Sql.Parametro("@IdRol", SqlDbType.Int, idRol)
            );

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Permisos.cs");

                return false;
            }

        }

        /// <summary>
        /// The only method here that receives no user id, so its error log passes null in that
        /// position.
        /// </summary>
        public static bool ModificarPermisoEmpresa(int idLicencia, String Nombre)
        {
            try
            {
                Sql.EjecutarSP(
                    idLicencia, 
                    "ModificarPermisoEmpresa",
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre)
                );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "Permisos.cs");

                return false;
            }
        }

        /// <summary>
        /// Checks a grant by numeric permission id; true only when ObtenerEscalar returns a
        /// non-null value, and any exception also yields false, so a failed lookup denies rather
        /// than allows.
        /// </summary>
        public static bool ValidaPermiso(int idLicencia, int idUsuario, int idRol, int idPermiso, int idTipoPermiso, int? idEmpresa, int? idAlmacen)
        {
            try
            {
                var res = Sql.ObtenerEscalar(
                    idLicencia,
                    "ValidaPermisoPorIdPermiso",
                    CommandType.StoredProcedure,
                    new Sql.Parametro("@IdRol",         SqlDbType.Int, idRol),
                    new Sql.Parametro("@IdPermiso",     SqlDbType.Int, idPermiso),
                    new Sql.Parametro("@IdTipoPermiso", SqlDbType.Int, idTipoPermiso),
                    new Sql.Parametro("@IdEmpresa",     SqlDbType.Int, idEmpresa),
                    new Sql.Parametro("@IdAlmacen",     SqlDbType.Int, idAlmacen)
                );
                // Only null versus non-null matters; the returned value itself is never examined.
                return res != null;
            }
            catch (Exception ex)
            {

                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Permisos.cs");
                return false;
            }
        }

        /// <summary>
        /// Checks a grant by permission code instead of id, limited to permissions flagged Web = 1;
        /// idTipoPermiso defaults to 2 and the company and warehouse scope default to unscoped.
        /// </summary>
        public static bool ValidaPermisoWeb(int idLicencia, int idUsuario,  int idRol, string permiso, int idTipoPermiso = 2, int? idEmpresa = null, int? idAlmacen = null)
        {
            try
            {
                // ISNULL on both sides makes null and 0 equivalent, e.g. idEmpresa = null matches
                // rows whose IdEmpresa is NULL or 0, while idEmpresa = 5 matches only IdEmpresa =
                // 5.
                var res = Sql.ObtenerEscalar(
                    idLicencia, 
                    @"SELECT D.IdDetallePermiso
                        FROM DetallePermisos D
							LEFT JOIN Permisos P ON P.IdPermiso = D.IdPermiso
                        WHERE IdRol = @IdRol
							AND P.Permiso = @Permiso
							AND P.IdTipoPermiso = @IdTipoPermiso
							AND ISNULL(IdEmpresa, 0) = ISNULL(@IdEmpresa, 0)
							AND ISNULL(IdAlmacen, 0) = ISNULL(@IdAlmacen, 0)
							AND Web = 1",
                    CommandType.Text,
                    new Sql.Parametro("@IdRol",         SqlDbType.Int,      idRol),
                    new Sql.Parametro("@Permiso",       SqlDbType.NVarChar, permiso),
                    new Sql.Parametro("@IdTipoPermiso", SqlDbType.Int,      idTipoPermiso),
                    new Sql.Parametro("@IdEmpresa",     SqlDbType.Int,      idEmpresa),
                    new Sql.Parametro("@IdAlmacen",     SqlDbType.Int,      idAlmacen)
                );
                // Same rule as ValidaPermiso: any non-null scalar counts as granted.
                return res != null;
            }
            catch (Exception ex)
            {

                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Permisos.cs");
                return false;
            }
        }

        /// <summary>
        /// Overload taking the base permission's numeric id; the string overload below calls a
        /// different procedure.
        /// </summary>
        public static DataTable ObtenerPermisosPorPermisoBase(int idLicencia, int idUsuario, int idPermisoBase)
        {
            try
            {
                return Sql.ObtenerDTDesdeSP(
                    idLicencia, 
                    "ObtenerPermisosPorIdPermisoBase",
                    new Sql.Parametro("@IdPermisoBase", SqlDbType.Int, idPermisoBase)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Permisos.cs");
                // An empty table is also what a query with no rows could look like, so callers
                // cannot tell a failure from no data without reading the error log.
                return new DataTable();
            }
        }

        public static DataTable ObtenerTiposPermisos(int idLicencia, int idUsuario)
        {
            try
            {
                // Runs inline SQL with no parameters and returns every column of TiposPermisos.
                return Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM TiposPermisos");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Permisos.cs");
                return new DataTable();
            }
        }

        /// <summary>
        /// Same shape as the id overload, but filters by the base permission's code through its own
        /// stored procedure.
        /// </summary>
        public static DataTable ObtenerPermisosPorPermisoBase(int idLicencia, int idUsuario, string permisoBase)
        {
            try
            {
                return Sql.ObtenerDTDesdeSP(
                    idLicencia, 
                    "ObtenerPermisosPorPermisoBase",
                    new Sql.Parametro("@PermisoBase", SqlDbType.NVarChar, permisoBase)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Permisos.cs");
                return new DataTable();
            }
        }

        /// <summary>
        /// The company and warehouse arguments are nullable and are passed through unchanged to the
        /// procedure.
        /// </summary>
        public static DataTable ObtenerPermisosValidosPorRolYTipo(int idLicencia, int idUsuario, int idTipo, int idRol, int? idEmpresa, int? idAlmacen)
        {
            try
            {
                return Sql.ObtenerDTDesdeSP(
                    idLicencia, 
                    "ObtenerPermisosValidosPorRolYTipo",
                    new Sql.Parametro("@IdTipoPermiso", SqlDbType.Int, idTipo),
                    new Sql.Parametro("@IdRol", SqlDbType.Int, idRol),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Permisos.cs");
                return new DataTable();
            }
        }

        /// <summary>
        /// Returns whatever the ObtenerPermisos procedure yields, with no filter.
        /// </summary>
        public static DataTable ObtenerPermisos(int idLicencia, int idUsuario)
        {
            try
            {
                return Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerPermisos");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Permisos.cs");
                return new DataTable();
            }
        }

        /// <summary>
        /// Filters the permission catalogue by type id only.
        /// </summary>
        public static DataTable ObtenerPermisosPorTipo(int idLicencia, int idUsuario, int idTipo)
        {
            try
            {
                return Sql.ObtenerDTDesdeSP(
                    idLicencia, 
                    "ObtenerPermisosPorTipo",
                    new Sql.Parametro("@IdTipoPermiso", SqlDbType.Int, idTipo)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Permisos.cs");
                return new DataTable();
            }
        }

        /// <summary>
        /// Looks up a permission by its exact code, so the result normally has zero or one row
        /// unless codes repeat.
        /// </summary>
        public static DataTable ObtenerPermiso(int idLicencia, int idUsuario, string Permiso)
        {
            try
            {
                return Sql.ObtenerDTDesdeQuery(
                    idLicencia, 
                    @"
                        SELECT * FROM Permisos WHERE Permiso = @Permiso
                    ",
                    new Sql.Parametro("@Permiso", SqlDbType.NVarChar, Permiso)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Permisos.cs");
                return new DataTable();
            }
        }

        /// <summary>
        /// Lists the report permissions created by AgregarPermisoReporteDecide.
        /// </summary>
        public static DataTable ObtenerPermisosReportesDecide(int idLicencia, int idUsuario)
        {
            try
            {
                // In LIKE, the brackets make the underscore literal, so "Reporte_42" matches while
                // a code like "ReporteX" does not.
                return Sql.ObtenerDTDesdeQuery(
                    idLicencia, 
                    @"
                    SELECT *
                    FROM Permisos 
                    WHERE IdTipoPermiso = 1
	                    AND Permiso LIKE 'Reporte[_]%'
                "
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Permisos.cs");
                return new DataTable();
            }
        }

        /// <summary>
        /// Makes sure a report permission exists and that the role holds it; calling it again for
        /// the same role and report creates neither a second permission nor a second grant.
        /// </summary>
        public static bool AgregarPermisoReporteDecide(int idLicencia, int idUsuario, int idRol, string nombre, int idReporte)
        {
            try
            {
                // When no row matches, @IdPermiso stays NULL, which triggers the insert;
                // SCOPE_IDENTITY then picks up the id of that insert. When the permission already
                // exists, @Nombre and @Descripcion are ignored, so renaming a report does not
                // update its name here. The grant is inserted with no company or warehouse scope.
                Sql.EjecutarQuery(
                    idLicencia,
                    @"

                        DECLARE @IdPermiso INT
                        
                        SELECT @IdPermiso = IdPermiso 
                        FROM Permisos 
                        WHERE IdTipoPermiso = 1     
                            AND Permiso = @Permiso

                        IF @IdPermiso IS NULL BEGIN

                            INSERT INTO Permisos (IdTipoPermiso, Nombre, Permiso, Descripcion, IdPermisoBase, Orden, Referencia, Visible, Web, App, TipoLicenciaFlag)
	                            VALUES (1, @Nombre, @Permiso, @Descripcion, 26, 100, 'Pagina', 1, 1, 0, 3) 

                            SET @IdPermiso = SCOPE_IDENTITY()
                        
                        END

                        IF NOT EXISTS (SELECT IdDetallePermiso FROM DetallePermisos WHERE IdRol = @IdRol AND IdPermiso = @IdPermiso) BEGIN

	                        INSERT INTO DetallePermisos (IdRol, IdPermiso, IdEmpresa, IdAlmacen)
		                        VALUES (@IdRol, @IdPermiso, NULL, NULL)

                        END

                    ",
                    new Sql.Parametro("@IdRol", SqlDbType.Int, idRol),
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre),
                    new Sql.Parametro("@Permiso", SqlDbType.NVarChar, $"Reporte_{idReporte}"),
                    new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, nombre)
                );

                // True covers both the "already existed" and the "newly created" cases.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Permisos.cs");
                return false;
            }
        }

        /// <summary>
        /// Removes a report permission from every role, then removes the permission itself; no role
        /// id is taken.
        /// </summary>
        public static bool EliminarPermisoReporteDecide(int idLicencia, int idUsuario, int idReporte)
        {
            try
            {
                // Detail rows are deleted first so no DetallePermisos row is left pointing at a
                // removed permission. If no permission matches, @IdPermiso stays NULL, and because
                // "= NULL" never matches in SQL, both deletes remove nothing.
                Sql.EjecutarQuery(
                    idLicencia,
                    @"

                        DECLARE @IdPermiso INT

                        SELECT @IdPermiso = IdPermiso
                        FROM Permisos 
                        WHERE IdTipoPermiso = 1
	                        AND Permiso = @Permiso

                        DELETE FROM DetallePermisos WHERE IdPermiso = @IdPermiso
                        DELETE FROM Permisos WHERE IdPermiso = @IdPermiso

                    ",
                    new Sql.Parametro("@Permiso", SqlDbType.NVarChar, $"Reporte_{idReporte}")
                );

                // True also when nothing was deleted, e.g. for a report id that never had a
                // permission.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Permisos.cs");
                return false;
            }
        }

        #endregion
    }
}
