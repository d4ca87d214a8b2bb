/*
 * Reads the payment method catalog from SAT.ObtenerFormasPago as pairs of c_FormaPago text and
 * description, one clFormaPagoComercial per row with result code 0. Both columns are read with
 * ToString, so nulls become empty strings. A failure during mapping, such as a missing column, is
 * logged, and the earlier rows are returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public class clFormaPagoComercial
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public string c_FormaPago { get; set; }
        public string Descripcion { get; set; }

        public clFormaPagoComercial()
        {
        }

        /// <summary>
        /// Creates an object that reports only a result code and message, with both catalog fields
        /// empty.
        /// </summary>
        public clFormaPagoComercial(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.c_FormaPago = "";
            this.Descripcion = "";
        }

        public List<clFormaPagoComercial> ObtenerFormasPago(int idLicencia, int idUsuario)
        {
            var Lista = new List<clFormaPagoComercial>();
            // Called outside the try, so its exceptions reach the caller.
            DataTable Tabla = SAT.ObtenerFormasPago(idLicencia, idUsuario);
            try
            {
                foreach (DataRow Fila in Tabla.Rows)
                {
                    Lista.Add(new clFormaPagoComercial()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        c_FormaPago = Fila["c_FormaPago"].ToString(),
                        Descripcion = Fila["Descripcion"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clFormaPagoComercial.cs");
            }
            return Lista;
        }
    }
}
