/*
 * Reads the order status catalog from Pedidos.ObtenerEstatusPedidos and returns one
 * clEstatusPedidoComercial per row, with its id, its name and result code 0. A conversion failure,
 * such as a null IdEstatusPedido, is logged with the license and user and ends the loop, returning
 * the rows mapped before it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public class clEstatusPedidoComercial
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public int IdEstatusPedido { get; set; }
        public string EstatusPedido { get; set; }

        public clEstatusPedidoComercial()
        {
        }

        /// <summary>
        /// Creates an object that carries a result code and message, with an id of 0 and an empty
        /// status.
        /// </summary>
        public clEstatusPedidoComercial(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.IdEstatusPedido = 0;
            this.EstatusPedido = "";
        }

        public List<clEstatusPedidoComercial> ObtenerEstatusPedidos(int idLicencia, int idUsuario)
        {
            var Lista = new List<clEstatusPedidoComercial>();
            // Runs before the try, so its exceptions are not logged here.
            DataTable Tabla = Pedidos.ObtenerEstatusPedidos(idLicencia, idUsuario);
            try
            {
                foreach (DataRow Fila in Tabla.Rows)
                {
                    Lista.Add(new clEstatusPedidoComercial()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",

                        IdEstatusPedido = Convert.ToInt32(Fila["IdEstatusPedido"]),
                        EstatusPedido = Fila["EstatusPedido"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clEstatusPedidoComercial.cs");
            }
            return Lista;
        }
    }
}
