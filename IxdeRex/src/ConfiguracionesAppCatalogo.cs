/*
 * Creates, edits, retires and reads catalog-app configuration records by calling stored procedures
 * and a view through the Sql helper for the given license. Each record is tied to a role and a
 * user and holds sync flags, a photo storage code, a product sort setting, a logo URL and a
 * default-client sale flag. Every method passes the same idLicencia to Sql so each call targets
 * that license's data, and the class keeps no state between calls. Each method wraps its call in
 * try/catch and logs any exception through Sql.RegistrarError with the acting user and this file's
 * name. It then returns a fallback (false, 0, an empty table or an empty string) instead of
 * throwing, so callers must treat those values as possible failure.
 */
#region USING

using System;
using System.Data;

#endregion

namespace IxdeRex
{
    /// <summary>
    /// Holds no fields; every member is a static pass-through whose only side effects are the
    /// database call and, on failure, the error log entry.
    /// </summary>
    public static class ConfiguracionesAppCatalogo
    {
        #region BancoDatos

        /// <summary>
        /// Adds a configuration and reports success by whether the procedure returned at least one
        /// row; an exception and an empty result both give false, so false does not tell the caller
        /// which of the two happened.
        /// </summary>
        public static bool AgregarConfiguracionAppCatalogo(int idLicencia, int idUsuarioAlta, int IdRol, int IdUsuario,
            bool SincClientes, bool SincProductos, bool SincCatClientes, bool SincCatProductos, bool SincPedidos,
            bool SincAlmacenes, char AlmacenajeFotosProductos, string OrdenarProductosPor, string urlLogotipo, bool venderSoloAClienteDefault)
        {
            DataTable dt = new DataTable();

            try
            {
                // This parameter list is repeated exactly in the two variants below, so a new
                // column for this procedure must be added to all three calls or they will stop
                // sending the same values.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarConfiguracionAppCatalogo", new Sql.Parametro[]
                {
                    new Sql.Parametro("@IdRol",                                 SqlDbType.Int,      IdRol),
                    new Sql.Parametro("@IdUsuario",                             SqlDbType.Int,      IdUsuario),
                    new Sql.Parametro("@SincClientes",                          SqlDbType.Bit,      SincClientes),
                    new Sql.Parametro("@SincProductos",                         SqlDbType.Bit,      SincProductos),
                    new Sql.Parametro("@SincCatClientes",                       SqlDbType.Bit,      SincCatClientes),
                    new Sql.Parametro("@SincCatProductos",                      SqlDbType.Bit,      SincCatProductos),
                    new Sql.Parametro("@SincPedidos",                           SqlDbType.Bit,      SincPedidos),
                    new Sql.Parametro("@SincAlmacenes",                         SqlDbType.Bit,      SincAlmacenes),
                    new Sql.Parametro("@AlmacenajeFotosProductos",              SqlDbType.Char,     AlmacenajeFotosProductos),
                    new Sql.Parametro("@IdUsuarioAlta",                         SqlDbType.Int,      idUsuarioAlta),
                    new Sql.Parametro("@OrdenarProductosPor",                   SqlDbType.NVarChar, OrdenarProductosPor),
                    new Sql.Parametro("@UrlLogotipo",                           SqlDbType.NVarChar, urlLogotipo),
                    new Sql.Parametro("@VenderSoloAClienteDefault",             SqlDbType.NVarChar, venderSoloAClienteDefault)
                });

                // Any row at all counts as success; the row's contents are not inspected.
                if (dt.Rows.Count > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // idUsuarioAlta doubles as the user the error is recorded against, and the file
                // name string tags the log entry.
                Sql.RegistrarError(idLicencia, idUsuarioAlta, ex.Message, ex.ToString(), "ConfiguracionesAppCatalogo.cs");
                return false;
            }
        }

