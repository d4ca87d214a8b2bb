/*
 * Wraps the warehouse reads and writes against the database selected by idLicencia. Most methods
 * build Sql.Parametro values, hand a stored procedure name or a SQL text to the shared Sql helper,
 * and return its table, scalar or success flag. Nearly every method catches all exceptions, logs
 * them through Sql.RegistrarError, and returns a fallback: an empty DataTable, false, 0, or true
 * in ExisteAlmacenPorNombre. AplicarSaldoCeroAlmacen and EliminarAlmacen open their own connection
 * and transaction and commit only when the procedure returns a true scalar. The class keeps no
 * state between calls, so the methods can be called in any order.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;

namespace IxdeRex
{
    public static class Almacenes
    {
        /// <summary>
        /// Sends every warehouse field to the AgregarAlmacen procedure and returns whatever table
        /// it yields. idUsuario is not sent to the procedure and is used only when logging an
        /// error. On any exception the caller gets a new DataTable with no columns, so check
        /// Columns or Rows.Count before reading a field.
        /// </summary>
        public static DataTable AgregarAlmacen(int idLicencia, int idUsuario, int idEmpresa, int idZona, string nombre, int idCiudad, string referenciaGeografica, decimal porcentajeImpuestos, decimal porcentajeImpuestosEsp,
                    string calle, string noExt, string noInt, string colonia, string referenciaDomicilio, string municipio, string cp, string claveGerente, string telefono1, int idAlmacenAdminPAQ, string codigoAlmacenAdminPAQ, string claveSupervisor)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarAlmacen",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                    new Sql.Parametro("@IdZona", SqlDbType.Int, idZona),
                    new Sql.Parametro("@Almacen", SqlDbType.NVarChar, nombre),
                    new Sql.Parametro("@IdCiudad", SqlDbType.Int, idCiudad),
                    new Sql.Parametro("@ReferenciaGeografica", SqlDbType.NVarChar, referenciaGeografica),
                    new Sql.Parametro("@PorcentajeImpuestos", SqlDbType.Decimal, porcentajeImpuestos),
                    new Sql.Parametro("@PorcentajeImpuestosEsp", SqlDbType.Decimal, porcentajeImpuestosEsp),
                    new Sql.Parametro("@Calle", SqlDbType.NVarChar, calle),
                    new Sql.Parametro("@NoExt", SqlDbType.NVarChar, noExt),
                    new Sql.Parametro("@NoInt", SqlDbType.NVarChar, noInt),
                    new Sql.Parametro("@Colonia", SqlDbType.NVarChar, colonia),
                    new Sql.Parametro("@ReferenciaDomicilio", SqlDbType.NVarChar, referenciaDomicilio),
                    new Sql.Parametro("@Municipio", SqlDbType.NVarChar, municipio),
                    new Sql.Parametro("@CP", SqlDbType.NVarChar, cp),
                    new Sql.Parametro("@ClaveGerente", SqlDbType.NVarChar, claveGerente),
                    new Sql.Parametro("@Telefono1", SqlDbType.NVarChar, telefono1),
                    new Sql.Parametro("@IdAlmacenAdminPAQ", SqlDbType.Int, idAlmacenAdminPAQ),
                    new Sql.Parametro("@CodigoAlmacenAdminPAQ", SqlDbType.NVarChar, codigoAlmacenAdminPAQ),
                    new Sql.Parametro("@ClaveSupervisor", SqlDbType.NVarChar, claveSupervisor)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenes.cs");
            }
            return dt;
        }

        public static bool ModificarAlmacen(int idLicencia, int idUsuario, int idAlmacen, int idEmpresa, int idZona, string nombre,
                    int idCiudad, string referenciaGeografica, decimal porcentajeImpuestos, decimal porcentajeImpuestosEsp,
                    string calle, string noExt, string noInt, string colonia, string referenciaDomicilio, string municipio, string cp,
                    string claveGerente, string telefono1, int idAlmacenAdminPAQ, string codigoAlmacenAdminPAQ, string claveSupervisor)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarAlmacen",
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                    new Sql.Parametro("@IdZona", SqlDbType.Int, idZona),
                    new Sql.Parametro("@Almacen", SqlDbType.NVarChar, nombre),
                    new Sql.Parametro("@IdCiudad", SqlDbType.Int, idCiudad),
                    new Sql.Parametro("@ReferenciaGeografica", SqlDbType.NVarChar, referenciaGeografica),
                    new Sql.Parametro("@PorcentajeImpuestos", SqlDbType.Decimal, porcentajeImpuestos),
                    new Sql.Parametro("@PorcentajeImpuestosEsp", SqlDbType.Decimal, porcentajeImpuestosEsp),
                    new Sql.Parametro("@Calle", SqlDbType.NVarChar, calle),
                    new Sql.Parametro("@NoExt", SqlDbType.NVarChar, noExt),
                    new Sql.Parametro("@NoInt", SqlDbType.NVarChar, noInt),
                    new Sql.Parametro("@Colonia", SqlDbType.NVarChar, colonia),
                    new Sql.Parametro("@ReferenciaDomicilio", SqlDbType.NVarChar, referenciaDomicilio),
                    new Sql.Parametro("@Municipio", SqlDbType.NVarChar, municipio),
                    new Sql.Parametro("@CP", SqlDbType.NVarChar, cp),
                    new Sql.Parametro("@ClaveGerente", SqlDbType.NVarChar, claveGerente),
                    new Sql.Parametro("@Telefono1", SqlDbType.NVarChar, telefono1),
                    new Sql.Parametro("@IdAlmacenAdminPAQ", SqlDbType.Int, idAlmacenAdminPAQ),
                    new Sql.Parametro("@CodigoAlmacenAdminPAQ", SqlDbType.NVarChar, codigoAlmacenAdminPAQ),
                    new Sql.Parametro("@ClaveSupervisor", SqlDbType.NVarChar, claveSupervisor)
                );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenes.cs");
                return false;
            }
        }

        public static bool ModificarLatLonAlmacen(int idLicencia, int idUsuario, int idAlmacen, float Lat, float Lon)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarLatLonAlmacen",
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                    new Sql.Parametro("@Lat", SqlDbType.Float, Lat),
                    new Sql.Parametro("@Lon", SqlDbType.Float, Lon));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Empresas.cs");
                return false;
            }
        }

        /// <summary>
        /// Returns every column and row of vwAlmacenes with no company filter, or an empty table if
        /// the query fails.
        /// </summary>
        public static DataTable ObtenerAlmacenes(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwAlmacenes");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Returns only the IdAlmacen and Almacen columns for the warehouses of one company.
        /// </summary>
        public static DataTable ObtenerNombreAlmacenes(int idLicencia, int idUsuario, int idEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT IdAlmacen, Almacen FROM vwAlmacenes where IdEmpresa=@idEmpresa",
                    new Sql.Parametro("@idEmpresa", SqlDbType.Int, idEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenes.cs");
            }
            return dt;
        }

        
        /// <summary>
        /// The condition on c.IdTipoSistema sits in WHERE and not in the join. A warehouse with no
        /// matching vwCajas2 row compares NULL, so it is left out. A warehouse with several
        /// matching rows appears once per row, and the result carries the columns of both views.
        /// </summary>
        public static DataTable ObtenerAlmacenesSinAlmacenesAppVR(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwAlmacenes a LEFT JOIN vwCajas2 c ON a.IdAlmacen = c.IdAlmacen WHERE c.IdTipoSistema != (select IdTipoSistema from TiposSistema where TipoSistema = 'AppVR')");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Orden is concatenated into the SQL text, so the whitelist check below is the only guard
        /// on what reaches ORDER BY.
        /// </summary>
        public static DataTable ObtenerAlmacenesOrdenPorASC(int idLicencia, int idUsuario, string Orden)
        {
            DataTable dt = new DataTable();
            try
            {
                // Only letters, digits, underscore, whitespace, commas, dots and square brackets
                // may appear. "Almacen, IdZona" passes, while any quote, semicolon, dash or
                // parenthesis fails. A null Orden becomes "", which fails the + quantifier. On a
                // failed check the method returns the empty table without querying or logging.
                if (!Regex.IsMatch(Orden ?? "", @"^[\w\s,.\[\]]+$"))
                    return dt;
                // ASC is appended once, after the whole string, so it binds only to the last
                // column. "Almacen DESC, IdZona" becomes "ORDER BY Almacen DESC, IdZona ASC".
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwAlmacenes ORDER BY " + Orden + " ASC");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Returns the IdAlmacen of the first warehouse whose name contains nombre within one
        /// company, or 0 when nothing matches or the query fails. 0 therefore means both "not
        /// found" and "error".
        /// </summary>
        public static int ObtenerAlmacenesPorNombre(int idLicencia, int idUsuario, string nombre, int idEmpresa)
        {
            DataTable dt = new DataTable();
            int _idAlmacen = 0;
            try
            {
                // The name goes in as a parameter inside a contains pattern, so "Norte" matches
                // "Almacen Norte 2". The integer idEmpresa is formatted into the text as a quoted
                // literal. A null nombre becomes "", giving LIKE '%%', which matches every
                // non-null name.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT IdAlmacen FROM vwAlmacenes WHERE almacen LIKE '%' + @Nombre + '%' AND IdEmpresa='"+idEmpresa.ToString()+"'",
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre ?? ""));
                // The query has no ORDER BY, so with several partial matches the row returned
                // first is not fixed.
                _idAlmacen = (dt.Rows.Count > 0) ? Convert.ToInt32(dt.Rows[0]["IdAlmacen"].ToString()) : 0;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenes.cs");
            }
            return _idAlmacen;
        }

         /// <summary>
         /// Uses the same contains match as the overload above but searches every company and
         /// returns all matching rows with all columns.
         /// </summary>
         public static DataTable ObtenerAlmacenesPorNombre(int idLicencia, int idUsuario, string nombre)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwAlmacenes WHERE almacen LIKE '%' + @Nombre + '%'",
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre ?? ""));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Returns the full rows of the contains match, limited to one company by the same quoted
        /// idEmpresa literal.
        /// </summary>
        public static DataTable ObtenerAlmacenesPorNombreyEmpresa(int idLicencia, int idUsuario, string nombre, int idEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwAlmacenes WHERE almacen LIKE '%' + @Nombre + '%' AND IdEmpresa='" + idEmpresa.ToString() + "'",
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre ?? ""));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Returns zero or one row for the id (one if IdAlmacen is unique in the view), and an
        /// empty table on error.
        /// </summary>
        public static DataTable ObtenerAlmacen(int idLicencia, int idUsuario, int idAlmacen)
        {
            DataTable dtAlm = new DataTable();
            try
            {
                dtAlm = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwAlmacenes WHERE IdAlmacen = @IdAlmacen",
                        new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen)
                        );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenes.cs");
            }
            return dtAlm;
        }

        /// <summary>
        /// dt is assigned in both the try and the catch branch, so the method never returns null.
        /// </summary>
        public static DataTable ObtenerAlmacenesPorEmpresa(int idLicencia, int idUsuario, int idEmpresa)
        {
            DataTable dt;
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerAlmacenesPorIdEmpresa",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
            }
            catch (Exception ex)
            {
                dt = new DataTable();
                // This log entry passes null instead of idUsuario, so errors from this method are
                // recorded without the user.
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "Almacenes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Checks for an exact name match within one company against the Almacenes table rather
        /// than vwAlmacenes. The T-SQL IF EXISTS returns 1 or 0, which Convert.ToBoolean maps to
        /// true or false.
        /// </summary>
        public static bool ExisteAlmacenPorNombre(int idLicencia, int idUsuario, string nombreAlmacen, int IdEmpresa)
        {
            try
            {
                if (Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "IF EXISTS(SELECT * FROM Almacenes WHERE Almacen = @Almacen AND IdEmpresa = @IdEmpresa)\r\n                                                                            SELECT 1\r\n                                                                        ELSE\r\n                                                                            SELECT 0",
                                        System.Data.CommandType.Text, new Sql.Parametro("@Almacen", SqlDbType.NVarChar, nombreAlmacen),
                                        new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa))))
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenes.cs");
                // A failed check reports true, so a caller that blocks duplicate names refuses the
                // name whenever the lookup errors.
                return true;
            }
        }

        /// <summary>
        /// Returns the boolean form of the ValidarClaveGerente procedure's scalar. Any exception is
        /// logged and counts as a rejected key.
        /// </summary>
        public static bool ValidarClaveGerente(int idLicencia, int idUsuario, int idAlmacen, string claveGerente)
        {
            try
            {
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ValidarClaveGerente", CommandType.StoredProcedure,
                     new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen), new Sql.Parametro("@ClaveGerente", SqlDbType.NVarChar, claveGerente)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenes.cs");
                return false;
            }
        }

        public static bool ValidarClaveSupervisor(int idLicencia, int idUsuario, int idAlmacen, string claveSupervisor)
        {
            try
            {
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ValidarClaveSupervisor", CommandType.StoredProcedure,
                     new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                     new Sql.Parametro("@ClaveSupervisor", SqlDbType.NVarChar, claveSupervisor)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenes.cs");
                return false;
            }
        }

        /// <summary>
        /// ISNULL turns a missing IdAlmacenAdminPAQ into 0 inside SQL, and the catch also returns
        /// 0. A result of 0 can mean no linked id or a failed lookup.
        /// </summary>
        public static int ObtenerIdAlmacenAdminPAQ(int idLicencia, int idUsuario, int idAlmacen)
        {
            try
            {
                return Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "SELECT ISNULL(IdAlmacenAdminPAQ, 0) FROM vwAlmacenes WHERE IdAlmacen = @IdAlmacen",
                                CommandType.Text, new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenes.cs");
                return 0;
            }
        }

        public static DataTable ObtenerAlmacenes(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwAlmacenes WHERE ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END",
                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Runs the same CASE query as the three-argument overload, but a role holding the
        /// ConsultarInfoTodasEmpresasWeb permission sees every company whatever IdEmpresa was
        /// passed.
        /// </summary>
        public static DataTable ObtenerAlmacenes(int idLicencia, int idUsuario, int IdRol, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                // The permission check runs inside the try, so if Permisos.ValidaPermisoWeb
                // throws, the error is logged and an empty table is returned instead of any rows.
                bool tieneAcceso = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);
                if (tieneAcceso)
                    IdEmpresa = 0;

                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwAlmacenes WHERE ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END",
                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenes.cs");
            }
            return dt;
        }


        /// <summary>
        /// Returns one row per warehouse with ten price-list name columns. Each warehouse is joined
        /// to AlmacenesListaPrecio rows that match its IdAlmacen or have a NULL IdAlmacen, and
        /// match its IdEmpresa or have a NULL IdEmpresa. A key such as 'NombreListaPrecio3' is
        /// built from ListaPrecio, and PIVOT with MAX spreads the names into columns. When list 3
        /// has a name, NombreListaPrecio3 carries it; otherwise ISNULL supplies 'Precio 3'. List
        /// numbers outside 1 to 10 build keys that are not in the IN list, so they are dropped.
        /// </summary>
        public static DataTable ObtenerAlmacenesConNombreListaPrecios(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT IdAlmacen, IdEmpresa, IdZona, Almacen, IdCiudad, PorcentajeImpuestos, Calle, NoExt, NoInt, Colonia, Municipio, CP, ReferenciaDomicilio, ClaveGerente, Telefono1, IdAlmacenAdminPAQ, CodigoAlmacenAdminPAQ, ClaveSupervisor, Lat, Lon,ISNULL(NombreListaPrecio1, 'Precio 1') NombreListaPrecio1, ISNULL(NombreListaPrecio2, 'Precio 2') NombreListaPrecio2, ISNULL(NombreListaPrecio3, 'Precio 3') NombreListaPrecio3, ISNULL(NombreListaPrecio4, 'Precio 4') NombreListaPrecio4, ISNULL(NombreListaPrecio5, 'Precio 5') NombreListaPrecio5, ISNULL(NombreListaPrecio6, 'Precio 6') NombreListaPrecio6, ISNULL(NombreListaPrecio7, 'Precio 7') NombreListaPrecio7, ISNULL(NombreListaPrecio8, 'Precio 8') NombreListaPrecio8, ISNULL(NombreListaPrecio9, 'Precio 9') NombreListaPrecio9, ISNULL(NombreListaPrecio10, 'Precio 10') NombreListaPrecio10 FROM (SELECT Almacenes.*, 'NombreListaPrecio' + CAST(Al.ListaPrecio AS NVARCHAR(2)) ListaPrecio, ISNULL(AL.NombreListaPrecio, 'Precio ' + CAST(Al.ListaPrecio AS NVARCHAR(2))) NombreListaPrecio FROM Almacenes LEFT Join AlmacenesListaPrecio Al on(Al.IdAlmacen = Almacenes.IdAlmacen or al.IdAlmacen IS Null) and(Al.IdEmpresa = Almacenes.IdEmpresa or Al.IdEmpresa Is Null)) ALP pivot(MAX(NombreListaPrecio) FOR ListaPrecio in (NombreListaPrecio1, NombreListaPrecio2, NombreListaPrecio3, NombreListaPrecio4, NombreListaPrecio5, NombreListaPrecio6, NombreListaPrecio7, NombreListaPrecio8, NombreListaPrecio9, NombreListaPrecio10)) PIV ");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenes.cs");
            }
            return dt;
        }


        /// <summary>
        /// Manages its own connection and named transaction instead of going through the Sql
        /// helper. The result is the procedure's scalar converted to bool, and the work is
        /// committed only when that value is true.
        /// </summary>
        public static bool AplicarSaldoCeroAlmacen(int idLicencia, int idUsuario, int IdAlmacen)
        {
            SqlCommand SqlCommand = new SqlCommand();
            SqlConnection SC = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            // Open and BeginTransaction run before the try block, so a connection failure is not
            // logged here and propagates to the caller.
            SC.Open();
            SqlTransaction st;
            st = SC.BeginTransaction("AplicarSaldoCeroAlmacen");
            SqlCommand.Transaction = st;
            SqlCommand.Connection = SC;
            // Allows the procedure up to 600 seconds, far beyond the 30-second SqlCommand default.
            SqlCommand.CommandTimeout = 600;
            bool isSucceded = false;

            try
            {
                SqlCommand.Parameters.Clear();
                SqlCommand.CommandText = "AplicarSaldoCeroAlmacen";
                SqlCommand.CommandType = CommandType.StoredProcedure;
                SqlCommand.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                SqlCommand.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = IdAlmacen;
                // ExecuteScalar returns null when no row comes back, and Convert.ToBoolean(null)
                // is false. A 0, false or empty result also leaves the transaction uncommitted,
                // and closing the connection ends it without a commit.
                isSucceded = Convert.ToBoolean(SqlCommand.ExecuteScalar());
                if (isSucceded)
                    st.Commit();
            }
            catch (Exception ex)
            {
                // Rolls back whatever the procedure changed before the exception, then logs it.
                // isSucceded keeps the value it had at the moment of the throw.
                st.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenes.AplicarSaldoCeroAlmacen");
            }
            finally
            {
                // Runs on every path to release the connection and the command. Closing happens
                // after any Commit or Rollback above has completed.
                SC?.Close();
                SqlCommand?.Dispose();
            }
            return isSucceded;
        }

        /// <summary>
        /// Follows the same connection and transaction pattern as AplicarSaldoCeroAlmacen, with a
        /// 600-second timeout and commit only when the EliminarAlmacen procedure returns a true
        /// scalar. On an exception it rolls back, logs and returns false. A failure to open the
        /// connection propagates to the caller.
        /// </summary>
        public static bool EliminarAlmacen(int idLicencia, int idUsuario, int IdAlmacen)
        {
            SqlCommand SqlCommand = new SqlCommand();
            SqlConnection SC = new SqlConnection(Sql.obtenerCadConexion(idLicencia));
            SC.Open();
            SqlTransaction st;
            st = SC.BeginTransaction("EliminarAlmacen");
            SqlCommand.Transaction = st;
            SqlCommand.Connection = SC;
            SqlCommand.CommandTimeout = 600;
            bool isSucceded = false;

            try
            {
                SqlCommand.Parameters.Clear();
                SqlCommand.CommandText = "EliminarAlmacen";
                SqlCommand.CommandType = CommandType.StoredProcedure;
                SqlCommand.Parameters.Add("@IdUsuario", SqlDbType.Int).Value = idUsuario;
                SqlCommand.Parameters.Add("@IdAlmacen", SqlDbType.Int).Value = IdAlmacen;
                isSucceded = Convert.ToBoolean(SqlCommand.ExecuteScalar());
                if (isSucceded)
                    st.Commit();
            }
            catch (Exception ex)
            {
                st.Rollback();
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenes.EliminarAlmacen");
            }
            finally
            {
                SC?.Close();
                SqlCommand?.Dispose();
            }
            return isSucceded;
        }
    }
}
