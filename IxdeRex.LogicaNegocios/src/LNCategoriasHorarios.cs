/*
 * Forwards category schedule queries to CategoriasHorarios, scoped by the token's license and user
 * and by a category id. Both methods catch every exception, log it through LNBitacoras with the
 * method name, and return a default value instead of throwing.
 */
using System;
using System.Data;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNCategoriasHorarios
    {
        /// <summary>
        /// Obtiene las categorias horarios por su idcategoria
        /// </summary>
        public static DataTable ObtenerCategoriasHorariosActivosPorIdCategoria(EToken token, ESesion Sesion, int IdCategoria)
        {
            // On failure the caller gets this empty table with no columns instead of null.
            DataTable dt = new DataTable();
            try
            {
                dt = CategoriasHorarios.ObtenerCategoriasHorariosActivosPorIdCategoria(
                    token.IdLicencia, token.IdUsuario, IdCategoria);
            }
            catch (Exception error)
            {
                LNBitacoras.RegistrarError(token, Sesion, error, "LNCategoriasHorarios.ObtenerCategoriasHorariosActivosPorIdCategoria");
            }
            return dt;
        }

        /// <summary>
        /// Verifica si aplica un horario segun la fecha actual
        /// </summary>
        public static bool AplicaCategoriaHorarioPorIdCategoria(EToken token, ESesion Sesion, int IdCategoria)
        {
            // An exception leaves this false, so a caller cannot tell a logged error from a
            // schedule that does not apply.
            var aplica = false;
            try
            {
                aplica = CategoriasHorarios.AplicaCategoriaHorarioPorIdCategoria(
                     token.IdLicencia, token.IdUsuario, IdCategoria);
            }
            catch (Exception error)
            {
                LNBitacoras.RegistrarError(token, Sesion, error, "LNCategoriasHorarios.AplicaCategoriaHorarioPorIdCategoria");
            }
            return aplica;
        }
    }
}