        /// <summary>
        /// Performs the same insert as AgregarConfiguracionAppCatalogo but returns the new id; 0
        /// stands for an empty result and for any failure alike.
        /// </summary>
        public static int AgregarConfiguracionAppCatalogoRetId(int idLicencia, int idUsuarioAlta, int IdRol, int IdUsuario,
            bool SincClientes, bool SincProductos, bool SincCatClientes, bool SincCatProductos, bool SincPedidos,
            bool SincAlmacenes, char AlmacenajeFotosProductos, string OrdenarProductosPor, string urlLogotipo, bool venderSoloAClienteDefault)
        {
            DataTable dt = new DataTable();
            // Stays 0 unless the first row is read successfully, which makes it the value returned
            // from the catch path too.
            int IdConfigCatalogo = 0;

            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarConfiguracionAppCatalogo", new Sql.Parametro[]
                {
                    new Sql.Parametro("@IdRol",                                 SqlDbType.Int,      IdRol),
                    new Sql.Parametro("@IdUsuario",                             SqlDbType.Int,      IdUsuario),
                    new Sql.Parametro("@SincClientes",                          SqlDbType.Bit,      SincClientes),
                    new Sql.Parametro("@SincProductos",                         SqlDbType.Bit,      SincProductos),
                    new Sql.Parametro("@SincCatClientes",                       SqlDbType.Bit,      SincCatClientes),
                    new Sql.Parametro("@SincCatProductos",                      SqlDbType.Bit,      SincCatProductos),
                    new Sql.Parametro("@SincPedidos",                           SqlDbType.Bit,      SincPedidos),
                    new Sql.Parametro("@SincAlmacenes",                         SqlDbType.Bit,      SincAlmacenes),
                    new Sql.Parametro("@AlmacenajeFotosProductos",              SqlDbType.Char,     AlmacenajeFotosProductos),
                    new Sql.Parametro("@IdUsuarioAlta",                         SqlDbType.Int,      idUsuarioAlta),
                    new Sql.Parametro("@OrdenarProductosPor",                   SqlDbType.NVarChar, OrdenarProductosPor),
                    new Sql.Parametro("@UrlLogotipo",                           SqlDbType.NVarChar, urlLogotipo),
                    new Sql.Parametro("@VenderSoloAClienteDefault",             SqlDbType.NVarChar, venderSoloAClienteDefault)
                });

                if (dt.Rows.Count > 0)
                {
                    // Only the first row is read, so a row with IdConfigAppCatalogo = 42 returns
                    // 42. A missing column or a DBNull value makes this line throw, which lands in
                    // the catch and leaves the result at 0.
                    IdConfigCatalogo = Convert.ToInt32(dt.Rows[0]["IdConfigAppCatalogo"]);
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuarioAlta, ex.Message, ex.ToString(), "ConfiguracionesAppCatalogo.cs");
            }

