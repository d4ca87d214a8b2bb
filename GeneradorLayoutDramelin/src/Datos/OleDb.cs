/*
 * Runs text queries against the OLE DB source named by one shared connection string and returns
 * the results as DataTables. Query parameters travel as Parametro objects, which are converted to
 * OleDbParameter. inicializaConexiones must run before any query, because CadConexion starts
 * empty.
 */
using GeneradorLayoutDramelin.LogicaNegocios;
using System;
using System.Data;
using System.Data.OleDb;

namespace GeneradorLayoutDramelin.Datos
{
    public static class OleDb
    {
        internal static string CadConexion = "";

        public static void inicializaConexiones(string cadConexion)
        {
            CadConexion = cadConexion;
        }

        /// <summary>
        /// Parameters are added in array order, which must match the ? placeholders because OLE DB
        /// binds by position. Any exception is logged and swallowed, so an empty table means either
        /// no rows or a logged failure. A failure during Load can leave the rows already read in
        /// the table. The finally block closes the connection on both paths.
        /// </summary>
        internal static DataTable ObtenerDTDesdeQuery(string query, params Parametro[] parametros)
        {
            DataTable dt = new DataTable();
            OleDbConnection cnn = new OleDbConnection();
            try
            {
                cnn.ConnectionString = CadConexion;
                OleDbCommand cmd = cnn.CreateCommand();
                cmd.CommandText = query;
                cmd.CommandType = CommandType.Text;
                // The timeout is in seconds, so a query may run for up to ten minutes.
                cmd.CommandTimeout = 600;
                OleDbDataReader oDr;
                foreach (Parametro item in parametros)
                    cmd.Parameters.Add(item.ToSqlParameter());
                cnn.Open();
                oDr = cmd.ExecuteReader();
                dt.Load(oDr);
                oDr.Close();
            }
            catch (Exception ex)
            {
                LNBitacoras.AgregarError(ex);
            }
            finally
            {
                cnn.Close();
            }
            return dt;
        }

        public static OleDbParameter ToSqlParameter(this Parametro Parametro)
        {
            if (Parametro == null)
                return null;

            var param = new OleDbParameter(Parametro.nombreParametro, Parametro.tipo, Parametro.tamano)
            {
                Value = Parametro.valor
            };

            return param;
        }

        public class Parametro
        {
            public OleDbType tipo;
            public string nombreParametro;
            public object valor;
            public int tamano;

            public Parametro(string nombreParametro, OleDbType sqlType, object valor)
            {
                tipo = sqlType;
                this.nombreParametro = nombreParametro;

                // A null value becomes DBNull.Value so that the parameter sends a database NULL.
                if (valor == null)
                {
                    this.valor = System.DBNull.Value;
                }
                else
                {
                    this.valor = valor;
                }
            }

            /// <summary>
            /// Only this overload sets tamano; otherwise it stays 0 when passed to OleDbParameter.
            /// </summary>
            public Parametro(string nombreParametro, OleDbType sqlType, object valor, int Tamano) : this(nombreParametro, sqlType, valor)
            {
                tamano = Tamano;
            }
        }
    }
}
