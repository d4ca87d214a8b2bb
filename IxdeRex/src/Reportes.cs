/*
 * Reads and writes report layouts held in the Reportes table, and stores the layout itself as
 * VarBinary bytes. Every call in this class passes 0 as the first argument of the Sql helpers. The
 * license id reaches the database only as a procedure parameter in Agregar and in the list read,
 * and otherwise appears only in the error log. Errors are mapped to false or an empty DataTable.
 * The single-report read joins user names from a database whose name is built from the caller's
 * nickname at run time.
 */
using System;
using System.Data;
using System.Data.SqlClient;

//Clase que contiene las funciones en BD a la tabla Reportes
namespace IxdeRex
{
    public static class Reportes
    {
        /// <summary>
        /// Returns the table the procedure produces rather than an id, so the caller reads whatever
        /// the procedure selects. A table with no columns means the call threw.
        /// </summary>
        public static DataTable Agregar(int IdLicencia, int IdUsuario, int IdEmpresa, string Nombre, string Tipo, byte[] DatosLayout)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeSP(0, "AgregarReporte",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@IdLicencia", SqlDbType.Int, IdLicencia),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre),
                    new Sql.Parametro("@Tipo", SqlDbType.NVarChar, Tipo),
                    new Sql.Parametro("@DatosLayout", SqlDbType.VarBinary, DatosLayout)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Reportes.Agregar");
            }
            return dt;
        }

        /// <summary>
        /// Sends only the new name and layout bytes for IdReporte; Tipo and IdEmpresa are not part
        /// of this call. true means no exception was raised.
        /// </summary>
        public static bool Modificar(int IdLicencia, int IdUsuario, int IdReporte, string Nombre, byte[] DatosLayout)
        {
            bool resultado = false;

            try
            {
                Sql.EjecutarSP(0, "ModificarReporte",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, IdUsuario),
                    new Sql.Parametro("@IdReporte", SqlDbType.Int, IdReporte),
                    new Sql.Parametro("@Nombre", SqlDbType.VarChar, Nombre),
                    new Sql.Parametro("@DatosLayout", SqlDbType.VarBinary, DatosLayout)
                    );

                resultado = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, IdUsuario, ex.Message, ex.ToString(), "Reportes.Modificar");
            }
            return resultado;
        }

        /// <summary>
        /// Only IdReporte is sent to the procedure. idLicencia and idUsuario are used only for the
        /// error log.
        /// </summary>
        public static bool Eliminar(int idLicencia, int idUsuario, int IdReporte)
        {
            DataTable dtEjecución = new DataTable();
            bool resultado = false;

            try
            {
                Sql.EjecutarSP(0, "EliminarReporte",
                    new Sql.Parametro("@IdReporte", SqlDbType.Int, IdReporte)
                );

                resultado = true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Reportes.Eliminar");
            }

            return resultado;
        }

        public static DataTable Obtener(int idLicencia, string NickName, int idUsuario, int IdReporte)
        {
            DataTable dt = new DataTable();

            try
            {
                // Ensures the nickname starts with an at sign: "abc" becomes "@abc", and "@abc"
                // stays the same. A null NickName throws here, and the catch logs it and returns
                // the empty table.
                NickName = NickName.StartsWith("@") ? NickName : "@" + NickName;
                // The database name is a fixed prefix plus @NickName, wrapped by QUOTENAME so it
                // is bracketed as a single identifier, and sp_executesql runs the assembled
                // string. IdReporte arrives as text and is appended to the WHERE clause, so 15
                // gives "WHERE R.IdReporte = 15". The creator comes through an inner JOIN, so a
                // report whose IdUsuarioAlta has no user row returns nothing. The modifier comes
                // through a LEFT JOIN and is null when absent.
                dt = Sql.ObtenerDTDesdeQuery(0, @"DECLARE @sql NVARCHAR(MAX)
                                                SET @sql = '
                                                SELECT TOP 1
											                R.*,
											                UA.Nombre UsuarioCreo,
											                UM.Nombre UsuarioModifico
											                FROM Reportes R
											                JOIN ' + QUOTENAME('ContPAQMelriVik' + @NickName) + '.DBO.Usuarios UA ON UA.IdUsuario = R.IdUsuarioAlta
											                LEFT JOIN ' + QUOTENAME('ContPAQMelriVik' + @NickName) + '.DBO.Usuarios UM ON UM.IdUsuario = R.IdUsuarioCambio
                                                WHERE R.IdReporte = ' + @IdReporte
                                                EXEC sp_executesql @sql",
                    new Sql.Parametro("@IdReporte", SqlDbType.NVarChar, IdReporte.ToString()),
                    new Sql.Parametro("@NickName", SqlDbType.NVarChar, NickName));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Reportes.Pagos.Obtener");
            }

            return dt;
        }

        public static DataTable Obtener(int IdLicencia, string NickName, int idUsuario, int IdRol, int IdEmpresa, string Tipo)
        {
            DataTable dt = new DataTable();

            try
            {
                // When this permission check passes, IdEmpresa is replaced by 0 before the call,
                // so the caller's company id is ignored for those users. How the procedure treats
                // 0 is decided inside it.
                bool EsWebAdmin = Permisos.ValidaPermisoWeb(IdLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);
                if (EsWebAdmin)
                    IdEmpresa = 0;

                // Same at-sign rule as the single-report read, so both methods send the nickname
                // in one form.
                NickName = NickName.StartsWith("@") ? NickName : "@" + NickName;
                dt = Sql.ObtenerDTDesdeSPFaster(0, "ObtenerReportesPorLicenciaEmpresaTipo",
                    new Sql.Parametro("@IdLicencia", SqlDbType.Int, IdLicencia.ToString()),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa.ToString()),
                    new Sql.Parametro("@Tipo", SqlDbType.NVarChar, Tipo),
                    new Sql.Parametro("@NickName", SqlDbType.NVarChar, NickName));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(IdLicencia, idUsuario, ex.Message, ex.ToString(), "Reportes.Obtener");
            }

            return dt;
        }
    }
}
