/*
 * Adds, changes, deactivates, queries and checks warehouse-keeper (Almacenista) records in the
 * database chosen by the licence id, going through the Sql helper class. Writes and existence
 * checks call stored procedures. Reads select from the vwAlmacenistas or vwAlmacenistasAlmacenes
 * views. Every method catches any exception, logs it through Sql.RegistrarError under the acting
 * user, and returns a fallback instead of throwing: 0 for ids, false for checks and actions, an
 * empty DataTable for queries. A caller can therefore only tell a failure from "not found" or "no
 * rows" by reading the error log.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    /// <summary>
    /// Clase que llama funciones para ABC y consulta en la base de datos de Almacenistas.
    /// </summary>
    public static class Almcenistas
    {
        #region ABC Almacenistas
        /// <summary>
        /// Función para agregar el nuevo Almacenista.
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="idUsuarioAlmacenista"></param>
        /// <param name="idZona"></param>
        /// <param name="idAlmacen"></param>
        /// <returns></returns>
        public static int AgregarAlmacenista(int idLicencia, int idUsuario, int idUsuarioAlmacenista, int idZona, int idAlmacen)
        {
            // Stays 0 when anything in the try throws, so 0 is both the failure value and what a
            // missing result turns into.
            int idAlmacenista = 0;

            try
            {
                // The first scalar returned by the AgregarAlmacenista procedure is converted to
                // int and handed back as the new record's id.
                idAlmacenista = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "AgregarAlmacenista", CommandType.StoredProcedure,
                    new Sql.Parametro("@IdZona", SqlDbType.Int, idZona),
                    new Sql.Parametro("@IdUsuarioAlmacenista", SqlDbType.Int, idUsuarioAlmacenista),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)));
            }
            catch (Exception ex)
            {
                // The error is logged against the acting user (idUsuario), not the warehouse
                // keeper being added.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenistas.cs");
            }

            return idAlmacenista;
        }
        /// <summary>
        /// Función para modificar el Almacenista.
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="idAlmacenista"></param>
        /// <param name="idUsuarioAlmacenista"></param>
        /// <param name="idZona"></param>
        /// <param name="idAlmacen"></param>
        /// <returns></returns>
        public static bool ModificarAlmacenista(int idLicencia, int idUsuario, int idAlmacenista, int idUsuarioAlmacenista, int idZona, int idAlmacen)
        {
            try
            {
                // The call's return value is not examined, so the method reports true whenever the
                // procedure completes without raising an error, whatever number of rows it
                // touched.
                Sql.EjecutarSP(idLicencia, "ModificarAlmacenista",
                    new Sql.Parametro("@IdAlmacenista", SqlDbType.NVarChar, idAlmacenista),
                    new Sql.Parametro("@IdZona", SqlDbType.Int, idZona),
                    new Sql.Parametro("@IdUsuarioAlmacenista", SqlDbType.Int, idUsuarioAlmacenista),
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenistas.cs");
                // False covers every kind of failure; the details exist only in the error log.
                return false;
            }
        }
        /// <summary>
        /// Función para eliminar el Almacenista.
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="idAlmacenista"></param>
        /// <returns></returns>
        public static bool BajaAlmacenista(int idLicencia, int idUsuario, int idAlmacenista)
        {
            try
            {
                // Deactivation is left to the procedure. The list queries below keep only Baja =
                // 0, so a record deactivated here drops out of them. ObtenerAlmacenista, which has
                // no Baja filter, still returns it.
                Sql.EjecutarSP(idLicencia, "BajaAlmacenista",
                    new Sql.Parametro("@IdAlmacenista", SqlDbType.NVarChar, idAlmacenista),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenistas.cs");
                return false;
            }
        }
        #endregion

        #region Obtener
        /// <summary>
        /// Función para consulta un solo Almacenista.
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="idAlmacenista"></param>
        /// <returns></returns>
        public static DataTable ObtenerAlmacenista(int idLicencia, int idUsuario, int idAlmacenista)
        {
            // Starts as an empty table so that a failed query hands back a table with no rows and
            // no columns rather than null.
            DataTable dt = new DataTable();

            try
            {
                // No Baja filter, so deactivated records are returned as well as active ones.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwAlmacenistas WHERE IdAlmacenista = @IdAlmacenista",
                    new Sql.Parametro("@IdAlmacenista", SqlDbType.NVarChar, idAlmacenista));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenistas.cs");
            }

            return dt;
        }
        /// <summary>
        /// Función para consulta todas las Almacenistas.
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <returns></returns>
        public static DataTable ObtenerAlmacenistas(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();

            try
            {
                // Only active rows (Baja = 0) are returned, with every column of the view.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwAlmacenistas WHERE Baja = 0");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenistas.cs");
            }

            return dt;
        }

        /// <summary>
        /// Función para consulta todas las Almacenistas con diferents datos, ya que la repetira en diferentes zonas
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="IdRol"></param>
        /// <param name="IdEmpresa"></param>
        /// <returns></returns>
        public static DataTable ObtenerAlmacenistas(int idLicencia, int idUsuario, int IdRol, int IdEmpresa)
        {
            DataTable dt = new DataTable();

            try
            {
                // Asks the permission module whether the user's role holds
                // "ConsultarInfoTodasEmpresasWeb", passing the extra argument 2 as given.
                bool bTodasEmpresas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2);

                // Setting IdEmpresa to 0 turns off the company filter in the query below, because
                // the CASE then compares ISNULL(IdEmpresa,0) with itself. Example: with @IdEmpresa
                // = 5, a row with IdEmpresa 5 is kept and one with 3 is dropped. A NULL IdEmpresa
                // becomes 0 and is also dropped. With @IdEmpresa = 0, all three rows are kept.
                if (bTodasEmpresas)
                    IdEmpresa = 0;

                // Roles whose name starts with '@' are shown as '@Permisos x Usuario'.
                // AlmacenesAso joins the names of all warehouses linked through
                // AlmacenistasAlmacenes into one string with FOR XML PATH(''), and
                // STUFF(...,1,2,'') strips the leading ", ". For example, ", A, B" becomes "A, B".
                // When no linked rows exist, ISNULL falls back to the row's own Almacen. Only
                // active rows are returned, in descending IdAlmacenista order.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT " +
													"IdAlmacenista, " +
													"IdUsuario, " +
													"Usuario, " +
													"NombreUsuario, " +
													"Zona, " +
													"CASE WHEN Rol LIKE '@%' THEN '@Permisos x Usuario' ELSE Rol END AS Rol, " +
													"IdZona, " +
													"IdAlmacen, " +
													"IdEmpresa, " +
													"NombreEmpresa, " +
													"Almacen, " +
                                                    "ISNULL((SELECT DISTINCT STUFF((SELECT ', ' + Almacen FROM Almacenes AS AL2 " +
																						"LEFT OUTER JOIN AlmacenistasAlmacenes AS AL ON AL2.IdAlmacen = AL.IdAlmacen " +
																						"WHERE IdAlmacenista = vwAl.IdAlmacenista FOR XML PATH('')),1,2,'')"+
																						"FROM AlmacenistasAlmacenes AS ALAL WHERE IdAlmacenista = vwAl.IdAlmacenista),vwAl.Almacen) AS AlmacenesAso,"+
													"IdUsuarioAlta, " +
													"UsuarioAlta, " +
													"FechaHoraAlta, " +
													"IdUsuarioCambio, " +
													"UsuarioCambio, " +
													"FechaHoraCambio, " +
													"Baja " +
                                                "FROM vwAlmacenistas AS vwAL WHERE Baja = 0 " +
                                                " AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END ORDER BY IdAlmacenista DESC",
                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenistas.cs");
            }

            return dt;
        }

        /// <summary>
        /// Función para consulta los distintos Almacenistas activos con su nombre de usuario y zona
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <returns></returns>
        public static DataTable ObtenerDistintosNombresAlmacenistasZonas(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();

            try
            {

                // DISTINCT compares whole rows, so only fully identical rows collapse; the added
                // column is built from other columns and does not change that. NombreUsuarioZona
                // reads like "Name / Zone". Under SQL Server's default null concatenation, a NULL
                // name or zone makes it NULL.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT DISTINCT *, NombreUsuario + ' / ' + Zona as NombreUsuarioZona FROM vwAlmacenistas WHERE Baja = 0");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenistas.cs");
            }

            return dt;
        }
        #endregion

        #region Validar
        /// <summary>
        /// Función para validar que dicho Almacenista exista.
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="idUsuarioAlmacenista"></param>
        /// <param name="idZona"></param>
        /// <returns></returns>
        public static bool ExisteAlmacenista(int idLicencia, int idUsuario, int idUsuarioAlmacenista, int idZona)
        {
            try
            {
                // The warehouse keeper's id, not the acting user, goes into @IdUsuario. The scalar
                // goes through Convert.ToBoolean, so a bit 1 or any non-zero number gives true. A
                // failure gives false, the same as "does not exist".
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteAlmacenista", CommandType.StoredProcedure,
                    new Sql.Parametro("@IdUsuario", SqlDbType.NVarChar, idUsuarioAlmacenista),
                    new Sql.Parametro("@IdZona", SqlDbType.NVarChar, idZona)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenistas.cs");
                return false;
            }
        }
        /// <summary>
        /// Función para consulta usuario por Id de usuario y empresa
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="idUsuarioAlmacenista"></param>
        /// <param name="IdEmpresa"></param>
        /// <returns></returns>
        public static DataTable ObtenerAlmacenistaPorIdUsuario(int idLicencia, int idUsuario, int idUsuarioAlmacenista, int IdEmpresa)
        {
            DataTable dt = new DataTable();

            try
            {
                // TOP 1 has no ORDER BY, so the query does not fix which row comes back when the
                // user appears in several zones. There is no Baja filter, and rows whose IdEmpresa
                // is NULL never match a company id.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT DISTINCT TOP 1 * FROM vwAlmacenistas WHERE IdUsuario = @IdUsuario AND IdEmpresa = @IdEmpresa",
                                   new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioAlmacenista), new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenistas.cs");
            }

            return dt;
        }

        /// <summary>
        /// Función para consulta usuario por IdAlmacen
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="idAlmacen"></param>
        /// <returns></returns>
        public static DataTable ObtenerDiferentesDatosAlmacenistasPorIdAlmacen(int idLicencia, int idUsuario, int idAlmacen)
        {
            DataTable dt = new DataTable();

            try
            {
                // Returns the active assignments for a single warehouse; DISTINCT removes only
                // rows that repeat in every column.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT DISTINCT * FROM vwAlmacenistasAlmacenes WHERE IdAlmacen = @IdAlmacen AND Baja = 0",
                                   new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenistas.cs");
            }

            return dt;
        }
        /// <summary>
        /// Validad si usuario esta como almacenista
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="idUsuarioAlmacenista"></param>
        /// <param name="IdEmpresa"></param>
        /// <returns></returns>
        public static bool ExisteUsuarioComoAlmacenista(int idLicencia, int idUsuario, int idUsuarioAlmacenista, int IdEmpresa)
        {
            try
            {
                // Follows the same pattern as ExisteAlmacenista but is scoped by company, and any
                // failure likewise reads as false.
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteUsuarioComoAlmacenista", CommandType.StoredProcedure,
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioAlmacenista),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenistas.cs");
                return false;
            }
        }

        /// <summary>
        /// Función para obtener el id de la zona de los almacenistas
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="idUsuarioAlmacenista"></param>
        /// <returns></returns>
        public static int ObtenerIdZonaPorIdUsuario(int idLicencia, int idUsuario, int idUsuarioAlmacenista)
        {
            int idZona = 0;

            try
            {
               // TOP 1 with no ORDER BY, company or Baja filter: for a user in several zones, one
               // IdZona is picked without a defined order. If no row matches, the result is 0
               // either way. A null scalar converts to 0, and a DBNull one makes Convert.ToInt32
               // throw, which the catch turns into 0.
               idZona = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "SELECT DISTINCT TOP 1 IdZona FROM vwAlmacenistas WHERE IdUsuario = @IdUsuario",
                                    CommandType.Text, new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuarioAlmacenista)));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Almacenistas.cs");
            }

            return idZona;
        }
        #endregion

    }
}
