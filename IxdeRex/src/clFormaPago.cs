/*
 * Loads the payment method catalog from FormasPago.ObtenerFormasPago into clFormaPago objects, one
 * per row with result code 0. Flags are read with Convert.ToBoolean and ids with Convert.ToInt32,
 * and neither is guarded against nulls. A null in such a column throws, is logged, and ends the
 * loop, and the earlier rows are returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public class clFormaPago
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public int IdFormaPago { get; set; }
        public string FormaPago { get; set; }
        public string ClaveSAT { get; set; }
        /// <summary>
        /// ContabilizaDocumentos and UsaReferencia are read as booleans; the two-argument
        /// constructor starts both at false.
        /// </summary>
        public bool ContabilizaDocumentos { get; set; }
        public bool UsaReferencia { get; set; }

        public clFormaPago()
        {
        }

        /// <summary>
        /// Response-only object: the given code and message, an id of 0, empty texts and both flags
        /// false.
        /// </summary>
        public clFormaPago(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.IdFormaPago = 0;
            this.FormaPago = "";
            this.ClaveSAT = "";
            this.ContabilizaDocumentos = false;
            this.UsaReferencia = false;
        }

        public List<clFormaPago> ObtenerFormasPago(int idLicencia, int idUsuario)
        {
            var Lista = new List<clFormaPago>();
            // Outside the try, so a load failure is not logged here.
            DataTable Tabla = FormasPago.ObtenerFormasPago(idLicencia, idUsuario);
            try
            {
                foreach (DataRow Fila in Tabla.Rows)
                {
                    Lista.Add(new clFormaPago()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",

                        IdFormaPago = Convert.ToInt32(Fila["IdFormaPago"]),
                        FormaPago = Fila["FormaPago"].ToString(),
                        ClaveSAT = Fila["ClaveSAT"].ToString(),
                        ContabilizaDocumentos = Convert.ToBoolean(Fila["ContabilizaDocumentos"]),
                        UsaReferencia = Convert.ToBoolean(Fila["UsaReferencia"])
                    });
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clFormaPago.cs");
            }
            return Lista;
        }
    }
}
