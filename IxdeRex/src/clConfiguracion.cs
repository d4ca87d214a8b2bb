/*
 * Reads the configuration rows of a licence and turns each into an instance carrying its id, name
 * and value, stamped with response code 0 and a success message. The table is fetched outside the
 * try block, so a failing query reaches the caller, while a failing conversion is logged and the
 * instances mapped before it are returned.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clConfiguracion
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int IdEmpresa { get; set; }
        public string NombreEmpresa { get; set; }
        public int IdConfiguracion { get; set; }
        public string Configuracion { get; set; }
        public string Valor { get; set; }

        public clConfiguracion() { }

        public clConfiguracion(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.IdConfiguracion = 0;
            this.Configuracion = "";
            this.Valor = "";
        }

        /// <summary>
        /// IdConfiguracion is converted from its text, so a DBNull, which prints as empty, throws
        /// into the catch.
        /// </summary>
        public List<clConfiguracion> ObtenerConfiguraciones(int idLicencia)
        {
            List<clConfiguracion> lista = new List<clConfiguracion>();

            DataTable dt = IxdeRex.Configuracion.ObtenerConfiguraciones(idLicencia);

            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    lista.Add(new clConfiguracion()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Éxito!",
                        IdConfiguracion = Convert.ToInt32(dr["IdConfiguracion"].ToString()),
                        Configuracion = dr["Configuracion"].ToString(),
                        Valor = dr["Valor"].ToString(),
                    });
                }
            }
            catch (Exception ex) 
            {
                // No user id is passed because this method only receives the licence.
                Sql.RegistrarError(idLicencia, null, ex.Message, ex.ToString(), "clConfiguracion.cs");
            }

            return lista;
        }

    }
}
