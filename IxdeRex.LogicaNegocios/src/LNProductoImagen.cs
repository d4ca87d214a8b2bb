/*
 * Fetches product image rows through ProductosImagenes, using the license and user taken from the
 * token, and turns them into EProductoImagen entities. Three methods build a single entity from
 * the first row of their query, and one builds a list from every row. No exception leaves these
 * methods: each one is written to the console and passed to LNBitacoras.RegistrarError. The caller
 * then gets a default-constructed entity, or the list as far as it was filled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNProductoImagen
    {
        public static EProductoImagen ObtenerProductoImagen(EToken Token, ESesion Sesion, int idProductoImagen)
        {
            // This default entity is returned when there is no row or the lookup throws, so
            // callers never get null and must check its fields to detect "not found".
            EProductoImagen entidad = new EProductoImagen();
            try
            {
                DataTable dtResultado = ProductosImagenes.ObtenerProductoImagen(Token.IdLicencia, Token.IdUsuario, idProductoImagen);
                // This guards against both a null table and an empty one; if the query returns
                // several rows, only the first is used.
                if (dtResultado != null && dtResultado.Rows.Count > 0)
                {
                    DataRow dr = dtResultado.Rows[0];
                    entidad = new EProductoImagen(dr);
                }
            }
            catch (Exception ex)
            {
                // The exception text is printed to standard output and also logged below, and the
                // method then falls through to return the default entity.
                Console.WriteLine(ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNProductoImagen.cs");
            }
            return entidad;
        }

        /// <summary>
        /// This follows the same flow as ObtenerProductoImagen but is keyed by product id and uses
        /// the catalog-app image query; the first row wins.
        /// </summary>
        public static EProductoImagen ObtenerProductoImagenAppCatalogoPorIdProducto(EToken Token, ESesion Sesion, int idProducto)
        {
            EProductoImagen entidad = new EProductoImagen();
            try
            {
                DataTable dtResultado = ProductosImagenes.ObtenerProductoImagenAppCatalogoPorIdProducto(Token.IdLicencia, Token.IdUsuario, idProducto);
                if (dtResultado != null && dtResultado.Rows.Count > 0)
                {
                    DataRow dr = dtResultado.Rows[0];
                    entidad = new EProductoImagen(dr);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNProductoImagen.cs");
            }
            return entidad;
        }

        /// <summary>
        /// Metodo que obtiene la primera imagen del producto
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idProducto"></param>
        /// <returns></returns>
        public static EProductoImagen ObtenerProductoImagenPorIdProducto(EToken Token, ESesion Sesion , int idProducto)
        {
            EProductoImagen entidad = new EProductoImagen();
            try
            {
                // The "first image" is whichever row this query returns first, so the data layer's
                // ordering decides which one it is.
                DataTable dtResultado = ProductosImagenes.ObtenerProductosImagenesPorIdProducto(Token.IdLicencia, Token.IdUsuario, idProducto);
                if (dtResultado != null && dtResultado.Rows.Count > 0)
                {
                    DataRow dr = dtResultado.Rows[0];
                    entidad = new EProductoImagen(dr);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNProductoImagen.cs");
            }
            return entidad;
        }

        /// <summary>
        /// Metodo que obtiene una lista con todas las imagenes por Idproducto
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idProducto"></param>
        /// <returns></returns>
        public static List<EProductoImagen> ObtenerProductosImagenesPorIdProducto(EToken Token, ESesion Sesion, int idProducto)
        {
            List<EProductoImagen> entidades = new List<EProductoImagen>();
            try
            {
                // This uses a different query from ObtenerProductoImagenPorIdProducto, so the
                // first item here need not be the image that method returns.
                DataTable dtResultado = ProductosImagenes.ObtenerProductosImagenesSinAppCatalogoPorIdProducto(Token.IdLicencia, Token.IdUsuario, idProducto);
                if (dtResultado != null && dtResultado.Rows.Count > 0)
                {
                    foreach (DataRow DR in dtResultado.Rows)
                        entidades.Add(new EProductoImagen(DR));
                }
            }
            catch (Exception ex)
            {
                // The list is not cleared here, so any entities added before the exception stay in
                // the returned list.
                Console.WriteLine(ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNProductoImagen.cs");
            }
            return entidades;
        }
    }
}
