/*
 * Returns the bank-terminal types for the token's license and user as ETipoTerminal objects, one
 * per row, each built with an empty second argument.
 */
using System;
using System.Data;
using System.Linq;
using IxdeRex.Entidades;
using System.Collections.Generic;

namespace IxdeRex.LogicaNegocios
{
    public static class LNTipoTerminal
    {
        /// <summary>
        /// Obtiene los Tipos de Terminales Bancarias
        /// </summary>
        /// <param name="Token"></param>
        /// <param name="Sesion"></param>
        /// <returns>Lista de TipoTerminal</returns>
        public static List<ETipoTerminal> Obtener(EToken Token, ESesion Sesion)
        {
            List<ETipoTerminal> wRes = new List<ETipoTerminal>();
            try
            {
                // A null token or session returns an empty list without logging. Other exceptions
                // are logged and also yield an empty list, since wRes is replaced only after the
                // whole mapping succeeds.
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                DataTable tblDatos = TerminalesBancarias.Tipos.Obtener(Token.IdLicencia, Token.IdUsuario);
                if (tblDatos != null && tblDatos.Rows.Count > 0)
                    wRes = tblDatos.AsEnumerable().Select(dr => new ETipoTerminal(dr, "")).ToList();
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex) { LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNTipoTerminal.Obtener"); }
            return wRes;
        }
    }
}
