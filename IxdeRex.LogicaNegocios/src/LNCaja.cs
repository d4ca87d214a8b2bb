/*
 * Exposes data-layer queries about cash registers for the license and user carried in the token,
 * either turning rows into register entities or passing the tables through. Most methods catch any
 * exception, log it through LNBitacoras with a method label, and return a default: an empty list
 * or table, null, 0, false or an empty string. The cash held in a register is computed from the
 * payments of orders fetched for it plus the deposits and withdrawals (skims) of its first open
 * turn. ValidarImporteMaximoCaja compares that total with a company setting. The series and folio
 * lookups both read the register row and choose columns or folio calls by the company's license
 * type and global-billing flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EBCcaja = IxdeRex.Entidades.ECaja;
using EBLtoken = IxdeRex.Entidades.EToken;
using EBLsesion = IxdeRex.Entidades.ESesion;
using EBCcajaImprimir = IxdeRex.Entidades.ECajaImprimir;
using EBCcajaVenta = IxdeRex.Entidades.ECajaVenta;
using EBEempresa = IxdeRex.Entidades.EEmpresa;
using ETipoLicencia = IxdeRex.Entidades.ETipoLicencia;

namespace IxdeRex.LogicaNegocios
{
    public static class LNCaja
    {
        /// <summary>
        /// Converts each row returned for the vendor into a register entity; a null or empty table
        /// yields an empty list.
        /// </summary>
        public static List<EBCcaja> ObtenerCajasPorIdUsuarioVendedor(EBLtoken Token, EBLsesion Sesion, int idUsuarioVendedor)
        {
            List<EBCcaja> regresa = new List<EBCcaja>();
            try
            {
                DataTable dt = Cajas.ObtenerCajasPorIdUsuarioVendedorVR(Token.IdLicencia, Token.IdUsuario, idUsuarioVendedor);

                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow fila in dt.Rows)
                        regresa.Add(new EBCcaja(fila));
                }
            }
            catch (Exception ex)
            {
                // Clearing discards entities added before the failing row, so an error yields an
                // empty list rather than a partial one.
                regresa.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaja.ObtenerCajasPorIdUsuarioVendedor");
            }

            return regresa;
        }

        /// <summary>
        /// Same row-to-entity conversion as the vendor lookup, filtered by system type and vendor;
        /// an error also yields an empty list.
        /// </summary>
        public static List<EBCcaja> ObtenerCajasPorIdTipoSistema(EBLtoken Token, EBLsesion Sesion, int IdTipoSistema, int idUsuarioVendedor)
        {
            List<EBCcaja> regresa = new List<EBCcaja>();
            try
            {
                DataTable dt = Cajas.ObtenerCajasPorIdTipoSistema(Token.IdLicencia, Token.IdUsuario, IdTipoSistema, idUsuarioVendedor);

                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow fila in dt.Rows)
                        regresa.Add(new EBCcaja(fila));
                }
            }
            catch (Exception ex)
            {
                regresa.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaja.ObtenerCajasPorIdTipoSistema");
            }

            return regresa;
        }

        /// <summary>
        /// Passes the data-layer table through and sends only the license id, not the user id; if
        /// the call throws, the empty table created first is returned.
        /// </summary>
        public static DataTable ObtenerAlmacenesEnCajasAbiertasPorUsuarioVendedor(EBLtoken Token, EBLsesion Sesion, int idUsuarioVendedor)
        {
            DataTable regresa = new DataTable();
            try
            {
                regresa = Cajas.ObtenerAlmacenesEnCajasAbiertasPorUsuarioVendedor(Token.IdLicencia, idUsuarioVendedor);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaja.ObtenerAlmacenesEnCajasAbiertasPorUsuarioVendedor");
            }

            return regresa;
        }

        /// <summary>
        /// Overload that also narrows by company and logs under the same label as the overload
        /// above.
        /// </summary>
        public static DataTable ObtenerAlmacenesEnCajasAbiertasPorUsuarioVendedor(EBLtoken Token, EBLsesion Sesion, int idUsuarioVendedor, int IdEmpresa)
        {
            DataTable regresa = new DataTable();
            try
            {
                regresa = Cajas.ObtenerAlmacenesEnCajasAbiertasPorUsuarioVendedor(Token.IdLicencia, idUsuarioVendedor, IdEmpresa);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaja.ObtenerAlmacenesEnCajasAbiertasPorUsuarioVendedor");
            }

            return regresa;
        }

        /// <summary>
        /// Returns a vendor's open registers in a given company and warehouse as a raw table, or an
        /// empty table on error.
        /// </summary>
        public static DataTable ObtenerCajasAbiertasPorUsuarioVendedorPorAlmacen(EBLtoken Token, EBLsesion Sesion, int idUsuarioVendedor, int IdEmpresa, int idAlmacen)
        {
            DataTable regresa = new DataTable();
            try
            {
                regresa = Cajas.ObtenerCajasAbiertasPorUsuarioVendedorPorAlmacen(Token.IdLicencia, idUsuarioVendedor, IdEmpresa, idAlmacen);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaja.ObtenerCajasAbiertasPorUsuarioVendedorPorAlmacen");
            }

            return regresa;
        }

        /// <summary>
        /// Builds the entity from the first row only; returns null when the register is not found
        /// or the query fails, so callers must check for null.
        /// </summary>
        public static EBCcaja ObtenerCaja(EBLtoken Token, EBLsesion Sesion, int IdCaja)
        {
            EBCcaja regresa = null;
            try
            {
                DataTable dt = Cajas.ObtenerCaja(Token.IdLicencia, Token.IdUsuario, IdCaja);
                if (dt != null && dt.Rows.Count > 0)
                {
                    regresa = new EBCcaja(dt.Rows[0]);
                }
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaja.ObtenerCaja");
            }
            return regresa;
        }

        /// <summary>
        /// Runs the same register query as ObtenerCaja but maps the first row into the print
        /// entity; null when nothing is found or on error.
        /// </summary>
        public static EBCcajaImprimir ObtenerImprimir(EBLtoken Token, EBLsesion Sesion, int IdCaja)
        {
            EBCcajaImprimir regresa = null;
            try
            {
                DataTable dt = Cajas.ObtenerCaja(Token.IdLicencia, Token.IdUsuario, IdCaja);
                if (dt != null && dt.Rows.Count > 0)
                {
                    regresa = new EBCcajaImprimir(dt.Rows[0]);
                }
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaja.ObtenerImprimir");
            }
            return regresa;
        }

        /// <summary>
        /// Picks the first open register row for the vendor and company for express sale, or null
        /// when there is none; which register is chosen depends on the row order the data layer
        /// returns.
        /// </summary>
        public static EBCcajaVenta ObtenerParaVentaExpress(EBLtoken Token, EBLsesion Sesion, int idUsuarioVendedor, int IdEmpresa)
        {
            EBCcajaVenta regresa = null;
            try
            {
                DataTable dt = Cajas.ObtenerCajasAbiertasPorUsuarioVendedorParaVentaExpress(Token.IdLicencia, idUsuarioVendedor, IdEmpresa);
                if (dt != null && dt.Rows.Count > 0)
                    regresa = new EBCcajaVenta(dt.Rows[0]);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaja.ObtenerParaVentaExpress");
            }

            return regresa;
        }

        /// <summary>
        /// Overload that loads one register by id for express sale through a different data-layer
        /// query; it also returns null on a miss or an error.
        /// </summary>
        public static EBCcajaVenta ObtenerParaVentaExpress(EBLtoken Token, EBLsesion Sesion, int IdCaja)
        {
            EBCcajaVenta regresa = null;
            try
            {
                DataTable dt = Cajas.ObtenerCajaParaVentaExpress(Token.IdLicencia, Token.IdUsuario, IdCaja);
                if (dt != null && dt.Rows.Count > 0)
                    regresa = new EBCcajaVenta(dt.Rows[0]);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaja.ObtenerParaVentaExpress");
            }

            return regresa;
        }

        /// <summary>
        /// Raw register row as a table; ObtenerSerieCaja and ObtenerFolioCaja read its columns by
        /// name.
        /// </summary>
        public static DataTable ObtenerDTCaja(EBLtoken Token, EBLsesion Sesion, int IdCaja)
        {
            DataTable regresa = new DataTable();
            try
            {
                regresa = Cajas.ObtenerCaja(Token.IdLicencia, Token.IdUsuario, IdCaja);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaja.ObtenerDTCaja");
            }
            return regresa;
        }

        /// <summary>
        /// All registers of a company as a raw table, or an empty table on error.
        /// </summary>
        public static DataTable ObtenerDTCajas(EBLtoken Token, EBLsesion Sesion, int IdEmpresa)
        {
            DataTable regresa = new DataTable();
            try
            {
                regresa = Cajas.ObtenerCajas(Token.IdLicencia, Token.IdUsuario, IdEmpresa);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaja.ObtenerDTCajas");
            }
            return regresa;
        }

        /// <summary>
        /// Payment methods configured for a register, read through CajasFormasPago.
        /// </summary>
        public static DataTable ObtenerFormasPagoPorCaja(EBLtoken Token, EBLsesion Sesion, int IdCaja)
        {
            DataTable regresa = new DataTable();
            try
            {
                regresa = CajasFormasPago.ObtenerFormasPagoPorCaja(Token.IdLicencia, Token.IdUsuario, IdCaja);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaja.ObtenerFormasPagoPorCaja");
            }
            return regresa;
        }

        /// <summary>
        /// Requests a new payment folio for the register, series and CONTPAQi concept; 0 is
        /// returned when the call fails and is logged, so 0 cannot be told apart from a data-layer
        /// result of 0.
        /// </summary>
        public static int ObtenerNuevoFolioCajaPagoParaCONTPAQi(EBLtoken Token, EBLsesion Sesion, int IdCaja, string SeriePago, int IdConceptoDoctoPagoCONTPAQ)
        {
            int regresa = 0;
            try
            {
                regresa = Cajas.ObtenerNuevoFolioCajaPagoParaCONTPAQi(Token.IdLicencia, Token.IdUsuario, IdCaja, SeriePago, IdConceptoDoctoPagoCONTPAQ);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaja.ObtenerNuevoFolioCajaPagoParaCONTPAQi");
            }
            return regresa;
        }

        /// <summary>
        /// Order counterpart of the payment folio request; it also returns 0 on failure.
        /// </summary>
        public static int ObtenerNuevoFolioCajaPedidoParaCONTPAQi(EBLtoken Token, EBLsesion Sesion, int IdCaja, string SeriePedido, int IdConceptoDoctoPedidoCONTPAQ)
        {
            int regresa = 0;
            try
            {
                regresa = Cajas.ObtenerNuevoFolioCajaPedidoParaCONTPAQi(Token.IdLicencia, Token.IdUsuario, IdCaja, SeriePedido, IdConceptoDoctoPedidoCONTPAQ);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaja.ObtenerNuevoFolioCajaPedidoParaCONTPAQi");
            }
            return regresa;
        }

        /// <summary>
        /// Packs the three ids into a sale entity; if any of them is 0, the main overload returns
        /// (0, 0, false).
        /// </summary>
        public static (double ImporteCaja, double ImporteMaximoEnCaja, bool EsMayor) ValidarImporteMaximoCaja(EBLtoken Token, EBLsesion Sesion, int IdCaja, int IdAlmacen, int IdVendedor)
        {
            var entidad = new EBCcajaVenta
            {
                IdCaja = IdCaja,
                IdAlmacen = IdAlmacen,
                IdVendedor = IdVendedor
            };
            return ValidarImporteMaximoCaja(Token, Sesion, entidad);
        }

        /// <summary>
        /// Cash in the register is deposits plus cash order payments minus withdrawals, flagged
        /// when a positive configured maximum is exceeded; this method has no try/catch of its own.
        /// Example: deposits 1000, a cash payment adding 450, a converted payment adding 1680 and
        /// withdrawals of 300 give 2830. With a maximum of 2000, EsMayor is true; with a maximum of
        /// 0, it is false.
        /// </summary>
        public static (double ImporteCaja, double ImporteMaximoEnCaja, bool EsMayor) ValidarImporteMaximoCaja(EBLtoken Token, EBLsesion Sesion, EBCcajaVenta Caja)
        {
            // A null entity or any id equal to 0 returns (0, 0, false) before the limit, orders or
            // turns are read.
            if (Caja == null || Caja.IdAlmacen == 0 || Caja == null || Caja.IdCaja == 0 || Caja?.IdVendedor == 0)
                return (0, 0, false);

            double importeCaja = 0;
            double importePedidos = 0;
            double importeRetiro = 0;
            double importeDeposito = 0;

            // The limit is read for the session's company id.
            double importeMaximoEnCaja = LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "ImporteMaximoATenerEnCaja");

            // Orders with payments are fetched for this register using the current time, and open
            // turns are fetched separately; the turn is used only for skims.
            DataTable dtPedidosConPagos = LNPedido.ObtenerPedidosConPagosParaCorteCaja(Token, Sesion, DateTime.Now, Caja.IdCaja, false);
            DataTable dtTurnos = LNTurnos.ObtenerTurnosAbiertosPorIdCaja(Token, Sesion, Caja.IdCaja);

            if (dtPedidosConPagos.Rows.Count > 0)
            {
                // Collects every order id so that all payment rows are fetched in one call.
                var idsPedidos = dtPedidosConPagos.AsEnumerable().Select(dr => Convert.ToInt32(dr["IdPedido"])).ToList();

                DataTable dtsPagos = LNPedido.ObtenerFormasPagoConTipoCambioPorPedido(Token, Sesion, idsPedidos);

                if (dtsPagos != null && dtsPagos.Rows.Count > 0)
                {
                    // Cash rows count what was received minus the change given back; for example,
                    // Importe 500 and Cambio 50 add 450.
                    importePedidos += dtsPagos.AsEnumerable()
                                            .Where(r => r["FormaPago"].ToString() == "Efectivo")
                                            .Select(r => (Convert.ToDouble(r["Importe"]) - Convert.ToDouble(r["Cambio"])))
                                            .Sum();

                    // These rows are converted by their exchange rate while the change is
                    // subtracted unconverted; for example, Importe 100, TipoCambio 17 and Cambio
                    // 20 add 1700 - 20 = 1680.
                    importePedidos += dtsPagos.AsEnumerable()
                                            .Where(r => r["ClaveSAT"].ToString().Count() > 2) //Se consideran como efectivo a todos los tipos de pago que son mayor a Otros (01)
                                            .Select(r => (Convert.ToDouble(r["Importe"]) * Convert.ToDouble(r["TipoCambio"])) - Convert.ToDouble(r["Cambio"]))
                                            .Sum();
                }
            }
            // Skims are read only for the first open turn row returned; with no open turn,
            // deposits and withdrawals stay 0.
            if (dtTurnos.Rows.Count > 0)
            {
                DataTable dtSkims = LNSkims.ObtenerSkimsPorIdTurno(Token, Sesion, Convert.ToInt32(dtTurnos.Rows[0]["IdTurno"]));
                // Each skim row contributes Importe times its exchange rate when its type text
                // equals the withdrawal or deposit code, and 0 otherwise, so other skim types add
                // nothing.
                importeRetiro = dtSkims.AsEnumerable().Select(r => r["IdTipoSkim"].ToString() == TIPOSKIM_RETIRO ? Convert.ToDouble(r["Importe"]) * Convert.ToDouble(r["ValorTipoCambio"]) : 0).Sum();
                importeDeposito = dtSkims.AsEnumerable().Select(r => r["IdTipoSkim"].ToString() == TIPOSKIM_DEPOSITO ? Convert.ToDouble(r["Importe"]) * Convert.ToDouble(r["ValorTipoCambio"]) : 0).Sum();
            }

            importeCaja = importeDeposito + importePedidos - importeRetiro;

            // EsMayor needs a limit above 0, so a zero or unset setting never flags the register.
            return (importeCaja, importeMaximoEnCaja, importeMaximoEnCaja > 0 && importeCaja > importeMaximoEnCaja);
        }

        /// <summary>
        /// Mirrors the overload used for the maximum check; if any id is 0, the result is 0.
        /// </summary>
        public static double ObtenerImporteEnCaja(EBLtoken Token, EBLsesion Sesion, int IdCaja, int IdAlmacen, int IdVendedor)
        {
            var entidad = new EBCcajaVenta
            {
                IdCaja = IdCaja,
                IdAlmacen = IdAlmacen,
                IdVendedor = IdVendedor
            };
            return ObtenerImporteEnCaja(Token, Sesion, entidad);
        }

        /// <summary>
        /// Computes the same kind of cash total as ValidarImporteMaximoCaja without reading the
        /// limit, and it also has no exception handling of its own. It reads skims before orders,
        /// and for converted payment rows it subtracts the change multiplied by the exchange rate.
        /// </summary>
        public static double ObtenerImporteEnCaja(EBLtoken Token, EBLsesion Sesion, EBCcajaVenta Caja)
        {
            if (Caja == null || Caja.IdAlmacen == 0 || Caja == null || Caja.IdCaja == 0 || Caja?.IdVendedor == 0)
                return 0;

            double importeCaja = 0;
            double importePedidos = 0;
            double importeRetiro = 0;
            double importeDeposito = 0;

            DataTable dtPedidosConPagos = LNPedido.ObtenerPedidosConPagosParaCorteCaja(Token, Sesion, DateTime.Now, Caja.IdCaja, false);
            DataTable dtTurnos = LNTurnos.ObtenerTurnosAbiertosPorIdCaja(Token, Sesion, Caja.IdCaja);

            // Only the first open turn is used for deposits and withdrawals.
            if (dtTurnos.Rows.Count > 0)
            {
                DataTable dtSkims = LNSkims.ObtenerSkimsPorIdTurno(Token, Sesion, Convert.ToInt32(dtTurnos.Rows[0]["IdTurno"]));
                importeRetiro = dtSkims.AsEnumerable().Select(r => r["IdTipoSkim"].ToString() == TIPOSKIM_RETIRO ? Convert.ToDouble(r["Importe"]) * Convert.ToDouble(r["ValorTipoCambio"]) : 0).Sum();
                importeDeposito = dtSkims.AsEnumerable().Select(r => r["IdTipoSkim"].ToString() == TIPOSKIM_DEPOSITO ? Convert.ToDouble(r["Importe"]) * Convert.ToDouble(r["ValorTipoCambio"]) : 0).Sum();
            }
            if (dtPedidosConPagos.Rows.Count > 0)
            {
                var idsPedidos = dtPedidosConPagos.AsEnumerable().Select(dr => Convert.ToInt32(dr["IdPedido"])).ToList();
                DataTable dtsPagos = LNPedido.ObtenerFormasPagoConTipoCambioPorPedido(Token, Sesion, idsPedidos);
                if (dtsPagos != null && dtsPagos.Rows.Count > 0)
                {
                    importePedidos += dtsPagos.AsEnumerable()
                                            .Where(r => r["FormaPago"].ToString() == "Efectivo")
                                            .Select(r => (Convert.ToDouble(r["Importe"]) - Convert.ToDouble(r["Cambio"])))
                                            .Sum();

                    // Here the change is converted too; for example, Importe 100, TipoCambio 17
                    // and Cambio 20 add 1700 - 340 = 1360.
                    importePedidos += dtsPagos.AsEnumerable()
                                            .Where(r => r["ClaveSAT"].ToString().Count() > 2) //Se consideran como efectivo a todos los tipos de pago que son mayor a Otros (01)
                                            .Select(r => (Convert.ToDouble(r["Importe"]) * Convert.ToDouble(r["TipoCambio"])) - (Convert.ToDouble(r["Cambio"]) * Convert.ToDouble(r["TipoCambio"])))
                                            .Sum();
                }
            }

            // Example: deposits 1000, cash payments 450, a converted row 1360 and withdrawals 300
            // give 2510.
            importeCaja = importeDeposito + importePedidos - importeRetiro;

            return importeCaja;
        }

        /// <summary>
        /// Returns the series for a register's invoice, or for a credit invoice when Credito is
        /// true. It returns an empty string when the register is missing, does not use series and
        /// folio, or the lookup fails.
        /// </summary>
        public static string ObtenerSerieCaja(EBLtoken Token, EBLsesion Sesion, int IdCaja, bool Credito)
        {
            string regresa = "";
            try
            {
                DataTable dt = ObtenerDTCaja(Token, Sesion, IdCaja);
                if (dt.Rows.Count > 0 && Convert.ToBoolean(dt.Rows[0]["UsaSerieFolio"]))
                {
                    // The company comes from the register row, so that company's license type and
                    // global-billing flag decide which columns are read.
                    EBEempresa empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Convert.ToInt32(dt.Rows[0]["IdEmpresa"]));

                    regresa = Credito ? dt.Rows[0]["SerieFacturaCredito"].ToString() : dt.Rows[0]["SerieFactura"].ToString();
                    // A Sync-licensed company without global billing keeps the invoice series
                    // column when it is non-blank; in every other case, including a blank invoice
                    // series, the plain Serie or SerieCredito column is returned.
                    if (empresa != null && empresa.TipoLicencia == ETipoLicencia.Sync && !empresa.FacturacionGlobal && !string.IsNullOrWhiteSpace(regresa))
                    {
                        regresa = Credito ? dt.Rows[0]["SerieFacturaCredito"].ToString() : dt.Rows[0]["SerieFactura"].ToString();
                    }
                    else
                    {
                        regresa = Credito ? dt.Rows[0]["SerieCredito"].ToString() : dt.Rows[0]["Serie"].ToString();
                    }
                }
                // Disposes the table once the needed values have been copied into the result.
                dt.Dispose();
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaja.ObtenerSerieCaja");
            }
            return regresa;
        }

        /// <summary>
        /// Requests the next folio for the register and the given series; 0 when the register is
        /// missing, does not use series and folio, or an error is logged.
        /// </summary>
        public static int ObtenerFolioCaja(EBLtoken Token, EBLsesion Sesion, int IdCaja, string Serie, bool Credito)
        {
            int regresa = 0;
            try
            {
                DataTable dt = ObtenerDTCaja(Token, Sesion, IdCaja);
                if (dt.Rows.Count > 0 && Convert.ToBoolean(dt.Rows[0]["UsaSerieFolio"]))
                {
                    EBEempresa empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Convert.ToInt32(dt.Rows[0]["IdEmpresa"]));

                    // Same company condition as ObtenerSerieCaja but tested against the series
                    // passed in: a non-blank series for a Sync company without global billing
                    // requests a stamped-document folio, and anything else requests a regular
                    // folio.
                    if (empresa != null && empresa.TipoLicencia == ETipoLicencia.Sync && !empresa.FacturacionGlobal && !string.IsNullOrWhiteSpace(Serie))
                    {
                        // The credit flag picks the credit or regular concept column, and a DBNull
                        // concept is sent as 0.
                        regresa = Credito ?
                             Cajas.ObtenerNuevoFolioCreditoCajaTimbradoParaCONTPAQi(Token.IdLicencia, Token.IdUsuario, IdCaja, Serie, dt.Rows[0]["IdConceptoDoctoTimbradoCONTPAQCredito"] == DBNull.Value ? 0 : Convert.ToInt32(dt.Rows[0]["IdConceptoDoctoTimbradoCONTPAQCredito"]))
                             : Cajas.ObtenerNuevoFolioCajaTimbradoParaCONTPAQi(Token.IdLicencia, Token.IdUsuario, IdCaja, Serie, dt.Rows[0]["IdConceptoDoctoTimbradoCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dt.Rows[0]["IdConceptoDoctoTimbradoCONTPAQ"]));
                    }
                    else
                    {
                        regresa = Credito ?
                            Cajas.ObtenerNuevoFolioCreditoCajaParaCONTPAQi(Token.IdLicencia, Token.IdUsuario, IdCaja, Serie, dt.Rows[0]["IdConceptoDoctoCONTPAQCredito"] == DBNull.Value ? 0 : Convert.ToInt32(dt.Rows[0]["IdConceptoDoctoCONTPAQCredito"]))
                            : Cajas.ObtenerNuevoFolioCajaParaCONTPAQi(Token.IdLicencia, Token.IdUsuario, IdCaja, Serie, dt.Rows[0]["IdConceptoDoctoCONTPAQ"] == DBNull.Value ? 0 : Convert.ToInt32(dt.Rows[0]["IdConceptoDoctoCONTPAQ"]));
                    }
                }
                dt.Dispose();
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaja.ObtenerFolioCaja");
            }
            return regresa;
        }

        /// <summary>
        /// Clears the agile-sale mark on the vendor's registers in a company; false on failure.
        /// </summary>
        public static bool DesmarcarCajasParaVentaAgil(EBLtoken Token, EBLsesion Sesion, int IdUsuarioVendedor, int IdEmpresa)
        {
            bool regresa = false;
            try
            {
                regresa = Cajas.DesmarcarCajasParaVentaAgil(Token.IdLicencia, Token.IdUsuario, IdUsuarioVendedor, IdEmpresa);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaja.DesmarcarCajasParaVentaAgil");
            }
            return regresa;
        }

        /// <summary>
        /// Registers with no vendor assigned; IdEmpresa defaults to 0 and is passed unchanged to
        /// the data layer.
        /// </summary>
        public static DataTable ObtenerCajasSinVendedor(EBLtoken Token, EBLsesion Sesion, int IdEmpresa = 0)
        {
            DataTable regresa = new DataTable();
            try
            {
                regresa = Cajas.ObtenerCajasSinVendedor(Token.IdLicencia, Token.IdUsuario, IdEmpresa);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaja.ObtenerDTCajas");
            }
            return regresa;
        }

        /// <summary>
        /// Skim type codes matched against the text form of the IdTipoSkim column when withdrawals
        /// and deposits are summed.
        /// </summary>
        private static string TIPOSKIM_RETIRO = "1";
        private static string TIPOSKIM_DEPOSITO = "2";
    }
}
