// Part of the replacement of the IdeaTransferContPAQi connector client (see LicenciaIdeaTransfer.cs):
// runs the caller's SQL on the CONTPAQi company database. Failures come back the way the callers read
// them: a table named "Error" whose only column "Error" holds the message.
using System;
using System.Data;
using System.Data.SqlClient;

namespace IdeaTransferContPAQi
{
    public static partial class Query
    {
        public class Parametro
        {
            public string Nombre { get; set; }
            public SqlDbType Tipo { get; set; }
            public object Valor { get; set; }

            public Parametro(string Nombre, SqlDbType Tipo, object Valor)
            {
                this.Nombre = Nombre;
                this.Tipo = Tipo;
                this.Valor = Valor;
            }
        }

        public static DataTable ObtenerDTDesdeQuery(LicenciaIdeaTransfer Licencia, string Consulta, params Parametro[] Parametros)
        {
            return ObtenerDTDesdeQuery(Licencia, Consulta, 30000, Parametros);
        }

        /// <summary>
        /// TiempoEspera is in milliseconds, as the callers give it.
        /// </summary>
        public static DataTable ObtenerDTDesdeQuery(LicenciaIdeaTransfer Licencia, string Consulta, int TiempoEspera, params Parametro[] Parametros)
        {
            DataTable dt = new DataTable("Resultado");
            try
            {
                using (SqlConnection conexion = Core.Sql.ObtenerConexion(Licencia))
                using (SqlCommand comando = new SqlCommand(Consulta, conexion))
                {
                    comando.CommandTimeout = Math.Max(1, TiempoEspera / 1000);
                    foreach (Parametro p in Parametros ?? new Parametro[0])
                        comando.Parameters.Add(p.Nombre, p.Tipo).Value = p.Valor ?? DBNull.Value;
                    using (SqlDataAdapter adaptador = new SqlDataAdapter(comando))
                        adaptador.Fill(dt);
                }
            }
            catch (Exception ex)
            {
                return TablaError(ex.Message);
            }
            return dt;
        }

        internal static DataTable TablaError(string Mensaje)
        {
            DataTable dt = new DataTable("Error");
            dt.Columns.Add("Error", typeof(string));
            dt.Rows.Add(Mensaje);
            return dt;
        }
    }
}
