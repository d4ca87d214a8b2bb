/*
 * Models a salesperson as a flat object that pairs response fields (IdRespuesta, MensajeRespuesta)
 * with salesperson, user, zone and warehouse data. ObtenerVendedores turns each row of
 * Vendedores.ObtenerVendedores into one object marked IdRespuesta 0 and 'Exito!'. The two-argument
 * constructor builds a status reply with every other field set to 0, an empty string or false.
 */
using System.Data;
using System;
using System.Collections.Generic;

namespace IxdeRex
{
    public class clVendedor
    {

        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int IdVendedor { get; set; }
        public string Usuario { get; set; }
        public int IdEmpresa { get; set; }
        public string NombreEmpresa { get; set; }
        public string NombreUsuario { get; set; }
        public string Zona { get; set; }
        public string Rol { get; set; }
        public int IdUsuario { get; set; }
        public int IdZona { get; set; }
        public bool AsociarProductos { get; set; }
        public int IdAlmacen { get; set; }
        public string Almacen { get; set; }

        /// <summary>
        /// Leaves the strings null; the object initializer in ObtenerVendedores fills every field.
        /// </summary>
        public clVendedor() {

        }

        public clVendedor(int pIdRespuesta, string pMensajeRespuesta)
        {
            IdRespuesta = pIdRespuesta;
            MensajeRespuesta = pMensajeRespuesta;
            IdUsuario = 0;
            Usuario = "";
            Rol = "";
            IdVendedor = 0;
            IdEmpresa = 0;
            NombreEmpresa = "";
            NombreUsuario = "";
            Zona = "";
            IdZona = 0;
            AsociarProductos = false;
            IdAlmacen = 0;
            Almacen = "";
        }

        /// <summary>
        /// Uses no instance state, so any clVendedor instance can serve to call it.
        /// </summary>
        public List<IxdeRex.clVendedor> ObtenerVendedores(int idLicencia, int idUsuario)
        {
            List<clVendedor> listaVendedores = new List<clVendedor>();
            DataTable dtVendedores = Vendedores.ObtenerVendedores(idLicencia, idUsuario);

            try {
                foreach (DataRow dr in dtVendedores.Rows)
                {
                    // A row with a DBNull in a converted column, such as IdZona, makes
                    // Convert.ToInt32 throw. That row is logged and skipped, and the loop goes on
                    // with the rest.
                    try
                    {
                        listaVendedores.Add(new clVendedor() { IdRespuesta = 0, MensajeRespuesta = "Exito!", IdUsuario = Convert.ToInt32(dr["IdUsuario"]), Usuario = dr["Usuario"].ToString(), Rol = dr["Rol"].ToString(), IdVendedor = Convert.ToInt32(dr["IdVendedor"]), IdEmpresa = Convert.ToInt32(dr["IdEmpresa"]), NombreEmpresa = dr["NombreEmpresa"].ToString(), NombreUsuario = dr["NombreUsuario"].ToString(), Zona = dr["Zona"].ToString(), IdZona = Convert.ToInt32(dr["IdZona"]), AsociarProductos = Convert.ToBoolean(dr["AsociarProductos"]), IdAlmacen = Convert.ToInt32(dr["IdAlmacen"]), Almacen = dr["Almacen"].ToString() });
                    }
                    catch (Exception ex)
                    {
                        Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clVendedor.cs");
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside a single row, such as a null table from the query.
                // Whatever objects were added before the failure are still returned.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clVendedor.cs");
            }

            return listaVendedores;

        }

    }
}
