using IxdeRex.Entidades;
using System;
using System.Collections.Generic;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Payment method lookups. Every method returns an empty or zero value instead of throwing. A
    /// null Token or Sesion is swallowed without logging, and any other failure is logged.
    /// </summary>
    public static class LNFormaPago
    {
        /// <summary>
        /// Returns the business's payment methods. The list is empty when there are none, when
        /// Token or Sesion is null, or on error.
        /// </summary>
        public static List<EFormaPago> ObtenerFormasPago(EToken Token, ESesion Sesion)
        {
            List<EFormaPago> ListaFormasPago = new List<EFormaPago>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                var dtFormasPago = FormasPago.ObtenerFormasPago(Token.IdLicencia, Token.IdUsuario);
                if (dtFormasPago != null && dtFormasPago.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow rFormasPago in dtFormasPago.Rows)
                        ListaFormasPago.Add(new EFormaPago(rFormasPago));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                // Clearing discards rows converted before the failure, so callers get all rows or
                // none.
                ListaFormasPago.Clear();
                Console.WriteLine(ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNFormaPago.ObtenerFormasPago");
            }

            return ListaFormasPago;
        }

        /// <summary>
        /// Obtiene el identificador de la forma de pago por la clave del SAT
        /// </summary>
        /// <param name="Token">Información de liga y autenticación de las peticiones.</param>
        /// <param name="Sesion">Información del negocio.</param>
        /// <param name="ClaveSAT">Clave del SAT de la forma de pago a buscar</param>
        /// <param name="DescripcionFormaPago">Descripción de la forma de pago a buscar</param>
        /// <returns></returns>
        public static int ObtenerIdFormaPagoPorClaveSAT(EToken Token, ESesion Sesion, string ClaveSAT, string DescripcionFormaPago)
        {
            // 0 stays the result when Token or Sesion is null or the lookup throws.
            int IdFormaPago = 0;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                // The SAT key and the description are both passed to the lookup.
                IdFormaPago = FormasPago.ObtenerIdFormaPagoPorClaveSAT(Token.IdLicencia, Token.IdUsuario, ClaveSAT, DescripcionFormaPago);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNFormaPago.ObtenerIdFormaPagoPorClaveSAT");
            }

            return IdFormaPago;
        }

        /// <summary>
        /// Obtiene la forma de pago de una venta en específico
        /// </summary>
        /// <param name="Token">Información de liga y autenticación de las peticiones.</param>
        /// <param name="Sesion">Información del negocio.</param>
        /// <param name="IdFormaPago">Identificador de la forma de pago a buscar</param>
        public static string ObtenerClaveSATFormaPagoPorId(EToken Token, ESesion Sesion, int IdFormaPago)
        {
            // The result stays empty when Token or Sesion is null or the lookup throws.
            string ClaveSAT = "";

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                ClaveSAT = FormasPago.ObtenerClaveSATFormaPagoPorId(Token.IdLicencia, Token.IdUsuario, IdFormaPago);
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNFormaPago.ObtenerClaveSATFormaPagoPorId");
            }

            return ClaveSAT;
        }

        /// <summary>
        /// Obtiene las formas de pago del corte de caja base
        /// </summary>
        /// <param name="Token">Información de liga y autenticación de las peticiones.</param>
        /// <param name="Sesion">Información del negocio.</param>
        /// <param name="IdCorteCaja">Corte de caja a consultar.</param>
        /// <returns></returns>
        public static List<EFormaPagoCorteCaja> ObtenerFormasPagoCorteCaja(EToken Token, ESesion Sesion, int IdCorteCaja)
        {
            // This local name hides the FormasPago data class inside this method. Data access here
            // goes through FormasPagoCorteCaja, so it is unaffected.
            List<EFormaPagoCorteCaja> FormasPago = new List<EFormaPagoCorteCaja>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                var dtFormasPago = FormasPagoCorteCaja.ObtenerFormasPagoCorteCaja(Token.IdLicencia, Token.IdUsuario, IdCorteCaja);
                if (dtFormasPago != null && dtFormasPago.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow rFormasPago in dtFormasPago.Rows)
                        FormasPago.Add(new EFormaPagoCorteCaja(rFormasPago));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                // The list is cleared so that an error never returns a partial list for the cut.
                FormasPago.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNFormaPago.ObtenerFormasPagoCorteCaja");
            }
            return FormasPago;
        }

        /// <summary>
        /// Obtiene la moneda extranjera activa de un corte de caja
        /// </summary>
        /// <param name="Token">Información de liga y autenticación de las peticiones.</param>
        /// <param name="Sesion">Información del negocio.</param>
        /// <param name="IdCorteCaja">Corte de caja a consultar.</param>
        public static List<EFormaPagoCorteCaja> ObtenerMonedaExtranjeraCorteCaja(EToken Token, ESesion Sesion, int IdCorteCaja)
        {
            // This also hides the FormasPago class. The list is filled from FormasPagoCorteCaja
            // and is empty on error.
            List<EFormaPagoCorteCaja> FormasPago = new List<EFormaPagoCorteCaja>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                var dtFormasPago = FormasPagoCorteCaja.ObtenerMonedaExtranjeraCorteCaja(Token.IdLicencia, Token.IdUsuario, IdCorteCaja);
                if (dtFormasPago != null && dtFormasPago.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow rFormasPago in dtFormasPago.Rows)
                        FormasPago.Add(new EFormaPagoCorteCaja(rFormasPago));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                // The list is cleared so that an error never returns a partial list for the cut.
                FormasPago.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNFormaPago.ObtenerMonedaExtranjeraCorteCaja");
            }
            return FormasPago;
        }

        /// <summary>
        /// Obtienen el catálogo del SAT para formas de pago.
        /// </summary>
        /// <param name="Token">Información de liga y autenticación de las peticiones.</param>
        /// <param name="Sesion">Información del negocio.</param>
        /// <returns>Regresa una lista con los registros del catálogo SAT de formas de pago.</returns>
        public static List<EFormaPagoSAT> ObtenerFormasPagoSAT(EToken Token, ESesion Sesion)
        {
            // The SAT catalogue, not the business's own payment methods. The list is empty when
            // Token or Sesion is null or on error.
            List<EFormaPagoSAT> formasPagos = new List<EFormaPagoSAT>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                var dtFormasPagos = SAT.ObtenerFormasPago(Token.IdLicencia, Token.IdUsuario);
                if (dtFormasPagos != null && dtFormasPagos.Rows.Count > 0)
                {
                    foreach (System.Data.DataRow rFormasPagos in dtFormasPagos.Rows)
                        formasPagos.Add(new EFormaPagoSAT(rFormasPagos));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                // Clearing discards rows converted before the failure.
                formasPagos.Clear();
                Console.WriteLine(ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNFormaPago.ObtenerFormasPagoSAT");
            }

            return formasPagos;
        }
    }
}
