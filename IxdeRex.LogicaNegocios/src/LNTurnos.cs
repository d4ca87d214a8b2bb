/*
 * Lists open cashier shifts for a cash box and opens new ones, passing the token's licence and
 * user to the Turnos data layer and logging any exception instead of rethrowing it.
 */
using System;
using System.Data;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNTurnos
    {
        public static DataTable ObtenerTurnosAbiertosPorIdCaja(EToken Token, ESesion Sesion, int IdCaja)
        {
            DataTable dtTurnosAbiertos = new DataTable();
            try
            {
                // There is no null check: a null Token throws here, and the catch then returns the
                // empty table.
                dtTurnosAbiertos = Turnos.ObtenerTurnosAbiertosPorIdCaja(Token.IdLicencia, Token.IdUsuario, IdCaja);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNTurnos.ObtenerTurnosAbiertosPorIdCaja");
            }
            return dtTurnosAbiertos;
        }

        public static bool AbrirTurno(EToken Token, ESesion Sesion, int IdCaja)
        {
            bool abierto = false;
            try
            {
                abierto = Turnos.AbrirTurno(Token.IdLicencia, Token.IdUsuario, IdCaja);
                // The operation log entry is written only after a successful open; if logging
                // throws, abierto is already true and is still returned.
                if (abierto) LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNTurnos.AbrirTurno", "La Caja:" + IdCaja.ToString() + " abrió un nuevo turno");
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNTurnos.AbrirTurno");
            }
            return abierto;
        }
    }
}
