/*
 * Business-layer access to product taxes. The read methods call ProductosImpuestos with the
 * token's license and user and map each DataRow to EProductoImpuesto, and ModificarOrden wraps a
 * single write in an EResultado. Every method tests the token first and throws
 * ArgumentNullException inside its own try, so a null token goes to LNBitacoras.RegistrarError and
 * the caller gets an empty or default result. The list methods clear the list on failure.
 * ObtenerProductosImpuestos gathers results across every vendor and company pairing linked to the
 * user.
 */
using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex.LogicaNegocios
{
    public static class LNProductoImpuesto
    {
        /// <summary>
        /// Método que regresa una lista de entidades de Productos Impuestos de Usuarios de APPVR
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion">Sesion del Usuario a consultar</param>
        /// <returns></returns>
        public static List<EProductoImpuesto> ObtenerProductosImpuestos(EToken Token, ESesion Sesion)
        {
            // This list is filled across all vendor rows and is reset in the catch, so callers see
            // either every result or none.
            List<EProductoImpuesto> entidades = new List<EProductoImpuesto>();
            try
            {
                if (Token == null) throw new ArgumentNullException(nameof(Token));
                // Token.IdUsuario fills two argument positions, so the vendor lookup runs for the
                // logged-in user.
                DataTable dtVendedores = Vendedores.ObtenerVendedoresAppVRPorUsuario(Token.IdLicencia, Token.IdUsuario, Token.IdUsuario);
                int IdVendedor = 0;
                int IdEmpresa = 0;
                if (dtVendedores.Rows.Count > 0)
                {
                    // Each vendor row triggers one tax query, and the results are appended in row
                    // order. For example, two rows (vendor 5, company 1) and (vendor 8, company 3)
                    // give company 1's taxes followed by company 3's. Rows that repeat across
                    // pairings are not removed.
                    foreach (DataRow item in dtVendedores.Rows)
                    {
                        IdVendedor = Convert.ToInt32(item["IdVendedor"]);
                        IdEmpresa = Convert.ToInt32(item["IdEmpresa"]);
                        // This is the any-status query filtered by vendor and company, whereas
                        // ObtenerProductosImpuestosActivos uses a query that takes only the
                        // license and user.
                        DataTable dtRespuesta = ProductosImpuestos.ObtenerProductosImpuestosCualquierEstatusPorVendedorPorEmpresa(Token.IdLicencia, Token.IdUsuario, IdVendedor, IdEmpresa);
                        if (dtRespuesta != null && dtRespuesta.Rows.Count > 0)
                        {
                            foreach (DataRow prodimp in dtRespuesta.Rows)
                                entidades.Add(new EProductoImpuesto(prodimp));
                        }
                    }
                }

            }

            catch (Exception ex)
            {
                // Clearing drops the rows already gathered from earlier vendors, so a failure
                // partway through yields an empty list rather than a partial one.
                entidades.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNProductoImpuesto.ObtenerProductosImpuestos");
            }
            return entidades;
        }

        /// <summary>
        /// Método que regresa una lista de entidades de Productos Impuestos Activos
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion">Sesion del Usuario a consultar</param>
        /// <returns></returns>
        public static List<EProductoImpuesto> ObtenerProductosImpuestosActivos(EToken Token, ESesion Sesion)
        {
            List<EProductoImpuesto> entidades = new List<EProductoImpuesto>();
            try
            {
                if (Token == null) throw new ArgumentNullException(nameof(Token));
                // No vendor or company filter is applied; the token's license and user are the
                // only inputs.
                DataTable dtRespuesta = ProductosImpuestos.ObtenerProductosImpuestos(Token.IdLicencia, Token.IdUsuario);
                if (dtRespuesta != null && dtRespuesta.Rows.Count > 0)
                {
                    foreach (DataRow item in dtRespuesta.Rows)
                        entidades.Add(new EProductoImpuesto(item));
                }

            }

            catch (Exception ex)
            {
                entidades.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNProductoImpuesto.ObtenerProductosImpuestosActivos");
            }
            return entidades;
        }

        public static List<EProductoImpuesto> ObtenerProductosImpuestosPorIdProducto(EToken Token, ESesion Sesion, int idProducto)
        {
            // This returns the tax rows linked to one product; the list is empty when none exist
            // or when the query fails.
            List<EProductoImpuesto> entidades = new List<EProductoImpuesto>();
            try
            {
                if (Token == null) throw new ArgumentNullException(nameof(Token));
                DataTable dtRespuesta = ProductosImpuestos.ObtenerProductosImpuestosPorIdProducto(Token.IdLicencia, Token.IdUsuario, idProducto);
                if (dtRespuesta != null && dtRespuesta.Rows.Count > 0)
                {
                    foreach (DataRow item in dtRespuesta.Rows)
                        entidades.Add(new EProductoImpuesto(item));
                }

            }

            catch (Exception ex)
            {
                entidades.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNProductoImpuesto.ObtenerProductosImpuestosPorIdProducto");
            }
            return entidades;
        }

        public static EProductoImpuesto ObtenerProductoImpuesto(EToken Token, ESesion Sesion, int idProductoImpuesto)
        {
            // The default entity is returned when there is no matching row or an error occurs, so
            // callers never receive null.
            EProductoImpuesto entidad = new EProductoImpuesto();
            try
            {
                if (Token == null) throw new ArgumentNullException(nameof(Token));
                DataTable dtResultado = ProductosImpuestos.ObtenerProductoImpuesto(Token.IdLicencia, Token.IdUsuario, idProductoImpuesto);
                // If several rows match, only the first is mapped into the entity.
                if (dtResultado != null && dtResultado.Rows.Count > 0)
                {
                    DataRow dr = dtResultado.Rows[0];
                    entidad = new EProductoImpuesto(dr);
                }

            }

            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNProductoImpuesto.ObtenerProductoImpuesto");
            }
            return entidad;
        }

        /// <summary>
        /// Método que modifica el campo de Orden de un Producto Impuesto 
        /// </summary>
        /// <param name="Token">Token</param>
        /// <param name="Sesion">Sesion del Usuario</param>
        /// <param name="IdProductoImpuesto"> Id del Productos Impuestos a modificar </param>
        /// <param name="ValorSumarOrden"> Valor numerico para incremento o decremento en la secuencia de ordenamiento </param>
        /// <returns></returns>
        public static EResultado ModificarOrden(EToken Token, ESesion Sesion, int IdProductoImpuesto, int ValorSumarOrden)
        {            
            // If the data-layer call throws, Exito keeps the value that new EResultado() gave it.
            EResultado Resultado = new EResultado();
            try
            {
                if (Token == null) throw new ArgumentNullException(nameof(Token));
                // ValorSumarOrden is passed through unchanged, with no range check here, so the
                // data layer decides what happens when the new position falls outside the existing
                // order sequence.
                Resultado.Exito = ProductosImpuestos.ModificarOrdenProductoImpuesto(Token.IdLicencia, Token.IdUsuario, IdProductoImpuesto, ValorSumarOrden);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNProductoImpuesto.ObtenerDTProductoImpuesto");
            }

            return Resultado;
        }
    }
}
