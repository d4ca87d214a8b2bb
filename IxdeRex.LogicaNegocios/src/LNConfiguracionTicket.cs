/*
 * Loads ticket configurations through the ConfiguracionTickets data layer, passing the token's
 * license and user ids. Results come back either as EConfiguracionTicket objects built from the
 * rows or as the raw table. Each method catches every exception, logs it through LNBitacoras with
 * this file's name, and returns an empty or default result instead of throwing. Callers therefore
 * can't tell a failed query from one that found no rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNConfiguracionTicket
    {
        public static List<EConfiguracionTicket> ObtenerConfiguracionesTicket(EToken Token, ESesion Sesion)
        {
            // The list is filled only from a non-empty table, so a null or empty table yields an
            // empty list, never null.
            List<EConfiguracionTicket> Lista = new List<EConfiguracionTicket>();

            try
            {
                DataTable TablaDatos = ConfiguracionTickets.ObtenerConfiguracionesTicket(Token.IdLicencia, Token.IdUsuario);
                if (TablaDatos != null && TablaDatos.Rows.Count > 0)
                {
                    foreach (DataRow Fila in TablaDatos.Rows)
                    {
                        Lista.Add(new EConfiguracionTicket(Fila));
                    }
                }
            }
            catch (Exception e)
            {
                // Clearing drops rows already converted before the failure, so a caller never
                // receives a partial list.
                Lista.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracionTicket.cs");
            }

            return Lista;
        }

        public static EConfiguracionTicket ObtenerConfiguracionTicketPorEmpresaPorTipo(EToken Token, ESesion Sesion, Int32 idEmpresa, Int32 TipoConfiguracionTicket)
        {
            // A default-constructed entity is returned when no row matches or the query fails, so
            // the result is never null.
            EConfiguracionTicket ConfiguracionTicket = new EConfiguracionTicket();

            try
            {
                DataTable TablaDatos = ConfiguracionTickets.ObtenerConfiguracionTicketPorEmpresaPorTipo
                (Token.IdLicencia, Token.IdUsuario, idEmpresa, TipoConfiguracionTicket);

                if (TablaDatos != null && TablaDatos.Rows.Count > 0)
                {
                    // Only the first row is used; any further rows for the same company and type
                    // are ignored.
                    DataRow Fila = TablaDatos.Rows[0];
                    ConfiguracionTicket = new EConfiguracionTicket(Fila);
                }
            }
            catch (Exception e)
            {
                // Besides the log entry, the exception text is written to the console; this is the
                // only method here that does so.
                Console.WriteLine(e.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracionTicket.cs");
            }

            return ConfiguracionTicket;
        }

        public static DataTable ObtenerConfiguracionTicketPorTipo(EToken Token, ESesion Sesion, Int32 TipoConfiguracionTicket)
        {
            // Callers get this empty table if the query throws; if the data layer itself returns
            // null, that null replaces it and is returned.
            DataTable TablaDatos = new DataTable();
            try
            {
                TablaDatos = ConfiguracionTickets.ObtenerConfiguracionTicketPorTipo
                (Token.IdLicencia, Token.IdUsuario, TipoConfiguracionTicket);
            }
            catch (Exception e)
            {
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracionTicket.cs");
            }

            return TablaDatos;
        }

        public static List<EConfiguracionTicket> ObtenerConfiguracionesTicketConURL(EToken Token, ESesion Sesion)
        {
            List<EConfiguracionTicket> Lista = new List<EConfiguracionTicket>();

            try
            {
                DataTable TablaDatos = ConfiguracionTickets.ObtenerConfiguracionesTicketConURL(Token.IdLicencia, Token.IdUsuario);

                if (TablaDatos != null && TablaDatos.Rows.Count > 0)
                {
                    foreach (DataRow Fila in TablaDatos.Rows)
                    {
                        Lista.Add(new EConfiguracionTicket(Fila));
                    }
                }
            }
            catch (Exception e)
            {
                // As in the first method, a failure part-way through the rows returns an empty
                // list rather than a partial one.
                Lista.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNConfiguracionTicket.cs");
            }

            return Lista;
        }
    }

}
