/*
 * Lists suppliers for a licence and user by copying IdProveedor, RazonSocial and RFC from each row
 * of Proveedores.ObtenerProveedores into a new clProveedor.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clProveedor
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int Id { get; set; }
        public string RazonSocial { get; set; }
        public string RFC { get; set; }

        public clProveedor()
        { }

        public clProveedor(
            int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.Id = 0;
            this.RazonSocial = "";
            this.RFC = "";
        }

        public List<clProveedor> ListaNombresProveedores(int idLicencia, int idUsuario)
        {
            List<clProveedor> lstNombresProveedores = new List<clProveedor>();
            // No try here, so a query error, or a DBNull IdProveedor rejected by Convert.ToInt32,
            // reaches the caller.
            DataTable Dt = Proveedores.ObtenerProveedores(idLicencia, idUsuario);
            foreach (DataRow Dr in Dt.Rows)
            {
                // IdRespuesta and MensajeRespuesta are not set, so listed items carry 0 and null.
                lstNombresProveedores.Add(new clProveedor() { Id = Convert.ToInt32(Dr["IdProveedor"]), RazonSocial = Dr["RazonSocial"].ToString(), RFC = Dr["RFC"].ToString() });
            }
            return lstNombresProveedores;
        }

    }
}
