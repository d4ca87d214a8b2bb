using System;
using System.Collections.Generic;
using System.Data;

using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Clase que gestiona la lógica de datos, operaciones del catalogo de Tipos de Gasto.
    /// </summary>
    public static class LNTipoGasto
    {
        /// <summary>
        /// Método usado para obtener la lista de Tipos de Gasto correspondientes a una Licencia.
        /// </summary>
        /// <param name="Token">Objeto con la información de acceso.</param>
        /// <param name="Sesion">Objeto con la información requerida para el manejo de las sesiones.</param>
        /// <returns>Lista con los Tipos de Gasto.</returns>
        public static List<ETipoGasto> ObtenerTiposGastos(EToken Token, ESesion Sesion)
        {
            // Starts empty so callers receive an empty list, never null, when there are no rows or
            // an error occurs.
            List<ETipoGasto> Retorno = new List<ETipoGasto>();
            try
            {
                // A null Token throws here and is caught below, so it is logged rather than
                // reaching the caller.
                DataTable Tabla = TiposGastos.ObtenerTiposGastos(Token.IdLicencia,Token.IdUsuario);
                // A null or empty table leaves the list empty.
                if (Tabla != null && Tabla.Rows.Count > 0)
                {
                    foreach (DataRow Fila in Tabla.Rows)
                        Retorno.Add(new ETipoGasto(Fila));
                    
                }
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNTipoGasto.cs");
            }
            return Retorno;
        }

    }
}
