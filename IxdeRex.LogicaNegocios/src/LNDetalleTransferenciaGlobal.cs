/*
 * Business-layer access to the detail lines of global transfers. It can read one line or list
 * pending lines with filters. It can list one transfer's lines for sending to Comercial and store
 * the Comercial document-detail Id for the entry or exit side. It can also check whether a line
 * carries observations. Each method passes the token's IdLicencia and IdUsuario to the
 * DetalleTransferenciasGlobales data layer. Most methods turn a null Token or Sesion into an
 * ArgumentNullException that an empty catch swallows, so the default value comes back without any
 * log entry. Other exceptions are logged with LNBitacoras.RegistrarError, and successful updates
 * also write an operation entry to the audit log.
 */
using System;
using System.Collections.Generic;
using System.Data;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNDetalleTransferenciaGlobal
    {
        /// <summary>
        /// Returns the entity built from the first row found. When nothing matches or an exception
        /// is caught, a default EDetalleTransferenciaGlobal is returned rather than null.
        /// </summary>
        public static EDetalleTransferenciaGlobal ObtenerDetalleTransferenciaGlobal(EToken Token, ESesion Sesion, int IdDetalleTransferenciaGlobal)
        {
            EDetalleTransferenciaGlobal Registro = new EDetalleTransferenciaGlobal();

            try
            {
                // Only Token is checked here. This method has no dedicated ArgumentNullException
                // catch, so a null Token reaches the general catch and is passed to
                // RegistrarError.
                if (Token == null)
                    throw new ArgumentNullException(nameof(Token));

                DataTable Datos = DetalleTransferenciasGlobales.ObtenerDetalleTransferenciaGlobal(Token.IdLicencia, Token.IdUsuario, IdDetalleTransferenciaGlobal);

                if (Datos != null && Datos.Rows.Count > 0)
                    Registro = new EDetalleTransferenciaGlobal(Datos.Rows[0]);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetalleTransferenciaGlobal.ObtenerDetalleTransferenciaGlobal");
            }

            return Registro;
        }

        /// <summary>
        /// Método para obtener Detalles de Transferencias Globales no enviados
        /// </summary>
        /// <param name="IdDetalleTransferenciaGlobal">Pasar 0 para obtener todos los registros</param>
        /// <param name="FechaIni">Fecha de creación inicial</param>
        /// <param name="FechaFin">Fecha de creación final</param>
        /// <param name="EstatusTransferenciaGlobal">Pasar "vacío" para buscar en todos los registros</param>
        /// <param name="IdEmpresa">Pasar 0 para buscar en todas las empresas</param>
        /// <param name="IncluirEnviados">Pasar incluir los detalles que ya se enviaron</param>
        public static List<EDetalleTransferenciaGlobal> ObtenerDetalleTransferenciaGlobalNoEnviados(EToken Token, ESesion Sesion, int IdDetalleTransferenciaGlobal,
                                                                                                    DateTime FechaIni, DateTime FechaFin, string EstatusTransferenciaGlobal, int IdEmpresa, bool IncluirEnviados)
        {
            List<EDetalleTransferenciaGlobal> registros = new List<EDetalleTransferenciaGlobal>();

            try
            {
                // A null Token is reported by its parameter name and a null Sesion by the literal
                // "Sesión". In both cases the empty catch below returns an empty list without
                // logging.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException((Token == null ? nameof(Token) : "Sesión"));

                DataTable dtDetallesTransferenciasGlob = DetalleTransferenciasGlobales.ObtenerDetalleTransferenciaGlobalNoEnviados(Token.IdLicencia, Token.IdUsuario, IdDetalleTransferenciaGlobal, FechaIni, FechaFin,
                                                                                                                                    EstatusTransferenciaGlobal, IdEmpresa, IncluirEnviados);

                if (dtDetallesTransferenciasGlob != null && dtDetallesTransferenciasGlob.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtDetallesTransferenciasGlob.Rows)
                        registros.Add(new EDetalleTransferenciaGlobal(dr));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                // Clearing discards rows already converted, so a failure part way through returns
                // an empty list, never a partial one.
                registros.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetalleTransferenciaGlobal.cs");
            }

            return registros;
        }

        /// <summary>
        /// Lists the detail lines of one global transfer for sending to Comercial, passing
        /// IncluirDetallesConCap straight to the data layer. Lines for kit, pack or promotion
        /// products are dropped unless they have observations.
        /// </summary>
        public static List<EDetalleTransferenciaGlobal> ObtenerDetalleTransferenciasGlobalesParaEnvioComercial(EToken Token, ESesion Sesion, int IdTransferenciaGlobal, bool IncluirDetallesConCap)
        {
            List<EDetalleTransferenciaGlobal> registros = new List<EDetalleTransferenciaGlobal>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException((Token == null ? nameof(Token) : "Sesión"));

                DataTable dtDetalles = DetalleTransferenciasGlobales.ObtenerDetalleTransferenciasGlobalesPorIdTransferenciaGlobal(Token.IdLicencia, Token.IdUsuario, IdTransferenciaGlobal, IncluirDetallesConCap);
                if (dtDetalles != null && dtDetalles.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtDetalles.Rows)
                    {
                        // Example: a line whose product's ControlExistencia includes KIT and whose
                        // Observaciones is empty is skipped. The same line with any observation
                        // text is added, and so is a line for a product with none of the three
                        // flags. The added entry is a new EDetalleTransferenciaGlobal built from
                        // the same row, not the instance used for the test.
                        EDetalleTransferenciaGlobal detalle = new EDetalleTransferenciaGlobal(dr);
                        // Excluir promos sin observaciones
                        if ((detalle.Producto.ControlExistencia.HasFlag(EControlExistencia.KIT) || detalle.Producto.ControlExistencia.HasFlag(EControlExistencia.PACK) || detalle.Producto.ControlExistencia.HasFlag(EControlExistencia.PROMOCION))
                                && string.IsNullOrEmpty(detalle.Observaciones))
                        {
                        }
                        else
                            registros.Add(new EDetalleTransferenciaGlobal(dr));
                    }
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                registros.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetalleTransferenciaGlobal.cs");
            }

            return registros;
        }

        /// <summary>
        /// Stores the Comercial document-detail Id on an entry-side detail line and returns the
        /// data layer's result. An audit entry is written only when that result is true, and a null
        /// Token or Sesion returns false without logging.
        /// </summary>
        public static bool ActualizarIdDetalleDocumentoCONTPAQEntrada(EToken Token, ESesion Sesion, int IdDetalleTransferencia, int IdDetalleDocumentoCONTPAQ)
        {
            bool actualizado = false;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException((Token == null ? nameof(Token) : "Sesión"));
                actualizado = DetalleTransferenciasGlobales.ActualizarCONTPAQEntrada(Token.IdLicencia, Token.IdUsuario, IdDetalleTransferencia, IdDetalleDocumentoCONTPAQ);

                if (actualizado)
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNDetalleTransferenciaGlobal.ActualizarIdDetalleDocumentoCONTPAQEntrada",
                                                            "El detalle de entrada: " + IdDetalleTransferencia.ToString() + " se ligó al IdDetalleDocumento de Comercial: " + IdDetalleDocumentoCONTPAQ.ToString() + " correctamente.\n\n");
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetalleTransferenciaGlobal.ActualizarIdDetalleDocumentoCONTPAQEntrada");
            }

            return actualizado;
        }

        /// <summary>
        /// Mirrors the entry variant for the exit side. It calls ActualizarCONTPAQSalida instead,
        /// and its audit text names the line as an exit detail.
        /// </summary>
        public static bool ActualizarIdDetalleDocumentoCONTPAQSalida(EToken Token, ESesion Sesion, int IdDetalleTransferencia, int IdDetalleDocumentoCONTPAQ)
        {
            bool actualizado = false;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException((Token == null ? nameof(Token) : "Sesión"));
                actualizado = DetalleTransferenciasGlobales.ActualizarCONTPAQSalida(Token.IdLicencia, Token.IdUsuario, IdDetalleTransferencia, IdDetalleDocumentoCONTPAQ);

                if (actualizado)
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNDetalleTransferenciaGlobal.ActualizarIdDetalleDocumentoCONTPAQSalida",
                                                            "El detalle salida: " + IdDetalleTransferencia.ToString() + " se ligó al IdDetalleDocumento de Comercial: " + IdDetalleDocumentoCONTPAQ.ToString() + " correctamente.\n\n");
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetalleTransferenciaGlobal.ActualizarIdDetalleDocumentoCONTPAQSalida");
            }

            return actualizado;
        }

        /// <summary>
        /// Returns true when the first row for the line has non-empty Observaciones. A DBNull value
        /// converts to an empty string and counts as no promotion. This matches the send list,
        /// where observations are what let promotion lines through.
        /// </summary>
        public static bool ValidarDetalleConPromocion(EToken Token, ESesion Sesion, int idDetalleTransferenciaGlobal)
        {
            bool tienePromo = false;
            try
            {
                // Only ArgumentNullException is caught in this method, so data-layer exceptions
                // reach the caller unlogged instead of producing false.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException((Token == null ? nameof(Token) : "Sesión"));

                DataTable dt = DetalleTransferenciasGlobales.ObtenerDetalleTransferenciaGlobal(Token.IdLicencia, Token.IdUsuario, idDetalleTransferenciaGlobal);
                if (dt.Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(dt.Rows[0]["Observaciones"].ToString()))
                        tienePromo = true;
                }
            }
            catch (ArgumentNullException){ }

            return tienePromo;
        }
    }
}
