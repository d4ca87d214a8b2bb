/*
 * Maps the same return-status catalog as clEstatusDevolucion, from the same
 * EstatusDevoluciones.ObtenerEstatusDevoluciones call and with the same two columns. It builds
 * clEstatusDevoluciones objects instead and logs errors under this file's name. Each row becomes
 * one object with result code 0; a failing row is logged, and the earlier rows are returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public class clEstatusDevoluciones
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public int IdEstatusDevolucion { get; set; }
        public string EstatusDevolucion { get; set; }

        public clEstatusDevoluciones()
        {
        }

        /// <summary>
        /// Response-only object: the given code and message, an id of 0 and empty status text.
        /// </summary>
        public clEstatusDevoluciones(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.IdEstatusDevolucion = 0;
            this.EstatusDevolucion = "";
        }

        public List<clEstatusDevoluciones> ObtenerEstatusDevoluciones(int idLicencia, int idUsuario)
        {
            List<clEstatusDevoluciones> Lista = new List<clEstatusDevoluciones>();
            // Outside the try, so exceptions from loading the table reach the caller.
            DataTable Tabla = EstatusDevoluciones.ObtenerEstatusDevoluciones(idLicencia, idUsuario);
            try
            {
                foreach (DataRow Fila in Tabla.Rows)
                {
                    Lista.Add(new clEstatusDevoluciones()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdEstatusDevolucion = Convert.ToInt32(Fila["IdEstatusDevolucion"]),
                        EstatusDevolucion = Fila["EstatusDevolucion"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clEstatusDevoluciones.cs");
            }
            return Lista;
        }
    }
}
