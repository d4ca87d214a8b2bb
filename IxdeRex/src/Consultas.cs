/*
 * Runs raw SQL text against a licence's database, resolving each licence id to a connection
 * string. Licence 0 is resolved by Sql.obtenerCadConexion. Other licences come from the static
 * cache hsCadenas, which actualizarConexiones fills from the LicenciasTokens and Licencias tables
 * of licence 0's database, replacing the placeholders with UsuarioSoloLectura and
 * PasswordSoloLectura. Only ObtenerDataTableDesdeQuery is public, and it turns any failure,
 * including an unknown licence, into a one-row table named Error.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System;

namespace IxdeRex
{
    public static class Consultas
    {

        /// <summary>
        /// Must be set before the first lookup of a non-zero licence, because actualizarConexiones
        /// copies these values into every cached string. The cache is not rebuilt while a licence
        /// is already found in it.
        /// </summary>
        public static string UsuarioSoloLectura = "";
        public static string PasswordSoloLectura = "";


        /// <summary>
        /// Keyed by licence id. An entry stays until the next rebuild, which happens only when a
        /// licence missing from the cache is found in LicenciasTokens.
        /// </summary>
        static Dictionary<int, string> hsCadenas = new Dictionary<int, string>();

        internal class Parametro
        {
            public System.Data.SqlDbType tipo;
            public string nombreParametro;
            public object valor;

            public Parametro(string nombreParametro, System.Data.SqlDbType sqlType, object valor)
            {
                tipo = sqlType;
                this.nombreParametro = nombreParametro;
                // Null becomes DBNull.Value so that ADO.NET sends SQL NULL for the parameter.
                if (valor == null)
                {
                    this.valor = DBNull.Value;
                }
                else
                {
                    this.valor = valor;
                }
                
            }
        }

        public static DataTable ObtenerDataTableDesdeQuery(int idLicencia, int idUsuario, string query)
        {
            try
            {
                return ObtenerDTDesdeQuery(idLicencia, query);
            }
            catch (Exception e)
            {
                // registrar error tambien
                Sql.RegistrarError(idLicencia, idUsuario, e.Message, e.ToString(), "Consultas.cs");
                // Errors come back as data rather than as exceptions: a table named Error with one
                // column, Error, holding the message. Callers must check TableName or that column
                // before treating the result as query output.
                DataTable dt = new DataTable();
                dt.TableName = "Error";
                dt.Columns.Add("Error");
                DataRow dr = dt.NewRow();
                dr["Error"] = e.Message;
                dt.Rows.Add(dr);
                return dt;
            }
        }

        private static DataTable ObtenerDTDesdeQuery(int idLicencia, string query)
        {
            DataTable dtResultado = new DataTable();
            SqlDataReader dataReader;
            SqlCommand cmdConsulta = new SqlCommand();
            string cadConexion = string.Empty;

            // An empty string means the licence has no LicenciasTokens row or could not be
            // resolved, and LicenciaInvalidaException stops the query.
            if ((cadConexion = ObtenerCadConexion(idLicencia)) == String.Empty)
            {
                throw new LicenciaInvalidaException("La licencia con id " + idLicencia.ToString() + " no es valida o esta inactiva.");
            }

            SqlConnection sqlConn = new SqlConnection(cadConexion);

            cmdConsulta.Connection = sqlConn;
            cmdConsulta.CommandType = CommandType.Text;
            cmdConsulta.CommandText = query;
            cmdConsulta.CommandTimeout = 300;

            sqlConn.Open();

            try
            {

                dataReader = cmdConsulta.ExecuteReader();
                // DataTable.Load consumes the whole reader, building the columns from its schema.
                dtResultado.Load(dataReader);
                dataReader.Close();

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Closes the connection whether the read succeeded or threw.
                sqlConn.Close();
            }
            return dtResultado;

        }

        private static string ObtenerCadConexion(int idLicencia)
        {
            string cadConexion = string.Empty;


            // Licence 0 never touches the cache. The lookups below all use licence 0, so they do
            // not loop back into this branch.
            if (idLicencia == 0)
            {
                cadConexion = Sql.obtenerCadConexion(0);
            }
            else
            {
                // ver si ya esta en la collecion
                if (hsCadenas.ContainsKey(idLicencia))
                {
                    cadConexion = hsCadenas[idLicencia];
                }
                else
                {
                    //existe en la base de datos?

                    int? id = null;
                    // ExecuteScalar returns the first column of the first row, or null when
                    // IdLicencia has no LicenciasTokens row; null leaves cadConexion empty.
                    id = (int?)ObtenerEscalar(0, "SELECT * FROM LicenciasTokens WHERE IdLicencia = @IdLicencia", CommandType.Text, new Consultas.Parametro("@IdLicencia", System.Data.SqlDbType.Int, idLicencia));

                    if (id != null)
                    {
                        // A hit rebuilds the whole cache rather than adding one entry, so other
                        // licences added since the last rebuild are picked up too.
                        actualizarConexiones();
                        cadConexion = hsCadenas[idLicencia];
                    }

                }

            }

            return cadConexion;
        }


        private static object ObtenerEscalar(int idLicencia, string query, System.Data.CommandType tipoComando, params Parametro[] parametros)
        {
            
            SqlCommand cmdConsulta = new SqlCommand();
            string cadConexion = string.Empty;

            if ((cadConexion = ObtenerCadConexion(idLicencia)) == String.Empty)
            {
                throw new LicenciaInvalidaException("La licencia con id " + idLicencia.ToString() + " no es valida o esta inactiva.");
            }

            SqlConnection sqlConn = new SqlConnection(cadConexion);
            cmdConsulta.Connection = sqlConn;
            cmdConsulta.CommandType = tipoComando;
            cmdConsulta.CommandText = query;
            cmdConsulta.CommandTimeout = 600;

            foreach (Parametro par in parametros)
            {

                cmdConsulta.Parameters.Add(par.nombreParametro, par.tipo).Value = par.valor;

            }


            sqlConn.Open();
            object objEscalar;

            try
            {
                objEscalar = cmdConsulta.ExecuteScalar();

            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                sqlConn.Close();
            }
            return objEscalar;

        }

        private static void actualizarConexiones()
        {
            // por si hay conexiones nuevas en la base, recargar el hash
            DataTable dtConexiones = ObtenerDTDesdeQuery(0, "\r\n                SELECT LT.IdLicencia, \r\n\t\t            'workstation id=MelriVikReadOnly' + CAST(L.IdLicencia AS NVARCHAR(20)) + ';packet size=4096;user id={USUARIO}' + \r\n\t\t            ';data source=' + L.Servidor + ';persist security info=True;initial catalog=' + L.BaseDatos + \r\n\t\t            ';password={PASSWORD}' AS CadenaConexion\r\n                FROM LicenciasTokens LT\r\n                    INNER JOIN Licencias L ON L.IdLicencia = LT.IdLicencia\r\n            ");

            if (dtConexiones.Rows.Count > 0)
            {
                // The cache is cleared only when the query returned rows, so an empty result keeps
                // the old entries.
                hsCadenas.Clear();
                foreach(DataRow dr in dtConexiones.Rows)
                {
                    string cadConex = dr["CadenaConexion"].ToString();

                    // Each row's template gets the read-only user and password substituted before
                    // it is stored under its IdLicencia.
                    cadConex = cadConex.Replace("{USUARIO}", UsuarioSoloLectura);
                    cadConex = cadConex.Replace("{PASSWORD}", PasswordSoloLectura);

                    hsCadenas.Add(Convert.ToInt32(dr["IdLicencia"]), cadConex);
                }
            }
        }

    }
}
