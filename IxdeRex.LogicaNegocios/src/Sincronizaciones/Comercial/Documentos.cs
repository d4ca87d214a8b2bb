using IxdeRex.Entidades;
using IdeaTransferContPAQi;
using System;
using System.Data;
using System.Threading;

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Comercial
{
    public partial class Documentos : IDocumento
    {
        public CancellationTokenSource TokenCancelacion { get; set; }

        /// <summary>
        /// Constructor para la clase Documentos.
        /// </summary>
        public Documentos()
        {
            TokenCancelacion = new CancellationTokenSource();
        }

        /// <summary>
        /// Para obtener el identificador del modelo del documento en CONTPAQi Comercial Premium.
        /// </summary>
        /// <param name="LicenciaIdeaTransferEmpresa">La información de la instancia de Transfer del cliente y sus datos de acceso a la BD</param>
        /// <param name="TipoDocumentoComercial">El identificador del documento para el que se desea obtener el Id</param>
        /// <returns>El EDocumentoModeloComercilPremium para el documento solicitado</returns>
        /// <exception cref="Exception">Se arrojó una excepción de Sync</exception>
        /// <exception cref="Exception">Se arrojó una excepción general</exception>
        public static EDocumentoModeloComercilPremium ObtenerIdDocumentoModelo(LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa, string TipoDocumentoComercial)
        {
            EResultado Resultado = new EResultado();
            Resultado.Info.Mensaje = "";

            EDocumentoModeloComercilPremium EDocumentoModeloRetorno = EDocumentoModeloComercilPremium.Desconocido;
            // The connector call is given a 60000 timeout argument; the two empty strings are
            // passed as they stand. The result is a DataTable whose shape signals the outcome, so
            // the branches below test it in order.
            DataTable dtTipoDocumentos = IdeaTransferContPAQi.Documentos.DameIdTipoTipoDocumentos(LicenciaIdeaTransferEmpresa, "", "", TipoDocumentoComercial, 60000);
            if (dtTipoDocumentos == null)
                Resultado.Info.Mensaje = $"Error en Idea Sync!";
            else if ((dtTipoDocumentos.TableName == "Error" || (dtTipoDocumentos.Columns.Count > 0 && dtTipoDocumentos.Columns[0].ColumnName.ToLowerInvariant() == "error"))
                      && Utilerias.ValidaColumna(dtTipoDocumentos.Rows[0], "Error"))
                Resultado.Info.Mensaje = $"Error en Idea Sync: {dtTipoDocumentos.Rows[0]["Error"].ToString()}!";
            else if (dtTipoDocumentos.Rows.Count == 0)
                Resultado.Info.Mensaje = $"No se encontró un Registro de Concepto de Documento en CONTPAQi Comercial que está asociado a la Caja!";
            else if (dtTipoDocumentos.Rows.Count == 1 && dtTipoDocumentos.Rows[0][1].ToString() == "(Ninguno)")
                Resultado.Info.Mensaje = $"Aviso: No hay Concepto Documento registrado en CONTPAQi Comercial para el IdConceptoDoctoCONTPAQ: {TipoDocumentoComercial}";
            else if (dtTipoDocumentos.Rows.Count == 1 && Convert.ToInt32(dtTipoDocumentos.Rows[0][0]) < 0)
                Resultado.Info.Mensaje = $"Error en Idea Sync: {dtTipoDocumentos.Rows[0][1].ToString()}!";
            else
            {
                // TryParse failure leaves EDocumentoModeloRetorno at the default enum value, not
                // Desconocido, because the out parameter is overwritten either way.
                Enum.TryParse(dtTipoDocumentos.Rows[0]["CIDDOCUMENTODE"].ToString(), out EDocumentoModeloRetorno);
                Resultado.Info.Mensaje = $"{dtTipoDocumentos.Rows[0]["CIDDOCUMENTODE"]}";
                Resultado.Exito = true;
            }

            // Resultado is filled but never returned, so callers only see Desconocido on every
            // failure branch and cannot tell which one occurred.
            return EDocumentoModeloRetorno;
        }

        /// <summary>
        /// Método para obtener el saldo pendiente por cobrar del documento.
        /// </summary>
        /// <param name="Token">Token de acceso</param>
        /// <param name="Sesion">Información de la sesión</param>
        /// <param name="LicenciaIdeaTransferEmpresa">Información de la LicenciaIdeaTransfer para realizar consultas a la BD de la Empresa en Contpaqi</param>
        /// <param name="IdDocumentoCONTPAQ">Identificador del documento en CONTPAQi</param>
        public static decimal ObtenerSaldoDocumento(EToken Token, ESesion Sesion, LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa, int IdDocumentoCONTPAQ)
        {
            // Zero is returned on every failure path, so callers cannot tell an unpaid-off balance
            // of 0 from an error.
            decimal SaldoRetorno = 0;
            try
            {
                // This is thrown inside the try, so it is logged rather than propagated, and the
                // method still returns 0.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "token" : "Sesión");

                EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                // The incoming LicenciaIdeaTransferEmpresa is always replaced by this out
                // argument, so the value the caller passes is never used for the query.
                EResultadoConector resultadoConector = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out LicenciaIdeaTransferEmpresa, 0, 1);

                // A minimum-version message blocks the query even when the connection test
                // succeeded.
                if (resultadoConector.Exito && string.IsNullOrEmpty(resultadoConector.MensajeVersionMinima))
                {
                    // The id goes in as a typed SQL parameter instead of being formatted into the
                    // query text.
                    System.Data.DataTable dtSaldo = IdeaTransferContPAQi.Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, $@"SELECT CPENDIENTE FROM admDocumentos WHERE CIDDOCUMENTO = @IdDocumentoCONTPAQ",
                                                                                                   new Query.Parametro("@IdDocumentoCONTPAQ", System.Data.SqlDbType.Int, IdDocumentoCONTPAQ));
                    if (dtSaldo != null && dtSaldo.TableName != "Error")
                    {
                        // Only the first row is read; if the document id matches no row, Rows[0]
                        // throws and the catch logs it, leaving the result at 0.
                        SaldoRetorno = Convert.ToDecimal(dtSaldo.Rows[0]["CPENDIENTE"]);
                    }
                }
                else if (!string.IsNullOrEmpty(resultadoConector.MensajeVersionMinima))
                {
                    LNBitacoras.RegistrarError(Token, Sesion, new Exception(resultadoConector.MensajeVersionMinima), "Sincronizaciones.Documentos.ObtenerSaldoDocumento.cs");
                }
                else
                {
                    LNBitacoras.RegistrarError(Token, Sesion, new Exception($"No se pudo obtener el saldo del documento por problemas con el conector: {resultadoConector.MensajePruebaConexión}"), "Sincronizaciones.Documentos.ObtenerSaldoDocumento");
                }
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.ObtenerSaldoDocumento.cs");
            }
            return SaldoRetorno;
        }
    }
}
