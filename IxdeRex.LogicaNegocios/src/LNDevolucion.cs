/*
 * Business-layer reads for a devolución: loading one with its currency resolved, and listing the
 * orders it contains. Both call the Devoluciones data layer with the token's IdLicencia and
 * IdUsuario. They return an empty default without logging when Token or Sesion is null, and log
 * any other exception with LNBitacoras.RegistrarError.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNDevolucion
    {
        public static EDevolucion ObtenerDevolucion(EToken Token, ESesion Sesion, int IdDevolucion)
        {
            EDevolucion devolucion = new EDevolucion();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException((Token == null ? nameof(Token) : "Sesión"));

                DataTable dtDevoluciones = Devoluciones.ObtenerDevolucion(Token.IdLicencia, Token.IdUsuario, IdDevolucion);

                if (dtDevoluciones != null && dtDevoluciones.Rows.Count > 0)
                {
                    devolucion = new EDevolucion(dtDevoluciones.Rows[0]);
                    List<EMoneda> monedas = LNMonedas.ObtenerPorEmpresa(Token, Sesion, devolucion.Almacen.Empresa.IdEmpresa);
                    // The currency is found by matching Clave against ClaveMonedaExtranjera among
                    // the currencies of the warehouse's company, and the first match wins.
                    EMoneda monedaEncontrada = monedas.AsEnumerable().Where(moneda => moneda.Clave == devolucion.ClaveMonedaExtranjera).FirstOrDefault();

                    if (monedaEncontrada != null)
                        devolucion.Moneda = monedaEncontrada;
                    else
                    {
                        // With no match, for example when that key is empty or not set up for the
                        // company, a second lookup loads the company and uses its own Moneda.
                        EEmpresa empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, devolucion.Almacen.Empresa.IdEmpresa);
                        devolucion.Moneda = empresa.Moneda;
                    }
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDevolucion.ObtenerDevolucion");
            }

            // When no row is found or an exception is caught, a default EDevolucion is returned
            // rather than null.
            return devolucion;
        }

        public static DataTable ObtenerPedidosEnDevolucion(EToken Token, ESesion Sesion, int IdDevolucion)
        {
            DataTable pedidos = new DataTable();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException((Token == null ? nameof(Token) : "Sesión"));

                // The orders are returned as the data layer's DataTable. On null inputs or an
                // exception, the empty DataTable created above is returned.
                pedidos = Devoluciones.ObtenerPedidosEnDevolucion(Token.IdLicencia, Token.IdUsuario, IdDevolucion);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDevolucion.ObtenerPedidosEnDevolucion");
            }

            return pedidos;
        }
    }
}
