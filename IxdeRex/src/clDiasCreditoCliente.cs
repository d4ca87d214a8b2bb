/*
 * Decides how many credit days a client gets for a sale of a given amount by combining the app's
 * own client and company records with credit data from the IdeaTransferContPAQi library.
 * ObtenerDiasDeCreditoClienteDesdeComercial reads the BDLic setting, initialises that library's
 * connections, then looks up the client and its company. It asks ValidaCreditoCliente for the
 * credit row and walks a decision tree over the sale flag, exceed flag, overdue-document limit,
 * credit limit and balance. The outcome comes back in a new clDiasCreditoCliente: DiasCredito
 * holds the granted days or 0, and Mensaje the reason when credit is refused or no data was found.
 */
using System;
using System.Data;
using System.Configuration;
using IdeaTransferContPAQi;

namespace IxdeRex
{
    public class clDiasCreditoCliente
    {
        /// <summary>
        /// IdRespuesta is 0 on every path of ObtenerDiasDeCreditoClienteDesdeComercial, including
        /// the exception path, so MensajeRespuesta and Mensaje are what tell outcomes apart.
        /// </summary>
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int DiasCredito { get; set; }
        public string Mensaje { get; set; }

        /// <summary>
        /// Leaves Mensaje and MensajeRespuesta null; the main method starts from this object and
        /// fills its fields at the end.
        /// </summary>
        public clDiasCreditoCliente()
        {
        }

        /// <summary>
        /// Status-only constructor: stores the given code and message with an empty Mensaje and 0
        /// days.
        /// </summary>
        public clDiasCreditoCliente(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.Mensaje = "";
            this.DiasCredito = 0;
        }

