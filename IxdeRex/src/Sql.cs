/*
 * Routes SQL Server calls through a licence id: obtenerCadConexion maps 0 to the main connection
 * string in MelriVik, -1 to CatSAT, and any other id to a string cached in hsCadenas. That cache
 * is reloaded from the main database's ObtenerCadenasConexion procedure once ExisteLicencia
 * confirms an unknown id. inicializaConexiones must run first, since that lookup itself goes
 * through licence 0. The standalone Ejecutar and Obtener methods each open a connection, run one
 * command with a 600-second timeout and close it in finally. Transaccion instead keeps one
 * connection and transaction open across several commands until commit or cancelar, and failures
 * can be logged through RegistrarError's AgregarError procedure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Text.RegularExpressions;

namespace IxdeRex
{
    /// <summary>
    /// All state is static, so one set of connection strings and one licence cache serve the whole
    /// process.
    /// </summary>
    public static class Sql
    {
        /// <summary>
        /// Connection string for licence 0, the main database; set by inicializaConexiones and read
        /// by every licence-0 call, including the cache reload.
        /// </summary>
        internal static string MelriVik = "";
        /// <summary>
        /// Connection string used for licence -1; set by inicializaConexionesSAT.
        /// </summary>
        internal static string CatSAT = "";
        /// <summary>
        /// Licence id to connection string, filled only by actualizarConexiones; ids 0 and -1 are
        /// answered before this map is consulted.
        /// </summary>
        private static Dictionary<int, string> hsCadenas = new Dictionary<int, string>();

        /// <summary>
        /// Recarga las cadenas de conexión de las licencias.
        /// </summary>
        private static void actualizarConexiones()
        {
            // Runs on licence 0, so MelriVik must already hold the main connection string, or
            // obtenerCadConexion returns empty and LicenciaInvalidaException is thrown.
            DataTable tbCadenas = ObtenerDTDesdeSP(0, "ObtenerCadenasConexion");

            // An empty result leaves the previous cache in place rather than wiping it.
            if (tbCadenas.Rows.Count > 0)
            {
                // Clearing first lets the refill use Add without colliding with ids already
                // cached; a duplicate IdLicencia within the result itself would still make Add
                // throw ArgumentException.
                hsCadenas.Clear();
                foreach (DataRow dr in tbCadenas.Rows)
                {
                    hsCadenas.Add(Convert.ToInt32(dr["IdLicencia"]), Convert.ToString(dr["CadenaConexion"]));
                }
            }
        }

        /// <summary>
        /// Sets the main connection string, then reads every licence's connection string through it
        /// and returns them in a new dictionary. hsCadenas is left as it was, so other licences are
        /// still loaded on first use through obtenerCadConexion.
        /// </summary>
        public static Dictionary<int, string> inicializaConexiones(string cadConexion)
        {
            // Must be assigned before the call below, which resolves licence 0 to this value.
            MelriVik = cadConexion;
            Dictionary<int, string> _hsCadenas = new Dictionary<int, string>();

            DataTable tbCadenas = ObtenerDTDesdeSP(0, "ObtenerCadenasConexion");

            if (tbCadenas.Rows.Count > 0)
            {
                _hsCadenas.Clear();
                foreach (DataRow dr in tbCadenas.Rows)
                    _hsCadenas.Add(Convert.ToInt32(dr["IdLicencia"]), Convert.ToString(dr["CadenaConexion"]));
            }
            return _hsCadenas;
        }

        /// <summary>
        /// Only stores the string; nothing is checked until a call with licence -1 opens a
        /// connection with it.
        /// </summary>
        public static void inicializaConexionesSAT(string cadConexion)
        {
            CatSAT = cadConexion;
        }

        /// <summary>
        /// Obtiene la cadena de conexión de una licencia, si es que existe.
        /// </summary>
        /// <param name="idLicencia">Id de la licencia a obtener su cadena de conexión.</param>
        /// <returns></returns>
        internal static string obtenerCadConexion(int idLicencia)
        {
            // Empty is the not-found result that every caller tests for before throwing
            // LicenciaInvalidaException.
            string cadConexion = string.Empty;

            if (idLicencia == 0) { cadConexion = MelriVik; }
            else if (idLicencia == -1) { cadConexion = CatSAT; }
            else
            {
                // A cache hit needs no database round trip.
                if (hsCadenas.ContainsKey(idLicencia)) { cadConexion = hsCadenas[idLicencia]; }
                else
                {
                    int? resuelve;

                    // Unknown id: the main database is asked whether the licence exists.
                    // ExecuteScalar returns null when no row comes back, which leaves resuelve
                    // null and the result empty.
                    resuelve = (int?)ObtenerEscalar(0, "ExisteLicencia", CommandType.StoredProcedure, new Parametro("@IdLicencia", SqlDbType.Int, idLicencia));

                    if (resuelve != null)
                    {
                        // Reloads the whole cache; if the reloaded table still lacks the id, the
                        // indexer below throws KeyNotFoundException.
                        actualizarConexiones();
                        cadConexion = hsCadenas[idLicencia];
                    }
                }
            }
               
            return cadConexion;

        }

        /// <summary>
        /// Ejecuta comandos Insert, Delete, Update
        /// </summary>
        /// <param name="idLicencia">Id de la licencia a ejecutar el query.</param>
        /// <param name="query">Query a ejecutar</param>
        /// <param name="parametros">Parámetros del query.</param>
        internal static void EjecutarQuery(int idLicencia, string query, params Parametro[] parametros)
        {
            SqlCommand myCommand = new SqlCommand();
            string cadConexion = string.Empty;

            // The licence is resolved first, so an unknown or inactive id fails before any
            // connection is created.
            if ((cadConexion = obtenerCadConexion(idLicencia)) == string.Empty)
            {
                throw new LicenciaInvalidaException("La licencia con id " + idLicencia + " no es valida o esta inactiva.");
            }

            SqlConnection conex = new SqlConnection(cadConexion);
            myCommand.Connection = conex;
            myCommand.CommandType = CommandType.Text;
            myCommand.CommandText = query;
            myCommand.CommandTimeout = 600; //10 min
            
            foreach (Parametro param in parametros)
            {
                // Parameters are added by name and type only, so Parametro.tamano is not used
                // here; the ToSqlParameter path is the one that passes a size.
                myCommand.Parameters.Add(param.nombreParametro, param.tipo).Value = param.valor;
            }
            
            // Opened outside the try, so a failed Open leaves nothing to close; once open, finally
            // closes the connection whether the command succeeds or throws.
            conex.Open();
            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                conex.Close();
            }
        }

        /// <summary>
        /// Ejecuta comandos Insert, Delete, Update
        /// </summary>
        /// <param name="idLicencia">Id de la licencia a ejecutar el sp.</param>
        /// <param name="storedProcedure">Nombre del sp a ejecutar</param>
        /// <param name="parametros">Parámetros del sp.</param>
        internal static void EjecutarSP(int idLicencia, string storedProcedure, params Parametro[] parametros)
        {
            SqlCommand myCommand = new SqlCommand();
            string cadConexion = string.Empty;

            // Same licence check as EjecutarQuery; the difference is in how failures are reported
            // below.
            if ((cadConexion = obtenerCadConexion(idLicencia)) == string.Empty)
            {
                throw new LicenciaInvalidaException("La licencia con id " + idLicencia + " no es valida o esta inactiva.");
            }
            
            SqlConnection conex = new SqlConnection(cadConexion);
            myCommand.Connection = conex;
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.CommandText = storedProcedure;
            myCommand.CommandTimeout = 600; //10 min

            foreach (Parametro param in parametros)
            {
                // Name and type only, as in EjecutarQuery; tamano is not passed.
                myCommand.Parameters.Add(param.nombreParametro, param.tipo).Value = param.valor;
            }

            conex.Open();
            try
            {
                myCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                // Gathers every SqlError into one message, newest first because each is prepended:
                // for errors A then B the text reads B's line, then A's, each ending with its line
                // number and a separator.
                string erroresLinea = "";
                if (e is SqlException SqlExceptions)
                {
                    if (SqlExceptions.Errors.Count > 0)
                    {
                        for (int i = 0; i < SqlExceptions.Errors.Count; i++)
                            erroresLinea = SqlExceptions.Errors[i].ToString() + " linea " + SqlExceptions.Errors[i].LineNumber.ToString() + " ------- \r\n" + erroresLinea;

                        // Only for these specific HResult and error numbers is an extra entry
                        // written to the licence's error log, under user 1 and component Sql.cs;
                        // other errors are only rethrown.
                        if (SqlExceptions.HResult == -2146232060)
                        {
                            if (SqlExceptions.Number == 8144)
                                RegistrarError(idLicencia, 1, "La base de datos del sistema no está actualizada, favor de reportarlo al administrador del sistema", e.ToString(), "Sql.cs");
                            else if (SqlExceptions.Number == 201)
                                RegistrarError(idLicencia, 1, "El sistema no está actualizado, favor de reportarlo al administrador del sistema", e.ToString(), "Sql.cs");
                        }
                    }
                }
                // Rethrown as a plain Exception whose message is the gathered SqlError text, which
                // is empty for non-SQL failures, with the original exception as its inner
                // exception.
                throw new Exception(erroresLinea, e);
            }
            finally
            {
                conex.Close();
            }
        }

        /// <summary>
        /// Runs a text query and loads its rows with DataTable.Load, which builds the columns from
        /// the reader's schema.
        /// </summary>
        public static DataTable ObtenerDTDesdeQuery(int idLicencia, string query, params Parametro[] parametros)
        {
            var tabla = new DataTable();
            SqlDataReader myReader;
            SqlCommand myCommand = new SqlCommand();
            string cadConexion = string.Empty;
            
            if ((cadConexion = obtenerCadConexion(idLicencia)) == string.Empty)
            {
                throw new LicenciaInvalidaException("La licencia con id " + idLicencia + " no es valida o esta inactiva.");
            }

            SqlConnection conex = new SqlConnection(cadConexion);

            myCommand.Connection = conex;
            myCommand.CommandType = CommandType.Text;
            myCommand.CommandText = query;
            myCommand.CommandTimeout = 600; //10 min
            foreach (Parametro param in parametros)
                myCommand.Parameters.Add(param.ToSqlParameter());

            conex.Open();
            try
            {
                myReader = myCommand.ExecuteReader();
                // Load reads the rows into the table before the reader is closed and the
                // connection released in finally.
                tabla.Load(myReader);
                myReader.Close();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally{conex.Close();}

            return tabla;
        }

        /// <summary>
        /// Same steps as ObtenerDTDesdeQuery, but the table is built by GetDataTableFromDataReader,
        /// which copies column flags from the reader's schema.
        /// </summary>
        public static DataTable ObtenerDTDesdeQueryFaster(int idLicencia, string query, params Parametro[] parametros)
        {
            var tabla = new DataTable();
            IDataReader myReader;
            SqlCommand myCommand = new SqlCommand();
            string cadConexion = string.Empty;

            if ((cadConexion = obtenerCadConexion(idLicencia)) == string.Empty)
            {
                throw new LicenciaInvalidaException("La licencia con id " + idLicencia + " no es valida o esta inactiva.");
            }

            SqlConnection conex = new SqlConnection(cadConexion);

            myCommand.Connection = conex;
            myCommand.CommandType = CommandType.Text;
            myCommand.CommandText = query;
            myCommand.CommandTimeout = 600; //10 min
            foreach (Parametro param in parametros)
                myCommand.Parameters.Add(param.ToSqlParameter());

            conex.Open();
            try
            {
                myReader = myCommand.ExecuteReader();

                // The reader is left to the connection's Close in finally to be released.
                tabla = GetDataTableFromDataReader(myReader);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally { conex.Close(); }

            return tabla;
        }

        /// <summary>
        /// Stored-procedure form of ObtenerDTDesdeQueryFaster: same column copying, with parameters
        /// that carry tamano through ToSqlParameter.
        /// </summary>
        public static DataTable ObtenerDTDesdeSPFaster(int idLicencia, string storedProcedure, params Parametro[] parametros)
        {
            var tabla = new DataTable();
            IDataReader myReader;
            SqlCommand myCommand = new SqlCommand();
            string cadConexion = string.Empty;

            if ((cadConexion = obtenerCadConexion(idLicencia)) == string.Empty)
            {
                throw new LicenciaInvalidaException("La licencia con id " + idLicencia + " no es valida o esta inactiva.");
            }

            SqlConnection conex = new SqlConnection(cadConexion);
            myCommand.Connection = conex;
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.CommandText = storedProcedure;
            myCommand.CommandTimeout = 600; //10 min
            foreach (Parametro param in parametros)
                myCommand.Parameters.Add(param.ToSqlParameter());

            conex.Open();
            try
            {
                myReader = myCommand.ExecuteReader();

                tabla = GetDataTableFromDataReader(myReader);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally { conex.Close(); }

            return tabla;
        }

        /// <summary>
        /// es más rapido pero no respeta el tipo de datos ejem: uniqueidentifier
        /// </summary>
        /// <param name="idLicencia"></param>
        /// <param name="query"></param>
        /// <param name="parametros"></param>
        /// <returns></returns>
        public static DataTable ObtenerDTDesdeQueryByAdapterFaster(int idLicencia, string query, params Parametro[] parametros)
        {
            var tabla = new DataTable();
            SqlCommand myCommand = new SqlCommand();
            string cadConexion = string.Empty;

            if ((cadConexion = obtenerCadConexion(idLicencia)) == string.Empty)
            {
                throw new LicenciaInvalidaException("La licencia con id " + idLicencia + " no es valida o esta inactiva.");
            }

            SqlConnection conex = new SqlConnection(cadConexion);

            myCommand.Connection = conex;
            myCommand.CommandType = CommandType.Text;
            myCommand.CommandText = query;
            myCommand.CommandTimeout = 600; //10 min
            foreach (Parametro param in parametros)
                myCommand.Parameters.Add(param.ToSqlParameter());

            conex.Open();
            try
            {
                // The adapter finds the connection already open and leaves it open after Fill, so
                // the finally block still has to close it.
                SqlDataAdapter sqlDa = new SqlDataAdapter(myCommand);
                sqlDa.Fill(tabla);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally { conex.Close(); }

            return tabla;
        }

        /// <summary>
        /// Builds a table from the reader's schema: one column per schema row, with name, CLR type
        /// and the read-only, auto-increment and unique flags taken from that schema, then copies
        /// each row's values by column name. A result with no columns gives an empty table and
        /// reads no rows.
        /// </summary>
        private static DataTable GetDataTableFromDataReader(IDataReader dataReader)
        {
            var schemaTable = dataReader.GetSchemaTable();
            DataTable resultTable = new DataTable();

            if (schemaTable.Rows.Count > 0)
            {
                List<DataRow> listaColumnas = schemaTable.AsEnumerable().ToList();
                listaColumnas.ForEach((DataRow dataRow) =>
                {
                    // Type.GetType turns the schema's type name into the column type. Unique adds
                    // a constraint, so duplicate values in a column the schema marks unique make
                    // Rows.Add throw.
                    var dataColumn = new DataColumn()
                    {
                        ColumnName = dataRow["ColumnName"].ToString(),
                        DataType = Type.GetType(dataRow["DataType"].ToString()),
                        ReadOnly = (bool)dataRow["IsReadOnly"],
                        AutoIncrement = (bool)dataRow["IsAutoIncrement"],
                        Unique = (bool)dataRow["IsUnique"]
                    };
                    // Two result columns with the same name, as from a join selecting both, make
                    // Columns.Add throw DuplicateNameException.
                    resultTable.Columns.Add(dataColumn);
                });


                while (dataReader.Read())
                {
                    // Values are set while the row is still detached, before Rows.Add, which is
                    // what lets read-only columns be filled.
                    var dataRow = resultTable.NewRow();
                    listaColumnas.ForEach((DataRow dataRowC) =>
                    {
                        // DBNull from the reader is stored as it is, and DataRow accepts it for
                        // any column type.
                        dataRow[dataRowC["ColumnName"].ToString()] = dataReader[dataRowC["ColumnName"].ToString()];
                    });
                    resultTable.Rows.Add(dataRow);
                }
            }

            return resultTable;
        }

        /// <summary>
        /// Switches IDENTITY_INSERT for one table: Activar true sends OFF, so the identity column
        /// generates its own values again, and false sends ON, so inserts may supply explicit
        /// values. Any other failure is logged and gives false.
        /// </summary>
        public static bool ModificarAutoIncremento(int idLicencia, int idUsuario, string Tabla, bool Activar)
        {
            try
            {
                // The name is concatenated into the statement, so it is limited to letters,
                // digits, underscore, dot, brackets and #; a null name skips this check.
                if (Tabla != null && !Tabla.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '[' || c == ']' || c == '#'))
                    throw new ArgumentException("Nombre de tabla no válido.");

                string Query = "SET IDENTITY_INSERT " + Tabla + " " + (Activar ? "OFF" : "ON");

                Sql.EjecutarQuery(idLicencia, Query);

                return true;
            }
            catch (Exception exp)
            {
                // A table without an identity column counts as success; the match is on the
                // English text of the server's message.
                if (exp.Message.Contains("does not have the identity property"))
                    return true;
                RegistrarError(idLicencia, idUsuario, exp.Message, exp.ToString(), "Skims.cs");

                return false;
            }
        }

        /// <summary>
        /// Lists the base-table names for a catalog built from a fixed prefix plus nickname. Unlike
        /// the other readers, a query failure is logged and an empty table returned; an invalid
        /// licence still throws.
        /// </summary>
        public static DataTable ObtenerTablas(int idLicencia, string nickname)
        {
            var tabla = new DataTable();
            SqlDataReader myReader;
            SqlCommand myCommand = new SqlCommand();
            string cadConexion = string.Empty;
            
            if ((cadConexion = obtenerCadConexion(idLicencia)) == string.Empty)
            {
                throw new LicenciaInvalidaException("La licencia con id " + idLicencia + " no es valida o esta inactiva.");
            }

            string Query = @"SELECT TABLE_NAME
                                FROM INFORMATION_SCHEMA.TABLES
                                WHERE TABLE_TYPE = 'BASE TABLE' AND TABLE_CATALOG=@Catalogo";

            SqlConnection conex = new SqlConnection(cadConexion);
            
            myCommand.Connection = conex;
            myCommand.CommandType = CommandType.Text;
            myCommand.CommandText = Query;
            myCommand.CommandTimeout = 600; //10 min
            // INFORMATION_SCHEMA lists only the connection's current database, so a nickname that
            // does not name that database gives no rows.
            myCommand.Parameters.Add("@Catalogo", SqlDbType.NVarChar).Value = "ContPAQMelriVik" + nickname;
            
            conex.Open();
            try
            {
                myReader = myCommand.ExecuteReader();
                tabla.Load(myReader);
                myReader.Close();
            }
            catch (Exception e)
            {
                RegistrarError(idLicencia, 1, e.Message, e.ToString(), "Sql.cs");
            }
            finally{conex.Close();}

            return tabla;
        }

        /// <summary>
        /// Runs a stored procedure on its own connection and loads its rows with DataTable.Load;
        /// this licence-0 form is what the connection-string reloads use.
        /// </summary>
        internal static DataTable ObtenerDTDesdeSP(int idLicencia, string storedProcedure, params Parametro[] parametros)
        {
            var tabla = new DataTable();
            SqlDataReader myReader;
            SqlCommand myCommand = new SqlCommand();
            string cadConexion = string.Empty;

            if ((cadConexion = obtenerCadConexion(idLicencia)) == string.Empty)
            {
                throw new LicenciaInvalidaException("La licencia con id " + idLicencia + " no es valida o esta inactiva.");
            }

            SqlConnection conex = new SqlConnection(cadConexion);
            myCommand.Connection = conex;
            myCommand.CommandType = System.Data.CommandType.StoredProcedure;
            myCommand.CommandText = storedProcedure;
            myCommand.CommandTimeout = 600; //10 min

            foreach (Parametro param in parametros)
            {
                // Name and type only; tamano is not passed on this path.
                myCommand.Parameters.Add(param.nombreParametro, param.tipo).Value = param.valor;
            }
           
            conex.Open();
            try
            {
                myReader = myCommand.ExecuteReader();
                tabla.Load(myReader);
                myReader.Close();
            }
            catch (Exception e)
            {
                throw e;
            }
            finally { conex.Close(); }

            return tabla;
        }

        /// <summary>
        /// Runs a stored procedure on the caller's command, so it takes part in the caller's
        /// transaction, and returns the rows it selects.
        /// </summary>
        internal static DataTable ObtenerDTDesdeSP(SqlCommand comando, string storedProcedure, params Parametro[] parametros)
        {
            var tabla = new DataTable();
            // Clearing is needed when one command from Transaccion.comando is reused; without it,
            // the previous call's parameters would be sent again.
            comando.Parameters.Clear();
            comando.CommandType = CommandType.StoredProcedure;
            comando.CommandText = storedProcedure;
            foreach (Parametro param in parametros)
                comando.Parameters.Add(param.nombreParametro, param.tipo).Value = param.valor;
            // The reader is disposed before returning because a connection allows only one open
            // reader unless MARS is enabled; the command's connection and transaction stay open
            // for the caller.
            using (SqlDataReader myReader = comando.ExecuteReader())
                tabla.Load(myReader);
            return tabla;
        }

        /// <summary>
        /// Rows of a stored procedure that takes one int parameter; a failure is logged under
        /// componente and gives an empty table.
        /// </summary>
        internal static DataTable ObtenerPorId(string componente, int idLicencia, int idUsuario, string storedProcedure, string parametro, int id)
        {
            try
            {
                return ObtenerDTDesdeSP(idLicencia, storedProcedure, new Parametro(parametro, SqlDbType.Int, id));
            }
            catch (Exception ex)
            {
                RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), componente);
                // The empty table has no columns either, so callers see only an empty result and
                // the failure itself goes to the log.
                return new DataTable();
            }
        }

        /// <summary>
        /// Runs a stored procedure; a failure is logged under componente and gives false.
        /// </summary>
        internal static bool Ejecutar(string componente, int idLicencia, int idUsuario, string storedProcedure, params Parametro[] parametros)
        {
            try
            {
                EjecutarSP(idLicencia, storedProcedure, parametros);
                return true;
            }
            catch (Exception ex)
            {
                RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), componente);
                return false;
            }
        }

        /// <summary>
        /// Returns the first column of the first row: null when the command yields no rows and
        /// DBNull.Value when that cell is NULL. tipoComando lets both text queries and procedures
        /// use this path.
        /// </summary>
        internal static object ObtenerEscalar(int idLicencia, string query, CommandType tipoComando, params Parametro[] parametros)
        {
            SqlCommand myCommand = new SqlCommand();
            string cadConexion = string.Empty;
            
            //Licencia invalida se lanza si no se encuentra la cadena de conexión.
            if ((cadConexion = obtenerCadConexion(idLicencia)) == string.Empty)
            {
                throw new LicenciaInvalidaException("La licencia con id " + idLicencia + " no es valida o esta inactiva.");
            }
            
            SqlConnection conex = new SqlConnection(cadConexion);

            myCommand.Connection = conex;
            myCommand.CommandType = tipoComando;
            myCommand.CommandText = query;
            myCommand.CommandTimeout = 600; //10 min
            object result;

            foreach (Parametro param in parametros)
            {
                myCommand.Parameters.Add(param.nombreParametro, param.tipo).Value = param.valor;
            }
            conex.Open();
            try
            {
                result = myCommand.ExecuteScalar();     
            }
            catch (Exception e)
            {
                throw e;
            }
            finally { conex.Close(); }

            return result;
        }

        /// <summary>
        /// Metodo que registra los errores que haya tenido el sistema.
        /// </summary>
        /// <param name="idLicencia">El id de la licencia del sistema.</param>
        /// <param name="idUsuario">El id del usuario que intervino en la acción.</param>
        /// <param name="mensajeError">El mensaje del error generado.</param>
        /// <param name="pilaError">La pila al momento de ocurrir el error.</param>
        /// <param name="componente">El origen de la acción.</param>
        /// <returns></returns>
        public static int RegistrarError(int idLicencia, int? idUsuario, string mensajeError, string pilaError, string componente)
        {
            try
            {
                // A user id of 0 means no user and is sent as NULL, because the Parametro
                // constructor turns null into DBNull.Value.
                if (idUsuario == 0)
                    idUsuario = null;

                List<Parametro> Parametros = new List<Parametro>()
                    {
                        new Parametro("@Idusuario", SqlDbType.Int, idUsuario),
                        new Parametro("@MensajeError", SqlDbType.NVarChar, mensajeError),
                        new Parametro("@PilaError", SqlDbType.NVarChar, pilaError),
                        new Parametro("@Componente", SqlDbType.NVarChar, componente)
                    };

                // @IdSesion is sent, as 0, only for licence ids above 0; licence 0 and -1 calls
                // leave it out.
                if (idLicencia > 0)
                    Parametros.Add(new Parametro("@IdSesion", SqlDbType.BigInt, 0));

                // int.Parse on ToString: a null result raises NullReferenceException and
                // non-numeric text FormatException, and both are caught below, giving 0.
                return int.Parse(Sql.ObtenerEscalar(idLicencia, "AgregarError", CommandType.StoredProcedure, Parametros.ToArray()).ToString());
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Overload that sends the caller's session id for any licence, including 0; a null
        /// IdSesion goes as NULL.
        /// </summary>
        public static int RegistrarError(int idLicencia, int? idUsuario, string mensajeError, string pilaError, string componente, long? IdSesion)
        {
            try
            {
                if (idUsuario == 0)
                    idUsuario = null;

                return int.Parse(Sql.ObtenerEscalar(idLicencia, "AgregarError", CommandType.StoredProcedure,
                        new Parametro("@Idusuario", SqlDbType.Int, idUsuario),
                        new Parametro("@MensajeError", SqlDbType.NVarChar, mensajeError),
                        new Parametro("@PilaError", SqlDbType.NVarChar, pilaError),
                        new Parametro("@Componente", SqlDbType.NVarChar, componente),
                        new Parametro("@IdSesion", SqlDbType.BigInt, IdSesion)
                    ).ToString());
            }
            catch
            {
                return 0;
            }
        }

        public static int RegistrarErrorBDPrincipal(int idLicencia, int? idUsuario, string mensajeError, string pilaError, string componente)
        {
            try
            {
                if (idUsuario == 0)
                    idUsuario = null;

                return int.Parse(Sql.ObtenerEscalar(idLicencia, "AgregarError", CommandType.StoredProcedure,
                        new Parametro("@Idusuario", SqlDbType.Int, idUsuario),
                        new Parametro("@MensajeError", SqlDbType.NVarChar, mensajeError),
                        new Parametro("@PilaError", SqlDbType.NVarChar, pilaError),
                        new Parametro("@Componente", SqlDbType.NVarChar, componente)
                    ).ToString());
            }
            catch
            {
                return 0;
            }
        }        
        
        /// <summary>
        /// Returns a grid filter unchanged when it is a DataSet filter expression, the form in which
        /// the grid's criteria are written (quoted values, bracketed column names, operators), and
        /// throws otherwise, so that a filter spliced into a query carries no other SQL. Outside
        /// quoted values and bracketed names it takes only ASCII, without comments or backslashes,
        /// which SQL Server would read differently from the expression.
        /// </summary>
        public static string FiltroValido(string filtro)
        {
            // Quoted values and bracketed names are removed before the check, so their contents
            // are free: for "[Nombre] = 'a--b'" the check sees only " = " and passes, while
            // "Nombre = 1 -- x" fails on the double dash.
            if (Regex.IsMatch(Regex.Replace(filtro, @"'(?:[^']|'')*'|\[[^\]\\]*\]", ""), @"[^\x20-\x7E\t\r\n]|\\|--|/\*"))
                throw new ArgumentException("El filtro no es una expresión válida.");
            new DataColumn(null, typeof(bool), filtro); // parses the expression; throws when it is not one
            return filtro;
        }

        /// <summary>
        /// Used by the query readers; unlike the name-and-type Add calls elsewhere, it passes
        /// tamano as the parameter size. A null Parametro gives null, which Parameters.Add rejects
        /// with ArgumentNullException.
        /// </summary>
        public static SqlParameter ToSqlParameter(this Parametro Parametro)
        {
            if (Parametro == null)
                return null;

            SqlParameter Param = new SqlParameter(Parametro.nombreParametro, Parametro.tipo, Parametro.tamano);
            Param.Value = Parametro.valor;
            return Param;
        }

        /// <summary>
        /// One command parameter; the constructors and the Valor setter store DBNull.Value in place
        /// of null so that SqlClient sends SQL NULL.
        /// </summary>
        public class Parametro
        {
            public SqlDbType tipo;
            public string nombreParametro;
            public object valor;
            /// <summary>
            /// Read only by ToSqlParameter; stays 0 unless the four-argument constructor sets it.
            /// </summary>
            public int tamano;

            // The initializer form { NombreParametro, TipoSql, Valor } fills the same fields as the constructors.
            public Parametro() { }
            public string NombreParametro { get => nombreParametro; set => nombreParametro = value; }
            public SqlDbType TipoSql { get => tipo; set => tipo = value; }
            /// <summary>
            /// A SqlParameter whose Value is null counts as not supplied, and the server then
            /// reports a missing parameter, so null is mapped to DBNull.Value.
            /// </summary>
            public object Valor { get => valor; set => valor = value ?? System.DBNull.Value; }

            public Parametro(string nombreParametro, SqlDbType sqlType, object valor)
            {
                this.tipo = sqlType;
                this.nombreParametro = nombreParametro;
                if (valor == null)
                    this.valor = System.DBNull.Value;
                else
                    this.valor = valor;
            }

            public Parametro(string nombreParametro, SqlDbType sqlType, object valor, int Tamano)
                : this(nombreParametro, sqlType, valor)
            {
                this.tamano = Tamano;
            }
        }

        /// <summary>
        /// Opens its connection and transaction in the constructor and holds them until commit or
        /// cancelar; each command made through it joins that transaction, so every instance has to
        /// end with one of those two calls to release the connection.
        /// </summary>
        internal class Transaccion
        {
            private SqlTransaction tran;
            private SqlConnection conex;

            public Transaccion(int idLicencia)
            {
                string cadConexion = string.Empty;
                if ((cadConexion = obtenerCadConexion(idLicencia)) == string.Empty)
                {
                    throw new LicenciaInvalidaException("La licencia con id " + idLicencia + " no es valida o esta inactiva.");
                }
                conex = new SqlConnection(cadConexion);
                conex.Open();
                // BeginTransaction with no argument uses the default isolation level, which is
                // read committed on SQL Server.
                tran = conex.BeginTransaction();
            }

            /// <summary>
            /// Runs one text statement inside the transaction. No CommandTimeout is set, so
            /// SqlCommand's 30-second default applies here rather than the 600 seconds of the
            /// standalone methods.
            /// </summary>
            public void gregarQuery(string query, params Parametro[] parametros)
            {
                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = conex;
                myCommand.Transaction = tran;
                myCommand.CommandType = CommandType.Text;
                myCommand.CommandText = query;

                foreach (Parametro param in parametros)
                {
                    myCommand.Parameters.Add(param.nombreParametro, param.tipo).Value = param.valor;
                }

                myCommand.Transaction = tran;
                myCommand.ExecuteNonQuery();
            }

            /// <summary>
            /// A command bound to this connection and transaction.
            /// </summary>
            public SqlCommand comando()
            {
                // ObtenerDTDesdeSP(SqlCommand, ...) clears and refills this command, so one
                // instance can serve several procedure calls in a row.
                return new SqlCommand { Connection = conex, Transaction = tran };
            }

            /// <summary>
            /// Stored-procedure counterpart of gregarQuery, also under the 30-second default
            /// timeout.
            /// </summary>
            public void agregarSP(string storedProcedure, params Parametro[] parametros)
            {
                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = conex;
                myCommand.Transaction = tran;
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.CommandText = storedProcedure;

                foreach (Parametro param in parametros)
                {
                    myCommand.Parameters.Add(param.nombreParametro, param.tipo).Value = param.valor;
                }

                myCommand.Transaction = tran;
                myCommand.ExecuteNonQuery();
            }

            // Commit the transaction
            public void commit()
            {
                // A failed Commit leads to a Rollback before the exception is rethrown; finally
                // closes the connection either way.
                try
                {
                    tran.Commit();
                }
                catch (Exception ex)
                {
                    tran.Rollback();
                    throw ex;
                }
                finally
                {
                    conex.Close();
                }
            }

            public void cancelar()
            {
                // Closing a connection with a pending transaction rolls it back, so this discards
                // every statement run since construction.
                conex.Close();
            }
        }
    }
}
