/*
 * Wraps package lookups and operations behind a shared guard. Each static method checks that the
 * token and session are present, then passes the token's IdLicencia and IdUsuario plus its own
 * arguments to Paquetes or DetallePaquete. A missing token or session is swallowed silently and
 * not logged. Any other exception is sent to LNBitacoras.RegistrarError with a method label.
 * Callers therefore get an empty table, zero or an EResultado instead of an exception.
 */
using IxdeRex.Entidades;
using System;
using System.Data;

namespace IxdeRex.LogicaNegocios
{
    public static class LNPaquetes
    {
        public static DataTable ObtenerPaquetesActivosPorCodigoPorIdCliente(EToken Token, ESesion Sesion, string Codigo, int IdCliente, int IdEmpresa)
        {
            // Starts as an empty table so callers get zero rows, not null, when the guard or the
            // query throws.
            DataTable tabla = new DataTable();
            try
            {
                // The throw only jumps to the silent catch below; when both are null, the name
                // reported is Token.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                tabla = Paquetes.ObtenerPaquetesActivosPorCodigoPorIdCliente(Token.IdLicencia, Token.IdUsuario, Codigo, IdCliente, IdEmpresa);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPaquetes.ObtenerPaquetesActivosPorCodigoPorIdCliente");
            }

            return tabla;
        }

        public static DataTable ObtenerPaquete(EToken Token, ESesion Sesion, int IdPaquete)
        {
            DataTable tabla = new DataTable();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                tabla = Paquetes.ObtenerPaquete(Token.IdLicencia, Token.IdUsuario, IdPaquete);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPaquetes.ObtenerPaquete");
            }

            return tabla;
        }
        public static DataTable ObtenerDetallePaquete(EToken Token, ESesion Sesion, int IdPaquete)
        {
            DataTable tabla = new DataTable();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // Detail rows come from DetallePaquete, not Paquetes, while using the same licence
                // and user ids.
                tabla = DetallePaquete.ObtenerDetallePaquete(Token.IdLicencia, Token.IdUsuario, IdPaquete);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPaquetes.ObtenerDetallePaquete");
            }

            return tabla;
        }

        public static EResultado TieneDependencia(EToken Token, ESesion Sesion, int IdPaquete)
        {
            EResultado dependencia = new EResultado();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // Cleared before the query so any failure after this point leaves Exito false.
                dependencia.Exito = false;
                DataTable tabla = Paquetes.TieneDependencia(Token.IdLicencia, Token.IdUsuario, IdPaquete);

                // A null or empty table counts as an error. The throw below sends it through the
                // general catch, so it is logged and reported in Info.
                if (tabla != null && tabla.Rows.Count > 0)
                {
                    // Only the first row is read. A dependency exists when numeroPedido, numeroCot
                    // or numeroDocEliminado is above zero. For example, counts 0, 2, 0 give true,
                    // and 0, 0, 0 give false.
                    dependencia.Exito =
                        ((Convert.ToInt32(tabla.Rows[0]["numeroPedido"]) > 0 ||
                        Convert.ToInt32(tabla.Rows[0]["numeroCot"]) > 0) ||
                        Convert.ToInt32(tabla.Rows[0]["numeroDocEliminado"]) > 0);
                }
                else
                    throw new InvalidOperationException("Ocurrio un error al validar las dependencias del producto, la tabla esta vacia");
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPaquetes.TieneDependencia");
                // Filling Info lets callers tell a failed check apart from "no dependency", since
                // Exito is false in both cases.
                dependencia.Info.Estado = EstadoEntidad.Error;
                dependencia.Info.Mensaje = ex.Message;
            }
            return dependencia;
        }

        public static EResultado RecalcularPaquete(EToken Token, ESesion Sesion, int IdPaquete)
        {
            EResultado resultado = new EResultado();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // Exito mirrors the boolean from Paquetes.RecalcularPaquete. On an exception it
                // keeps whatever value EResultado started with.
                resultado.Exito = Paquetes.RecalcularPaquete(Token.IdLicencia, Token.IdUsuario, IdPaquete);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNPaquetes.ObtenerDetallePaquete");
            }
            return resultado;
        }

        public static decimal ObtenerPrecioPaquetePorIdCliente(EToken Token, ESesion Sesion, int idPaquete, int idCliente)
        {
            // Zero is returned when the token or session is missing or the lookup throws, so
            // callers see the same value as a real zero price.
            decimal precioPaquete = 0;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                precioPaquete = Paquetes.ObtenerPrecioPaquetePorIdCliente(Token.IdLicencia, Token.IdUsuario, idPaquete, idCliente);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNProductos.ObtenerPrecioProductoPorCliente");
            }
            return precioPaquete;
        }
    }
}
