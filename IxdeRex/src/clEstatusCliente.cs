/*
 * Turns the client status catalog from Clientes.ObtenerEstatusClientes into a list of id and name
 * pairs, each marked with result code 0. A row that fails to convert, such as one with a null
 * IdEstatusCliente, is logged and stops the loop, leaving the earlier rows in the returned list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public class clEstatusCliente
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public int IdEstatusCliente { get; set; }
        public string EstatusCliente { get; set; }

        public clEstatusCliente()
        {
        }

        /// <summary>
        /// Builds an object for reporting a result code and message, with an id of 0 and an empty
        /// name.
        /// </summary>
        public clEstatusCliente(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.IdEstatusCliente = 0;
            this.EstatusCliente = "";
        }

        public List<clEstatusCliente> ObtenerEstatusClientes(int idLicencia, int idUsuario)
        {
            var Lista = new List<clEstatusCliente>();
            // Called outside the try, so its exceptions go to the caller.
            DataTable Tabla = Clientes.ObtenerEstatusClientes(idLicencia, idUsuario);
            try
            {
                foreach (DataRow Fila in Tabla.Rows)
                {
                    Lista.Add(new clEstatusCliente()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",

                        IdEstatusCliente = Convert.ToInt32(Fila["IdEstatusCliente"]),
                        EstatusCliente = Fila["EstatusCliente"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clEstatusCliente.cs");
            }
            return Lista;
        }
    }
}
