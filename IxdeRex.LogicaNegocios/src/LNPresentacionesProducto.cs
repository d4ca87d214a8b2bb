using System;
using IxdeRex.Entidades;
using System.Data;
using System.Collections.Generic;

namespace IxdeRex.LogicaNegocios
{
    public static class LNPresentacionesProducto
    {
        /// <summary>
        /// Método que regresa una lista de Presentaciones Productos relacionadas con un idProducto
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion">Sesion del Usuario a consultar</param>
        /// <param name="IdProducto">int Id de Producto</param>
        /// <returns></returns>
        public static List<EPresentacionesProducto> ObtenerPresentacionesProducto(EToken Token, ESesion Sesion, int IdProducto)
        {
            // Starts empty so a failed or empty query returns an empty list, never null.
            List<EPresentacionesProducto> entidades = new List<EPresentacionesProducto>();
            try
            {
                DataTable dtRespuesta = PresentacionesProductos.ObtenerPresentacionesProductosPorProducto(Token.IdLicencia, Token.IdUsuario, IdProducto);
                if (dtRespuesta != null && dtRespuesta.Rows.Count > 0)
                {
                    foreach (DataRow item in dtRespuesta.Rows)
                        entidades.Add(new EPresentacionesProducto(item));

                }
            }
            catch (Exception ex)
            {
                // Discards rows added before the failure so partial data is never returned.
                entidades.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPresentacionesProducto.cs");
            }
            return entidades;
        }
        /// <summary>
        /// Metodo que obtiene todos las presentaciones con producto asignado del usuario logeado.
        /// </summary>
        /// <param name="Token">Token</param>
        /// <param name="Sesion"> Sesión del usuario</param>
        /// <returns></returns>
        public static List<EPresentacionesProducto> ObtenerPresentacionesProductos(EToken Token, ESesion Sesion)
        {
            List<EPresentacionesProducto> entidades = new List<EPresentacionesProducto>();
            try
            {
                // Throwing inside the try routes a null Token to the catch, so the caller gets an
                // empty list and the error is logged.
                if (Token == null) throw new ArgumentNullException(nameof(Token));
                // The user id is passed twice, once as caller and once as the user whose sellers
                // are looked up.
                DataTable dtVendedores = Vendedores.ObtenerVendedoresAppVRPorUsuario(Token.IdLicencia, Token.IdUsuario, Token.IdUsuario);
                int IdVendedor = 0;
                int IdEmpresa = 0;
                // dtVendedores is not null-checked; a null table lands in the catch and yields an
                // empty list.
                if (dtVendedores.Rows.Count > 0)
                {
                    // One query per seller and company pair; a presentation shared by several
                    // pairs is added once for each, so the list may hold duplicates.
                    foreach (DataRow item in dtVendedores.Rows)
                    {
                        IdVendedor = Convert.ToInt32(item["IdVendedor"]);
                        IdEmpresa = Convert.ToInt32(item["IdEmpresa"]);
                        DataTable dtRespuesta = PresentacionesProductos.ObtenerPresentacionesProductosPorVendedorPorEmpresa(Token.IdLicencia, Token.IdUsuario, IdVendedor, IdEmpresa);
                        if (dtRespuesta != null && dtRespuesta.Rows.Count > 0)
                        {
                            foreach (DataRow pp in dtRespuesta.Rows)
                                entidades.Add(new EPresentacionesProducto(pp));

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failing seller discards the results of all earlier sellers.
                entidades.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPresentacionesProducto.cs");
            }
            return entidades;
        }

        /// <summary>
        /// Metodo que obtiene las presentaciones activas de un producto por su número de producto y empresa.
        /// </summary>
        /// <param name="Token">Token</param>
        /// <param name="Sesion"> Sesión del usuario</param>
        /// <param name="NumeroProducto">Número del producto</param>
        /// <param name="IdEmpresa">Id de la empresa</param>
        /// <returns></returns>
        public static DataTable ObtenerPresentacionesProductoActivasPorNumeroProducto(EToken Token, ESesion Sesion, string NumeroProducto, int IdEmpresa)
        {
            // Returns an empty table, never null, when the query fails, so callers can read Rows
            // directly.
            DataTable dtRespuesta = new DataTable();
            try
            {
                dtRespuesta = PresentacionesProductos.ObtenerPresentacionesProductoActivasPorNumeroProducto(Token.IdLicencia, Token.IdUsuario, NumeroProducto, IdEmpresa);

            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPresentacionesProducto.ObtenerPresentacionesProductoActivasPorNumeroProducto");
            }
            return dtRespuesta;
        }

    }
}
