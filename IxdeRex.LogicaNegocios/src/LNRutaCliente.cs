/*
 * Loads the clients assigned to routes (ERutaCliente) through RutasClientes and turns each
 * returned row into an entity. The three methods differ only in the query they call: by route with
 * the CualquierEstatus variant, by route with the plain variant, or with no route filter. Each
 * method catches any exception, clears the list and logs the error through LNBitacoras, so callers
 * get either the full list or an empty one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNRutaCliente
    {

        public static List<ERutaCliente> ObtenerRutasClientePorIdRuta(EToken Token, ESesion Sesion, int idRuta)
        {
            // Token is not null-checked first; a null Token throws inside the try and, like any
            // other failure, ends in the catch.
            List<ERutaCliente> lista = new List<ERutaCliente>();

            try
            {
                // Rows are added in the order the store returns them, and no duplicates are
                // filtered out, unlike LNRutaAgenda.
                DataTable dtRutaCliente = RutasClientes.ObtenerRutasClientePorIdRutaCualquierEstatus(Token.IdLicencia, Token.IdUsuario, idRuta);

                if (dtRutaCliente != null && dtRutaCliente.Rows.Count > 0)
                {
                    foreach (DataRow drRutaCliente in dtRutaCliente.Rows)
                        lista.Add(new ERutaCliente(drRutaCliente));
                }
            }
            catch (Exception ex)
            {
                // Clearing prevents a partially filled list from being returned if an ERutaCliente
                // constructor throws partway through the rows.
                lista.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNRutaCliente.cs");
            }
            return lista;
        }

        public static List<ERutaCliente> ObtenerRutasClientePorIdRutaActivas(EToken Token, ESesion Sesion, int idRuta)
        {
            List<ERutaCliente> lista = new List<ERutaCliente>();

            try
            {
                // This differs from ObtenerRutasClientePorIdRuta only in calling
                // RutasClientes.ObtenerRutasClientePorIdRuta instead of the CualquierEstatus
                // query.
                DataTable dtRutaCliente = RutasClientes.ObtenerRutasClientePorIdRuta(Token.IdLicencia, Token.IdUsuario, idRuta);

                if (dtRutaCliente != null && dtRutaCliente.Rows.Count > 0)
                {
                    foreach (DataRow drRutaCliente in dtRutaCliente.Rows)
                        lista.Add(new ERutaCliente(drRutaCliente));
                }
            }
            catch (Exception ex)
            {
                lista.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNRutaCliente.cs");
            }
            return lista;
        }

        public static List<ERutaCliente> ObtenerRutasClientesActivas (EToken Token, ESesion Sesion)
        {
            List<ERutaCliente> lista = new List<ERutaCliente>();
            try
            {
                // No route id is taken here; only the token's license and user are passed to the
                // store.
                DataTable dtRutaCliente = RutasClientes.ObtenerRutasClientes(Token.IdLicencia, Token.IdUsuario);

                if (dtRutaCliente != null && dtRutaCliente.Rows.Count > 0)
                {
                    foreach (DataRow drRutaCliente in dtRutaCliente.Rows)
                        lista.Add(new ERutaCliente(drRutaCliente));
                }
            }
            catch (Exception ex)
            {
                lista.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNRutaCliente.cs");
            }
            return lista;
        }
    }
}
