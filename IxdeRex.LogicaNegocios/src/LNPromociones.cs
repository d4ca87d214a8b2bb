/*
 * Reads promotions through the Promociones data layer, either one promotion by id as a raw table
 * or all promotions visible to an AppVR vendor user. The vendor lookup returns one row per
 * company, and promotions are fetched per company and merged into one list without repeats.
 * Failures are logged through LNBitacoras and give an empty result instead of an exception.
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
    public static class LNPromociones
    {
        public static DataTable ObtenerPromocion(EToken Token, ESesion Sesion, int IdPromocion)
        {
            // The empty table is what a failing call returns, so callers get an empty DataTable
            // rather than null.
            DataTable dt = new DataTable();
            try
            {
                dt = Promociones.ObtenerPromocion(Token.IdLicencia, Token.IdUsuario, IdPromocion);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPromociones.ObtenerPromocion");
            }

            return dt;
        }

        public static List<EPromocion> ObtenerPromocionesPorIdUsuarioVendedor(EToken Token, ESesion Sesion, int idUsuario)
        {
            List<EPromocion> lstEntidades = new List<EPromocion>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // Each row is one company the vendor user belongs to, so a user in two companies
                // leads to two promotion queries.
                var dtDatos = Vendedores.ObtenerVendedoresAppVRPorUsuario(Token.IdLicencia, Token.IdUsuario, idUsuario);
                int idEmpresa = 0;

                if (dtDatos.Rows.Count > 0)
                {
                    DataTable dtPromociones;
                    foreach (DataRow dr in dtDatos.Rows)
                    {
                        idEmpresa = Convert.ToInt32(dr["IdEmpresa"]);
                        dtPromociones = Promociones.ObtenerPromociones(Token.IdLicencia, Token.IdUsuario, idEmpresa);

                        // A null or empty result for one company is skipped, and the loop goes on
                        // to the next company.
                        if (dtPromociones != null && dtPromociones.Rows.Count > 0)
                        {
                            //Carga los registros obtenidos a la lista
                            foreach (DataRow drPromociones in dtPromociones.Rows)
                                if (!lstEntidades.Contains(new EPromocion(drPromociones)))//valida que no haya promocion, de  haber varias empresas, repetidas
                                    lstEntidades.Add(new EPromocion(drPromociones));
                        }
                    }
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                // Promotions already collected from earlier companies are dropped too, so callers
                // get either the full list or an empty one.
                lstEntidades.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPromociones.cs");
            }

            return lstEntidades;
        }
    }
}
