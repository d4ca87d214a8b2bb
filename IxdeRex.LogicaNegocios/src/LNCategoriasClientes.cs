/*
 * Loads the client categories for the token's license and user from CategoriasClientes and turns
 * each returned row into an ECategoriaCliente. On any error it logs through LNBitacoras and
 * returns an empty list, so callers never receive null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNCategoriasClientes
    {
        /// <summary>
        /// Obtiene las categorias de los clientes
        /// </summary>
        /// <returns>Lista de Entidad categoria cliente</returns>
        public static List<ECategoriaCliente> ObtenerCategoriasClientes(EToken token, ESesion Sesion)
        {
            // Starts empty, so a null or row-less table also yields an empty list.
            List<ECategoriaCliente> categorias = new List<ECategoriaCliente>();
            try
            {
                DataTable dt = CategoriasClientes.ObtenerCategoriasCliente(token.IdLicencia, token.IdUsuario);
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        categorias.Add(new ECategoriaCliente(dr));
                    }
                }
            }
            catch (Exception error)
            {
                // Clears entries already added before the failing row, so an error never returns a
                // partial list.
                categorias.Clear();
                Console.WriteLine(error.ToString());
                LNBitacoras.RegistrarError(token, Sesion, error, "LNCategoriasClientes.cs");
            }
            return categorias;
        }
    }
}
