/*
 * Loads the states of one country into clEstado objects, one per row of the table from
 * Estados.ObtenerEstadosPorPais. A null IdPais becomes 0 and null text columns become empty
 * strings. A mapping error is logged through Sql.RegistrarError with the license and user, and the
 * rows mapped before it are still returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public class clEstado
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public int IdEstado { get; set; }
        public int IdPais { get; set; }
        public string Nombre { get; set; }
        public string NombrePais { get; set; }
        public string ClaveSAT { get; set; }

        public clEstado()
        {
        }

        /// <summary>
        /// Makes an object that carries only a result code and message, with every other field
        /// empty or 0.
        /// </summary>
        public clEstado(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.IdEstado = 0;
            this.IdPais = 0;
            this.Nombre = "";
            this.NombrePais = "";
            this.ClaveSAT = "";
        }

        public List<clEstado> ObtenerEstadosPorPais(int idLicencia, int idUsuario, int IdPais)
        {
            List<clEstado> Lista = new List<clEstado>();
            // Runs before the try, so a failure loading the table reaches the caller unlogged.
            DataTable Tabla = Estados.ObtenerEstadosPorPais(idLicencia, idUsuario, IdPais);
            try
            {
                foreach (DataRow Fila in Tabla.Rows)
                {
                    Lista.Add(new clEstado()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",

                        IdEstado = Convert.ToInt32(Fila["IdEstado"]),
                        IdPais = Fila["IdPais"] == DBNull.Value ? 0 : Convert.ToInt32(Fila["IdPais"]),
                        Nombre = Fila["Nombre"].ToString(),
                        NombrePais = Fila["NombrePais"].ToString(),
                        ClaveSAT = Fila["ClaveSAT"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clEstado.cs");
            }
            return Lista;
        }
    }
}
