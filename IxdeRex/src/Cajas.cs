/*
 * Stores and reads cash-register ("caja") records through the Sql helper, always passing
 * idLicencia first to choose where each call runs. The methods create and update a caja's full
 * configuration, update single series and folio pairs, hand out the next folio numbers for several
 * document counters, and return filtered DataTables of cajas and their statuses. Each method makes
 * one database call inside a try/catch. On failure it passes the exception message and full text
 * to Sql.RegistrarError with idUsuario and the tag "Cajas.cs", then returns a fallback: 0, false
 * or an empty DataTable. The class holds no fields, so calls can be made in any order.
 */
using System;
using System.Linq;
using IxdeRex.Entidades;
using System.Data;

namespace IxdeRex
{
    /// <summary>
    /// A stateless static class. Every result comes from stored procedures, views or inline SQL, so
    /// changing a column or procedure name in the database means editing the matching string here.
    /// </summary>
    public static class Cajas
    {
        /// <summary>
        /// Sends the whole configuration of a new caja to the AgregarCaja procedure and returns the
        /// IdCaja it reports. The method returns 0 in two cases: the procedure returns no rows, or
        /// anything throws. Callers can only test for 0 and cannot tell a failed insert from a
        /// missing result row. The parameter list matches ModificarCaja except for IdCaja, so a new
        /// configuration field has to be added to both signatures and both parameter lists.
        /// </summary>
        public static int AgregarCajaRetId(int idLicencia, int idUsuario,int idAlmacen, string nombre, int idVendedor, int IdEstatusCaja, string IP, int idClienteDefault, int idOpcionBuscarProductoDefault, int idTipoPagoDefault, 
                                           int idInterfazVenta, bool editableTipoPago, bool editableAplicarPago, bool impresionTicket, string serie, int folio, int idConceptoDoctoCONTPAQ, bool usaSerieFolio, int tipoCaja, bool asociarModalidadPago, 
                                           string serieCredito, int folioCredito, int idConceptoDoctoCONTPAQCredito,string codigoConceptoDoctoCONTPAQ,string codigoConceptoDoctoCONTPAQCred, bool incluirDetalleVentasEnCorte, int IdFormaPagoDefault, 
                                           int IdTipoSistema, int idConceptoDoctoTimbradoCONTPAQ, int idConceptoDoctoTimbradoCONTPAQCredito, string codigoConceptoDoctoTimbradoCONTPAQ, string codigoConceptoDoctoTimbradoCONTPAQCred, string UrlBascula, bool ParaVentaAgil, string UrlImpresionDirecta)
        {
            // This table is a non-null placeholder. The call below replaces it, and only its first
            // row is read.
            DataTable tabla = new DataTable();

            // Stays 0 unless a first row with an IdCaja value arrives, which makes 0 the single
            // failure signal for callers.
            int retorno = 0;

            try
            {
                // Each value is sent with an explicit SqlDbType: flags as Bit, texts as NVarChar,
                // ids and folios as Int. idUsuario goes to the procedure as @IdUsuario and is also
                // used for error logging.
                tabla = Sql.ObtenerDTDesdeSP(idLicencia,  "AgregarCaja", new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen), 
                                                          new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre),
                                                          new Sql.Parametro("@IdVendedor", SqlDbType.Int, idVendedor), 
                                                          new Sql.Parametro("@IdEstatusCaja", SqlDbType.Int, IdEstatusCaja),
                                                          new Sql.Parametro("@IP", SqlDbType.NVarChar, IP), 
                                                          new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario), 
                                                          new Sql.Parametro("@IdClienteDefault", SqlDbType.Int, idClienteDefault), 
                                                          new Sql.Parametro("@IdOpcionBuscarProductoDefault", SqlDbType.Int, idOpcionBuscarProductoDefault),
                                                          new Sql.Parametro("@IdTipoPagoDefault", SqlDbType.Int, idTipoPagoDefault), 
                                                          new Sql.Parametro("@IdInterfazVenta", SqlDbType.Int, idInterfazVenta),
                                                          new Sql.Parametro("@EditableTipoPago", SqlDbType.Bit, editableTipoPago),
                                                          new Sql.Parametro("@EditableAplicarPago", SqlDbType.Bit, editableAplicarPago),
                                                          new Sql.Parametro("@ImpresionTicket", SqlDbType.Bit, impresionTicket),
                                                          new Sql.Parametro("@Serie", SqlDbType.NVarChar, serie),
                                                          new Sql.Parametro("@Folio", SqlDbType.Int, folio),
                                                          new Sql.Parametro("@IdConceptoDoctoCONTPAQ", SqlDbType.Int, idConceptoDoctoCONTPAQ),
                                                          new Sql.Parametro("@UsaSerieFolio", SqlDbType.Bit, usaSerieFolio),
                                                          new Sql.Parametro("@TipoCaja", SqlDbType.Int, tipoCaja),
                                                          new Sql.Parametro("@AsociarModalidadPago", SqlDbType.Bit, asociarModalidadPago),
                                                          new Sql.Parametro("@SerieCredito", SqlDbType.NVarChar, serieCredito),
                                                          new Sql.Parametro("@FolioCredito", SqlDbType.Int, folioCredito),
                                                          new Sql.Parametro("@IdConceptoDoctoCONTPAQCredito", SqlDbType.Int, idConceptoDoctoCONTPAQCredito),
                                                          new Sql.Parametro("@CodigoConceptoDoctoCONTPAQ", SqlDbType.NVarChar, codigoConceptoDoctoCONTPAQ),
                                                          new Sql.Parametro("@CodigoConceptoDoctoCONTPAQCredito", SqlDbType.NVarChar, codigoConceptoDoctoCONTPAQCred),
                                                          new Sql.Parametro("@IncluirDetalleVentasEnCorte", SqlDbType.Bit, incluirDetalleVentasEnCorte),
                                                          new Sql.Parametro("@IdFormaPagoDefault", SqlDbType.Int, IdFormaPagoDefault),
                                                          new Sql.Parametro("@IdTipoSistema", SqlDbType.Int, IdTipoSistema),
                                                          new Sql.Parametro("@IdConceptoDoctoTimbradoCONTPAQ", SqlDbType.Int, idConceptoDoctoTimbradoCONTPAQ),
                                                          new Sql.Parametro("@IdConceptoDoctoTimbradoCONTPAQCredito", SqlDbType.Int, idConceptoDoctoTimbradoCONTPAQCredito),
                                                          new Sql.Parametro("@CodigoConceptoDoctoTimbradoCONTPAQ", SqlDbType.NVarChar, codigoConceptoDoctoTimbradoCONTPAQ),
                                                          new Sql.Parametro("@CodigoConceptoDoctoTimbradoCONTPAQCredito", SqlDbType.NVarChar, codigoConceptoDoctoTimbradoCONTPAQCred),
                                                          new Sql.Parametro("@UrlBascula", SqlDbType.NVarChar, UrlBascula),
                                                          new Sql.Parametro("@ParaVentaAgil", SqlDbType.Bit, ParaVentaAgil),
                                                          new Sql.Parametro("@UrlImpresionDirecta", SqlDbType.NVarChar, UrlImpresionDirecta)
                                                        );

