/*
 * Holds one client category (id and name) with a response code and message, and maps every row
 * from CategoriasClientes.ObtenerCategoriasCliente into a list. A conversion error logs once and
 * returns the categories mapped so far.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clCategoriaCliente
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int IdCategoriaCliente { get; set; }
        public string CategoriaCliente { get; set; }

        public clCategoriaCliente()
        {

        }

        /// <summary>
        /// Sets the status and resets the id to 0 and the name to "".
        /// </summary>
        public clCategoriaCliente(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.IdCategoriaCliente = 0;
            this.CategoriaCliente = "";
        }
        public List<clCategoriaCliente> ObtenerCategoriasCliente(int idLicencia, int idUsuario)
        {
            var lstCategoriaCliente = new List<clCategoriaCliente>();
            // Runs outside the try, so exceptions from the query are not logged here and reach the
            // caller.
            DataTable dtConsulta = CategoriasClientes.ObtenerCategoriasCliente(idLicencia,idUsuario);
            try
            {
                foreach (DataRow r in dtConsulta.Rows)
                {
                    lstCategoriaCliente.Add(new clCategoriaCliente()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdCategoriaCliente = Convert.ToInt32(r["IdCategoriaCliente"]),
                        CategoriaCliente = r["CategoriaCliente"].ToString()
                    });
                }
            }
            catch (Exception excepcion)
            {
                Sql.RegistrarError(idLicencia, idUsuario, excepcion.Message, excepcion.ToString(), "clCategoriaCliente.cs");
            }
            return lstCategoriaCliente;
        }
    }
}
