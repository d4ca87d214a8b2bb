/*
 * Maps the return-status catalog from EstatusDevoluciones.ObtenerEstatusDevoluciones into
 * clEstatusDevolucion objects, one per row, each marked with result code 0. Conversion errors are
 * logged under this file's name, and the list built so far is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public class clEstatusDevolucion
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public int IdEstatusDevolucion { get; set; }
        public string EstatusDevolucion { get; set; }

        public clEstatusDevolucion()
        {
        }

        /// <summary>
        /// Creates an object that only reports the given code and message; the id is 0 and the
        /// status text is empty.
        /// </summary>
        public clEstatusDevolucion(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.IdEstatusDevolucion = 0;
            this.EstatusDevolucion = "";
        }

        /// <summary>
        /// Returns an empty list when the table has no rows.
        /// </summary>
        public List<clEstatusDevolucion> ObtenerEstatusDevoluciones(int idLicencia, int idUsuario)
        {
            var Lista = new List<clEstatusDevolucion>();
            // Loaded before the try, so a failure here is not logged by this method.
            DataTable Tabla = EstatusDevoluciones.ObtenerEstatusDevoluciones(idLicencia, idUsuario);
            try
            {
                foreach (DataRow Fila in Tabla.Rows)
                {
                    Lista.Add(new clEstatusDevolucion()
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
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clEstatusDevolucion.cs");
            }
            return Lista;
        }
    }
}
