/*
 * Wraps the data-access calls that link a warehouse worker (almacenista) to warehouses: listing
 * the links, adding one, and removing all of them. Unlike LNAlmacen, a single catch handles every
 * exception here, including the one thrown for a missing Token or Sesion. That catch logs the
 * failure through LNBitacoras.RegistrarError, even when Token or Sesion is null, and then returns
 * a default value.
 */
using System;
using System.Data;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNAlmacenistasAlmacenes
    {
        #region Operaciones
        /// <summary>
        /// Entrega una lista de almacenes a los que esta asignado un almacensita
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <returns></returns>
        public static DataTable ObtenerAlmacenistasAlmacenes(EToken Token, ESesion Sesion, int idAlmacenista)
        {
            // An empty DataTable is returned when the arguments are missing or the query fails.
            // Otherwise the data layer's table is returned as is, without mapping it to entities.
            DataTable Resultado = new DataTable();
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(((Token == null) ? "Token" : "Sesión"));
                Resultado = AlmacenistasAlmacenes.ObtenerAlmacenistasAlmacenes(Token.IdLicencia, Token.IdUsuario, idAlmacenista);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacenistasAlmacenes.ObtenerAlmacenistasAlmacenes");
            }
            return Resultado;
        }
        /// <summary>
        /// Asigna un almacen a un almacenista
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idAlmacenista"></param>
        /// <param name="idAlmacen"></param>
        /// <returns></returns>
        public static bool AgregarAlmacenistasAlmacenes(EToken Token, ESesion Sesion, int idAlmacenista, int idAlmacen)
        {
            try
            {
                // Unlike LNAlmacen, a null Token or Sesion is not caught separately. It goes to
                // the general catch and is logged.
                if (Token == null || Sesion == null) throw new ArgumentNullException(((Token == null) ? "Token" : "Sesión"));
                return AlmacenistasAlmacenes.AgregarAlmacenistaAlmacen(Token.IdLicencia, Token.IdUsuario, idAlmacenista, idAlmacen);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacenistasAlmacenes.AgregarAlmacenistasAlmacenes");
                // False means either that the data layer refused the link or that an exception
                // occurred. The log is the only way to tell these apart.
                return false;
            }
        }
        /// <summary>
        /// Elimina todos los almacenes asignados a un almacenista.
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <param name="idAlmacenista"></param>
        /// <returns></returns>
        public static bool EliminarAlmacenistasAlmacenes(EToken Token, ESesion Sesion, int idAlmacenista)
        {
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(((Token == null) ? "Token" : "Sesión"));
                // Removes every warehouse assignment for the worker in a single call, not one
                // specific link.
                return AlmacenistasAlmacenes.EliminarTodosAlmacenistasAlmacenes(Token.IdLicencia, Token.IdUsuario, idAlmacenista);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAlmacenistasAlmacenes.EliminarAlmacenistasAlmacenes");
                return false;
            }
        }
        #endregion
    }
}