            return IdConfigCatalogo;
        }

        /// <summary>
        /// Performs the same insert and returns the procedure's whole result table, so the caller
        /// can read any column it produces.
        /// </summary>
        public static DataTable AgregarConfiguracionAppCatalogoRetDT(int idLicencia, int idUsuarioAlta, int IdRol, int IdUsuario,
            bool SincClientes, bool SincProductos, bool SincCatClientes, bool SincCatProductos, bool SincPedidos,
            bool SincAlmacenes, char AlmacenajeFotosProductos, string OrdenarProductosPor, string urlLogotipo, bool venderSoloAClienteDefault)
        {
            // If the call throws, this empty table is what gets returned, so an empty table can
            // mean either no rows or a logged failure.
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarConfiguracionAppCatalogo", new Sql.Parametro[]
                {
                    new Sql.Parametro("@IdRol",                                 SqlDbType.Int,      IdRol),
                    new Sql.Parametro("@IdUsuario",                             SqlDbType.Int,      IdUsuario),
                    new Sql.Parametro("@SincClientes",                          SqlDbType.Bit,      SincClientes),
                    new Sql.Parametro("@SincProductos",                         SqlDbType.Bit,      SincProductos),
                    new Sql.Parametro("@SincCatClientes",                       SqlDbType.Bit,      SincCatClientes),
                    new Sql.Parametro("@SincCatProductos",                      SqlDbType.Bit,      SincCatProductos),
                    new Sql.Parametro("@SincPedidos",                           SqlDbType.Bit,      SincPedidos),
                    new Sql.Parametro("@SincAlmacenes",                         SqlDbType.Bit,      SincAlmacenes),
                    new Sql.Parametro("@AlmacenajeFotosProductos",              SqlDbType.Char,     AlmacenajeFotosProductos),
                    new Sql.Parametro("@IdUsuarioAlta",                         SqlDbType.Int,      idUsuarioAlta),
                    new Sql.Parametro("@OrdenarProductosPor",                   SqlDbType.NVarChar, OrdenarProductosPor),
                    new Sql.Parametro("@UrlLogotipo",                           SqlDbType.NVarChar, urlLogotipo),
                    new Sql.Parametro("@VenderSoloAClienteDefault",             SqlDbType.NVarChar, venderSoloAClienteDefault)
                });
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuarioAlta, ex.Message, ex.ToString(), "ConfiguracionesAppCatalogo.cs");
            }

            return dt;
        }

        public static bool ModificarConfiguracionAppCatalogo(int idLicencia, int idUsuarioCambio, int IdConfigAppCatalogo, int IdRol, int IdUsuario, 
            bool SincClientes, bool SincProductos, bool SincCatClientes, bool SincCatProductos, bool SincPedidos, bool SincAlmacenes, 
            char AlmacenajeFotosProductos, string OrdenarProductosPor, string urlLogotipo, bool venderSoloAClienteDefault)
        {
            try
            {
                // EjecutarSP is used here, so no result set from this procedure is read.
                Sql.EjecutarSP(idLicencia, "ModificarConfiguracionAppCatalogo", new Sql.Parametro[]
                {
                    new Sql.Parametro("@IdConfigAppCatalogo",                   SqlDbType.Int,      IdConfigAppCatalogo),
                    new Sql.Parametro("@IdRol",                                 SqlDbType.Int,      IdRol),
                    new Sql.Parametro("@IdUsuario",                             SqlDbType.Int,      IdUsuario),
                    new Sql.Parametro("@SincClientes",                          SqlDbType.Bit,      SincClientes),
                    new Sql.Parametro("@SincProductos",                         SqlDbType.Bit,      SincProductos),
                    new Sql.Parametro("@SincCatClientes",                       SqlDbType.Bit,      SincCatClientes),
                    new Sql.Parametro("@SincCatProductos",                      SqlDbType.Bit,      SincCatProductos),
                    new Sql.Parametro("@SincPedidos",                           SqlDbType.Bit,      SincPedidos),
                    new Sql.Parametro("@SincAlmacenes",                         SqlDbType.Bit,      SincAlmacenes),
                    new Sql.Parametro("@AlmacenajeFotosProductos",              SqlDbType.Char,     AlmacenajeFotosProductos),
                    new Sql.Parametro("@IdUsuarioCambio",                       SqlDbType.Int,      idUsuarioCambio),
                    new Sql.Parametro("@OrdenarProductosPor",                   SqlDbType.NVarChar, OrdenarProductosPor),
                    new Sql.Parametro("@UrlLogotipo",                           SqlDbType.NVarChar, urlLogotipo),
                    new Sql.Parametro("@VenderSoloAClienteDefault",             SqlDbType.NVarChar, venderSoloAClienteDefault)
                });

                // true only means EjecutarSP returned without throwing; nothing here checks how
                // many rows were affected or whether the id existed.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuarioCambio, ex.Message, ex.ToString(), "ConfiguracionesAppCatalogo.cs");
                return false;
            }
        }

        /// <summary>
        /// Calls the Baja procedure for one configuration id, sending idUsuarioCambio as the user
        /// making the change, and returns true whenever no exception escapes the call.
        /// </summary>
        public static bool BajaConfiguracionAppCatalogo(int idLicencia, int idUsuarioCambio, int IdConfigAppCatalogo)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "BajaConfiguracionAppCatalogo", new Sql.Parametro[]
                {
                    new Sql.Parametro("@IdConfigAppCatalogo",                   SqlDbType.Int,      IdConfigAppCatalogo),
                    new Sql.Parametro("@IdUsuarioCambio",                       SqlDbType.Int,      idUsuarioCambio),
                });

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuarioCambio, ex.Message, ex.ToString(), "ConfiguracionesAppCatalogo.cs");
                return false;
            }
        }

        /// <summary>
        /// Asks the procedure for a scalar and converts it with Convert.ToBoolean, so a numeric 1
        /// gives true and 0 gives false. idUsuario is used only for the error log, not as a filter.
        /// </summary>
        public static bool ExisteConfiguracionAppCatalogoPorIdRol(int idLicencia, int idUsuario, int IdRol)
        {
            try
            {

                // A DBNull scalar makes Convert.ToBoolean throw, so a missing value ends up as
                // false through the catch, the same as a real false answer.
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteConfiguracionAppCatalogoPorIdRol",
                    CommandType.StoredProcedure, new Sql.Parametro[]
                {
                    new Sql.Parametro("@IdRol",                                 SqlDbType.Int,      IdRol),
                }));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesAppCatalogo.cs");

                return false;
            }
        }

        public static bool ExisteConfiguracionAppCatalogoPorIdUsuario(int idLicencia, int idUsuario, int IdUsuarioBuscar)
        {
            try
            {

                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteConfiguracionAppCatalogoPorIdUsuario",
                    CommandType.StoredProcedure, new Sql.Parametro[]
                {
                    new Sql.Parametro("@IdUsuario",                                 SqlDbType.Int,      IdUsuarioBuscar),
                }));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesAppCatalogo.cs");
                return false;
            }
        }

        /// <summary>
        /// Reads the logo setting as a scalar with no parameters, so the procedure alone decides
        /// which row supplies it.
        /// </summary>
        public static string ObtenerLogotipoConfAppCatalogo(int idLicencia, int idUsuario)
        {
            try
            {
                // A DBNull result becomes an empty string through ToString. A null result would
                // throw on ToString, be logged and also yield an empty string, so callers cannot
                // tell either case apart from an empty stored value.
                return Sql.ObtenerEscalar(idLicencia, "ObtenerLogotipoConfAppCatalogo", CommandType.StoredProcedure).ToString();
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesAppCatalogo.cs");
                return "";
            }
        }

        /// <summary>
        /// Lists every configuration in the view whose Baja column is 0; the query takes no
        /// parameters, and idUsuario is only for error logging.
        /// </summary>
        public static DataTable ObtenerConfiguracionesAppCatalogo(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionesAppCatalogo WHERE Baja = 0");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesAppCatalogo.cs");
            }

            return dt;
        }

        /// <summary>
        /// Fetches one configuration by id through the same view but without the Baja = 0 filter,
        /// so the row is returned whatever its Baja value. The id goes in as a SQL parameter rather
        /// than being joined into the query text.
        /// </summary>
        public static DataTable ObtenerConfiguracionAppCatalogo(int idLicencia, int idUsuario, int IdConfigAppCatalogo)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionesAppCatalogo WHERE IdConfigAppCatalogo = @IdConfigAppCatalogo", new Sql.Parametro[]
                {
                    new Sql.Parametro("@IdConfigAppCatalogo",                   SqlDbType.Int,    IdConfigAppCatalogo),
                });
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionesAppCatalogo.cs");
            }

            return dt;
        }

        /// <summary>
        /// Uses a stored procedure instead of the view. IdUsuario is the user whose configuration
        /// is wanted and idUsuarioConsulta is only for the error log; on failure the empty table
        /// created first is returned.
        /// </summary>
        public static DataTable ObtenerConfiguracionAppCatalogoPorIdUsuario(int idLicencia, int idUsuarioConsulta, int IdUsuario)
        {
            DataTable dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerConfiguracionAppCatalogoPorIdUsuario", new Sql.Parametro[]
                {
                    new Sql.Parametro("@IdUsuario",                             SqlDbType.Int,    IdUsuario),
                });
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuarioConsulta, ex.Message, ex.ToString(), "ConfiguracionesAppCatalogo.cs");
            }

            return dt;
        }
        #endregion
    }
}
