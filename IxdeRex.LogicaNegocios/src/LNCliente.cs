using System;
using System.Collections.Generic;
using System.Data;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Facade over the customer data layer (Clientes). Every method checks Token and Sesion first,
    /// passes the license and user ids from the token, and never throws to the caller: failures come
    /// back as an empty or default value and are logged.
    /// </summary>
    public static class LNCliente
    {
        /// <summary>
        /// Obtiene un cliente; un cliente vacío si no existe.
        /// </summary>
        public static ECliente ObtenerCliente(EToken Token, ESesion Sesion, int IdCliente)
        {
            ECliente Resultado = new ECliente();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(((Token == null) ? "Token" : "Sesión"));
                DataTable tbl = Clientes.ObtenerCliente(Token.IdLicencia, Token.IdUsuario, IdCliente);
                if (tbl != null && tbl.Rows.Count > 0)
                    Resultado = new ECliente(tbl.Rows[0]);
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCliente.ObtenerCliente");
            }
            return Resultado;
        }

        /// <summary>
        /// Obtiene un cliente con los datos que se imprimen en los documentos; vacío si no existe.
        /// </summary>
        public static EClienteImprimir ObtenerImprimir(EToken Token, ESesion Sesion, int IdCliente)
        {
            EClienteImprimir Resultado = new EClienteImprimir();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(((Token == null) ? "Token" : "Sesión"));
                DataTable tbl = Clientes.ObtenerCliente(Token.IdLicencia, Token.IdUsuario, IdCliente);
                if (tbl != null && tbl.Rows.Count > 0)
                    Resultado = new EClienteImprimir(tbl.Rows[0]);
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCliente.ObtenerImprimir");
            }
            return Resultado;
        }

        /// <summary>
        /// Obtiene el registro de un cliente tal como lo entrega la base de datos.
        /// </summary>
        public static DataTable ObtenerDTCliente(EToken Token, ESesion Sesion, int IdCliente)
        {
            DataTable Resultado = new DataTable();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(((Token == null) ? "Token" : "Sesión"));
                Resultado = Clientes.ObtenerCliente(Token.IdLicencia, Token.IdUsuario, IdCliente);
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCliente.ObtenerDTCliente");
            }
            return Resultado;
        }

        /// <summary>
        /// Obtiene los clientes de la empresa, o los de todas las empresas.
        /// </summary>
        public static DataTable ObtenerClientes(EToken Token, ESesion Sesion, int IdEmpresa, bool TodasEmpresas)
        {
            DataTable Resultado = new DataTable();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(((Token == null) ? "Token" : "Sesión"));
                Resultado = TodasEmpresas ? Clientes.ObtenerClientes(Token.IdLicencia, Token.IdUsuario)
                                          : Clientes.ObtenerClientes(Token.IdLicencia, Token.IdUsuario, IdEmpresa);
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCliente.ObtenerClientes");
            }
            return Resultado;
        }

        /// <summary>
        /// Obtiene los clientes de la empresa con cualquier estatus.
        /// </summary>
        public static List<ECliente> ObtenerClientesCualquierEstatus(EToken Token, ESesion Sesion, int IdEmpresa)
        {
            List<ECliente> Resultado = new List<ECliente>();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(((Token == null) ? "Token" : "Sesión"));
                DataTable tbl = Clientes.ObtenerClientesCualquierEstatus(Token.IdLicencia, Token.IdUsuario, IdEmpresa);
                if (tbl != null)
                    foreach (DataRow row in tbl.Rows)
                        Resultado.Add(new ECliente(row));
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCliente.ObtenerClientesCualquierEstatus");
            }
            return Resultado;
        }

        /// <summary>
        /// Obtiene los clientes de la empresa en su forma ágil.
        /// </summary>
        public static List<EClienteAgil> ObtenerPorEmpresa(EToken Token, ESesion Sesion, int IdEmpresa)
        {
            List<EClienteAgil> Resultado = new List<EClienteAgil>();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(((Token == null) ? "Token" : "Sesión"));
                DataTable tbl = Clientes.ObtenerClientesAgil(Token.IdLicencia, Token.IdUsuario, IdEmpresa);
                if (tbl != null)
                    foreach (DataRow row in tbl.Rows)
                        Resultado.Add(new EClienteAgil(row));
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCliente.ObtenerPorEmpresa");
            }
            return Resultado;
        }

        /// <summary>
        /// Porcentaje de descuento de la categoría de precio del cliente; 0 si falla.
        /// </summary>
        public static decimal ObtenerPorcDescuentoCategoriaPrecio(EToken Token, ESesion Sesion, int IdCliente)
        {
            decimal Resultado = 0;
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(((Token == null) ? "Token" : "Sesión"));
                Resultado = Clientes.ObtenerPorcDescuentoCategoriaPrecio(Token.IdLicencia, Token.IdUsuario, IdCliente);
            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCliente.ObtenerPorcDescuentoCategoriaPrecio");
            }
            return Resultado;
        }
    }
}
