/*
 * Cancels, deletes and re-syncs sales documents held in CONTPAQi Comercial through the
 * IdeaTransfer connector, and checks a client's credit before a sale. Cancelar is the main path.
 * It validates the connector and the company's CancelarDoctoEnComercial setting. For a sale it
 * then uses Timbrado to see whether the document, or documents derived from it, carry a digital
 * folio without a UUID. Such a document is removed through Eliminar; otherwise Cancelar decrypts
 * the stamping private key, asks the connector to cancel and confirms the outcome with Cancelado.
 * ActualizarUUID pushes a locally stored UUID and stamp date into Comercial, and
 * ValidaCreditoCliente turns the client's credit fields into days of credit plus a status string
 * prefixed "1:" or "0:".
 */
using System;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
    public static partial class Documentos
    {
        public static partial class Comercial
        {
            /// <summary>
            /// Reports whether a Comercial document has a stamped digital folio (esTimbrado, with
            /// its UUID) or a folio row still lacking a UUID (faltaTimbrar). Only Remision and
            /// Factura run a query. Every other type yields (false, false, "") from the empty
            /// table. Query failures propagate to the caller.
            /// </summary>
            public static (bool esTimbrado, bool faltaTimbrar, string UUID) Timbrado(IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa,
                EDocumentoModeloComercilPremium TipoDocumentoCoemrcialPremium, int IdDocumentoCONTPAQ)
            {
                (bool esTimbrado, bool faltaTimbrar, string UUID) Respuesta = (false, true, "");

                try
                {
                    // The empty table is what every case without a query leaves behind. Zero rows
                    // pass the check below and make both flags false.
                    System.Data.DataTable dt = new System.Data.DataTable();
                    switch (TipoDocumentoCoemrcialPremium)
                    {
                        case EDocumentoModeloComercilPremium.Cotizacion:
                            break;
                        case EDocumentoModeloComercilPremium.Pedido:
                            break;
                        case EDocumentoModeloComercilPremium.Remision:
                            // The union finds digital folios of documents built from the given
                            // document (admDocumentos_1). The first branch links through movements
                            // whose CAFECTAEXISTENCIA is not 3, via their origin movement. The
                            // second links movements whose CAFECTAEXISTENCIA is 3 directly, by
                            // CIDMOVTOORIGEN, to the document id.
                            dt = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, @"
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
                     new IdeaTransferContPAQi.Query.Parametro[] {
                        new IdeaTransferContPAQi.Query.Parametro("@CIdDocumento", System.Data.SqlDbType.Int, IdDocumentoCONTPAQ)
                            });
                            break;
                        case EDocumentoModeloComercilPremium.Factura:
                            // For an invoice, the folio row of the document itself is read. As in
                            // the Remision query, the first column is the folio id, which the
                            // flags below read as Rows[0][0].
                            dt = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, @"
                            Select cidfoldig, ciddocto, cserie, cfolio, cuuid CUUID, cfechaemi, choraemi from admfoliosdigitales where ciddocto = @CIdDocumento",
                     new IdeaTransferContPAQi.Query.Parametro[] {
                        new IdeaTransferContPAQi.Query.Parametro("@CIdDocumento", System.Data.SqlDbType.Int, IdDocumentoCONTPAQ)
                            });
                            break;
                        case EDocumentoModeloComercilPremium.DevolucionSobreVenta:
                            break;
                        case EDocumentoModeloComercilPremium.DevolucionDeRemision:
                            break;
                        case EDocumentoModeloComercilPremium.NotaDeCredito:
                            break;
                        case EDocumentoModeloComercilPremium.CambioDelCliente:
                            break;
                        case EDocumentoModeloComercilPremium.PagoDelCliente:
                            break;
                        case EDocumentoModeloComercilPremium.ChequeRecibido:
                            break;
                        case EDocumentoModeloComercilPremium.HonorariosDelCliente:
                            break;
                        case EDocumentoModeloComercilPremium.AbonoDelCliente:
                            break;
                        case EDocumentoModeloComercilPremium.NotaDeCargoAlCliente:
                            break;
                        case EDocumentoModeloComercilPremium.DescuentoPorProntoPago:
                            break;
                        case EDocumentoModeloComercilPremium.Pagare:
                            break;
                        case EDocumentoModeloComercilPremium.InteresMoratorio:
                            break;
                        case EDocumentoModeloComercilPremium.OrdenDeCompra:
                            break;
                        case EDocumentoModeloComercilPremium.ConsignacionDelProveedor:
                            break;
                        case EDocumentoModeloComercilPremium.Compra:
                            break;
                        case EDocumentoModeloComercilPremium.DevolucionSobreCompra:
                            break;
                        case EDocumentoModeloComercilPremium.DevolucionDeConsignacion:
                            break;
                        case EDocumentoModeloComercilPremium.NotaDeCreditoDelProveedor:
                            break;
                        case EDocumentoModeloComercilPremium.PagoAlproveedor:
                            break;
                        case EDocumentoModeloComercilPremium.ChequeEmitido:
                            break;
                        case EDocumentoModeloComercilPremium.HonorariosDelProveedor:
                            break;
                        case EDocumentoModeloComercilPremium.AbonoAlProveedor:
                            break;
                        case EDocumentoModeloComercilPremium.CargoDelProveedor:
                            break;
                        case EDocumentoModeloComercilPremium.UtilidadCambiariaCliente:
                            break;
                        case EDocumentoModeloComercilPremium.PerdidaCambiariaCliente:
                            break;
                        case EDocumentoModeloComercilPremium.UtilidadCambiariaProveedor:
                            break;
                        case EDocumentoModeloComercilPremium.PerdidaCambiariaProveedor:
                            break;
                        case EDocumentoModeloComercilPremium.EntradaAlAlmacen:
                            break;
                        case EDocumentoModeloComercilPremium.SalidaDelAlmacen:
                            break;
                        case EDocumentoModeloComercilPremium.Traspasos:
                            break;
                        case EDocumentoModeloComercilPremium.NotaDeVenta:
                            break;
                        case EDocumentoModeloComercilPremium.DevolucionSobreNotaDeVenta:
                            break;
                        case EDocumentoModeloComercilPremium.AjusteAlCosto:
                            break;
                        default:
                            break;
                    }

                    // This passes when the table exists and either has no rows or its first column
                    // name does not contain ERROR. That name is how a failed connector query is
                    // recognised here and in Cancelado and Eliminar.
                    if (dt != null && ((dt.Rows.Count > 0 && !dt.Columns[0].ColumnName.ToUpperInvariant().Contains("ERROR")) || dt.Rows.Count == 0))
                    {
                        // Only the first row is examined. For example, folio id 12 with CUUID "X"
                        // gives esTimbrado true and faltaTimbrar false; folio id 12 with a blank
                        // CUUID gives the reverse; folio id 0 gives both false. A DBNull folio id
                        // makes Convert.ToInt32 throw, and that exception is rethrown below.
                        Respuesta.esTimbrado = (dt.Rows.Count > 0 && Convert.ToInt32(dt.Rows[0][0]) > 0 && !string.IsNullOrWhiteSpace(dt.Rows[0]["CUUID"].ToString()));
                        Respuesta.faltaTimbrar = (dt.Rows.Count > 0 && Convert.ToInt32(dt.Rows[0][0]) > 0 && string.IsNullOrWhiteSpace(dt.Rows[0]["CUUID"].ToString()));

                        if (Respuesta.esTimbrado)
                            Respuesta.UUID = dt.Rows[0]["CUUID"].ToString();
                    }
                }
                catch (Exception)
                {
                    // A bare throw keeps the original stack trace, so Cancelar's general catch
                    // logs the real source.
                    throw;
                }
                return Respuesta;
            }

            /// <summary>
            /// Decides whether a sale of ImporteTotal may go on credit for a client. The client's
            /// CONTPAQi id comes from the local client row. Error starts with "1:" when credit is
            /// granted and "0:" with a reason when it is refused or the data is missing. It stays
            /// "" when the local client is not found. diasCredito carries the client's credit days
            /// in the accepted cases and in the overdue-document refusals.
            /// </summary>
            public static (int diasCredito, string Error) ValidaCreditoCliente(EToken Token, ESesion Sesion, int IdCliente,
                                                        IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa, decimal ImporteTotal)
            {
                (int diasCredito, string Error) Respuesta = (0, "");

                // With no local client row the method returns (0, "") without contacting
                // Comercial.
                System.Data.DataTable dt_cliente = IxdeRex.LogicaNegocios.LNCliente.ObtenerDTCliente(Token, Sesion, IdCliente);
                System.Data.DataTable dtCredito = new System.Data.DataTable();
                int IdClientePaqui = 0;

                if (dt_cliente.Rows.Count > 0)
                {
                    int venta_credito = 0;
                    int maximo_documentos = 0;
                    decimal saldo_credito = 0;
                    decimal limite_credito = 0;
                    int bandera_excederse = 0;
                    int dias_validez_credito = 0;
                    int documentos_vencidos = 0;

                    IdClientePaqui = Convert.ToInt32(dt_cliente.Rows[0]["IdClienteCONTPAQi"]);
                    // The CONTPAQi id is read from the first client row; a DBNull there makes
                    // Convert.ToInt32 throw out of this method, which has no catch.
                    dtCredito = IdeaTransferContPAQi.Clientes.ValidaCreditoCliente(LicenciaIdeaTransferEmpresa, IdClientePaqui);

                    // The connector's failure is recognised either by the table name or by a first
                    // column named error in any casing.
                    if (dtCredito.TableName == "Error" || (dtCredito.Columns.Count > 0 && dtCredito.Columns[0].ColumnName.ToLower() == "error"))
                        Respuesta.Error = "0:No se encontró datos de Crédito del Cliente, en CONTPAQi Comercial!";
                    else
                    {
                        if (dtCredito.Rows.Count == 1)
                        {
                            // A single row whose first cell is "(Ninguno)" or empty is reported as
                            // a notice and the credit rules are skipped.
                            if (dtCredito.Rows[0][0].ToString() == "(Ninguno)")
                                Respuesta.Error = "0:Aviso: No hay resultado de datos de Crédito del Cliente, en CONTPAQi Comercial!";
                            else if (dtCredito.Rows[0][0].ToString() == "")
                                Respuesta.Error = "0:Aviso: No hay resultado de datos de Crédito del Cliente, en CONTPAQi Comercial!";
                            else
                            {
                                venta_credito = Convert.ToInt32(dtCredito.Rows[0]["CBANVENTACREDITO"]);
                                maximo_documentos = Convert.ToInt32(dtCredito.Rows[0]["CLIMDOCTOS"]);
                                saldo_credito = Convert.ToDecimal(dtCredito.Rows[0]["Saldo"]);
                                limite_credito = Convert.ToDecimal(dtCredito.Rows[0]["CLIMITECREDITOCLIENTE"]);
                                bandera_excederse = Convert.ToInt32(dtCredito.Rows[0]["CBANEXCEDERCREDITO"]);
                                dias_validez_credito = Convert.ToInt32(dtCredito.Rows[0]["CDIASCREDITOCLIENTE"]);
                                documentos_vencidos = Convert.ToInt32(dtCredito.Rows[0]["Vencidos"]);
                            }
                        }
                        else if (dtCredito.Rows.Count == 0)
                            Respuesta.Error = "0:No se encontró datos de Crédito del Cliente, en CONTPAQi Comercial!";
                        else
                        {
                            // With several rows only the first is used, read exactly as in the
                            // single-row case.
                            venta_credito = Convert.ToInt32(dtCredito.Rows[0]["CBANVENTACREDITO"]);
                            maximo_documentos = Convert.ToInt32(dtCredito.Rows[0]["CLIMDOCTOS"]);
                            saldo_credito = Convert.ToDecimal(dtCredito.Rows[0]["Saldo"]);
                            limite_credito = Convert.ToDecimal(dtCredito.Rows[0]["CLIMITECREDITOCLIENTE"]);
                            bandera_excederse = Convert.ToInt32(dtCredito.Rows[0]["CBANEXCEDERCREDITO"]);
                            dias_validez_credito = Convert.ToInt32(dtCredito.Rows[0]["CDIASCREDITOCLIENTE"]);
                            documentos_vencidos = Convert.ToInt32(dtCredito.Rows[0]["Vencidos"]);
                        }

                        // Error is still "" only when the credit fields were read; every other
                        // path has already set a "0:" message.
                        if (Respuesta.Error == "")
                        {
                            // CBANVENTACREDITO must be exactly 1; any other value refuses credit
                            // outright.
                            if (venta_credito == 1)
                            {
                                // When CBANEXCEDERCREDITO is 0, the amount is checked against the
                                // limit. Any other value skips the amount check and only counts
                                // overdue documents (else branch below).
                                if (bandera_excederse == 0)
                                {
                                    // A maximum of zero or less turns the overdue-document check
                                    // off, leaving only the limit check in the else branch.
                                    if (maximo_documentos > 0)
                                    {
                                        // A limit of zero or less grants credit without comparing
                                        // the amount or the overdue count.
                                        if (limite_credito > 0)
                                        {
                                            // Worked example: saldo 800 plus importe 300 is 1100,
                                            // above a limit of 1000. With 2 overdue documents
                                            // against a maximum of 3, the result is "0:Excede
                                            // Límite de Crédito!" and diasCredito stays 0.
                                            if ((saldo_credito + ImporteTotal) <= limite_credito)
                                            {
                                                if (documentos_vencidos <= maximo_documentos)
                                                {
                                                    Respuesta.diasCredito = dias_validez_credito;
                                                    Respuesta.Error = "1:";
                                                }
                                                else
                                                {
                                                    // This refusal still carries the client's credit
                                                    // days, unlike the limit refusals below.
                                                    Respuesta.diasCredito = dias_validez_credito;
                                                    Respuesta.Error = "0:Excede Documentos Vencidos!";
                                                }
                                            }
                                            else
                                            {
                                                if (documentos_vencidos <= maximo_documentos)
                                                    Respuesta.Error = "0:Excede Límite de Crédito!";
                                                else
                                                    Respuesta.Error = "0:Excede Límite de Crédito y Documentos Vencidos!";
                                            }
                                        }
                                        else
                                        {
                                            Respuesta.diasCredito = dias_validez_credito;
                                            Respuesta.Error = "1:";
                                        }
                                    }
                                    else
                                    {
                                        if (limite_credito > 0)
                                        {
                                            if ((saldo_credito + ImporteTotal) <= limite_credito)
                                            {
                                                Respuesta.diasCredito = dias_validez_credito;
                                                Respuesta.Error = "1:";
                                            }
                                            else
                                                Respuesta.Error = "0:Excede Límite de Crédito!";
                                        }
                                        else
                                        {
                                            Respuesta.diasCredito = dias_validez_credito;
                                            Respuesta.Error = "1:";
                                        }
                                    }
                                }
                                else
                                {
                                    // In this branch the balance and limit are never compared;
                                    // only the overdue count against a positive maximum can refuse
                                    // the sale.
                                    if (maximo_documentos > 0)
                                    {
                                        if (documentos_vencidos <= maximo_documentos)
                                        {
                                            Respuesta.diasCredito = dias_validez_credito;
                                            Respuesta.Error = "1:";
                                        }
                                        else
                                        {
                                            Respuesta.diasCredito = dias_validez_credito;
                                            Respuesta.Error = "0:Excede Documentos Vencidos!";
                                        }
                                    }
                                    else
                                    {
                                        Respuesta.diasCredito = dias_validez_credito;
                                        Respuesta.Error = "1:";
                                    }
                                }
                            }
                            else
                                Respuesta.Error = "0:El Cliente no tiene activado Venta a Crédito!";
                        }
                    }
                }
                return Respuesta;
            }

            /// <summary>
            /// Cancels a document in Comercial, or deletes it when it is a sale whose folio still
            /// lacks a UUID. The work is done only when the CancelarDoctoEnComercial setting is on
            /// and the connector is usable. A document already cancelled is left alone. The
            /// result's Exito reflects a check of CCANCELADO after the attempt, not the connector's
            /// return code.
            /// </summary>
            public static EResultado Cancelar(EToken Token, ESesion Sesion, IxdeRex.Entidades.EEmpresa EmpresaDoc, IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa,
                                                IxdeRex.Entidades.ETipoDocumentoPOS TipoDocumento, int IdDocumentoCONTPAQ)
            {
                EResultado Respuesta = new EResultado();
                // The result starts as success. A disabled setting or an already-cancelled
                // document therefore returns Exito true with an empty message.
                Respuesta.Exito = true;
                Respuesta.Info.Mensaje = "";

                try
                {
                    if (Token == null || Sesion == null)
                        throw new ArgumentNullException((Token == null ? "Token" : "Sesion"));

                    // The out argument replaces whatever license the caller passed. Every later
                    // connector call uses the one returned here.
                    EResultadoConector ExisteConector = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, EmpresaDoc, out LicenciaIdeaTransferEmpresa, 0, 11);
                    int resultadoWWS = 0;

                    // When this setting is false, the method returns the initial success without
                    // touching Comercial.
                    if (LNConfiguracionesEmpresas.ObtenerValorConfiguracion(Token, Sesion, Sesion.IdEmpresa, "CancelarDoctoEnComercial"))
                    {
                        if (ExisteConector.Exito && string.IsNullOrEmpty(ExisteConector.MensajeVersionMinima))
                        {
                            // The timbre tuples start as (false, false, ""), so for non-sale types
                            // no stamp is assumed and no private key is loaded.
                            bool IntentaCancelar = true;
                            (bool esTimbrado, bool faltaTimbrar, string UUID) Timbre_Remision = (false, false, "");
                            (bool esTimbrado, bool faltaTimbrar, string UUID) Timbre_Factura = (false, false, "");

                            // Both lookups use the same id: the Remision query finds documents
                            // derived from it, and the Factura query finds its own folio.
                            if (TipoDocumento == ETipoDocumentoPOS.Venta)
                            {
                                Timbre_Remision = Timbrado(LicenciaIdeaTransferEmpresa, EDocumentoModeloComercilPremium.Remision, IdDocumentoCONTPAQ);
                                Timbre_Factura = Timbrado(LicenciaIdeaTransferEmpresa, EDocumentoModeloComercilPremium.Factura, IdDocumentoCONTPAQ);

                                // A folio still lacking a UUID, or a failed folio lookup (the
                                // default faltaTimbrar true), leads to deletion. The response then
                                // becomes Eliminar's result, and no cancellation is attempted.
                                if (Timbre_Remision.faltaTimbrar || Timbre_Factura.faltaTimbrar)
                                {
                                    Respuesta = Eliminar(Token, Sesion, IdDocumentoCONTPAQ, LicenciaIdeaTransferEmpresa);
                                    IntentaCancelar = false;
                                }
                            }

                            if (IntentaCancelar)
                            {
                                // Cancelado also reports Exito true when the document is not found
                                // in admDocumentos, so a missing document is treated as already
                                // cancelled and skipped.
                                EResultado ExisteDocCancelado = Cancelado(Token, Sesion, IdDocumentoCONTPAQ, LicenciaIdeaTransferEmpresa);

                                if (!ExisteDocCancelado.Exito)
                                {
                                    // The key stays empty for unstamped documents and when no CFD
                                    // configuration is found, and the cancel call is still made
                                    // with it.
                                    string ClavePrivada = "";

                                    if (Timbre_Remision.esTimbrado || Timbre_Factura.esTimbrado)
                                    {
                                        int IdConcepto = 0;
                                        // Maps the POS document type to the document type the
                                        // stamping configuration is kept under; a sale's is 1, the
                                        // one it was stamped with. Types not listed keep
                                        // IdConcepto 0.
                                        int NumTipoDoc = Convert.ToInt32(TipoDocumento);
                                        if (NumTipoDoc == (int)ETipoDocumentoPOS.Remision)
                                            IdConcepto = (int)IdeaTransferContPAQi.EConceptoComercial.Remision;

                                        if (NumTipoDoc == (int)ETipoDocumentoPOS.Devolucion)
                                            IdConcepto = (int)IdeaTransferContPAQi.EConceptoComercial.Devoluciones;

                                        if (NumTipoDoc == (int)ETipoDocumentoPOS.Factura)
                                            IdConcepto = (int)IdeaTransferContPAQi.EConceptoComercial.factura;

                                        if (NumTipoDoc == (int)ETipoDocumentoPOS.NotaCredito)
                                            IdConcepto = (int)IdeaTransferContPAQi.EConceptoComercial.NotasCr;

                                        if (NumTipoDoc == (int)ETipoDocumentoPOS.Venta)
                                            IdConcepto = 1;

                                        if (NumTipoDoc == (int)ETipoDocumentoPOS.ComercialPremium)
                                            IdConcepto = (int)IdeaTransferContPAQi.EConceptoComercial.Otrosdocumentos;

                                        if (NumTipoDoc == (int)ETipoDocumentoPOS.Transferencia)
                                            IdConcepto = (int)IdeaTransferContPAQi.EConceptoComercial.Traspasos;


                                        // The configuration is looked up by company, the numeric
                                        // POS document type and the concept id mapped above. The
                                        // first row holds the encrypted private key.
                                        System.Data.DataTable dt = ConfiguracionCFDs.ObtenerConfiguracionCFDPorIdEmpresaIdTipoDoc(
                                                Token.IdLicencia, Token.IdUsuario, EmpresaDoc.IdEmpresa,
                                                Convert.ToInt32(TipoDocumento),
                                                IdConcepto);

                                        if (dt != null && dt.Rows.Count > 0)
                                        {
                                            System.Data.DataRow dr = dt.Rows[0];

                                            ELicencia lic = LNLicencias.ObtenerLicencia(Token, Sesion);
                                            // The decryption key is ClaveCifrado joined to the
                                            // license nickname, tried upper-cased first and then
                                            // lower-cased. If both give a blank result, the stored
                                            // column value is used as is.
                                            string clave_privada = IxdeRex.Seguridad.Descifrar(dr["ClavePrivada"].ToString(), IxdeRex.LogicaNegocios.Utilerias.ClaveCifrado + lic.Nickname.ToUpperInvariant());
                                            if (string.IsNullOrWhiteSpace(clave_privada))
                                                clave_privada = IxdeRex.Seguridad.Descifrar(dr["ClavePrivada"].ToString(), IxdeRex.LogicaNegocios.Utilerias.ClaveCifrado + lic.Nickname.ToLowerInvariant());

                                            ClavePrivada = String.IsNullOrWhiteSpace(clave_privada) ? dr["ClavePrivada"].ToString() : clave_privada;
                                        }
                                        else
                                            LogicaNegocios.LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se encontró una configuración de concepto para el documento que se intento cancelar."), "Sincronizaciones.Documentos.Cancelar");
                                    }

                                    // The connector's return code is kept only for the error text.
                                    // Success is judged by reading CCANCELADO again through
                                    // Cancelado.
                                    resultadoWWS = IdeaTransferContPAQi.Documentos.CancelarDocumento(LicenciaIdeaTransferEmpresa,
                                                                            IdDocumentoCONTPAQ, 1, ClavePrivada, 60000);
                                    Respuesta = Cancelado(Token, Sesion, IdDocumentoCONTPAQ, LicenciaIdeaTransferEmpresa);
                                }
                            }

                            // Throwing here sends control to the general catch, which logs and
                            // sets Exito false. The message set just before is kept on the
                            // returned result.
                            if (!Respuesta.Exito)
                            {
                                Respuesta.Info.Mensaje = "La solicitud se procesó correctamente, pero ocurrió un error y el documento no se " +
                                                        "cancelo en Comercial.";

                                throw new Exception(Respuesta.Info.Mensaje.ToString() + " Resultado método cancelar/borrar = " + resultadoWWS.ToString()
                                                     + " Resultado revisión CCANCELADO = " + Respuesta.Info.Mensaje.ToString());
                            }
                        }
                        else if (!string.IsNullOrEmpty(ExisteConector.MensajeVersionMinima))
                        {
                            // An outdated connector is reported back to the caller through the
                            // message, without logging.
                            Respuesta.Info.Mensaje = ExisteConector.MensajeVersionMinima;
                            Respuesta.Exito = false;
                        }
                        else
                        {
                            // A failed connection is logged with the connector's test message,
                            // while the returned message stays empty.
                            LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo cancelar el documento en comercial por " +
                                "problemas con el conector: " + ExisteConector.MensajePruebaConexión), "Sincronizaciones.Documentos.Cancelar");
                            Respuesta.Exito = false;
                        }
                    }
                }
                catch (ArgumentNullException)
                {
                    // A missing token or session ends up here and reports Exito false.
                    Respuesta.Info.Mensaje = "Se perdió la sesión del usuario.";
                    Respuesta.Exito = false;
                }
                catch (Exception ex)
                {
                    // Any other failure, including the deliberate throw above and exceptions from
                    // Timbrado, is logged and turned into Exito false.
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.Cancelar");
                    Respuesta.Exito = false;
                }

                return Respuesta;
            }

            /// <summary>
            /// Sends the UUID and stamp date held locally for a document into Comercial, once the
            /// document has been sent there and before its UUID is marked as assigned. StandAlone
            /// companies and documents already marked succeed at once. An unsent document leaves
            /// Exito as EResultado constructs it, and failures are logged rather than thrown.
            /// </summary>
            public static EResultado ActualizarUUID(EToken Token, ESesion Sesion, ETipoDocumentoPOS TipoDocumento, int IdDocumento,
                                                IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa = null)
            {
                EResultado Respuesta = new EResultado();
                Respuesta.Info.Mensaje = "";

                try
                {
                    if (Token == null)
                        throw new ArgumentNullException("Token");

                    // The document row must exist; with no rows, Rows[0] throws, and the exception
                    // is logged by the general catch.
                    System.Data.DataTable dt = IxdeRex.Pedidos.ObtenerPedido(Token.IdLicencia, Token.IdUsuario, IdDocumento);
                    System.Data.DataRow drDoc = dt.Rows[0];
                    EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Convert.ToInt32(drDoc["IdEmpresa"]));

                    if (Empresa.TipoLicencia == ETipoLicencia.Sync)
                    {
                        IxdeRex.Entidades.EResultadoConector ExisteConector = new EResultadoConector();

                        // When a license is passed in, the connection is not re-validated and is
                        // treated as available.
                        if (LicenciaIdeaTransferEmpresa == null)
                            ExisteConector = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out LicenciaIdeaTransferEmpresa, 0);
                        else
                            ExisteConector.Exito = true;

                        if (ExisteConector.Exito)
                        {
                            bool EnviadoACONTPAQ = Convert.ToBoolean(drDoc["EnviadoACONTPAQ"]);
                            bool UUIDAsignadoCONTPAQ = Convert.ToBoolean(drDoc["UUIDAsignadoCONTPAQ"]);
                            int resultado = 0;

                            // Both flags come from the local document row. A document already
                            // marked as assigned succeeds without a connector call.
                            if (EnviadoACONTPAQ && !UUIDAsignadoCONTPAQ)
                            {
                                // The UUID comes from the local invoice of the document; with no
                                // invoice it stays empty and the method fails below.
                                System.Data.DataTable dtFactura = IxdeRex.Facturas.ObtenerFacturaPorIdDocumento(Token.IdLicencia, Token.IdUsuario, IdDocumento);
                                String UUID = "";

                                if (dtFactura != null && dtFactura.Rows.Count > 0)
                                    UUID = dtFactura.Rows[0]["UUID"].ToString();

                                System.Data.DataTable dtBitacora = IxdeRex.BitacoraTimbrado.
                                                                    ObtenerBitacoraTimbradoPorIdDocumento(Token.IdLicencia,
                                                                    IdDocumento, Convert.ToInt32(TipoDocumento));
                                // 01/01/1900 marks "no stamp date". Day and month are both 01, so
                                // parsing the same string here and in the comparison below gives
                                // the same value whatever the culture's date order.
                                DateTime FechaEmision = Convert.ToDateTime("01/01/1900");

                                // A DBNull stamp time falls back to the marker, which counts as
                                // not stamped.
                                if (dtBitacora != null && dtBitacora.Rows.Count > 0)
                                    FechaEmision = Convert.ToDateTime(dtBitacora.Rows[0]["FechaHoraTimbrado"] is DBNull ? "01/01/1900" : dtBitacora.Rows[0]["FechaHoraTimbrado"]);

                                // Both a UUID and a real stamp date are required; otherwise an
                                // exception is thrown, logged, and Exito is left unset.
                                if (!String.IsNullOrWhiteSpace(UUID) && FechaEmision != Convert.ToDateTime("01/01/1900"))
                                {
                                    // The connector is addressed with the document's CONTPAQi id
                                    // from its row, not with the local IdDocumento.
                                    resultado = IdeaTransferContPAQi.Documentos.InsertaUUID(LicenciaIdeaTransferEmpresa,
                                                                                    Convert.ToInt32(drDoc["IdDocumentoCONTPAQ"]),
                                                                                    UUID,
                                                                                    FechaEmision);

                                    // A positive result sets the local flag, so the next call
                                    // takes the already-assigned shortcut instead of sending the
                                    // UUID again.
                                    if (resultado > 0)
                                    {
                                        bool t = IxdeRex.Pedidos.ActualizarUUIDAsignadoCONTPAQ(Token.IdLicencia, Token.IdUsuario,
                                                                                                            IdDocumento, true);
                                        Respuesta.Exito = true;
                                    }
                                    else
                                        throw new Exception("No se logró enviar el UUID del documento a comercial.");
                                }
                                else
                                    throw new Exception("El documento aún no se timbra en DorreZa.");
                            }
                            else if(UUIDAsignadoCONTPAQ)
                                Respuesta.Exito = true;
                        }
                    }
                    else if (Empresa.TipoLicencia == ETipoLicencia.StandAlone)
                        Respuesta.Exito = true;
                }
                catch (ArgumentNullException)
                {
                    Respuesta.Info.Mensaje = "Se perdió la sesión del usuario.";
                }
                catch (Exception ex)
                {
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.Cancelar");
                }

                return Respuesta;
            }

            /// <summary>
            /// Reports in Exito whether a document is cancelled in Comercial. A connector error is
            /// logged and leaves Exito unset. A null token leaves a lost-session message.
            /// </summary>
            public static EResultado Cancelado(EToken Token, ESesion Sesion, int IdDocumentoCONTPAQ,
                                                IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa)
            {
                EResultado Respuesta = new EResultado();
                Respuesta.Info.Mensaje = "";

                try
                {
                    if (Token == null)
                        throw new ArgumentNullException("Token");

                    // When no row exists for the id, the query returns CCANCELADO 1, so a deleted
                    // or unknown document counts as cancelled.
                    System.Data.DataTable dt = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, @"IF NOT EXISTS (SELECT CCANCELADO FROM admDocumentos WHERE CIDDOCUMENTO = @IdDocumento)
	                                                            SELECT CAST(1 AS bit) CCANCELADO 
                                                            ELSE
	                                                            SELECT CCANCELADO FROM admDocumentos WHERE CIDDOCUMENTO = @IdDocumento",
                    new IdeaTransferContPAQi.Query.Parametro[] {
                        new IdeaTransferContPAQi.Query.Parametro("@IdDocumento", System.Data.SqlDbType.Int, IdDocumentoCONTPAQ)
                            }
                    );
                    // The value is compared with both "1" and "True" because it may come back as a
                    // number or as a boolean. A bit column, for example, is read as true and
                    // prints as "True". A null or empty table leaves Exito unset, and an error
                    // table is thrown, then logged.
                    if (dt != null && dt.Rows.Count > 0 && (!dt.Columns[0].ColumnName.ToUpperInvariant().Contains("ERROR") && dt.Columns.Contains("CCANCELADO")))
                        Respuesta.Exito = dt.Rows[0]["CCANCELADO"].ToString() == "1" || dt.Rows[0]["CCANCELADO"].ToString() == bool.TrueString;
                    else if (dt != null && dt.Rows.Count > 0 && dt.Columns[0].ColumnName.ToUpperInvariant().Contains("ERROR"))
                        throw new Exception("No se pudo obtener el estatus de cancelado, RespuestaConector = " + dt.Rows[0]["Error"].ToString());
                }
                catch (ArgumentNullException)
                {
                    Respuesta.Info.Mensaje = "Se perdió la sesión del usuario.";
                }
                catch (Exception ex)
                {
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.CanceladoComercialPremium");
                }

                return Respuesta;
            }

            /// <summary>
            /// Deletes a document in Comercial through the connector and reports the outcome in
            /// Exito. A null token gives a lost-session message, and other exceptions are logged.
            /// </summary>
            public static EResultado Eliminar(EToken Token, ESesion Sesion, int IdDocumentoCONTPAQ,
                                                IdeaTransferContPAQi.LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa)
            {
                EResultado Respuesta = new EResultado();
                Respuesta.Info.Mensaje = "";

                try
                {
                    if (Token == null)
                        throw new ArgumentNullException("Token");

                    int resultadoWWS = IdeaTransferContPAQi.Documentos.EliminaDocumento(LicenciaIdeaTransferEmpresa, IdDocumentoCONTPAQ);

                    if (resultadoWWS == 0 || resultadoWWS == 1)
                    {
                        System.Data.DataTable dt = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, @"SELECT ISNULL(CIDDOCUMENTO, 0) CIDDOCUMENTO FROM admDocumentos WHERE CIDDOCUMENTO = @IdDocumento",
                        new IdeaTransferContPAQi.Query.Parametro[] {
                        new IdeaTransferContPAQi.Query.Parametro("@IdDocumento", System.Data.SqlDbType.Int, IdDocumentoCONTPAQ)}
                            );
                        if (dt != null && dt.Rows.Count > 0 && (!dt.Columns[0].ColumnName.ToUpperInvariant().Contains("ERROR") && dt.Columns.Contains("CIDDOCUMENTO")))
                            Respuesta.Exito = dt.Rows[0]["CIDDOCUMENTO"].ToString() == "0";
                    }

                    // Exito is decided by the delete call's return code: 0 or 1 count as success,
                    // any other code as failure.
                    Respuesta.Exito = (resultadoWWS == 0 || resultadoWWS == 1);
                }
                catch (ArgumentNullException)
                {
                    Respuesta.Info.Mensaje = "Se perdió la sesión del usuario.";
                }
                catch (Exception ex)
                {
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.CanceladoComercialPremium");
                }

                return Respuesta;
            }


        }
    }
}
