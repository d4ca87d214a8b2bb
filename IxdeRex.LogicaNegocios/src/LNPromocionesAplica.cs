/*
 * Reads the rules that decide what a promotion applies to: its clients, its client categories, its
 * products and its product categories. Four methods return these as raw DataTables for one
 * IdPromocion. A fifth collects the rules for every company linked to an AppVR vendor user into
 * one list without repeats. Every method logs failures through LNBitacoras and returns an empty
 * table or list instead of throwing.
 */
using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Clase para manejar datos de las promociones
    /// </summary>
    public static class LNPromocionesAplica
    {
        /// <summary>
        /// Client rows for one promotion. Token is read without a null check, so a missing token
        /// fails inside the try and is logged like any other error.
        /// </summary>
        public static DataTable ObtenerPromocionesAplicaClientesPorIdPromocion(EToken Token, ESesion Sesion, int IdPromocion)
        {
            // Returned as is when the query fails, so callers never receive null from this path.
            DataTable dt = new DataTable();
            try
            {
                dt = PromocionesAplica.ObtenerPromocionesAplicaClientesPorIdPromocion(Token.IdLicencia, Token.IdUsuario, IdPromocion);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPromocionesAplica.ObtenerPromocionesAplicaClientesPorIdPromocion");
            }

            return dt;
        }
        /// <summary>
        /// Client category rows for one promotion. It has the same shape and the same error
        /// handling as the client lookup above.
        /// </summary>
        public static DataTable ObtenerPromocionesAplicaCategoriasClientesPorIdPromocion(EToken Token, ESesion Sesion, int IdPromocion)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = PromocionesAplica.ObtenerPromocionesAplicaCategoriasClientesPorIdPromocion(Token.IdLicencia, Token.IdUsuario, IdPromocion);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPromocionesAplica.ObtenerPromocionesAplicaCategoriasClientesPorIdPromocion");
            }

            return dt;
        }
        /// <summary>
        /// Product rows for one promotion. On failure it logs and returns the empty table created
        /// on entry.
        /// </summary>
        public static DataTable ObtenerPromocionesAplicaProductosPorIdPromocion(EToken Token, ESesion Sesion, int IdPromocion)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = PromocionesAplica.ObtenerPromocionesAplicaProductosPorIdPromocion(Token.IdLicencia, Token.IdUsuario, IdPromocion);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPromocionesAplica.ObtenerPromocionesAplicaProductosPorIdPromocion");
            }

            return dt;
        }

        /// <summary>
        /// Category rows for one promotion. It follows the same pattern as the three lookups before
        /// it.
        /// </summary>
        public static DataTable ObtenerPromocionesAplicaCategoriasPorIdPromocion(EToken Token, ESesion Sesion, int IdPromocion)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = PromocionesAplica.ObtenerPromocionesAplicaCategoriasPorIdPromocion(Token.IdLicencia, Token.IdUsuario, IdPromocion);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPromocionesAplica.ObtenerPromocionesAplicaCategoriasPorIdPromocion");
            }

            return dt;
        }

        /// <summary>
        /// Returns the rules of every company the vendor user belongs to. A null Token or Sesion
        /// gives an empty list without logging, while any other failure is logged.
        /// </summary>
        public static List<EPromocionAplica> ObtenerPromocionesAplicaPorIdUsuarioVendedor(EToken Token, ESesion Sesion, int idUsuario)
        {
            List<EPromocionAplica> lstEntidades = new List<EPromocionAplica>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // Gives one row per company linked to the vendor user, and the rules are queried
                // once per row.
                var dtDatos = Vendedores.ObtenerVendedoresAppVRPorUsuario(Token.IdLicencia, Token.IdUsuario, idUsuario);
                int idEmpresa = 0;

                if (dtDatos.Rows.Count > 0)
                {
                    DataTable dtPromocionesAplica;
                    foreach (DataRow dr in dtDatos.Rows)
                    {
                        idEmpresa = Convert.ToInt32(dr["IdEmpresa"]);
                        // A null or empty table for a company adds nothing, and the loop moves on
                        // to the next company.
                        dtPromocionesAplica = PromocionesAplica.ObtenerPromocionesAplica(Token.IdLicencia, Token.IdUsuario, idEmpresa);

                        if (dtPromocionesAplica != null && dtPromocionesAplica.Rows.Count > 0)
                        {
                            //Carga los registros obtenidos a la lista
                            foreach (DataRow drPromociones in dtPromocionesAplica.Rows)
                                if (!lstEntidades.Contains(new EPromocionAplica(drPromociones)))//valida que no haya promocion, de  haber varias empresas, repetidas
                                    lstEntidades.Add(new EPromocionAplica(drPromociones));
                        }
                    }
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                // Clearing drops rules already gathered from earlier companies, so a failure
                // partway through never returns a partial list.
                lstEntidades.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPromocionesAplica.ObtenerPromocionesAplicaPorIdUsuarioVendedor");
            }

            return lstEntidades;
        }
    }
}
