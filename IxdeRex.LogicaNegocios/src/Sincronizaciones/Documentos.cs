/*
 * Provides two lookups against CONTPAQi Comercial through the IdeaTransfer connector: mapping a
 * document type to its document-model enum, and reading a document's pending balance. Both methods
 * report failure only by returning a fallback value: Desconocido for the first, 0 for the second.
 * ObtenerSaldoDocumento first validates the company's connector, then runs a parameterized query
 * on admDocumentos. It logs problems through LNBitacoras instead of throwing.
 */
using IxdeRex.Entidades;
using IdeaTransferContPAQi;
using System;
using System.Data;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
    public static partial class Documentos
    {
        public static partial class Comercial
        {
            /// <summary>
            /// Devuelve el Documento Modelo de CONTPAQi relacionado con el TipoDocumentoComercial proporcionado.
            /// </summary>
            /// <param name="TipoDocumentoComercial">Tipo de Documento Comercial</param>
            public static EDocumentoModeloComercilPremium ObtenerIdDocumentoModelo(LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa, string TipoDocumentoComercial)
            {
                EResultado EResultadoOperacion = new EResultado();
                EResultadoOperacion.Info.Mensaje = "";
                EDocumentoModeloComercilPremium ETipoDocumentoComercial = EDocumentoModeloComercilPremium.Desconocido;

                // The connector returns its failures as data rather than exceptions, so each
                // branch below inspects the table's shape before reading any values.
                DataTable DTDatosTipoDocumentos = IdeaTransferContPAQi.Documentos.DameIdTipoTipoDocumentos(LicenciaIdeaTransferEmpresa, "", "", TipoDocumentoComercial, 60000);

                // Branches are checked in order. An error table is one named "Error" or whose
                // first column is "error" (any case), and whose first row also has an "Error"
                // column. Because && binds tighter than ||, the column-count check guards only the
                // column-name test.
                if (DTDatosTipoDocumentos == null)
                    EResultadoOperacion.Info.Mensaje = "Error en CONTPAQi Sync!";
                else if ((DTDatosTipoDocumentos.TableName == "Error" || DTDatosTipoDocumentos.Columns.Count > 0 && DTDatosTipoDocumentos.Columns[0].ColumnName.ToLower() == "error") && Utilerias.ValidaColumna(DTDatosTipoDocumentos.Rows[0], "Error"))//El método no encontró nada, detenemos la proceso.
                    EResultadoOperacion.Info.Mensaje = "Error en CONTPAQi Sync: " + DTDatosTipoDocumentos.Rows[0]["Error"].ToString() + "!";
                else if (DTDatosTipoDocumentos.Rows.Count == 0)
                    EResultadoOperacion.Info.Mensaje = "No se encontró un Registro de Concepto de Documento en CONTPAQi Comercial que está asociado a la Caja!";
                else if (DTDatosTipoDocumentos.Rows.Count == 1 && DTDatosTipoDocumentos.Rows[0][1].ToString() == "(Ninguno)")
                    EResultadoOperacion.Info.Mensaje = "Aviso: No hay Concepto Documento registrado en CONTPAQi Comercial para el IdConceptoDoctoCONTPAQ: " + TipoDocumentoComercial;
                else if (DTDatosTipoDocumentos.Rows.Count == 1 && Convert.ToInt32(DTDatosTipoDocumentos.Rows[0][0]) < 0)// Si hubo ERROR
                    EResultadoOperacion.Info.Mensaje = "Error en CONTPAQi Sync: " + DTDatosTipoDocumentos.Rows[0][1].ToString() + "!";
                else
                {
                    // TryParse also accepts numeric text, so "4" yields value 4 even if no member
                    // is named for it. On failure it sets the out value to the enum's zero value,
                    // which replaces the Desconocido set above.
                    Enum.TryParse(DTDatosTipoDocumentos.Rows[0]["CIDDOCUMENTODE"].ToString(), out ETipoDocumentoComercial);

                    EResultadoOperacion.Info.Mensaje = DTDatosTipoDocumentos.Rows[0]["CIDDOCUMENTODE"].ToString();
                    EResultadoOperacion.Exito = true;
                }

                // Every branch except the last leaves the result as Desconocido, and the messages
                // gathered in EResultadoOperacion are not returned.
                return ETipoDocumentoComercial;
            }

            /// <summary>
            /// Obtiene el Saldo del Documento relacionado con Factura
            /// </summary>
            public static decimal ObtenerSaldoDocumento(EToken Token, ESesion Sesion, LicenciaIdeaTransfer LicenciaIdeaTransferEmpresa, int IdDocumentoCONTPAQ)
            {
                // The balance stays 0 on every failure path, so callers cannot tell a failure from
                // a real zero balance.
                decimal dSaldo = 0.0M;
                try
                {
                    // This exception is thrown inside the try, so the catch below logs it and the
                    // method still returns 0.
                    if (Token == null || Sesion == null)
                        throw new ArgumentNullException((Token == null) ? "token" : "Sesión");

                    EEmpresa Empresa = LNEmpresa.ObtenerEmpresa(Token, Sesion, Sesion.IdEmpresa);
                    // The out parameter replaces whatever license the caller passed in, so the
                    // query below always uses the one validated here.
                    EResultadoConector ResultadoConector = LNConfiguracion.ValidarConexionTransfer(Token, Sesion, Empresa, out LicenciaIdeaTransferEmpresa, 0, 18);
                    if (ResultadoConector.Exito && String.IsNullOrEmpty(ResultadoConector.MensajeVersionMinima))//Solo entra aqui si hay conexion y cuenta con la versión mínima.
                    {
                        DataTable DTSaldo = Query.ObtenerDTDesdeQuery(LicenciaIdeaTransferEmpresa, @"SELECT CPENDIENTE FROM admDocumentos WHERE CIDDOCUMENTO = @IdDocumentoCONTPAQ", new Query.Parametro[] { new Query.Parametro("@IdDocumentoCONTPAQ", System.Data.SqlDbType.Int, IdDocumentoCONTPAQ) });
                        // Only a null table or one named "Error" is rejected here.
                        if (DTSaldo != null && DTSaldo.TableName != "Error")
                        {
                            // If no document matches, Rows[0] throws. The catch then logs the
                            // error and the method returns 0.
                            dSaldo = Convert.ToDecimal(DTSaldo.Rows[0]["CPENDIENTE"]);
                        }
                    }
                    else if (!String.IsNullOrEmpty(ResultadoConector.MensajeVersionMinima))
                    {
                        // A missing minimum version is logged separately from a failed connection,
                        // because a successful connection can still carry a version message.
                        LNBitacoras.RegistrarError(Token, Sesion, new Exception(ResultadoConector.MensajeVersionMinima), "Sincronizaciones.Documentos.ObtenerSaldoDocumento.cs");
                    }
                    else
                    {
                        LNBitacoras.RegistrarError(Token, Sesion, new Exception("No se pudo obtener el saldo del documento por problemas con el conector: " + ResultadoConector.MensajePruebaConexión), "Sincronizaciones.Documentos.ObtenerSaldoDocumento");
                    }
                }
                catch (Exception ex)
                {
                    // Catches all exceptions, including the argument check above, so no exception
                    // reaches the caller.
                    LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Documentos.ObtenerSaldoDocumento.cs");
                }
                return dSaldo;
            }


        }
    }
}
