/*
 * Reads and changes the state of documents in the Comercial database through the
 * IdeaTransferContPAQi connector. It checks whether a document has a digital folio and a UUID,
 * validates a customer's credit before a sale, cancels or deletes documents one at a time or as a
 * batch, copies a stamped UUID into Comercial, and reads a document's cancelled flag. Cancelar
 * ties most of this together. For a sale it calls Timbrado twice to choose between deleting and
 * cancelling, then calls Cancelado before and after the connector's cancel call. CancelarMultiple
 * calls Cancelar once for each document and reports progress as it goes. Connector errors come
 * back as tables whose name or first column contains "error", and each method checks for that
 * shape before reading the data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using IxdeRex.Entidades;
using IxdeRex.Entidades.Sincronizaciones;
using IdeaTransferContPAQi;

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Comercial
{
    public partial class Documentos : IDocumento
    {
        // Regresa, Timbrado, No timbrado, UUID
        public static (bool, bool, string) Timbrado(LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa, EDocumentoModeloComercilPremium TipoDocumentoCoemrcialPremium, int IdDocumentoCONTPAQ)
        {
            (bool, bool, string) CancelarYEliminarDocumentoTimbrado = (false, true, "");

            // Returns (has UUID, has folio without UUID, UUID). The result starts as (false, true,
            // ""). It is returned unchanged when the query gives null or an error table with rows,
            // so a connector error reads as "folio without UUID", and Cancelar then deletes
            // instead of cancelling. Exceptions are rethrown to the caller.
            try
            {
                // Starting from an empty table means every document type without a query below
                // reaches the check at 238 with zero rows and returns (false, false, "").
                System.Data.DataTable Resultado = new System.Data.DataTable();

                // Only Remision and Factura run a query. Every other case, and default, leaves
                // Resultado as the empty table.
                switch (TipoDocumentoCoemrcialPremium)
                {
                    case EDocumentoModeloComercilPremium.Cotizacion:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.Pedido:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.Remision:
                        {
                            // For a remision, this collects the digital folios of documents linked
                            // to it through a UNION of two joins. The first half follows the
                            // movements' CIDMOVTOORIGEN to an origin movement of the remision when
                            // CAFECTAEXISTENCIA is not 3. The second half, for movements with
                            // CAFECTAEXISTENCIA = 3, compares CIDMOVTOORIGEN directly with the
                            // remision's document id. UNION also drops rows repeated between the
                            // halves. Only the first row returned is examined later, and the query
                            // has no ORDER BY.
                            Resultado = Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa,
                                @"
                        SELECT   distinct     admFoliosDigitales.CIDFOLDIG, admFoliosDigitales.CIDDOCTO, admFoliosDigitales.CSERIE, admFoliosDigitales.CFOLIO, admFoliosDigitales.CUUID, admFoliosDigitales.CFECHAEMI, 
                             admFoliosDigitales.CHORAEMI, admDocumentos_1.CIDDOCUMENTODE, admDocumentos_1.CSERIEDOCUMENTO, admDocumentos_1.CFOLIO AS FolioRem
                        FROM            admFoliosDigitales 
                            INNER JOIN admDocumentos ON admFoliosDigitales.CIDDOCTO = admDocumentos.CIDDOCUMENTO 
                            INNER JOIN admMovimientos ON (admDocumentos.CIDDOCUMENTO = admMovimientos.CIDDOCUMENTO and admMovimientos.CAFECTAEXISTENCIA <> 3)
                            INNER JOIN admMovimientos admMovimientos_1  ON (admMovimientos.CIDMOVTOORIGEN = admMovimientos_1.CIDMOVIMIENTO )
                            INNER JOIN admDocumentos admDocumentos_1 ON admMovimientos_1.CIDDOCUMENTO = admDocumentos_1.CIDDOCUMENTO 
                        where admDocumentos_1.CIDDOCUMENTO = @CIdDocumento
                        union 
                        SELECT DISTINCT admFoliosDigitales.CIDFOLDIG, admFoliosDigitales.CIDDOCTO, admFoliosDigitales.CSERIE, admFoliosDigitales.CFOLIO, admFoliosDigitales.CUUID, admFoliosDigitales.CFECHAEMI, 
                                                    admFoliosDigitales.CHORAEMI, admDocumentos_1.CIDDOCUMENTODE, admDocumentos_1.CSERIEDOCUMENTO, admDocumentos_1.CFOLIO AS FolioRem
                        FROM admFoliosDigitales 
                            INNER JOIN admDocumentos ON admFoliosDigitales.CIDDOCTO = admDocumentos.CIDDOCUMENTO 
                            INNER JOIN admMovimientos ON admDocumentos.CIDDOCUMENTO = admMovimientos.CIDDOCUMENTO AND admMovimientos.CAFECTAEXISTENCIA = 3 
                            INNER JOIN admDocumentos AS admDocumentos_1 ON admMovimientos.CIDMOVTOORIGEN = admDocumentos_1.CIDDOCUMENTO
                        where admDocumentos_1.CIDDOCUMENTO = @CIdDocumento",
                                new Query.Parametro("@CIdDocumento", SqlDbType.Int, IdDocumentoCONTPAQ)
                            );
                            break;
                        }
                    case EDocumentoModeloComercilPremium.Factura:
                        {
                            // For a factura, the folio rows are looked up directly by the
                            // document's own CIDDOCTO, with no joins.
                            Resultado = Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa,
                                @"
                            Select cidfoldig, ciddocto, cserie, cfolio, cuuid CUUID, cfechaemi, choraemi from admfoliosdigitales where ciddocto = @CIdDocumento",
                                new Query.Parametro("@CIdDocumento", SqlDbType.Int, IdDocumentoCONTPAQ)
                            );
                            break;
                        }
                    case EDocumentoModeloComercilPremium.DevolucionSobreVenta:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.DevolucionDeRemision:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.NotaDeCredito:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.CambioDelCliente:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.PagoDelCliente:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.ChequeRecibido:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.HonorariosDelCliente:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.AbonoDelCliente:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.NotaDeCargoAlCliente:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.DescuentoPorProntoPago:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.Pagare:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.InteresMoratorio:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.OrdenDeCompra:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.ConsignacionDelProveedor:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.Compra:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.DevolucionSobreCompra:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.DevolucionDeConsignacion:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.NotaDeCreditoDelProveedor:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.PagoAlproveedor:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.ChequeEmitido:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.HonorariosDelProveedor:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.AbonoAlProveedor:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.CargoDelProveedor:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.UtilidadCambiariaCliente:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.PerdidaCambiariaCliente:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.UtilidadCambiariaProveedor:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.PerdidaCambiariaProveedor:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.EntradaAlAlmacen:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.SalidaDelAlmacen:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.Traspasos:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.NotaDeVenta:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.DevolucionSobreNotaDeVenta:
                        {

                            break;
                        }
                    case EDocumentoModeloComercilPremium.AjusteAlCosto:
                        {

                            break;
                        }
                    default:
                        {
                            break;
                        }
                }

                // Any non-null table passes unless it has rows and a first column whose name
                // contains "ERROR". An empty table passes and yields (false, false, "").
                if (Resultado != null && (!(Resultado.Rows.Count > 0 && Resultado.Columns[0].ColumnName.ToUpperInvariant().Contains("ERROR"))
                                       || Resultado.Rows.Count == 0))
                {
                    //Regresa
                    //1.- Timbrado
                    //2.- No Timbrado
                    CancelarYEliminarDocumentoTimbrado.Item1 = Resultado.Rows.Count > 0 && Convert.ToInt32(Resultado.Rows[0][0]) > 0 && !string.IsNullOrWhiteSpace(Resultado.Rows[0]["CUUID"].ToString());
                    // Worked example: if the first row has CIDFOLDIG 15 and a blank CUUID, Item1
                    // is false and Item2 is true. The same row with a non-blank CUUID gives Item1
                    // true and Item2 false. No rows, or a first column of 0, gives false for both.
                    CancelarYEliminarDocumentoTimbrado.Item2 = Resultado.Rows.Count > 0 && Convert.ToInt32(Resultado.Rows[0][0]) > 0 && string.IsNullOrWhiteSpace(Resultado.Rows[0]["CUUID"].ToString());
                    // Item3 is filled only for a stamped folio, so it stays "" in every other
                    // case.
                    if (CancelarYEliminarDocumentoTimbrado.Item1) CancelarYEliminarDocumentoTimbrado.Item3 = Resultado.Rows[0]["CUUID"].ToString();
                }
            }
            catch (Exception ex)
            {
                // Rethrown exceptions reach the general catch in Cancelar, which logs them and
                // sets Exito to false.
                throw ex;
            }

            return CancelarYEliminarDocumentoTimbrado;
        }

        /// <summary>
        /// Valida el crédito del cliente en Comercial.
        /// </summary>
        /// <param name="Token">Estructura de <see cref="EToken"/> que contiene los datos del token de acceso al sistema.</param>
        /// <param name="Sesion">Estructura de <see cref="ESesion"/> que contiene la información de la sesión activa por el usuario.</param>
        /// <returns>Los días de crédito del cliente y el mensaje de la validación.</returns>
        public static (int, string) ValidaCreditoCliente(EToken Token, ESesion Sesion, int IdCliente, LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa, decimal ImporteTotal)
        {
            (int, string) CreditoCliente = (0, ""); //DiasCreditoCliente, Mensaje
            // Loads the local customer row. If it has no rows, the method returns (0, "") without
            // calling the connector, so the caller sees neither the "1:" nor the "0:" prefix.
            DataTable dt = LNCliente.ObtenerDTCliente(Token, Sesion, IdCliente);

            DataTable dtDocs = new DataTable();
            int IdClienteCONTPAQi = 0;


            if (dt.Rows.Count > 0)
            {
                // These values stay at zero on the paths that set an Item2 message. Those paths
                // skip the rule tree at 320, because the tree runs only while Item2 is blank.
                int VentaCredito = 0;
                int LimiteDoctos = 0;
                decimal SaldoActual = 0m;
                decimal LimiteCredito = 0m;
                int ExcederCredito = 0;
                int DiasCred = 0;
                int Vencidos = 0;

                // Convert.ToInt32 throws on DBNull. This method has no catch, so such an exception
                // reaches the caller.
                IdClienteCONTPAQi = Convert.ToInt32(dt.Rows[0]["IdClienteCONTPAQi"]);
                dtDocs = IdeaTransferContPAQi.Clientes.ValidaCreditoCliente(LicenciaIdeaTransferEmpresa, IdClienteCONTPAQi, 0);

                // The connector signals failure either by a table named Error or by a first column
                // named error in any letter case. Both give the "not found" message.
                if (dtDocs.TableName == "Error" || (dtDocs.Columns.Count > 0 && dtDocs.Columns[0].ColumnName.ToLowerInvariant() == "error"))
                    CreditoCliente.Item2 = "0:No se encontró datos de Crédito del Cliente, en CONTPAQi Comercial!";
                else
                {
                    // With exactly one row, a first value of "(Ninguno)" or blank means there is
                    // no credit data. Only another value leads to reading the credit fields.
                    if (dtDocs.Rows.Count == 1)
                    {
                        if (dtDocs.Rows[0][0].ToString() == "(Ninguno)")
                            CreditoCliente.Item2 = "0:Aviso: No hay resultado de datos de Crédito del Cliente, en CONTPAQi Comercial!";
                        else if (string.IsNullOrWhiteSpace(dtDocs.Rows[0][0].ToString()))
                            CreditoCliente.Item2 = "0:Aviso: No hay resultado de datos de Crédito del Cliente, en CONTPAQi Comercial!";
                        else
                        {
                            // Each field goes through Convert, so a DBNull in any of them throws
                            // to the caller.
                            VentaCredito = Convert.ToInt32(dtDocs.Rows[0]["CBANVENTACREDITO"]);
                            LimiteDoctos = Convert.ToInt32(dtDocs.Rows[0]["CLIMDOCTOS"]);
                            SaldoActual = Convert.ToDecimal(dtDocs.Rows[0]["Saldo"]);
                            LimiteCredito = Convert.ToDecimal(dtDocs.Rows[0]["CLIMITECREDITOCLIENTE"]);
                            ExcederCredito = Convert.ToInt32(dtDocs.Rows[0]["CBANEXCEDERCREDITO"]);
                            DiasCred = Convert.ToInt32(dtDocs.Rows[0]["CDIASCREDITOCLIENTE"]);
                            Vencidos = Convert.ToInt32(dtDocs.Rows[0]["Vencidos"]);
                        }
                    }
                    else if (dtDocs.Rows.Count == 0)
                        CreditoCliente.Item2 = "0:No se encontró datos de Crédito del Cliente, en CONTPAQi Comercial!";

                    else
                    {
                        // With more than one row, only the first row is read, and the "(Ninguno)"
                        // check is not applied.
                        VentaCredito = Convert.ToInt32(dtDocs.Rows[0]["CBANVENTACREDITO"]);
                        LimiteDoctos = Convert.ToInt32(dtDocs.Rows[0]["CLIMDOCTOS"]);
                        SaldoActual = Convert.ToDecimal(dtDocs.Rows[0]["Saldo"]);
                        LimiteCredito = Convert.ToDecimal(dtDocs.Rows[0]["CLIMITECREDITOCLIENTE"]);
                        ExcederCredito = Convert.ToInt32(dtDocs.Rows[0]["CBANEXCEDERCREDITO"]);
                        DiasCred = Convert.ToInt32(dtDocs.Rows[0]["CDIASCREDITOCLIENTE"]);
                        Vencidos = Convert.ToInt32(dtDocs.Rows[0]["Vencidos"]);
                    }

                    // Message format: "1:" means credit is accepted and Item1 holds the credit
                    // days. "0:" followed by text means the sale is rejected. The rule tree runs
                    // only while no message has been set.
                    if (string.IsNullOrWhiteSpace(CreditoCliente.Item2))
                    {
                        // A VentaCredito of 1 enables credit sales. Any other value rejects the
                        // sale.
                        if (VentaCredito == 1)
                        {
                            // With ExcederCredito 0, both limits apply, and a limit of 0 or less
                            // turns its own check off.
                            if (ExcederCredito == 0)
                            {
                                if (LimiteDoctos > 0)
                                {
                                    // Worked example: LimiteDoctos 2, LimiteCredito 1000, Saldo
                                    // 800 and ImporteTotal 150 give 950, which is within 1000.
                                    // Vencidos 3 is more than 2, so the result is "0:Excede
                                    // Documentos Vencidos!" with the credit days still in Item1.
                                    if (LimiteCredito > decimal.Zero)
                                    {
                                        // The new sale's total is added to the current balance
                                        // before comparing. So 800 + 300 = 1100 exceeds a limit of
                                        // 1000 even though the balance alone fits. A sum exactly
                                        // equal to the limit passes.
                                        if (SaldoActual + ImporteTotal <= LimiteCredito)
                                        {
                                            if (Vencidos <= LimiteDoctos)
                                            {
                                                CreditoCliente.Item1 = DiasCred;
                                                CreditoCliente.Item2 = "1:";
                                            }
                                            else
                                            {
                                                //Retorna DiasCreditoCliente junto con el Error
                                                CreditoCliente.Item1 = DiasCred;
                                                // Unlike the credit-limit rejections, this rejection
                                                // keeps DiasCred in Item1, so callers must check the
                                                // prefix rather than Item1.
                                                CreditoCliente.Item2 = "0:Excede Documentos Vencidos!";
                                            }
                                        }
                                        else
                                        {
                                            // On credit-limit rejections Item1 stays 0. The
                                            // overdue count only changes the message text.
                                            if (Vencidos <= LimiteDoctos)
                                                CreditoCliente.Item2 = "0:Excede Límite de Crédito!";
                                            else
                                                CreditoCliente.Item2 = "0:Excede Límite de Crédito y Documentos Vencidos!";
                                        }
                                    }
                                    else
                                    {
                                        // With no positive credit limit, this branch accepts
                                        // without comparing Vencidos with LimiteDoctos, even
                                        // though LimiteDoctos is positive.
                                        CreditoCliente.Item1 = DiasCred;
                                        CreditoCliente.Item2 = "1:";
                                    }
                                }
                                else
                                {
                                    // With LimiteDoctos at 0 or less there is no overdue check.
                                    // Only the amount is checked, and only when the limit is
                                    // positive.
                                    if (LimiteCredito > decimal.Zero)
                                    {
                                        if (SaldoActual + ImporteTotal <= LimiteCredito)
                                        {
                                            CreditoCliente.Item1 = DiasCred;
                                            CreditoCliente.Item2 = "1:";
                                        }
                                        else
                                            CreditoCliente.Item2 = "0:Excede Límite de Crédito!";
                                    }
                                    else
                                    {
                                        CreditoCliente.Item1 = DiasCred;
                                        CreditoCliente.Item2 = "1:";
                                    }
                                }
                            }
                            else
                            {
                                //ExcederCredito == 1
                                //Dejar Pasar ya que el cliente puede excedder su credito
                                if (LimiteDoctos > 0)
                                {
                                    // When the customer may exceed the limit, the amount is never
                                    // compared. Only the overdue count is checked, and only when
                                    // LimiteDoctos is positive.
                                    if (Vencidos <= LimiteDoctos)
                                    {
                                        CreditoCliente.Item1 = DiasCred;
                                        CreditoCliente.Item2 = "1:";
                                    }
                                    else
                                    {
                                        //Retorna DiasCreditoCliente junto con el Error
                                        CreditoCliente.Item1 = DiasCred;
                                        CreditoCliente.Item2 = "0:Excede Documentos Vencidos!";
                                    }
                                }
                                else
                                {
                                    CreditoCliente.Item1 = DiasCred;
                                    CreditoCliente.Item2 = "1:";
                                }
                            }
                        }
                        else
                            CreditoCliente.Item2 = "0:El Cliente no tiene activado Venta a Crédito!";
                    }
                }
            }

            return CreditoCliente;
        }

        /// <summary>
        /// Cancela o elimina el documento en Comercial.
        /// </summary>
        /// <param name="Token">Estructura de <see cref="EToken"/> que contiene los datos del token de acceso al sistema.</param>
        /// <param name="Sesion">Estructura de <see cref="ESesion"/> que contiene la información de la sesión activa por el usuario.</param>
        /// <returns>Une estructura <see cref="EResultado"/> con los datos de la operación.</returns>
        public static EResultado Cancelar(EToken Token, ESesion Sesion, EEmpresa EmpresaDoc, LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa, ETipoDocumentoPOS TipoDocumento, int IdDocumentoCONTPAQ)
        {
            // Exito starts true. When the CancelarDoctoEnComercial setting is off, nothing is done
            // and the call reports success with an empty message.
            EResultado Resultado = new EResultado(); Resultado.Exito = true; Resultado.Info.Mensaje = "";

            try
            {
                // A null token or session is turned into ArgumentNullException, which the catch
                // below reports as a lost session.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                // The LicenciaIdeaTransferEmpresa argument is replaced by the one this call
                // returns through out, so the caller's value is not used from here on.
                EResultadoConector ResultadoConector = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, EmpresaDoc, out LicenciaIdeaTransferEmpresa, 0, 1);

                int i = 0;

                if (LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "CancelarDoctoEnComercial"))
                {
                    // Work continues only with a working connection and no minimum-version
                    // message. A version message is returned to the user, and other connector
                    // failures are only logged.
                    if (ResultadoConector.Exito && string.IsNullOrEmpty(ResultadoConector.MensajeVersionMinima))
                    {
                        bool EsCanceladoTotalemnte = true;

                        (bool, bool, string) ValidarTimbradoRemision = (false, false, "");
                        (bool, bool, string) ValidarTimbradoFactura = (false, false, "");

                        // Only sales check the remision and factura folios. Other types go
                        // straight to cancellation.
                        if (TipoDocumento == ETipoDocumentoPOS.Venta)
                        {
                            ValidarTimbradoRemision = Timbrado(LicenciaIdeaTransferEmpresa, EDocumentoModeloComercilPremium.Remision, IdDocumentoCONTPAQ);
                            ValidarTimbradoFactura = Timbrado(LicenciaIdeaTransferEmpresa, EDocumentoModeloComercilPremium.Factura, IdDocumentoCONTPAQ);

                            // Item2 from either check means a folio row without a UUID. The
                            // document is then deleted, and the cancellation block is skipped.
                            if (ValidarTimbradoRemision.Item2 || ValidarTimbradoFactura.Item2)//Validar si timbrado
                            {
                                // The delete result replaces Resultado, so its Exito decides the
                                // check at 492.
                                Resultado = Documentos.Eliminar(Token, Sesion, IdDocumentoCONTPAQ, LicenciaIdeaTransferEmpresa);
                                EsCanceladoTotalemnte = false;
                            }
                        }

                        if (EsCanceladoTotalemnte)
                        {
                            // Checking first means the connector's cancel is called only when the
                            // document is not already cancelled. Cancelado treats a missing
                            // document as cancelled. On success, Resultado keeps its initial true.
                            EResultado ResCancelado = Documentos.Cancelado(Token, Sesion, IdDocumentoCONTPAQ, LicenciaIdeaTransferEmpresa);

                            if (!ResCancelado.Exito)
                            {
                                // The key stays empty for documents without a UUID, and the
                                // connector cancel is then called with the empty key.
                                string KeyPrivada = "";

                                // Only stamped documents read a private key from the CFD
                                // configuration.
                                if (ValidarTimbradoRemision.Item1 || ValidarTimbradoFactura.Item1)//Validar si si se timbro el documento
                                {
                                    int IdTipoDoc = 0;
                                    // Maps the POS type number to a document-type id. Values 1, 2,
                                    // 3, 4, 7 and 11 keep their number, 9 becomes 6, and anything
                                    // else gives 0. For example, type 9 looks up the configuration
                                    // with (9, 6).
                                    int IdTipoCa = Convert.ToInt32(TipoDocumento);
                                    if (IdTipoCa == 1) IdTipoDoc = 1;
                                    if (IdTipoCa == 2) IdTipoDoc = 2;
                                    if (IdTipoCa == 3) IdTipoDoc = 3;
                                    if (IdTipoCa == 4) IdTipoDoc = 4;
                                    if (IdTipoCa == 7) IdTipoDoc = 7;
                                    if (IdTipoCa == 9) IdTipoDoc = 6;
                                    if (IdTipoCa == 11) IdTipoDoc = 11;

                                    DataTable dtConfigTimbrado = ConfiguracionCFDs.ObtenerConfiguracionCFDPorIdEmpresaIdTipoDoc(Token.IdLicencia, Token.IdUsuario, EmpresaDoc.IdEmpresa, Convert.ToInt32(TipoDocumento), IdTipoDoc);
                                    if (dtConfigTimbrado != null && dtConfigTimbrado.Rows.Count > 0)
                                    {
                                        DataRow Row = dtConfigTimbrado.Rows[0];
                                        ELicencia Lic = LNLicencias.ObtenerLicencia(Token, Sesion);

                                        // The stored key is decrypted with Utilerias.ClaveCifrado
                                        // joined to the license nickname in upper case. If that
                                        // yields blank text, it is tried again with the nickname
                                        // in lower case.
                                        string Privada = Seguridad.Descifrar(Row["ClavePrivada"].ToString(), Utilerias.ClaveCifrado + Lic.Nickname.ToUpperInvariant());
                                        if (string.IsNullOrWhiteSpace(Privada)) Privada = Seguridad.Descifrar(Row["ClavePrivada"].ToString(), Utilerias.ClaveCifrado + Lic.Nickname.ToLowerInvariant());

                                        // If neither decryption gives text, the stored value is
                                        // passed on as it is.
                                        KeyPrivada = string.IsNullOrWhiteSpace(Privada) ? Row["ClavePrivada"].ToString() : Privada;
                                    }
                                    else
                                        LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se encontró una configuración de concepto para el documento que se intento cancelar."), "Sincronizaciones.Documentos.Cancelar");
                                }

                                // The connector's return value is kept only for the error text at
                                // 495. Success is judged by reading the cancelled flag again.
                                i = IdeaTransferContPAQi.Documentos.CancelarDocumento(LicenciaIdeaTransferEmpresa, IdDocumentoCONTPAQ, 1, KeyPrivada, 60000);

                                Resultado = Documentos.Cancelado(Token, Sesion, IdDocumentoCONTPAQ, LicenciaIdeaTransferEmpresa);
                            }
                        }

                        // A failure is turned into an exception so the general catch logs it with
                        // the connector return code. The catch then sets Exito to false, and
                        // Info.Mensaje keeps the text set here.
                        if (!Resultado.Exito)
                        {
                            Resultado.Info.Mensaje = "La solicitud se procesó correctamente, pero ocurrió un error y el documento no se cancelo en Comercial.";
                            throw new Exception(Resultado.Info.Mensaje.ToString() + " Resultado método cancelar/borrar = " + i.ToString() + " Resultado revisión CCANCELADO = " + Resultado.Info.Mensaje.ToString());
                        }
                    }
                    else if (!string.IsNullOrEmpty(ResultadoConector.MensajeVersionMinima))
                    {
                        Resultado.Info.Mensaje = ResultadoConector.MensajeVersionMinima;
                        Resultado.Exito = false;
                    }
                    else
                    {
                        // Here Info.Mensaje stays empty. The connector test message goes only to
                        // the error log.
                        LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo cancelar el documento en comercial por problemas con el conector: " + ResultadoConector.MensajePruebaConexión), "Sincronizaciones.Documentos.Cancelar");
                        Resultado.Exito = false;                        
                    }
                }
            }
            catch (ArgumentNullException)
            {
                Resultado.Info.Mensaje = "Se perdió la sesión del usuario.";
                Resultado.Exito = false;
            }
            catch (Exception ex)
            {
                // Any other exception, including the one thrown at 495, is logged and reported as
                // a failure.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.Cancelar");
                Resultado.Exito = false;
            }

            return Resultado;
        }

        /// <summary>
        /// Cancela un lote de documentos.
        /// </summary>
        /// <param name="Token">Estructura de Tipo EToken que contiene los datos del token de acceso al sistema.</param>
        /// <param name="Sesion">Estructura de Tipo ESesion que contiene la información de la sesión activa por el usuario.</param>
        /// <param name="lstDocumentos">Lista genérica que contiene la lista de documentos a cancelar en comercial.</param>
        /// <param name="ReportarProgreso">Objeto que acumula el avance y los resultados de la cancelación de documentos.</param>
        public void CancelarMultiple(EToken Token, ESesion Sesion, List<EDocumentoComercial> lstDocumentos, Progreso ReportarProgreso)
        {
            // An OperationCanceledException from any step ends the batch with no Terminado step
            // and no log entry. Other exceptions add a Terminado error step when progress can be
            // reported, and are logged.
            try
            {
                // A null ReportarProgreso is also thrown here. The general catch then skips
                // reporting, because the object is null, and only logs the error.
                if (Token == null || Sesion == null || ReportarProgreso == null)
                {
                    throw new ArgumentNullException(Token == null ? "token" : Sesion == null ? "Sesión" : "ReportarProgreso");
                }

                // A null or empty list produces a single Terminado step and nothing else.
                if (lstDocumentos != null && lstDocumentos.Count > 0)
                {
                    ReportarProgreso.TotalRegistros = lstDocumentos.Count;
                    // IdEntidad counts only successful cancellations, for the summary at 579.
                    int IdEntidad = 0;
                    foreach (EDocumentoComercial objDocumento in lstDocumentos)
                    {
                        // A document with IdDocumento 0 is counted as an error without contacting
                        // Comercial.
                        if (objDocumento.IdDocumento != 0)
                        {
                            EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, objDocumento.Almacen.Empresa.IdEmpresa);
                            // The connector is validated here for each document's company.
                            // Cancelar validates again and keeps only its own license from that
                            // call.
                            EResultadoConector ResultadoConector = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa, 0, 0);
                            // TipoDocumentoDramelin decides, inside Cancelar, whether the remision
                            // and factura folio checks run.
                            EResultado _ResultadoEliminar = Cancelar(Token, Sesion, Empresa, LicenciaIdeaTransferEmpresa, objDocumento.TipoDocumentoDramelin, objDocumento.IdDocumento);

                            if (_ResultadoEliminar.Exito)
                            {
                                IdEntidad += 1;

                                ReportarProgreso.RegistrosExito++;
                                // This step is added before RegistrosProcesados is increased, so
                                // it shows the count before this document. Worked example: when
                                // the first of 3 documents succeeds, this step reads "Avance: 0/3"
                                // and the one at 574 reads "Avance: 1/3".
                                ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Documentos.", EEstatusProgreso.Progreso, ""));

                            }
                            else
                            {
                                ReportarProgreso.RegistrosError++;
                                // BitacoraError accumulates entries ending in "||", each with
                                // Cancelar's message appended.
                                ReportarProgreso.BitacoraError += string.Format("Error| Error al cancelar el documento: {0} {1}:", objDocumento.SerieDocumento, objDocumento.FolioDocumento) + _ResultadoEliminar.Info.Mensaje.ToString() + " puede revisar la Bitácora de Errores para más información ||";
                            }
                        }
                        else
                        {
                            ReportarProgreso.RegistrosError++;
                            ReportarProgreso.BitacoraError += string.Format("Error| No es posible cancelar el documento: {0} {1}, el documento no se ha enviado previamente a Comercial ||", objDocumento.SerieDocumento, objDocumento.FolioDocumento);
                        }


                        // Every document counts as processed, whether it succeeded or failed, so
                        // the total reaches TotalRegistros after the loop.
                        ReportarProgreso.RegistrosProcesados++;
                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Documentos.", EEstatusProgreso.Progreso, ""));

                        // Publishes the progress after each document, passing the TokenCancelacion
                        // member.
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                    }

                    ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Se cancelaron: " + IdEntidad + " Documento(s) ||";
                    // The Terminado step is added only after every document has been handled. It
                    // is published once more at 581.
                    ReportarProgreso.Add(new PasoProgreso("Documentos Procesadas " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado, ""));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }
                else
                {
                    ReportarProgreso.Add(new PasoProgreso("No se encontraron documentos para cancelar", EEstatusProgreso.Terminado, ""));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }
            }
            catch (OperationCanceledException)
            {

            }
            catch (Exception ex)
            {
                // The null check matters because a missing ReportarProgreso also ends up in this
                // catch.
                if (ReportarProgreso != null)
                {
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al cancelar los documentos, puede revisar la Bitácora de Errores para más información.", EEstatusProgreso.Terminado, ""));
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }

                // Logging happens whether or not a progress step could be added.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.CancelarMultiple.cs");
            }
        }

        public static EResultado ActualizarUUID(EToken Token, ESesion Sesion, ETipoDocumentoPOS TipoDocumento, int IdDocumento, LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa = null)
        {
            // Exito is set true only on the success paths below. Paths that do nothing leave it at
            // the EResultado default: a document not yet sent, a failed connector, or another
            // license type.
            EResultado Resultado = new EResultado(); Resultado.Info.Mensaje = "";

            try
            {
                if (Token == null)
                    throw new ArgumentNullException("Token");
                
                // Reads the local pedido by IdDocumento. Rows[0] throws when no row comes back,
                // and the general catch logs that exception.
                DataTable dt = Pedidos.ObtenerPedido(Token.IdLicencia, Token.IdUsuario, IdDocumento);
                DataRow Row = dt.Rows[0];

                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Convert.ToInt32(Row["IdEmpresa"]));

                // Only Sync companies copy the UUID into Comercial. StandAlone companies succeed
                // without doing anything.
                if(Empresa.TipoLicencia == ETipoLicencia.Sync)
                {
                    EResultadoConector ResultadoConector = new EResultadoConector();

                    // A license supplied by the caller skips the connection check and is treated
                    // as connected.
                    if (LicenciaIdeaTransferEmpresa == null)
                        ResultadoConector = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out LicenciaIdeaTransferEmpresa, 0, 0);
                    else ResultadoConector.Exito = true;

                    if (ResultadoConector.Exito)
                    {
                        bool EnviadoCONTPAQ = Convert.ToBoolean(Row["EnviadoACONTPAQ"]);
                        bool UUIDAsignadoCONTPAQ = Convert.ToBoolean(Row["UUIDAsignadoCONTPAQ"]);
                        int res = 0;

                        // Only documents already sent to Comercial that still lack a UUID there
                        // are processed. A UUID already assigned counts as success.
                        if (EnviadoCONTPAQ && !UUIDAsignadoCONTPAQ)
                        {
                            // The UUID comes from the local factura and stays blank if there is
                            // none.
                            DataTable dtDramelin = Facturas.ObtenerFacturaPorIdDocumento(Token.IdLicencia, Token.IdUsuario, IdDocumento);
                            string UUID = "";
                            if (dtDramelin != null && dtDramelin.Rows.Count > 0)
                                UUID = dtDramelin.Rows[0]["UUID"].ToString();

                            DataTable dtTimbrado = BitacoraTimbrado.ObtenerBitacoraTimbradoPorIdDocumento(Token.IdLicencia, IdDocumento, Convert.ToInt32(TipoDocumento));
                            // A date of 1900-01-01 marks "no stamp date", and a DBNull date also
                            // becomes that value. "01/01/1900" reads the same whether the culture
                            // puts the day or the month first.
                            DateTime FechaTimbrado = Convert.ToDateTime("01/01/1900");

                            if (dtTimbrado != null && dtTimbrado.Rows.Count > 0)
                                FechaTimbrado = Convert.ToDateTime(dtTimbrado.Rows[0]["FechaHoraTimbrado"] is DBNull ? "01/01/1900" : dtTimbrado.Rows[0]["FechaHoraTimbrado"]);

                            // Both a UUID and a real stamp date are needed. Otherwise an exception
                            // is thrown, and the catch below logs it.
                            if (!string.IsNullOrWhiteSpace(UUID) && FechaTimbrado != Convert.ToDateTime("01/01/1900"))
                            {
                                // Writes the UUID and date into the Comercial document, using the
                                // Comercial id taken from the pedido row. Any result above 0
                                // counts as written.
                                res = IdeaTransferContPAQi.Documentos.InsertaUUID(LicenciaIdeaTransferEmpresa, Convert.ToInt32(Row["IdDocumentoCONTPAQ"]), UUID, FechaTimbrado, 0);
                                if (res > 0)
                                {
                                    // Setting the local flag sends later calls down the
                                    // UUIDAsignadoCONTPAQ branch. The flag update's return value
                                    // is not checked.
                                    bool Res = Pedidos.ActualizarUUIDAsignadoCONTPAQ(Token.IdLicencia, Token.IdUsuario, IdDocumento, true);
                                    Resultado.Exito = true;
                                }
                                else
                                    throw new Exception("No se logró enviar el UUID del documento a comercial.");
                            }
                            else
                                throw new Exception("El documento aún no se timbra en DorreZa.");
                        }
                        else if (UUIDAsignadoCONTPAQ)
                            Resultado.Exito = true;
                    }
                }
                else if(Empresa.TipoLicencia == ETipoLicencia.StandAlone)
                {
                    Resultado.Exito = true;
                }

                
            }
            catch (ArgumentNullException)
            {
                // Only the message is set here, so Exito keeps its default.
                Resultado.Info.Mensaje = "Se perdió la sesión del usuario.";
            }
            catch (Exception ex)
            {
                // The error is logged under the "Sincronizaciones.Documentos.Cancelar" source
                // name.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.Cancelar");
            }

            return Resultado;
        }

        /// <summary>
        /// Exito means "cancelled" here: it becomes true when CCANCELADO reads "1" or "True", and
        /// otherwise it is left unset or false.
        /// </summary>
        public static EResultado Cancelado(EToken Token, ESesion Sesion, int IdDocumentoCONTPAQ, LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa)
        {
            EResultado Resultado = new EResultado(); Resultado.Info.Mensaje = "";

            try
            {
                if (Token == null)
                    throw new ArgumentNullException("Token");

                // When no document has the id, the query returns a bit 1, so a missing document,
                // such as a deleted one, counts as cancelled. Otherwise it returns the stored
                // CCANCELADO value.
                DataTable dt = Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa,
                    @"IF NOT EXISTS (SELECT CCANCELADO FROM admDocumentos WHERE CIDDOCUMENTO = @IdDocumento)
	                                                            SELECT CAST(1 AS bit) CCANCELADO 
                                                            ELSE
	                                                            SELECT CCANCELADO FROM admDocumentos WHERE CIDDOCUMENTO = @IdDocumento",
                        new Query.Parametro("@IdDocumento", SqlDbType.Int, IdDocumentoCONTPAQ)
                    );

                // A CCANCELADO column is required. A bit value converts to "True" and an integer
                // value gives "1", and both count. A null or empty table leaves Exito unassigned.
                if (dt != null && dt.Rows.Count > 0 && !dt.Columns[0].ColumnName.ToUpperInvariant().Contains("ERROR") && dt.Columns.Contains("CCANCELADO"))
                    Resultado.Exito = dt.Rows[0]["CCANCELADO"].ToString() == "1" || dt.Rows[0]["CCANCELADO"].ToString() == bool.TrueString;
                else if (dt != null && dt.Rows.Count > 0 && dt.Columns[0].ColumnName.ToUpperInvariant().Contains("ERROR"))
                    throw new Exception("No se pudo obtener el estatus de cancelado, RespuestaConector = " + dt.Rows[0]["Error"].ToString());
            }
            catch (ArgumentNullException)
            {
                // A lost session only sets the message, so callers such as Cancelar see this as
                // "not cancelled".
                Resultado.Info.Mensaje = "Se perdió la sesión del usuario.";
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.CanceladoComercialPremium");
            }

            return Resultado;
        }
    }
}
