using System;
using System.Data;
using System.Collections.Generic;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Clase que procesa la solicitud de Vendedores a la capa de datos
    /// </summary>
    public static class LNVendedor
    {
        /// <summary>
        /// Looks up the seller linked to the current token user. Returns an empty EVendedor when
        /// there is no match, an argument is null, or an error occurs.
        /// </summary>
        public static EVendedor ObtenerVendedorPorIdUsuario(EToken Token, ESesion Sesion)
        {
            EVendedor vendedor = new EVendedor();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesion");
                DataTable Dt = Vendedores.ObtenerVendedorPorIdUsuario(Token.IdLicencia, Token.IdUsuario, Token.IdUsuario);
                if (Dt != null && Dt.Rows.Count > 0)
                {
                    // Only the first row is used if the query returns several.
                    vendedor = new EVendedor(Dt.Rows[0]);
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNVendedor.ObtenerVendedorPorIdUsuario");
            }
            return vendedor;
        }

        /// <summary>
        /// Lists the sellers for the given user from the disconnected-mode query. Returns an empty
        /// list on no rows, null arguments or error.
        /// </summary>
        public static List<EVendedor> ObtenerVendedoresDesconectao(EToken Token, ESesion Sesion, int IdUsuarioVendedor)
        {
            List<EVendedor> LstVendedores = new List<EVendedor>();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesion");
                DataTable Dt = Vendedores.ObtenerVendedoresDesconectadoPorUsuario(Token.IdLicencia, Token.IdUsuario, IdUsuarioVendedor);
                if (Dt != null && Dt.Rows.Count > 0)
                {
                    foreach (DataRow Row in Dt.Rows)
                        LstVendedores.Add(new EVendedor(Row));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNVendedor.ObtenerVendedores");
            }
            return LstVendedores;
        }

        /// <summary>
        /// Obtiene un Vendedor de la BD
        /// </summary>
        /// <param name="Token">Objeto de tipo EToken </param>
        /// <param name="Sesion">Objeto de tipo ESesion </param>
        /// <param name="IdVendedor">Key del vendedor </param>
        /// <returns>EVendedor - (El Vendedor solicitado)</returns>
        public static EVendedor Obtener(EToken Token, ESesion Sesion, int IdVendedor)
        {
            EVendedor vendedor = new EVendedor();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesion");
                DataTable Dt = Vendedores.ObtenerVendedor(Token.IdLicencia, Token.IdUsuario, IdVendedor);
                if (Dt != null && Dt.Rows.Count > 0)
                {
                    vendedor = new EVendedor(Dt.Rows[0]);
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNVendedor.Obtener");
            }
            return vendedor;
        }

        /// <summary>
        /// Obtiene un Vendedor de la BD para Imprimir
        /// </summary>
        /// <param name="Token">Objeto de tipo EToken </param>
        /// <param name="Sesion">Objeto de tipo ESesion </param>
        /// <param name="IdVendedor">Key del vendedor </param>
        /// <returns>EVendedorImprimir - (El Vendedor solicitado)</returns>
        public static EVendedorImprimir ObtenerImprimir(EToken Token, ESesion Sesion, int IdVendedor)
        {
            EVendedorImprimir vendedor = new EVendedorImprimir();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesion");
                DataTable Dt = Vendedores.ObtenerVendedor(Token.IdLicencia, Token.IdUsuario, IdVendedor);
                if (Dt != null && Dt.Rows.Count > 0)
                {
                    vendedor = new EVendedorImprimir(Dt.Rows[0]);
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNVendedor.ObtenerImprimir");
            }
            return vendedor;
        }

        /// <summary>
        /// Consulta los Vendedores Existentes
        /// <as> Regresa todos los vendedores para la licencia </as>
        /// </summary>
        /// <param name="Token">Objeto de tipo EToken </param>
        /// <param name="Sesion">Objeto de tipo ESesion </param>
        /// <returns>DataTable - Listado de Vendedores del sistema</returns>
        public static DataTable ObtenerVendedores(EToken Token, ESesion Sesion)
        {
            DataTable Dt = new DataTable();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesion");
                Dt = Vendedores.ObtenerVendedores(Token.IdLicencia, Token.IdUsuario);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNVendedor.ObtenerVendedores");
            }
            return Dt;
        }

        /// <summary>
        /// Consulta los Vendedores Existentes
        /// <as> Regresa todos los vendedores para la licencia </as>
        /// </summary>
        /// <param name="Token">Objeto de tipo EToken </param>
        /// <param name="Sesion">Objeto de tipo ESesion </param>
        /// <param name="IdEmpresa">Entero - Key de la empresa </param>
        /// <returns>DataTable - Listado de Vendedores del sistema</returns>
        public static DataTable ObtenerVendedores(EToken Token, ESesion Sesion, int IdEmpresa)
        {
            DataTable Dt = new DataTable();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesion");
                Dt = Vendedores.ObtenerVendedores(Token.IdLicencia, Token.IdUsuario, IdEmpresa);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNVendedor.ObtenerVendedores");
            }
            return Dt;
        }

        /// <summary>
        /// Verifica si el usuario tiene permisos para impersonarlo como vendedor para cierre de caja de vendedor
        /// </summary>
        /// <param name="Token">Objeto de tipo EToken </param>
        /// <param name="Sesion">Objeto de tipo ESesion </param>
        /// <returns>Objeto de tipo EResultado</returns>
        public static EResultado ExisteUsuarioComoVendedor(EToken Token, ESesion Sesion, int IdUsuarioVendedor, int IdEmpresa)
        {
            EResultado resultado = new EResultado();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                // The concurrency lookup runs before the seller check. If it fails or its message
                // is not numeric, the exception handler reports the user as not being a seller.
                int numConcurrencias = Convert.ToInt32(LNConcurrencias.ObtenerNumeroConcurrencias(Token, Sesion).Info.Mensaje);

                bool existeVendedorUsuario = Vendedores.ExisteUsuarioComoVendedor(Token.IdLicencia, Token.IdUsuario, IdUsuarioVendedor, IdEmpresa);

                // On success the message holds the boolean true and the state is Modificado. On a
                // miss the message is 0 and the state is Nuevo, so callers should check Exito
                // rather than the message type.
                if (existeVendedorUsuario)
                {
                    resultado.Exito = true;
                    resultado.Info.Estado = EstadoEntidad.Correcto;
                    resultado.Info.Mensaje = existeVendedorUsuario;
                }
                else
                {
                    resultado.Exito = false;
                    resultado.Info.Estado = EstadoEntidad.Correcto;
                    resultado.Info.Mensaje = 0;
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                resultado.Exito = false;
                resultado.Info.Estado = EstadoEntidad.Correcto;
                resultado.Info.Mensaje = 0;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNVendedor.ExisteUsuarioComoVendedor");
            }
            return resultado;
        }
        /// <summary>
        /// Verifica si el usuario tiene permisos para impersonarlo como vendedor para cierre de caja de vendedor
        /// </summary>
        /// <param name="Token">Objeto de tipo EToken </param>
        /// <param name="Sesion">Objeto de tipo ESesion </param>
        /// <returns>Objeto de tipo EResultado</returns>
        public static EResultado ExisteUsuarioComoVendedor(EToken Token, ESesion Sesion, int IdUsuarioVendedor)
        {
            EResultado resultado = new EResultado();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                int numConcurrencias = Convert.ToInt32(LNConcurrencias.ObtenerNumeroConcurrencias(Token, Sesion).Info.Mensaje);

                bool existeVendedorUsuario = Vendedores.ExisteUsuarioComoVendedor(Token.IdLicencia, Token.IdUsuario, IdUsuarioVendedor);

                if (existeVendedorUsuario)
                {
                    resultado.Exito = true;
                    resultado.Info.Estado = EstadoEntidad.Correcto;
                    resultado.Info.Mensaje = existeVendedorUsuario;
                }
                else
                {
                    resultado.Exito = false;
                    resultado.Info.Estado = EstadoEntidad.Correcto;
                    resultado.Info.Mensaje = 0;
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                resultado.Exito = false;
                resultado.Info.Estado = EstadoEntidad.Correcto;
                resultado.Info.Mensaje = 0;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNVendedor.ExisteUsuarioComoVendedor");
            }
            return resultado;
        }


        /// <summary>
        /// Lists sellers for the given user through the AppVR query, with the same empty-list
        /// behaviour as the disconnected variant.
        /// </summary>
        public static List<EVendedor> ObtenerVendedoresAppVR(EToken Token, ESesion Sesion, int IdUsuarioVendedor)
        {
            List<EVendedor> LstVendedores = new List<EVendedor>();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesion");
                DataTable Dt = Vendedores.ObtenerVendedoresAppVRPorUsuario(Token.IdLicencia, Token.IdUsuario, IdUsuarioVendedor);
                if (Dt != null && Dt.Rows.Count > 0)
                {
                    foreach (DataRow Row in Dt.Rows)
                        LstVendedores.Add(new EVendedor(Row));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNVendedor.ObtenerVendedores");
            }
            return LstVendedores;
        }
    }
}