        /// <summary>
        /// Función que realiza la conversión de información e invoca la libería IdeaTransferContPAQi,
        /// para cotejar el estatus del crédito del cliente.
        /// </summary>
        /// <param name="idLicencia">IdLicencia del Usuario en sesión</param>
        /// <param name="idUsuario">IdUsuario en sesión</param>
        /// <param name="idCliente">IdCliente para cotejar el crédito</param>
        /// <param name="importe">Importe.</param>
        /// <returns>Días de crédito del cliente y mensaje de aviso</returns>
        public clDiasCreditoCliente ObtenerDiasDeCreditoClienteDesdeComercial(int idLicencia, int idUsuario, int idCliente, double importe)
        {

            // The config read and the connection setup sit before the try, so a missing BDLic key,
            // for which AppSettingsReader.GetValue throws InvalidOperationException, or a failure
            // in InicializaConexiones reaches the caller without going through Sql.RegistrarError.
            AppSettingsReader settingsReader = new AppSettingsReader();
            string strBDLic = settingsReader.GetValue("BDLic", typeof(String)).ToString();
            IdeaTransferContPAQi.Core.Sql.InicializaConexiones(strBDLic.ToString());
            clDiasCreditoCliente rdsDiasCreditoCliente = new clDiasCreditoCliente();
            // Null means no credit decision was reached, which happens when the client lookup
            // returns no rows or the credit data produced a notice; every branch of the decision
            // tree sets it, either to the client's days or to 0.
            int? iDiasCredito = null;
            // Declared outside the try so the catch block can append these three values to the
            // error text it returns.
            string strMensajeRespuesta = "";
            string strLicenciaTransfer = "";
            int idEmpresa = 0;

            try
            {
                DataTable dtbCliente = Clientes.ObtenerCliente(idLicencia, idUsuario, idCliente);
                DataTable dtbCreditoCliente = new DataTable();
                int iCliente = 0;
                string strMensaje = "";

                // With no client row nothing below runs: iDiasCredito stays null and strMensaje
                // empty, so the result is 0 days with an empty Mensaje.
                if (dtbCliente.Rows.Count > 0)
                {
                    int iCBANVENTACREDITO = 0, iCLIMDOCTOS = 0, iCBANEXCEDERCREDITO = 0, iCDIASCREDITOCLIENTE = 0, iVencidos = 0;
                    double dSALDO = 0, dCLIMITECREDITOCLIENTE = 0;
                    // idEmpresa is filled from the same IdClienteCONTPAQi column as iCliente and
                    // only feeds the error text in the catch block.
                    idEmpresa = Convert.ToInt32(dtbCliente.Rows[0]["IdClienteCONTPAQi"]);

                    iCliente = Convert.ToInt32(dtbCliente.Rows[0]["IdClienteCONTPAQi"]);
                    strLicenciaTransfer = Configuracion.ObtenerLicenciaIdeaTransfer(idLicencia);
                    int iIdEmpresa = Convert.ToInt32(dtbCliente.Rows[0]["IdEmpresa"]);
                    // The company row supplies every LicenciaIdeaTransfer field; if the company
                    // table is empty, Rows[0] throws and the catch block handles it.
                    DataTable dtEmpresa = Empresas.ObtenerEmpresa(idLicencia, idUsuario, iIdEmpresa);
                    // EnviarIdEmpresaEnToken is true only when NumeroProductoTransfer reads
                    // exactly "5". The client is identified by its IdClienteCONTPAQi value, and
                    // the last argument is passed as 0.
                    dtbCreditoCliente = global::IdeaTransferContPAQi.Clientes.ValidaCreditoCliente(
                            new IdeaTransferContPAQi.LicenciaIdeaTransfer
                            {
                                Licencia = dtEmpresa.Rows[0]["LicenciaTransfer"].ToString(),
                                BaseDatos = dtEmpresa.Rows[0]["NombreBDTransfer"].ToString(),
                                IdProducto = dtEmpresa.Rows[0]["NumeroProductoTransfer"].ToString(),
                                GUID = dtEmpresa.Rows[0]["GUIDDSLComercialPremium"].ToString(),
                                IdEmpresa = dtEmpresa.Rows[0]["IdEmpresaTransfer"].ToString(),
                                EnviarIdEmpresaEnToken = dtEmpresa.Rows[0]["NumeroProductoTransfer"].ToString() == "5"
                            },
                            iCliente,
                            0
                        );

                    // The first cell of the first row is kept for the error text, whatever that
                    // column holds.
                    strMensajeRespuesta = dtbCreditoCliente.Rows.Count > 0 ? dtbCreditoCliente.Rows[0][0].ToString() : "";
                    // A single row whose first cell is "(Ninguno)" or empty is treated as a
                    // notice, not credit data: it sets strMensaje so the decision tree is skipped.
                    // Otherwise the named credit columns are read.
                    if (dtbCreditoCliente.Rows.Count == 1)
                    {
                        if (dtbCreditoCliente.Rows[0][0].ToString() == "(Ninguno)")
                        {
                            strMensaje = "Aviso: No hay resultado de datos de Crédito del Cliente, en CONTPAQi Comercial!";

                        }
                        else if (dtbCreditoCliente.Rows[0][0].ToString() == "")
                        {
                            strMensaje = "Aviso: No hay resultado de datos de Crédito del Cliente, en CONTPAQi Comercial!";
                        }
                        else
                        {
                            iCBANVENTACREDITO = Convert.ToInt32(dtbCreditoCliente.Rows[0]["CBANVENTACREDITO"]);
                            iCLIMDOCTOS = Convert.ToInt32(dtbCreditoCliente.Rows[0]["CLIMDOCTOS"]);
                            dSALDO = Convert.ToDouble(dtbCreditoCliente.Rows[0]["Saldo"]);
                            dCLIMITECREDITOCLIENTE = Convert.ToDouble(dtbCreditoCliente.Rows[0]["CLIMITECREDITOCLIENTE"]);
                            iCBANEXCEDERCREDITO = Convert.ToInt32(dtbCreditoCliente.Rows[0]["CBANEXCEDERCREDITO"]);
                            iCDIASCREDITOCLIENTE = Convert.ToInt32(dtbCreditoCliente.Rows[0]["CDIASCREDITOCLIENTE"]);
                            iVencidos = Convert.ToInt32(dtbCreditoCliente.Rows[0]["Vencidos"]);
                        }

                    }
                    else if (dtbCreditoCliente.Rows.Count == 0)
                    {
                        // No rows: this message carries a "1:" prefix, unlike the single-row
                        // notices, and likewise skips the decision tree.
                        strMensaje = "1:No se encontró datos de Crédito del Cliente, en CONTPAQi Comercial!";
                    }
                    else
                    {

                        // With more than one row only the first is read; the others are ignored.
                        iCBANVENTACREDITO = Convert.ToInt32(dtbCreditoCliente.Rows[0]["CBANVENTACREDITO"]);
                        iCLIMDOCTOS = Convert.ToInt32(dtbCreditoCliente.Rows[0]["CLIMDOCTOS"]);
                        dSALDO = Convert.ToDouble(dtbCreditoCliente.Rows[0]["Saldo"]);
                        dCLIMITECREDITOCLIENTE = Convert.ToDouble(dtbCreditoCliente.Rows[0]["CLIMITECREDITOCLIENTE"]);
                        iCBANEXCEDERCREDITO = Convert.ToInt32(dtbCreditoCliente.Rows[0]["CBANEXCEDERCREDITO"]);
                        iCDIASCREDITOCLIENTE = Convert.ToInt32(dtbCreditoCliente.Rows[0]["CDIASCREDITOCLIENTE"]);
                        iVencidos = Convert.ToInt32(dtbCreditoCliente.Rows[0]["Vencidos"]);
                    }

                    // Only an empty strMensaje lets the tree run, so every notice above leaves
                    // iDiasCredito null.
                    if (strMensaje == "")
                    {
                        // CBANVENTACREDITO must be exactly 1 for any credit; any other value gives
                        // 0 days and the not-enabled message.
                        if (iCBANVENTACREDITO == 1)
                        {
                            // A CBANEXCEDERCREDITO other than 0 grants the client's days with no
                            // limit or overdue check, through the else branch.
                            if (iCBANEXCEDERCREDITO == 0)
                            {
                                // A positive CLIMDOCTOS turns on the overdue check: Vencidos may
                                // equal it but not exceed it. For example, CLIMDOCTOS 3 with
                                // Vencidos 3 passes, while Vencidos 4 gives "Excede Documentos
                                // Vencidos!".
                                if (iCLIMDOCTOS > 0)
                                {
                                    // A limit of 0 or less means no amount check. With a positive
                                    // limit the sale amount is added to the balance first: Saldo
                                    // 800 plus importe 300 is 1100, over a limit of 1000, so
                                    // credit is refused even though the balance alone fits.
                                    if (dCLIMITECREDITOCLIENTE > 0)
                                    {
                                        if (dSALDO + importe <= dCLIMITECREDITOCLIENTE)
                                        {
                                            if (iVencidos <= iCLIMDOCTOS)
                                            {
                                                strMensaje = "";
                                                iDiasCredito = iCDIASCREDITOCLIENTE;
                                            }
                                            else //Validación cuando tiene Vencido el crédito
                                            {
                                                strMensaje = "Excede Documentos Vencidos!";
                                                iDiasCredito = 0;
                                            }
                                        }
                                        else
                                        {
                                            // Over the limit the result is always 0 days; the
                                            // overdue check only chooses which of the two messages
                                            // explains it.
                                            if (iVencidos <= iCLIMDOCTOS)
                                            {
                                                strMensaje = "Excede Límite de Crédito!";
                                                iDiasCredito = 0;
                                            }
                                            else //Validación cuando tiene Vencido el crédito
                                            {
                                                strMensaje = "Excede Límite de Crédito y Documentos Vencidos!";
                                                iDiasCredito = 0;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (iVencidos <= iCLIMDOCTOS)
                                        {
                                            strMensaje = "";
                                            iDiasCredito = iCDIASCREDITOCLIENTE;
                                        }
                                        else //Validación cuando tiene Vencido el crédito
                                        {
                                            strMensaje = "Excede Documentos Vencidos!";
                                            iDiasCredito = 0;
                                        }
                                    }
                                }
                                else
                                {
                                    // Without an overdue limit only the amount is checked, and
                                    // only when a positive limit is set; otherwise the client's
                                    // days are granted.
                                    if (dCLIMITECREDITOCLIENTE > 0)
                                    {
                                        if (dSALDO + importe <= dCLIMITECREDITOCLIENTE)
                                        {
                                            strMensaje = "";
                                            iDiasCredito = iCDIASCREDITOCLIENTE;
                                        }
                                        else
                                        {
                                            strMensaje = "Excede Límite de Crédito!";
                                            iDiasCredito = 0;
                                        }
                                    }
                                    else
                                    {
                                        strMensaje = "";
                                        iDiasCredito = iCDIASCREDITOCLIENTE;
                                    }
                                }
                            }
                            else
                            {
                                strMensaje = "";
                                iDiasCredito = iCDIASCREDITOCLIENTE;
                            }
                        }
                        else
                        {
                            iDiasCredito = 0;
                            strMensaje = "El Cliente no tiene activado Venta a Crédito!";
                        }
                    }
                }

                // A decision was reached: DiasCredito takes the chosen days and MensajeRespuesta
                // reads "¡Éxito!" with the opening mark, while the null path below uses "Éxito!"
                // without it, so callers comparing the text see two different strings.
                if (iDiasCredito != null)
                {
                    rdsDiasCreditoCliente.IdRespuesta = 0;
                    rdsDiasCreditoCliente.Mensaje = strMensaje;
                    rdsDiasCreditoCliente.DiasCredito = Convert.ToInt32(iDiasCredito);
                    rdsDiasCreditoCliente.MensajeRespuesta = "¡Éxito!";
                }
                else
                {
                    // No decision: 0 days, with Mensaje holding the notice from the credit data,
                    // or empty when the client was not found.
                    rdsDiasCreditoCliente.IdRespuesta = 0;
                    rdsDiasCreditoCliente.Mensaje = strMensaje;
                    rdsDiasCreditoCliente.DiasCredito = 0;
                    rdsDiasCreditoCliente.MensajeRespuesta = "Éxito!";
                }

            }
            catch (Exception ex)
            {
                // IdRespuesta stays 0 even here; the error shows only in MensajeRespuesta, built
                // from the exception message, the first result cell, the licence text and
                // idEmpresa joined by ", ". Mensaje is not assigned, so it stays null from the
                // parameterless constructor, and the exception also goes to Sql.RegistrarError.
                rdsDiasCreditoCliente.IdRespuesta = 0;
                rdsDiasCreditoCliente.MensajeRespuesta = ex.Message + ", " + strMensajeRespuesta + ", " + strLicenciaTransfer + ", " + idEmpresa.ToString();
                rdsDiasCreditoCliente.DiasCredito = 0;
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDiasCreditoCliente.cs");
            }

            return rdsDiasCreditoCliente;
        }

    }
}