                // Only the first row is read and any further rows are ignored. A DBNull in IdCaja
                // or a missing column makes Convert.ToInt32 or the indexer throw, and the catch
                // turns that into a logged error and a return of 0.
                if(tabla.Rows.Count > 0)
                    retorno = Convert.ToInt32(tabla.Rows[0]["IdCaja"]);
            }
            catch (Exception ex)
            {
                // The exception is swallowed after logging, so the caller sees only the 0 and the
                // details are kept only in the error log.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return retorno;
        }

        public static bool ModificarCaja(int idLicencia, int idUsuario,int idCaja, int idAlmacen, string nombre, int idVendedor, int IdEstatusCaja, string IP, int idClienteDefault, int idOpcionBuscarProductoDefault, int idTipoPagoDefault,
                                         int idInterfazVenta, bool editableTipoPago, bool editableAplicarPago, bool impresionTicket, string serie, int folio, int idConceptoDoctoCONTPAQ, bool usaSerieFolio, int tipoCaja, bool asociarModalidadPago, 
                                         string serieCredito, int folioCredito, int idConceptoDoctoCONTPAQCredito, string codigoConceptoDoctoCONTPAQ, string codigoConceptoDoctoCONTPAQCred, bool incluirDetalleVentasEnCorte, int IdFormaPagoDefault, 
                                         int IdTipoSistema, int idConceptoDoctoTimbradoCONTPAQ, int idConceptoDoctoTimbradoCONTPAQCredito, string codigoConceptoDoctoTimbradoCONTPAQ, string codigoConceptoDoctoTimbradoCONTPAQCred, string UrlBascula, bool ParaVentaAgil, string UrlImpresionDirecta)
        {
            try
            {
                // @IdCaja comes first and identifies the row. The rest of the parameters match the
                // insert one for one, so a field added to one list without the other would leave
                // the two procedures out of step.
                Sql.EjecutarSP(idLicencia,  "ModificarCaja", new Sql.Parametro("@IdCaja", SqlDbType.Int, idCaja),
                                             new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                                             new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre),
                                             new Sql.Parametro("@IdVendedor", SqlDbType.Int, idVendedor),
                                             new Sql.Parametro("@IdEstatusCaja", SqlDbType.Int, IdEstatusCaja),
                                             new Sql.Parametro("@IP", SqlDbType.NVarChar, IP),
                                             new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                             new Sql.Parametro("@IdClienteDefault", SqlDbType.Int, idClienteDefault),
                                             new Sql.Parametro("@IdOpcionBuscarProductoDefault", SqlDbType.Int, idOpcionBuscarProductoDefault),
                                             new Sql.Parametro("@IdTipoPagoDefault", SqlDbType.Int, idTipoPagoDefault),
                                             new Sql.Parametro("@IdInterfazVenta", SqlDbType.Int, idInterfazVenta),
                                             new Sql.Parametro("@EditableTipoPago", SqlDbType.Bit, editableTipoPago),
                                             new Sql.Parametro("@EditableAplicarPago", SqlDbType.Bit, editableAplicarPago),
                                             new Sql.Parametro("@ImpresionTicket", SqlDbType.Bit, impresionTicket),
                                             new Sql.Parametro("@Serie", SqlDbType.NVarChar, serie),
                                             new Sql.Parametro("@Folio", SqlDbType.Int, folio),
                                             new Sql.Parametro("@IdConceptoDoctoCONTPAQ", SqlDbType.Int, idConceptoDoctoCONTPAQ),
                                             new Sql.Parametro("@UsaSerieFolio", SqlDbType.Bit, usaSerieFolio),
                                             new Sql.Parametro("@TipoCaja", SqlDbType.Int, tipoCaja),
                                             new Sql.Parametro("@AsociarModalidadPago", SqlDbType.Bit, asociarModalidadPago),
                                             new Sql.Parametro("@SerieCredito", SqlDbType.NVarChar, serieCredito),
                                             new Sql.Parametro("@FolioCredito", SqlDbType.Int, folioCredito),
                                             new Sql.Parametro("@IdConceptoDoctoCONTPAQCredito", SqlDbType.Int, idConceptoDoctoCONTPAQCredito),
                                             new Sql.Parametro("@CodigoConceptoDoctoCONTPAQ", SqlDbType.NVarChar, codigoConceptoDoctoCONTPAQ),
                                             new Sql.Parametro("@CodigoConceptoDoctoCONTPAQCredito", SqlDbType.NVarChar, codigoConceptoDoctoCONTPAQCred),
                                             new Sql.Parametro("@IncluirDetalleVentasEnCorte", SqlDbType.Bit, incluirDetalleVentasEnCorte),
                                             new Sql.Parametro("@IdFormaPagoDefault", SqlDbType.Int, IdFormaPagoDefault),
                                             new Sql.Parametro("@IdTipoSistema", SqlDbType.Int, IdTipoSistema),
                                             new Sql.Parametro("@IdConceptoDoctoTimbradoCONTPAQ", SqlDbType.Int, idConceptoDoctoTimbradoCONTPAQ),
                                             new Sql.Parametro("@IdConceptoDoctoTimbradoCONTPAQCredito", SqlDbType.Int, idConceptoDoctoTimbradoCONTPAQCredito),
                                             new Sql.Parametro("@CodigoConceptoDoctoTimbradoCONTPAQ", SqlDbType.NVarChar, codigoConceptoDoctoTimbradoCONTPAQ),
                                             new Sql.Parametro("@CodigoConceptoDoctoTimbradoCONTPAQCredito", SqlDbType.NVarChar, codigoConceptoDoctoTimbradoCONTPAQCred),
                                             new Sql.Parametro("@UrlBascula", SqlDbType.NVarChar, UrlBascula),
                                             new Sql.Parametro("@ParaVentaAgil", SqlDbType.Bit, ParaVentaAgil),
                                             new Sql.Parametro("@UrlImpresionDirecta", SqlDbType.NVarChar, UrlImpresionDirecta)
                                            );


                // Reached only when the procedure call returned without an exception.
                return true;
            }
            catch (Exception ex)
            {
                // A failure returns false after logging, and the exception details are not passed
                // up to the caller.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");

                return false;
            }
        }

        public static bool ModificarSerieyFolioCaja(int idLicencia, int idUsuario, int idCaja, string serie, int folio)
        {
            try
            {
                // Four parameters: the caja id, the acting user, and the new series text and folio
                // number.
                Sql.EjecutarSP(idLicencia,  "ModificarSerieyFolioCaja", new Sql.Parametro("@IdCaja", SqlDbType.Int, idCaja), 
                                             new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                             new Sql.Parametro("@Serie", SqlDbType.NVarChar, serie),
                                             new Sql.Parametro("@Folio", SqlDbType.Int, folio)
                                            );


                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");

                return false;
            }
        }

        public static bool ModificarSerieyFolioCajaCredito(int idLicencia, int idUsuario, int idCaja, string serieCredito, int folioCredito)
        {
            try
            {
                // The parameter names follow the credit columns that AgregarCajaRetId and
                // ModificarCaja also send.
                Sql.EjecutarSP(idLicencia,  "ModificarSerieyFolioCajaCredito", new Sql.Parametro("@IdCaja", SqlDbType.Int, idCaja), 
                                             new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                                             new Sql.Parametro("@SerieCredito", SqlDbType.NVarChar, serieCredito),
                                             new Sql.Parametro("@FolioCredito", SqlDbType.Int, folioCredito)
                                            );


                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");

                return false;
            }
        }

        /// <summary>
        /// Sets the factura series and folios, both ordinary and credit, plus the pago settings of
        /// one caja. These parameters are named after the columns that the inline folio allocators
        /// below read and increment (SerieFactura, FolioFactura, SerieFacturaCredito,
        /// FolioFacturaCredito, SeriePago, FolioPago, IdConceptoDoctoPagoCONTPAQ). Unlike
        /// ModificarSerieyFolioCaja, idUsuario is not sent to the procedure and is used only for
        /// logging.
        /// </summary>
        public static bool ModificarDatosFacturaYPagosCONTPAQCaja(int idLicencia, int idUsuario, int IdCaja, string SerieFactura, int FolioFactura, string SerieFacturaCredito, int FolioFacturaCredito, bool EnviarPagosCONTPAQ, int IdConceptoDoctoPagoCONTPAQ, string CodigoConceptoDoctoPagoCONTPAQ, string SeriePago, int FolioPago)
        {
            try
            {
                // EnviarPagosCONTPAQ, IdConceptoDoctoPagoCONTPAQ, SeriePago and FolioPago are also
                // among the columns returned by the two venta-express queries further down.
                Sql.EjecutarSP(idLicencia,  "ModificarDatosFacturaYPagosCONTPAQCaja", new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                                                                                       new Sql.Parametro("@SerieFactura", SqlDbType.NVarChar, SerieFactura),
                                                                                       new Sql.Parametro("@FolioFactura", SqlDbType.Int, FolioFactura),
                                                                                       new Sql.Parametro("@SerieFacturaCredito", SqlDbType.NVarChar, SerieFacturaCredito),
                                                                                       new Sql.Parametro("@FolioFacturaCredito", SqlDbType.Int, FolioFacturaCredito),
                                                                                       new Sql.Parametro("@EnviarPagosCONTPAQ", SqlDbType.Bit, EnviarPagosCONTPAQ),
                                                                                       new Sql.Parametro("@IdConceptoDoctoPagoCONTPAQ", SqlDbType.Int, IdConceptoDoctoPagoCONTPAQ),
                                                                                       new Sql.Parametro("@CodigoConceptoDoctoPagoCONTPAQ", SqlDbType.NVarChar, CodigoConceptoDoctoPagoCONTPAQ),
                                                                                       new Sql.Parametro("@SeriePago", SqlDbType.NVarChar, SeriePago),
                                                                                       new Sql.Parametro("@FolioPago", SqlDbType.Int, FolioPago)
                                                                                     );


                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");

                return false;
            }
        }

        /// <summary>
        /// Sets the pedido series, folio and concept of one caja. Their names match the columns
        /// that ObtenerNuevoFolioCajaPedidoParaCONTPAQi filters on and increments. idUsuario is
        /// used only for logging and is not passed to the procedure.
        /// </summary>
        public static bool ModificarDatosPedidoCONTPAQCaja(int idLicencia, int idUsuario, int IdCaja, string SeriePedido, int FolioPedido, int IdConceptoDoctoPedidoCONTPAQ, string CodigoConceptoDoctoPedidoCONTPAQ)
        {
            try
            {
                // Five parameters: the caja id, the series text, the folio number, and the numeric
                // and text forms of the concept.
                Sql.EjecutarSP(idLicencia,  "ModificarDatosPedidoCONTPAQCaja", new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                                                                                new Sql.Parametro("@SeriePedido", SqlDbType.NVarChar, SeriePedido),
                                                                                new Sql.Parametro("@FolioPedido", SqlDbType.Int, FolioPedido),
                                                                                new Sql.Parametro("@IdConceptoDoctoPedidoCONTPAQ", SqlDbType.Int, IdConceptoDoctoPedidoCONTPAQ),
                                                                                new Sql.Parametro("@CodigoConceptoDoctoPedidoCONTPAQ", SqlDbType.NVarChar, CodigoConceptoDoctoPedidoCONTPAQ)
                                                                              );


                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");

                return false;
            }
        }

        /// <summary>
        /// Asks the ObtenerNuevoFolioCajaParaCONTPAQi stored procedure for one scalar and converts
        /// it to int. The numbering rule lives in that procedure, while the Timbrado, pago and
        /// pedido allocators below carry theirs inline as T-SQL. Returns 0 when the call or the
        /// conversion throws.
        /// </summary>
        public static int ObtenerNuevoFolioCajaParaCONTPAQi(int idLicencia, int idUsuario, int IdCaja, string Serie, int IdConceptoDoctoCONTPAQ)
        {
            // The 0 survives only on the failure path.
            int retorno = 0;
            // Runs with CommandType.StoredProcedure, unlike the inline allocators, which send a
            // Text batch.
            try
            {                retorno = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "ObtenerNuevoFolioCajaParaCONTPAQi",
                                                                 CommandType.StoredProcedure,
                                                                 new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                                                                 new Sql.Parametro("@Serie", SqlDbType.NVarChar, Serie),
                                                                 new Sql.Parametro("@IdConceptoDoctoCONTPAQ", SqlDbType.Int, IdConceptoDoctoCONTPAQ)
                                                                ));
            }
            catch (Exception ex)
            {
                // Logs the error and falls through to return 0.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return retorno;
        }        public static int ObtenerNuevoFolioCreditoCajaParaCONTPAQi(int idLicencia, int idUsuario, int IdCaja, string SerieCredito, int IdConceptoDoctoCONTPAQCredito)
        {
            // The credit counterpart of ObtenerNuevoFolioCajaParaCONTPAQi. It calls the
            // ObtenerNuevoFolioCreditoCajaParaCONTPAQi procedure with the caja, the credit series
            // and the credit concept, and returns its scalar as int, or 0 if the call or the
            // conversion throws.
            int retorno = 0;
            try
            {                retorno = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "ObtenerNuevoFolioCreditoCajaParaCONTPAQi",
                                                                 CommandType.StoredProcedure,
                                                                 new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                                                                 new Sql.Parametro("@SerieCredito", SqlDbType.NVarChar, SerieCredito),
                                                                 new Sql.Parametro("@IdConceptoDoctoCONTPAQCredito", SqlDbType.Int, IdConceptoDoctoCONTPAQCredito)
                                                                ));
            }
            catch (Exception ex)
            {
                // Logs the error and leaves the result at 0.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return retorno;
        }        public static int ObtenerNuevoFolioCreditoCajaTimbradoParaCONTPAQi(int idLicencia, int idUsuario, int IdCaja, string SerieCreditoTimbrado, int IdConceptoDoctoTimbradoCONTPAQCredito)
        {
            // Hands out the next credit factura number with an inline batch. Under a lock it reads
            // FolioFacturaCredito from this caja's row, adds 1 (treating no value as 0), then
            // writes that number to every non-BAJA caja with the same SerieFacturaCredito and
            // IdConceptoDoctoTimbradoCONTPAQCredito. The UPDATE has no IdCaja filter. So if cajas
            // 3 and 8 share series and concept and caja 3 holds 41, calling for caja 3 returns 42
            // and sets both cajas to 42.
            int retorno = 0;
            // SET XACT_ABORT ON makes any runtime error roll back the whole transaction, so the
            // read and the write commit together or not at all. sp_getapplock with LockOwner
            // 'Transaction' holds the lock until that commit or rollback. The resource name is a
            // fixed string, so every credit-factura allocation, for any caja or series, waits for
            // the one before it.
            try
            {                retorno = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, @"
                        SET XACT_ABORT ON
                        BEGIN TRAN
                        EXEC sp_getapplock @Resource = 'Cajas.FolioFacturaCredito', @LockMode = 'Exclusive', @LockOwner = 'Transaction'
                        DECLARE @FolioFacturaCredito INT
    
	                    SELECT @FolioFacturaCredito = FolioFacturaCredito
	                    FROM Cajas
	                    WHERE IdCaja = @IdCaja
		                    AND IdEstatusCaja <> (SELECT IdEstatusCaja FROM EstatusCajas WHERE EstatusCaja = 'BAJA')
		                    AND SerieFacturaCredito = @SerieCreditoTimbrado
		                    AND IdConceptoDoctoTimbradoCONTPAQCredito = @IdConceptoDoctoTimbradoCONTPAQCredito
	
	                    SET @FolioFacturaCredito = ISNULL(@FolioFacturaCredito, 0) + 1

	                    UPDATE Cajas
	                    SET FolioFacturaCredito = @FolioFacturaCredito
	                    WHERE IdEstatusCaja <> (SELECT IdEstatusCaja FROM EstatusCajas WHERE EstatusCaja = 'BAJA')
		                    AND SerieFacturaCredito = @SerieCreditoTimbrado
		                    AND IdConceptoDoctoTimbradoCONTPAQCredito = @IdConceptoDoctoTimbradoCONTPAQCredito
	
	                    COMMIT TRAN
	                    SELECT @FolioFacturaCredito
                     ",
                                                                 CommandType.Text,
                                                                 new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                                                                 new Sql.Parametro("@SerieCreditoTimbrado", SqlDbType.NVarChar, SerieCreditoTimbrado),
                                                                 new Sql.Parametro("@IdConceptoDoctoTimbradoCONTPAQCredito", SqlDbType.Int, IdConceptoDoctoTimbradoCONTPAQCredito)
                                                                ));
            }
            catch (Exception ex)
            {
                // A successful batch always yields at least 1, from ISNULL(...,0)+1. A 0 here
                // therefore always means a logged failure, including an int overflow at the
                // maximum folio, which aborts and rolls back the batch.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return retorno;
        }        public static int ObtenerNuevoFolioCajaTimbradoParaCONTPAQi(int idLicencia, int idUsuario, int IdCaja, string SerieTimbrado, int IdConceptoDoctoTimbradoCONTPAQ)
        {
            // The same locked read-increment-write as the credit version, but on FolioFactura,
            // matched by SerieFactura and IdConceptoDoctoTimbradoCONTPAQ, under the lock
            // 'Cajas.FolioFactura'. The lock name differs from the credit lock, so factura and
            // credit-factura allocations do not wait on each other. Example: cajas 3 and 8 share
            // series and concept, caja 3 holds 41 and caja 8 holds 39. A call for caja 3 returns
            // 42 and sets both to 42, and a later call for caja 8 returns 43.
            int retorno = 0;
            // The read requires this caja's row to match the series, the concept and a non-BAJA
            // status. If any of these differs, @FolioFactura stays NULL, the result becomes 1, and
            // the UPDATE sets every matching caja to 1. The series and concept passed in must
            // therefore match what is stored on the caja.
            try
            {                retorno = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, @"
                        SET XACT_ABORT ON
                        BEGIN TRAN
                        EXEC sp_getapplock @Resource = 'Cajas.FolioFactura', @LockMode = 'Exclusive', @LockOwner = 'Transaction'
                        DECLARE @FolioFactura INT
    
	                    SELECT @FolioFactura = FolioFactura
	                    FROM Cajas
	                    WHERE IdCaja = @IdCaja
		                    AND IdEstatusCaja <> (SELECT IdEstatusCaja FROM EstatusCajas WHERE EstatusCaja = 'BAJA')
		                    AND SerieFactura = @SerieTimbrado
		                    AND IdConceptoDoctoTimbradoCONTPAQ = @IdConceptoDoctoTimbradoCONTPAQ
	
	                    SET @FolioFactura = ISNULL(@FolioFactura, 0) + 1

	                    UPDATE Cajas
	                    SET FolioFactura = @FolioFactura
	                    WHERE IdEstatusCaja <> (SELECT IdEstatusCaja FROM EstatusCajas WHERE EstatusCaja = 'BAJA')
		                    AND SerieFactura = @SerieTimbrado
		                    AND IdConceptoDoctoTimbradoCONTPAQ = @IdConceptoDoctoTimbradoCONTPAQ
	
	                    COMMIT TRAN
	                    SELECT @FolioFactura
                     ",
                                                                 CommandType.Text,
                                                                 new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                                                                 new Sql.Parametro("@SerieTimbrado", SqlDbType.NVarChar, SerieTimbrado),
                                                                 new Sql.Parametro("@IdConceptoDoctoTimbradoCONTPAQ", SqlDbType.Int, IdConceptoDoctoTimbradoCONTPAQ)
                                                                ));
            }
            catch (Exception ex)
            {
                // Logs the error. The caller gets 0, which no successful batch can return.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return retorno;
        }

        /// <summary>
        /// Allocates the next pago number with the same locked pattern on FolioPago, matched by
        /// SeriePago and IdConceptoDoctoPagoCONTPAQ, under the lock 'Cajas.FolioPago'. The stored
        /// FolioPago always equals the last number handed out for that series and concept. A caja
        /// read through the venta-express queries therefore shows the last pago number used, not
        /// the next one.
        /// </summary>
        public static int ObtenerNuevoFolioCajaPagoParaCONTPAQi(int idLicencia, int idUsuario, int IdCaja, string SeriePago, int IdConceptoDoctoPagoCONTPAQ)
        {
            int retorno = 0;
            // If EstatusCajas has no 'BAJA' row, the subquery yields NULL and the <> test is never
            // true. The SELECT then finds nothing, the UPDATE changes nothing, and every call
            // returns 1. If the subquery returns more than one row, SQL Server raises an error,
            // XACT_ABORT rolls back, and the method returns 0.
            try
            {                retorno = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, @"
                        SET XACT_ABORT ON
                        BEGIN TRAN
                        EXEC sp_getapplock @Resource = 'Cajas.FolioPago', @LockMode = 'Exclusive', @LockOwner = 'Transaction'
                        DECLARE @FolioPago INT
    
	                    SELECT @FolioPago = FolioPago
	                    FROM Cajas
	                    WHERE IdCaja = @IdCaja
		                    AND IdEstatusCaja <> (SELECT IdEstatusCaja FROM EstatusCajas WHERE EstatusCaja = 'BAJA')
		                    AND SeriePago = @SeriePago
		                    AND IdConceptoDoctoPagoCONTPAQ = @IdConceptoDoctoPagoCONTPAQ
	
	                    SET @FolioPago = ISNULL(@FolioPago, 0) + 1

	                    UPDATE Cajas
	                    SET FolioPago = @FolioPago
	                    WHERE IdEstatusCaja <> (SELECT IdEstatusCaja FROM EstatusCajas WHERE EstatusCaja = 'BAJA')
		                    AND SeriePago = @SeriePago
		                    AND IdConceptoDoctoPagoCONTPAQ = @IdConceptoDoctoPagoCONTPAQ
	
	                    COMMIT TRAN
	                    SELECT @FolioPago
                     ",
                                                                 CommandType.Text,
                                                                 new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                                                                 new Sql.Parametro("@SeriePago", SqlDbType.NVarChar, SeriePago),
                                                                 new Sql.Parametro("@IdConceptoDoctoPagoCONTPAQ", SqlDbType.Int, IdConceptoDoctoPagoCONTPAQ)
                                                                ));
            }
            catch (Exception ex)
            {
                // Logs the error and returns 0, since a successful batch yields at least 1.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return retorno;
        }

        /// <summary>
        /// Next order number, using the same read, increment, then broadcast write on FolioPedido,
        /// keyed by SeriePedido and IdConceptoDoctoPedidoCONTPAQ. The read and the UPDATE run in one
        /// transaction under an exclusive application lock, so two calls never get the same number.
        /// </summary>
        public static int ObtenerNuevoFolioCajaPedidoParaCONTPAQi(int idLicencia, int idUsuario, int IdCaja, string SeriePedido, int IdConceptoDoctoPedidoCONTPAQ)
        {
            // Like the other inline allocators, a result of 0 means only that the call or the
            // conversion threw.
            int retorno = 0;
            // COMMIT comes before the final SELECT, so the application lock is already released
            // when the value is returned. That is harmless because the value sits in a local
            // variable rather than being read again from Cajas.
            try
            {                retorno = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, @"
                        SET XACT_ABORT ON
                        BEGIN TRAN
                        EXEC sp_getapplock @Resource = 'Cajas.FolioPedido', @LockMode = 'Exclusive', @LockOwner = 'Transaction'
                        DECLARE @FolioPedido INT
    
	                    SELECT @FolioPedido = FolioPedido
	                    FROM Cajas
	                    WHERE IdCaja = @IdCaja
		                    AND IdEstatusCaja <> (SELECT IdEstatusCaja FROM EstatusCajas WHERE EstatusCaja = 'BAJA')
		                    AND SeriePedido = @SeriePedido
		                    AND IdConceptoDoctoPedidoCONTPAQ = @IdConceptoDoctoPedidoCONTPAQ
	
	                    SET @FolioPedido = ISNULL(@FolioPedido, 0) + 1

	                    UPDATE Cajas
	                    SET FolioPedido = @FolioPedido
	                    WHERE IdEstatusCaja <> (SELECT IdEstatusCaja FROM EstatusCajas WHERE EstatusCaja = 'BAJA')
		                    AND SeriePedido = @SeriePedido
		                    AND IdConceptoDoctoPedidoCONTPAQ = @IdConceptoDoctoPedidoCONTPAQ
	
	                    COMMIT TRAN
	                    SELECT @FolioPedido
                     ",
                                                                 CommandType.Text,
                                                                 new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                                                                 new Sql.Parametro("@SeriePedido", SqlDbType.NVarChar, SeriePedido),
                                                                 new Sql.Parametro("@IdConceptoDoctoPedidoCONTPAQ", SqlDbType.Int, IdConceptoDoctoPedidoCONTPAQ)
                                                                ));
            }
            catch (Exception ex)
            {
                // Logs the error and returns 0.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return retorno;
        }

        /// <summary>
        /// Returns every vwCajas2 row whose IdEmpresa equals idEmpresa. This is a plain equality,
        /// so 0 matches only rows whose IdEmpresa is 0 and rows with a NULL IdEmpresa never match.
        /// ObtenerCajas2 instead treats 0 as "all companies".
        /// </summary>
        public static DataTable ObtenerCajas(int idLicencia, int idUsuario, int idEmpresa)
        {
            // On failure this empty table is returned as is, so an empty result can mean either no
            // matching rows or a logged error.
            DataTable tabla = new DataTable();

            try
            {

                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCajas2 WHERE IdEmpresa = @IdEmpresa",
                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return tabla;
        }
         /// <summary>
         /// Lists vwCajas2 rows for one company, or for all companies when the user has the
         /// "ConsultarInfoTodasEmpresasWeb" permission. The permission check runs inside the try,
         /// so if it throws the error is logged and an empty table is returned.
         /// </summary>
         public static DataTable ObtenerCajas2(int idLicencia, int idUsuario, int idRol, int idEmpresa)
        {
            DataTable tabla = new DataTable();

            try
            {
                // Permisos.ValidaPermisoWeb is called with the user, the role, the permission key
                // and the fixed argument 2.
                bool MostrarCajas = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, idRol, "ConsultarInfoTodasEmpresasWeb", 2);

                // Setting idEmpresa to 0 overrides the company the caller asked for and switches
                // the query below to its match-all branch.
                if (MostrarCajas) idEmpresa = 0;

                // When @IdEmpresa is 0, the CASE compares ISNULL(IdEmpresa,0) with itself, which
                // is always true, so every row is returned, including those with a NULL company.
                // Otherwise only rows with that company match. With idEmpresa 5 and no permission,
                // only IdEmpresa 5 rows come back. A caller passing 0 without the permission also
                // gets every row.
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCajas2 WHERE ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END",
                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return tabla;
        }

        /// <summary>
        /// Returns the vwCajas row or rows for one IdCaja with EsGerente of the vendor user added.
        /// The LEFT JOIN keeps the caja when no Usuarios row matches IdUsuarioVendedor, and
        /// EsGerente is then DBNull.
        /// </summary>
        public static DataTable ObtenerCaja(int idLicencia, int idUsuario, int idCaja)
        {
            DataTable tabla = new DataTable();

            try
            {

                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT vc.*, u.EsGerente FROM vwCajas vc 
                                                             LEFT JOIN Usuarios u ON vc.IdUsuarioVendedor = u.IdUsuario 
                                                             WHERE vc.IdCaja = @IdCaja",
                                                new Sql.Parametro("@IdCaja", SqlDbType.Int, idCaja));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return tabla;
        }

        /// <summary>
        /// Returns the whole EstatusCajas table. Other queries here look up statuses in it by name
        /// ('BAJA', 'ABIERTA'), and some filter on the literal IdEstatusCaja 1 instead.
        /// </summary>
        public static DataTable ObtenerEstatusCajas(int idLicencia, int idUsuario)
        {
            DataTable tabla = new DataTable();

            try
            {

                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM EstatusCajas");

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return tabla;
        }

        /// <summary>
        /// Despite its name, this returns full vwCajas rows, not a list of almacenes: every caja
        /// with EstatusCaja 'ABIERTA' whose vendor user is idUsuario. Here idUsuario serves both as
        /// the filter and as the user for error logging.
        /// </summary>
        public static DataTable ObtenerAlmacenesEnCajasAbiertasPorUsuarioVendedor(int idLicencia, int idUsuario)
        {
            DataTable tabla = new DataTable();

            try
            {

                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCajas WHERE IdUsuarioVendedor = @IdUsuarioVendedor and EstatusCaja = 'ABIERTA'",
                                                new Sql.Parametro("@IdUsuarioVendedor", SqlDbType.Int, idUsuario));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return tabla;
        }

        /// <summary>
        /// The same open-caja query as the one-argument overload, further limited to one IdEmpresa.
        /// Cajas with a NULL company are never returned.
        /// </summary>
        public static DataTable ObtenerAlmacenesEnCajasAbiertasPorUsuarioVendedor(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable tabla = new DataTable();

            try
            {

                // The parameter order differs from the order in the SQL text, which does not
                // matter because each value is bound by its @name.
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCajas WHERE IdUsuarioVendedor = @IdUsuarioVendedor and EstatusCaja = 'ABIERTA' AND IdEmpresa = @IdEmpresa",
                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                new Sql.Parametro("@IdUsuarioVendedor", SqlDbType.Int, idUsuario));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return tabla;
        }
        /// <summary>
        /// Narrows the open cajas of vendor user idUsuario to one company and one almacen, and adds
        /// EsGerente through the same LEFT JOIN to Usuarios that ObtenerCaja uses.
        /// </summary>
        public static DataTable ObtenerCajasAbiertasPorUsuarioVendedorPorAlmacen(int idLicencia, int idUsuario, int IdEmpresa, int idAlmacen)
        {
            DataTable tabla = new DataTable();

            try
            {

                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT vc.*, u.EsGerente FROM vwCajas vc
                                                            LEFT JOIN Usuarios u ON vc.IdUsuarioVendedor = u.IdUsuario
                                                            WHERE vc.IdUsuarioVendedor = @IdUsuarioVendedor and vc.EstatusCaja = 'ABIERTA' AND vc.IdEmpresa = @IdEmpresa AND vc.IdAlmacen = @IdAlmacen",
                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                                                new Sql.Parametro("@IdUsuarioVendedor", SqlDbType.Int, idUsuario));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return tabla;
        }

        /// <summary>
        /// Picks one open caja of user idUsuario in company IdEmpresa that has IdTipoSistema 1 and
        /// ParaVentaAgil 1, returning only the columns a quick sale needs. This is the same user,
        /// company and IdTipoSistema 1 scope that DesmarcarCajasParaVentaAgil clears, but TOP 1 has
        /// no ORDER BY, so which caja is returned when several match is not fixed.
        /// </summary>
        public static DataTable ObtenerCajasAbiertasPorUsuarioVendedorParaVentaExpress(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable tabla = new DataTable();

            try
            {

                // ec and emp are LEFT JOINs, but the WHERE tests ec.EstatusCaja and emp.IdEmpresa,
                // so cajas without a status row or company are dropped as if the joins were inner.
                // The vendor join, by contrast, stays optional: it matches the caja's user within
                // the almacen's company and only non-Baja vendors, and when none matches,
                // IdVendedor, Vendedor and Alias are NULL.
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT TOP 1    
	                                                            caj.IdCaja,
                                                                caj.Nombre,
	                                                            uv.EsGerente,
	                                                            caj.IdClienteDefault,
	                                                            caj.Folio,
	                                                            caj.Serie,
	                                                            caj.IdConceptoDoctoCONTPAQ,
	                                                            caj.IdConceptoDoctoTimbradoCONTPAQ,
	                                                            caj.IdAlmacen,
	                                                            ve.IdVendedor,
	                                                            caj.ImpresionTicket,
	                                                            caj.UrlBascula,
	                                                            caj.UrlImpresionDirecta,
									                            ve.NombreUsuario Vendedor,
                                                                ve.Alias,
                                                                caj.EnviarPagosCONTPAQ,
                                                                caj.IdConceptoDoctoPagoCONTPAQ,
                                                                caj.SeriePago,
                                                                caj.FolioPago
                                                            FROM Cajas caj
                                                            LEFT JOIN dbo.EstatusCajas ec ON ec.IdEstatusCaja = caj.IdEstatusCaja 
                                                            LEFT JOIN Almacenes alm ON caj.IdAlmacen = alm.IdAlmacen 
                                                            LEFT JOIN Empresas emp ON alm.IdEmpresa = emp.IdEmpresa
                                                            LEFT JOIN Usuarios uv ON caj.IdUsuario = uv.IdUsuario 
                                                            LEFT JOIN OpcionesBuscarProducto obp ON caj.IdOpcionBuscarProductoDefault = obp.IdOpcionBuscarProducto 
                                                            LEFT JOIN vwVendedores ve ON ve.IdUsuario = uv.IdUsuario  AND ve.IdEmpresa = alm.IdEmpresa AND ve.Baja = 0 
                                                            WHERE caj.IdUsuario = @IdUsuarioVendedor and ec.EstatusCaja = 'ABIERTA' AND emp.IdEmpresa = @IdEmpresa AND IdTipoSistema = 1 AND ParaVentaAgil = 1",
                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                new Sql.Parametro("@IdUsuarioVendedor", SqlDbType.Int, idUsuario));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return tabla;
        }

        /// <summary>
        /// Returns the same column set as the venta-express query above, but for one IdCaja and
        /// with no status, company, IdTipoSistema or ParaVentaAgil filter. A caja that is closed or
        /// in BAJA is still returned.
        /// </summary>
        public static DataTable ObtenerCajaParaVentaExpress(int idLicencia, int idUsuario, int IdCaja)
        {
            DataTable tabla = new DataTable();

            try
            {

                // The joins are the same as in the venta-express query, but with no WHERE on ec or
                // emp, those LEFT JOINs keep a caja even when its status, almacen or company row
                // is missing.
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT TOP 1    
	                                                            caj.IdCaja,
                                                                caj.Nombre,
	                                                            uv.EsGerente,
	                                                            caj.IdClienteDefault,
	                                                            caj.Folio,
	                                                            caj.Serie,
	                                                            caj.IdConceptoDoctoCONTPAQ,
	                                                            caj.IdConceptoDoctoTimbradoCONTPAQ,
	                                                            caj.IdAlmacen,
	                                                            ve.IdVendedor,
	                                                            caj.ImpresionTicket,
	                                                            caj.UrlBascula,
	                                                            caj.UrlImpresionDirecta,
									                            ve.NombreUsuario Vendedor,
                                                                ve.Alias,
                                                                caj.EnviarPagosCONTPAQ,
                                                                caj.IdConceptoDoctoPagoCONTPAQ,
                                                                caj.SeriePago,
                                                                caj.FolioPago
                                                            FROM Cajas caj
                                                            LEFT JOIN dbo.EstatusCajas ec ON ec.IdEstatusCaja = caj.IdEstatusCaja 
                                                            LEFT JOIN Almacenes alm ON caj.IdAlmacen = alm.IdAlmacen 
                                                            LEFT JOIN Empresas emp ON alm.IdEmpresa = emp.IdEmpresa
                                                            LEFT JOIN Usuarios uv ON caj.IdUsuario = uv.IdUsuario 
                                                            LEFT JOIN OpcionesBuscarProducto obp ON caj.IdOpcionBuscarProductoDefault = obp.IdOpcionBuscarProducto 
                                                            LEFT JOIN vwVendedores ve ON ve.IdUsuario = uv.IdUsuario  AND ve.IdEmpresa = alm.IdEmpresa AND ve.Baja = 0 
                                                            WHERE caj.IdCaja = @IdCaja",
                                                new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return tabla;
        }

        /// <summary>
        /// Lists open cajas ('ABIERTA') of vendor user idUsuario in one company with the given
        /// numeric idTipoSistema. Compare ObtenerCajasPorIdTipoSistema, which uses IdEstatusCaja =
        /// 1 and has no company filter.
        /// </summary>
        public static DataTable ObtenerCajasAbiertasPorUsuarioVendedorPorTipoSistema(int idLicencia, int idUsuario, int idTipoSistema, int IdEmpresa)
        {
            DataTable tabla = new DataTable();

            try
            {

                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCajas WHERE IdUsuarioVendedor = @IdUsuarioVendedor and idTipoSistema = @idTipoSistema and EstatusCaja = 'ABIERTA' AND IdEmpresa = @IdEmpresa",
                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                new Sql.Parametro("@idTipoSistema", SqlDbType.Int, idTipoSistema),
                                                new Sql.Parametro("@IdUsuarioVendedor", SqlDbType.Int, idUsuario));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return tabla;
        }

        /// <summary>
        /// Converts the scalar from the ExisteCajaPorAlmacenPorVendedoryNoEnBaja procedure to bool.
        /// The procedure is given only the almacen, vendor and caja type; idUsuario is used only
        /// for logging. false means either that no such caja was found or that the call failed and
        /// was logged, and callers cannot tell these apart.
        /// </summary>
        public static bool ExisteCajaPorAlmacenPorVendedoryNoEnBaja(int idLicencia, int idUsuario, int idAlmacen, int idVendedor, int tipoCaja)
        {
            try
            {
                // Convert.ToBoolean turns a nonzero number into true and zero into false. A DBNull
                // result throws, which is caught and becomes false.
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteCajaPorAlmacenPorVendedoryNoEnBaja",
                                                   CommandType.StoredProcedure,
                                                   new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                                                   new Sql.Parametro("@IdVendedor", SqlDbType.Int, idVendedor),
                                                   new Sql.Parametro("@TipoCaja", SqlDbType.Int, tipoCaja)
                                                  ));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");

                return false;
            }
        }

        /// <summary>
        /// Checks through the ExisteCajaPorAlmacenyPorNombreyNoEnBaja procedure whether the name is
        /// already in use within the almacen. It follows the same rule as the vendor check: false
        /// covers both no match and a logged failure.
        /// </summary>
        public static bool ExisteCajaPorAlmacenyPorNombreyNoEnBaja(int idLicencia, int idUsuario, int idAlmacen, string nombre)
        {
            try
            {
                return Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteCajaPorAlmacenyPorNombreyNoEnBaja",
                                                   CommandType.StoredProcedure,
                                                   new Sql.Parametro("@IdAlmacen", SqlDbType.NVarChar, idAlmacen),
                                                   new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre)
                                                  ));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");

                return false;
            }
        }

        /// <summary>
        /// Returns cajas of one vendor user with the literal IdEstatusCaja 1, a non-null IdVendedor
        /// and TipoSistema text 'Desconectado'. The system type is matched by its text, not by id.
        /// idUsuarioVendedor is the filter, while idUsuario is used only for logging.
        /// </summary>
        public static DataTable ObtenerCajasPorIdUsuarioVendedor(int idLicencia, int idUsuario, int idUsuarioVendedor)
        {
            DataTable tabla = new DataTable();

            try
            {

                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCajas WHERE IdUsuarioVendedor = @IdUsuarioVendedor and IdEstatusCaja = 1 and IdVendedor is not null and TipoSistema = 'Desconectado'",
                                                new Sql.Parametro("@IdUsuarioVendedor", SqlDbType.Int, idUsuarioVendedor));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return tabla;
        }

        /// <summary>
        /// Identical to the three-argument ObtenerCajasPorIdUsuarioVendedor except that TipoSistema
        /// must be 'AppVR'. Any change to the other filters should be made in both methods.
        /// </summary>
        public static DataTable ObtenerCajasPorIdUsuarioVendedorVR(int idLicencia, int idUsuario, int idUsuarioVendedor)
        {
            DataTable tabla = new DataTable();

            try
            {

                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCajas WHERE IdUsuarioVendedor = @IdUsuarioVendedor and IdEstatusCaja = 1 and IdVendedor is not null and TipoSistema = 'AppVR'",
                                                new Sql.Parametro("@IdUsuarioVendedor", SqlDbType.Int, idUsuarioVendedor));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return tabla;
        }

        /// <summary>
        /// This overload swaps the TipoSistema text filter for a numeric TipoCaja match. C# picks
        /// it by argument count: four ints call this one, and five call the company-scoped overload
        /// below.
        /// </summary>
        public static DataTable ObtenerCajasPorIdUsuarioVendedor(int idLicencia, int idUsuario, int idUsuarioVendedor, int TipoCaja)
        {
            DataTable tabla = new DataTable();

            try
            {

                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCajas WHERE IdUsuarioVendedor = @IdUsuarioVendedor and IdEstatusCaja = 1 and IdVendedor is not null and TipoCaja = @TipoCaja",
                                                new Sql.Parametro("@IdUsuarioVendedor", SqlDbType.Int, idUsuarioVendedor),
                                                new Sql.Parametro("@TipoCaja", SqlDbType.Int, TipoCaja));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return tabla;
        }

        /// <summary>
        /// The same as the TipoCaja overload plus an IdEmpresa equality, so cajas with a NULL
        /// company are excluded.
        /// </summary>
        public static DataTable ObtenerCajasPorIdUsuarioVendedor(int idLicencia, int idUsuario, int idUsuarioVendedor, int TipoCaja, int IdEmpresa)
        {
            DataTable tabla = new DataTable();

            try
            {

                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCajas WHERE IdUsuarioVendedor = @IdUsuarioVendedor and IdEstatusCaja = 1 and IdVendedor is not null and TipoCaja = @TipoCaja and IdEmpresa = @IdEmpresa",
                                                new Sql.Parametro("@IdUsuarioVendedor", SqlDbType.Int, idUsuarioVendedor),
                                                new Sql.Parametro("@TipoCaja", SqlDbType.Int, TipoCaja),
                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return tabla;
        }

        /// <summary>
        /// Lists the id, name and type of the non-BAJA cajas in one almacen. DISTINCT collapses
        /// rows of the view that repeat these three values for the same caja.
        /// </summary>
        public static DataTable ObtenerDistintosNombresCajasPorIdAlmacen(int idLicencia, int idUsuario, int IdAlmacen)
        {
            DataTable tabla = new DataTable();

            try
            {

                // If EstatusCajas has no 'BAJA' row, the subquery is NULL, the <> test is never
                // true, and the list comes back empty.
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT DISTINCT IdCaja, NombreCaja, TipoCaja FROM vwCajas WHERE IdAlmacen = @IdAlmacen and IdEstatusCaja <> (select IdEstatusCaja from EstatusCajas where EstatusCaja = 'BAJA')",
                                                new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return tabla;
        }

        /// <summary>
        /// The TipoCaja overload. TipoCaja is dropped from the output because every returned row
        /// has the requested value.
        /// </summary>
        public static DataTable ObtenerDistintosNombresCajasPorIdAlmacen(int idLicencia, int idUsuario, int IdAlmacen, int TipoCaja)
        {
            DataTable tabla = new DataTable();

            try
            {

                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT DISTINCT IdCaja, NombreCaja FROM vwCajas WHERE IdAlmacen = @IdAlmacen and IdEstatusCaja <> (select IdEstatusCaja from EstatusCajas where EstatusCaja = 'BAJA') and TipoCaja = @TipoCaja",
                                                new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                                new Sql.Parametro("@TipoCaja", SqlDbType.Int, TipoCaja));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return tabla;
        }

        /// <summary>
        /// Returns cajas for one vendor user and numeric idTipoSistema with the literal
        /// IdEstatusCaja 1, across every company. idUsuario is used only for logging.
        /// </summary>
        public static DataTable ObtenerCajasPorIdTipoSistema(int idLicencia, int idUsuario, int idTipoSistema, int idUsuarioVendedor)
        {
            DataTable tabla = new DataTable();

            try
            {

                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCajas WHERE idTipoSistema = @idTipoSistema AND idUsuarioVendedor = @idUsuarioVendedor and IdEstatusCaja = 1",
                                                new Sql.Parametro("@idTipoSistema", SqlDbType.Int, idTipoSistema),
                                                new Sql.Parametro("@idUsuarioVendedor", SqlDbType.Int, idUsuarioVendedor));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return tabla;
        }

        /// <summary>
        /// Counts how many distinct vendor users hold at least one non-BAJA caja in vwCajas2.
        /// COUNT(DISTINCT) ignores NULLs, so cajas without a vendor user add nothing. Returns 0 on
        /// failure, which is also a valid count.
        /// </summary>
        public static int ObtenerNumeroCajasAsignadas(int idLicencia, int idUsuario)
        {
            int retorno = 0;

            try
            {
                // Example: cajas A and B assigned to user 7, caja C to user 9, caja D unassigned
                // and caja E in BAJA for user 12 give a count of 2.
                retorno = Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "select isnull(count(distinct IdUsuarioVendedor),0) from vwCajas2 where IdEstatusCaja != (select IdEstatusCaja from EstatusCajas where EstatusCaja = 'BAJA')", CommandType.Text));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return retorno;
        }  
        
        /// <summary>
        /// Sets ParaVentaAgil to 0 on every caja with IdTipoSistema 1 owned by the given user in
        /// any almacen of the given company, whatever the caja's status. Returns true whenever the
        /// statement does not throw, even if no row changed.
        /// </summary>
        public static bool DesmarcarCajasParaVentaAgil(int idLicencia, int idUsuario, int IdUsuarioVendedor, int IdEmpresa)
        {
            try
            {

                // The filter is on the caja's IdUsuario column, the same column the venta-express
                // query matches, and the company is reached through Almacenes because Cajas is
                // filtered here only by IdAlmacen.
                Sql.EjecutarQuery(idLicencia, @"UPDATE Cajas SET ParaVentaAgil = 0
                                                WHERE IdTipoSistema = 1 
                                                    AND IdUsuario = @IdUsuarioVendedor 
                                                    AND IdAlmacen IN (SELECT IdAlmacen FROM Almacenes WHERE IdEmpresa = @IdEmpresa)", 
                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                                                new Sql.Parametro("@IdUsuarioVendedor", SqlDbType.Int, IdUsuarioVendedor));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");

                return false;
            }
        }

        /// <summary>
        /// Lists cajas that have a company but no vendor, returning only id, vendor, name and
        /// company. idEmpresa 0 means all companies.
        /// </summary>
        public static DataTable ObtenerCajasSinVendedor(int idLicencia, int idUsuario, int idEmpresa)
        {
            DataTable tabla = new DataTable();

            try
            {

                // With @IdEmpresa 0 the CASE matches every row, but IdEmpresa IS NOT NULL still
                // drops cajas without a company. With 4, only company-4 cajas whose IdVendedor is
                // NULL are returned.
                tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT IdCaja, IdVendedor, NombreCaja, IdEmpresa FROM vwCajas WHERE ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END AND IdVendedor IS NULL AND IdEmpresa IS NOT NULL",
                                                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Cajas.cs");
            }

            return tabla;
        }
    }
}
