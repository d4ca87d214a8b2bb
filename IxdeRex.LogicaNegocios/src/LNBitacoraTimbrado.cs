/*
 * Manages stamping-log records ("bitácora de timbrado") for CFDI documents. The methods check
 * Token and Sesion, call the data-access class BitacoraTimbrado, map the DataTable rows it returns
 * into EBitacoraTimbrado entities, and turn exceptions into EResultado messages or empty results,
 * logging unexpected errors through LNBitacoras. A record goes through three steps. Sellar crops
 * the XML, sets the addenda aside, adds the certificate and signs it. Timbrar or TimbrarV3 sends
 * the sealed text for a timbre, inserts it and reattaches the addenda. AsignarUUIDADocumento then
 * copies the UUID onto the source document. Each step updates the entity's flags in memory and
 * persists them through the MarcarComo methods.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Xsl;
using IxdeRex.Entidades;
using IxdeRex.LogicaNegocios.CFDI;
using IxdeRex.TimbradoV3;
using Newtonsoft;
using Newtonsoft.Json;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// The class is static and holds no state. Every method except BindFromXML takes the caller's
    /// EToken and ESesion, and the token supplies IdLicencia and IdUsuario to the data-access
    /// calls, so nothing carries over between calls except what reaches the database. Read methods
    /// return empty lists, empty tables or blank entities on failure instead of throwing. Update
    /// methods report through EResultado.Exito and Info. Sellar, Timbrar and TimbrarV3 let their
    /// errors escape to the caller as thrown objects.
    /// </summary>
    public static class LNBitacoraTimbrado
    {
        /// <summary>
        /// Regresa la bitácora timbrado
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion
        /// ResultadoEntidad: EBitacoraTimbrado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static List<EBitacoraTimbrado> ObtenerPendientesGenerarXML(EToken Token, ESesion Sesion)
        {
            // The list starts empty and is replaced only when the query returns at least one row.
            // Callers therefore get an empty list, never null, for null arguments, a null table,
            // zero rows or any exception. Only failures other than ArgumentNullException are
            // logged through LNBitacoras.RegistrarError, so a missing Token or Sesion is silent.
            var LisBitacoraTimbradoFiltrado = new List<EBitacoraTimbrado>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // The query takes no arguments, so no license, company or user from Token or
                // Sesion narrows the result here. Any selection of which records count as pending
                // happens in the data layer.
                var dtBitacoraTimbrado = BitacoraTimbrado.ObtenerBitacoraTimbradoPendientesGenerarXML();

                if (dtBitacoraTimbrado != null)
                    if (dtBitacoraTimbrado.Rows.Count > 0)
                        LisBitacoraTimbradoFiltrado = (from DataRow dr in dtBitacoraTimbrado.AsEnumerable()
                            select new EBitacoraTimbrado(dr)).ToList();
            }
            catch (ArgumentNullException)
            {
                LisBitacoraTimbradoFiltrado.Clear();
            }
            catch (Exception Ex)
            {
                LisBitacoraTimbradoFiltrado.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.ObtenerPendientesGenerarXML");
            }

            return LisBitacoraTimbradoFiltrado;
        }
        /// <summary>
        /// Regresa la bitácora timbrado
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion
        /// ResultadoEntidad: EBitacoraTimbrado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static List<EBitacoraTimbrado> ObtenerPendientesGenerarPDF(EToken Token, ESesion Sesion)
        {
            var LisBitacoraTimbradoFiltrado = new List<EBitacoraTimbrado>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // Same shape as the XML-pending query. Only the argument-free data-layer call
                // differs, so the rules on empty results, silent argument errors and logging are
                // the same.
                var dtBitacoraTimbrado = BitacoraTimbrado.ObtenerBitacoraTimbradoPendientesGenerarPDF();

                if (dtBitacoraTimbrado != null)
                    if (dtBitacoraTimbrado.Rows.Count > 0)
                        LisBitacoraTimbradoFiltrado = (from DataRow dr in dtBitacoraTimbrado.AsEnumerable()
                            select new EBitacoraTimbrado(dr)).ToList();
            }
            catch (ArgumentNullException)
            {
                LisBitacoraTimbradoFiltrado.Clear();
            }
            catch (Exception Ex)
            {
                LisBitacoraTimbradoFiltrado.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.ObtenerPendientesGenerarXML");
            }

            return LisBitacoraTimbradoFiltrado;
        }
        /// <summary>
        /// Regresa la bitácora timbrado
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion
        /// ResultadoEntidad: EBitacoraTimbrado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static List<EBitacoraTimbrado> ObtenerPendientesSelladoTimbrado(EToken Token, ESesion Sesion)
        {
            var LisBitacoraTimbradoFiltrado = new List<EBitacoraTimbrado>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // Returns the records the data layer considers waiting to be sealed or stamped.
                // The results from here are the entries Sellar and Timbrar are meant to receive,
                // with the same empty-list behavior on failure.
                var dtBitacoraTimbrado = BitacoraTimbrado.ObtenerBitacoraTimbradoPendientesSelladoTimbrado();

                if (dtBitacoraTimbrado != null)
                    if (dtBitacoraTimbrado.Rows.Count > 0)
                        LisBitacoraTimbradoFiltrado = (from DataRow dr in dtBitacoraTimbrado.AsEnumerable()
                            select new EBitacoraTimbrado(dr)).ToList();
            }
            catch (ArgumentNullException)
            {
                LisBitacoraTimbradoFiltrado.Clear();
            }
            catch (Exception Ex)
            {
                LisBitacoraTimbradoFiltrado.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.ObtenerPendientesSelladoTimbrado");
            }

            return LisBitacoraTimbradoFiltrado;
        }
        /// <summary>
        /// Regresa la bitácora timbrado
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion
        /// ResultadoEntidad: EBitacoraTimbrado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static List<EBitacoraTimbrado> ObtenerConPDFGenerado(EToken Token, ESesion Sesion, int? IdLicencia = null,
            int? IdEmpresa = null, bool IgNorarErrores = false,int? IdTipoDocumento = null, DateTime? FechaHoraInicio = null, DateTime? FechaHoraFin = null)
        {
            var LisBitacoraTimbradoFiltrado = new List<EBitacoraTimbrado>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // Every filter is optional and is passed to the data layer unchanged. A null
                // IdLicencia or IdEmpresa reaches it as null, because the token's own license is
                // not substituted for a missing value. IgNorarErrores defaults to false.
                var dtBitacoraTimbrado = BitacoraTimbrado.ObtenerBitacoraTimbradoConPdfGenerado(IdLicencia,IdEmpresa,IgNorarErrores,IdTipoDocumento,FechaHoraInicio,FechaHoraFin);

                if (dtBitacoraTimbrado != null)
                    if (dtBitacoraTimbrado.Rows.Count > 0)
                        LisBitacoraTimbradoFiltrado = (from DataRow dr in dtBitacoraTimbrado.AsEnumerable()
                            select new EBitacoraTimbrado(dr)).ToList();
            }
            catch (ArgumentNullException)
            {
                LisBitacoraTimbradoFiltrado.Clear();
            }
            catch (Exception Ex)
            {
                LisBitacoraTimbradoFiltrado.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.ObtenerConPDFGenerado");
            }

            return LisBitacoraTimbradoFiltrado;
        }
        /// <summary>
        /// Regresa la bitácora timbrado
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion
        /// ResultadoEntidad: EBitacoraTimbrado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static List<EBitacoraTimbrado> ObtenerPorEnviarCorreo(EToken Token, ESesion Sesion)
        {
            var LisBitacoraTimbradoFiltrado = new List<EBitacoraTimbrado>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // Same pattern for records awaiting e-mail. The query takes no arguments, so it is
                // not limited to the caller's license here.
                var dtBitacoraTimbrado = BitacoraTimbrado.ObtenerBitacoraTimbradoPorEnviarCorreo();

                if (dtBitacoraTimbrado != null)
                    if (dtBitacoraTimbrado.Rows.Count > 0)
                        LisBitacoraTimbradoFiltrado = (from DataRow dr in dtBitacoraTimbrado.AsEnumerable()
                            select new EBitacoraTimbrado(dr)).ToList();
            }
            catch (ArgumentNullException)
            {
                LisBitacoraTimbradoFiltrado.Clear();
            }
            catch (Exception Ex)
            {
                LisBitacoraTimbradoFiltrado.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.ObtenerPorEnviarCorreo");
            }

            return LisBitacoraTimbradoFiltrado;
        }
        /// <summary>
        /// Regresa la bitácora timbrado por cancelar
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion
        /// ResultadoEntidad: EBitacoraTimbrado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static List<EBitacoraTimbrado> ObtenerPorCancelar(EToken Token, ESesion Sesion)
        {
            var LisBitacoraTimbradoFiltrado = new List<EBitacoraTimbrado>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // Same pattern for records awaiting cancellation. An empty list means either
                // nothing is pending or the query failed; only the failure leaves an entry in the
                // error log.
                var dtBitacoraTimbrado = BitacoraTimbrado.ObtenerBitacoraTimbradoPorCancelar();

                if (dtBitacoraTimbrado != null)
                    if (dtBitacoraTimbrado.Rows.Count > 0)
                        LisBitacoraTimbradoFiltrado = (from DataRow dr in dtBitacoraTimbrado.AsEnumerable()
                            select new EBitacoraTimbrado(dr)).ToList();
            }
            catch (ArgumentNullException)
            {
                LisBitacoraTimbradoFiltrado.Clear();
            }
            catch (Exception Ex)
            {
                LisBitacoraTimbradoFiltrado.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.ObtenerPorCancelar");
            }

            return LisBitacoraTimbradoFiltrado;
        }




        /// <summary>
        /// Regresa la bitácora timbrado
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion
        /// ResultadoEntidad: EBitacoraTimbrado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EBitacoraTimbrado Obtener(EToken Token, ESesion Sesion, int IdBitacoraTimbrado)
        {
            // Starts as a blank entity and is returned unchanged when the id is unknown, the table
            // is null, the arguments are null or an error occurs. This overload therefore never
            // returns null, and callers must inspect the entity's fields to tell a miss from a
            // hit. Only the first row is used if the query returns several.
            var BitacoraTimbradoEntrada = new EBitacoraTimbrado();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                var dtBitacoraTimbrado = BitacoraTimbrado.ObtenerBitacoraTimbrado(IdBitacoraTimbrado);

                if (dtBitacoraTimbrado != null)
                    if (dtBitacoraTimbrado.Rows.Count > 0)
                        BitacoraTimbradoEntrada = new EBitacoraTimbrado(dtBitacoraTimbrado.Rows[0]);

            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.Obtener");
            }

            return BitacoraTimbradoEntrada;
        }


        /// <summary>
        /// Regresa la bitácora timbrado
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion
        /// ResultadoEntidad: EBitacoraTimbrado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EBitacoraTimbrado Obtener(EToken Token, ESesion Sesion, int IdDocumento,ETipoDocumentoPOS TipoDocumento)
        {
            var BitacoraTimbradoEntrada = new EBitacoraTimbrado();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // The lookup is keyed by Token.IdLicencia, the document id and the
                // ETipoDocumentoPOS value cast to int. The same IdDocumento under another license
                // or type is not matched, and the session's company plays no part.
                var dtBitacoraTimbrado = BitacoraTimbrado.ObtenerBitacoraTimbradoPorIdDocumento(Token.IdLicencia, IdDocumento,(int)TipoDocumento);

                if (dtBitacoraTimbrado != null)
                    if (dtBitacoraTimbrado.Rows.Count > 0)
                        BitacoraTimbradoEntrada = new EBitacoraTimbrado(dtBitacoraTimbrado.Rows[0]);

            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.Obtener");
            }

            return BitacoraTimbradoEntrada;
        }


        /// <summary>
        /// Regresa la bitácora timbrado DOCTO EXTRA
        /// FechaCreacion: 2/04/2019
        /// EntidadesEntrada: Token,Sesion
        /// ResultadoEntidad: EBitacoraTimbrado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EBitacoraTimbrado ObtenerDoctoExtra(EToken Token, ESesion Sesion, int IdDocumento, ETipoDocumentoPOS TipoDocumento)
        {
            var BitacoraTimbradoEntrada = new EBitacoraTimbrado();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // Same key and the same not-found and error rules as the Obtener overload by
                // document and type, but read through the DoctoExtra query. The error is logged
                // under the Obtener label.
                var dtBitacoraTimbrado = BitacoraTimbrado.ObtenerBitacoraTimbradoDoctoExtraPorIdDocumento(Token.IdLicencia, IdDocumento, (int)TipoDocumento);

                if (dtBitacoraTimbrado != null)
                    if (dtBitacoraTimbrado.Rows.Count > 0)
                        BitacoraTimbradoEntrada = new EBitacoraTimbrado(dtBitacoraTimbrado.Rows[0]);

            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.Obtener");
            }

            return BitacoraTimbradoEntrada;
        }

        /// <summary>
        /// Regresa la bitácora timbrado
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion
        /// ResultadoEntidad: EBitacoraTimbrado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static List<EBitacoraTimbrado> Obtener(EToken Token, ESesion Sesion, string NombreXML)
        {
            var LisBitacoraTimbradoFiltrado = new List<EBitacoraTimbrado>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // Looks up by XML file name with no license scoping taken from the token. Several
                // records can share a name, so a list is returned. An ArgumentNullException leaves
                // the list as the initial empty one.
                var dtBitacoraTimbrado = BitacoraTimbrado.ObtenerBitacoraTimbradoPorNombreXML(NombreXML);

                if (dtBitacoraTimbrado != null)
                    if (dtBitacoraTimbrado.Rows.Count > 0)
                        LisBitacoraTimbradoFiltrado = (from DataRow dr in dtBitacoraTimbrado.AsEnumerable()
                            select new EBitacoraTimbrado(dr)).ToList();
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.Obtener");
            }

            return LisBitacoraTimbradoFiltrado;
        }

        /// <summary>
        /// Regresa la bitácora timbrado
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion
        /// ResultadoEntidad: EBitacoraTimbrado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EBitacoraTimbrado Obtener(EToken Token, ESesion Sesion, ETipoDocumentoPOS TipoDocumento,
            string Serie, string Folio)
        {
            var BitacoraTimbradoEntrada = new EBitacoraTimbrado();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // Serie and Folio are scoped by both Token.IdLicencia and Sesion.IdEmpresa, so
                // this is the single-record lookup that depends on the session's company. Serie
                // and Folio are passed unchanged, including null or surrounding spaces.
                var dtBitacoraTimbrado = BitacoraTimbrado.ObtenerBitacoraTimbradoPorSerieFolio(Token.IdLicencia, Sesion.IdEmpresa, (int) TipoDocumento, Serie, Folio);

                if (dtBitacoraTimbrado != null)
                    if (dtBitacoraTimbrado.Rows.Count > 0)
                        BitacoraTimbradoEntrada = new EBitacoraTimbrado(dtBitacoraTimbrado.Rows[0]);

            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.Obtener");
            }

            return BitacoraTimbradoEntrada;
        }


        /// <summary>
        /// Agregar
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,BitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado Agregar(EToken Token, ESesion Sesion, EBitacoraTimbradoAgregar BitacoraTimbrado)
        {
            // Info.Mensaje collects validation text, and the method returns early with Exito false
            // if any was added. ArgumentNullException and InvalidOperationException set Estado to
            // ADVERTENCIA and carry their own message. Any other exception is logged and replaced
            // by a generic message.
            var ResultadoEntrada = new EResultado();

            try
            {
                // The null check names the first missing input in the order Token,
                // BitacoraTimbrado, Sesión. That name becomes Info.Mensaje through the
                // ArgumentNullException catch below.
                if (Token == null || Sesion == null || BitacoraTimbrado == null)
                    throw new ArgumentNullException(Token == null ? "Token" : BitacoraTimbrado == null ? "BitacoraTimbrado": "Sesión"); // Entrada no válida, se generará una excepción

                // TXT is trimmed before the blank test, so whitespace-only text adds the
                // validation message. A null TXT throws NullReferenceException at Trim and is
                // handled by the general catch, which logs it.
                if(string.IsNullOrWhiteSpace(BitacoraTimbrado.TXT.Trim()))
                {
                    ResultadoEntrada.Info.Mensaje = ResultadoEntrada.Info.Mensaje + "Txt no es válido.\n";
                }
                    

                // The ?. lets a null Mensaje count as blank. Any text appended above makes the
                // method return with Exito false, without touching the database and without
                // setting Estado.
                if (!string.IsNullOrWhiteSpace(ResultadoEntrada.Info.Mensaje?.ToString()))
                {
                    ResultadoEntrada.Exito = false;
                    return ResultadoEntrada;
                }

                // The insert returns a DataTable whose first row carries the new key. Token
                // supplies the license and user, while the company, document, type, text and file
                // data all come from the input entity, so the caller decides which company the
                // record belongs to.
                var dtResultado = IxdeRex.BitacoraTimbrado.AgregarBitacoraTimbradoRetDT(Token.IdLicencia, Token.IdUsuario, BitacoraTimbrado.IdEmpresa,
                    BitacoraTimbrado.IdDocumento, BitacoraTimbrado.IdTipoDocumento,BitacoraTimbrado.TXT, BitacoraTimbrado.NombreXML,
                    BitacoraTimbrado.RutaFormatoRTM, BitacoraTimbrado.EsDocumentoTimbrado, BitacoraTimbrado.Token,
                    BitacoraTimbrado.EsDocumentoTimbrado, BitacoraTimbrado.Serie, BitacoraTimbrado.Folio);

                if (dtResultado.Rows.Count > 0)
                {
                    ResultadoEntrada.Exito = true;
                    // The new key is written back into the caller's EBitacoraTimbradoAgregar so
                    // the same object can be used for follow-up calls. The operation log entry
                    // serializes that object with JsonConvert after the key is filled in, so the
                    // logged JSON includes the TXT and the new IdBitacoraTimbrado.
                    BitacoraTimbrado.IdBitacoraTimbrado = Convert.ToInt32(dtResultado.Rows[0]["IdBitacoraTimbrado"]);

                    //Registrar Bitácora de operaciones
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNBitacoraTimbrado.Agregar",
                        "El usuario :" + Token.IdUsuario + " agregó la bitácora timbrado:" + BitacoraTimbrado.NombreXML + "\n\n" +
                        JsonConvert.SerializeObject(BitacoraTimbrado));

                }
                else
                {
                    // A zero-row result counts as a failed insert and gets the generic message
                    // without logging. A null table instead throws on Rows and is handled by the
                    // general catch, which logs it.
                    ResultadoEntrada.Exito = false;
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al agregar la bitácora timbrado. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException ArgEx)
            {
                // Argument and invalid-operation errors are reported as ADVERTENCIA with their own
                // text and are not logged. No catch block sets Exito, so it keeps whatever value
                // it had when the exception occurred.
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.Agregar");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al agregar la bitácora timbrado. Consulte la bitácora de errores para más detalles.";
            }

            return ResultadoEntrada;
        }

        /// <summary>
        /// MarcarComoSellado
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,IdBitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado MarcarComoSellado(EToken Token, ESesion Sesion, int IdBitacoraTimbrado, bool Sellado)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // The database flag is written first, and its boolean result becomes Exito. The
                // flag can be set or cleared through Sellado.
                ResultadoEntrada.Exito = BitacoraTimbrado.MarcarComoSelladoBitacoraTimbrado(Token.IdUsuario, IdBitacoraTimbrado, Sellado);

                // ActualizarProceso then records that the record was sealed, together with the
                // server data from Utilerias.ObtenerDatosServidor. It runs whether or not the flag
                // update succeeded, and its own EResultado is discarded, so a failed note never
                // turns Exito false.
                ActualizarProceso(Token, Sesion, IdBitacoraTimbrado,
                    "Sellado Por:" +Environment.NewLine + Utilerias.ObtenerDatosServidor() + Environment.NewLine);

                if (!ResultadoEntrada.Exito)
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como sellado.";
            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.MarcarComoSellado");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como sellado.";
            }

            return ResultadoEntrada;
        }

        /// <summary>
        /// LimpiarErrores
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,IdBitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado LimpiarErroresPorTipo(EToken Token, ESesion Sesion, int IdBitacoraTimbrado,
            params TiposErrores[] ErroresALimpiar)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // Reads the current record through Obtener. If the record cannot be read, Obtener
                // returns a blank entity; with no ErroresServicio both counts below are 0, nothing
                // is written and the method reports success.
                var BitacoraTimbradoActual = Obtener(Token, Sesion, IdBitacoraTimbrado);

                // The counts are taken before filtering so the later comparison can tell whether
                // anything was removed. The ?. chain guards only a null entity or a null
                // ErroresServicio. A null list inside a non-null ErroresServicio throws at Count
                // and goes to the general catch.
                var LengthUsuario = BitacoraTimbradoActual?.ErroresServicio?.ErroresUsuario.Count ?? 0;
                var LengthInterno = BitacoraTimbradoActual?.ErroresServicio?.ErroresInternos.Count ?? 0;

                if (LengthUsuario > 0)
                {
                    // Keeps every error whose TipoError is not in ErroresALimpiar. Example: user
                    // errors of types A, B, B with ErroresALimpiar = {B} leave only A, so the user
                    // count goes from 3 to 1. An empty ErroresALimpiar keeps everything.
                    var ListErrorUsuario = BitacoraTimbradoActual.ErroresServicio.ErroresUsuario
                        .Where(E => !ErroresALimpiar.Contains(E.TipoError));

                    // Where is deferred, so ToList here is what actually runs the filter. The list
                    // on the entity is replaced rather than edited in place.
                    BitacoraTimbradoActual.ErroresServicio.ErroresUsuario = ListErrorUsuario.ToList();
                }

                if (LengthInterno > 0)
                {
                    var ListErrorInterno = BitacoraTimbradoActual.ErroresServicio.ErroresInternos
                        .Where(E => !ErroresALimpiar.Contains(E.TipoError));

                    BitacoraTimbradoActual.ErroresServicio.ErroresInternos = ListErrorInterno.ToList();
                }

                var LengthUsuarioNuevo = BitacoraTimbradoActual?.ErroresServicio?.ErroresUsuario.Count ?? 0;
                var LengthInternoNuevo = BitacoraTimbradoActual?.ErroresServicio?.ErroresInternos.Count ?? 0;

                // A write happens only if either count changed. Otherwise Exito is true with no
                // database call, which is also the outcome when ErroresALimpiar is empty or
                // matches nothing.
                if (LengthUsuario != LengthUsuarioNuevo || LengthInterno != LengthInternoNuevo)
                {
                    // Null and default-valued members are left out of the JSON, so the stored text
                    // holds only the populated fields of the errors that remain.
                    var SerializadorSetings = new JsonSerializerSettings();
                    SerializadorSetings.NullValueHandling = NullValueHandling.Ignore;
                    SerializadorSetings.DefaultValueHandling = DefaultValueHandling.Ignore;


                    // The remaining errors are stored both as JSON text and as one Int64 code from
                    // ErroresServicios.ToInt64. This goes through the same data-layer call
                    // ActualizarMensaje uses, so both values are written in one step.
                    ResultadoEntrada.Exito = BitacoraTimbrado.ActualizarMensajeBitacoraTimbrado(Token.IdUsuario, IdBitacoraTimbrado,
                        JsonConvert.SerializeObject(BitacoraTimbradoActual.ErroresServicio, SerializadorSetings),
                        ErroresServicios.ToInt64(BitacoraTimbradoActual.ErroresServicio));

                    if (!ResultadoEntrada.Exito)
                        ResultadoEntrada.Info.Mensaje = "Ocurrió un error al Limpiar los errores.";
                }
                else
                    ResultadoEntrada.Exito = true;

            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.MarcarComoSellado");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como sellado.";
            }

            return ResultadoEntrada;
        }

        /// <summary>
        /// MarcarComoTimbrado
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,IdBitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado MarcarComoTimbrado(EToken Token, ESesion Sesion, int IdBitacoraTimbrado, bool Timbrado,
            string UUID)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // UUID is passed through as given, including an empty string. Timbrar and
                // TimbrarV3 supply the UUID attribute of the inserted TimbreFiscalDigital, or an
                // empty string when the attribute is absent.
                ResultadoEntrada.Exito =
                    BitacoraTimbrado.MarcarComoTimbradoBitacoraTimbrado(Token.IdUsuario, IdBitacoraTimbrado, Timbrado,
                        UUID);

                // Same note pattern as MarcarComoSellado: the note is written even if the flag
                // update failed, and its result does not affect Exito.
                ActualizarProceso(Token, Sesion, IdBitacoraTimbrado,
                    "Timbrado Por:" + Environment.NewLine + Utilerias.ObtenerDatosServidor() + Environment.NewLine);

                if (!ResultadoEntrada.Exito)
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como Timbrado.";
            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.MarcarComoTimbrado");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como Timbrado.";
            }

            return ResultadoEntrada;
        }

        /// <summary>
        /// MarcarComoPDFGenerado
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,IdBitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado MarcarComoPDFGenerado(EToken Token, ESesion Sesion, int IdBitacoraTimbrado, bool PDFGenerado, string Mensaje)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // Mensaje is stored together with the PDF flag in one data-layer call. The process
                // note follows and does not affect Exito.
                ResultadoEntrada.Exito =
                    BitacoraTimbrado.MarcarComoPDFGeneradoBitacoraTimbrado(Token.IdUsuario, IdBitacoraTimbrado, PDFGenerado, Mensaje);

                ActualizarProceso(Token, Sesion, IdBitacoraTimbrado,
                    "PDF generado Por:" + Environment.NewLine + Utilerias.ObtenerDatosServidor() + Environment.NewLine);

                if (!ResultadoEntrada.Exito)
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como PDFGenerado.";
            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.MarcarComoPDFGenerado");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como PDFGenerado.";
            }

            return ResultadoEntrada;
        }

        /// <summary>
        /// MarcarComoUUIDAsignado
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,IdBitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado MarcarComoUUIDAsignado(EToken Token, ESesion Sesion, int IdBitacoraTimbrado, bool UUIDAsignado)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // Flag first, then a note with server data whose outcome is ignored, as in
                // MarcarComoSellado.
                ResultadoEntrada.Exito =
                    BitacoraTimbrado.MarcarComoUUIDAsignadoBitacoraTimbrado(Token.IdUsuario, IdBitacoraTimbrado, UUIDAsignado);

                ActualizarProceso(Token, Sesion, IdBitacoraTimbrado,
                    "UUID asignado Por:" + Environment.NewLine + Utilerias.ObtenerDatosServidor() + Environment.NewLine);

                if (!ResultadoEntrada.Exito)
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como UUIDAsignado.";
            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.MarcarComoUUIDAsignado");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como UUIDAsignado.";
            }

            return ResultadoEntrada;
        }

        /// <summary>
        /// MarcarComoXmlTimbrado
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,IdBitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado MarcarComoXmlTimbrado(EToken Token, ESesion Sesion, int IdBitacoraTimbrado, bool XmlTimbrado, string TextoXmlTimbrado)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                // Here the text is required. A null TextoXmlTimbrado is reported through the
                // ArgumentNullException catch under its parameter name, while an empty string is
                // accepted and stored.
                if (Token == null || Sesion == null || TextoXmlTimbrado == null)
                    throw new ArgumentNullException(Token == null ? "Token" : TextoXmlTimbrado == null ? "TextoXmlTimbrado" : "Sesión"); // Entrada no válida, se generará una excepción

                // The flag and the full final XML text are written in one call. Timbrar and
                // TimbrarV3 use the returned Exito to set XmlTimbrado on the entity, and only then
                // copy the text into TextoXmlTimbrado.
                ResultadoEntrada.Exito =
                    BitacoraTimbrado.MarcarComoXmlTimbradoBitacoraTimbrado(Token.IdUsuario, IdBitacoraTimbrado, XmlTimbrado, TextoXmlTimbrado);

                ActualizarProceso(Token, Sesion, IdBitacoraTimbrado,
                    "XML Completo Por:" + Environment.NewLine + Utilerias.ObtenerDatosServidor() + Environment.NewLine);

                if (!ResultadoEntrada.Exito)
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como XmlTimbrado.";
            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.MarcarComoXmlTimbrado");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como XmlTimbrado.";
            }

            return ResultadoEntrada;
        }

        /// <summary>
        /// MarcarComoEnvioCorreoSolicitado
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,IdBitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado MarcarComoEnvioCorreoSolicitado(EToken Token, ESesion Sesion, int IdBitacoraTimbrado, bool EnvioCorreoSolicitado)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // Writes only the flag; no process note is recorded here. EnvioCorreoManual makes
                // the same data-layer call with a fixed true and its own user id.
                ResultadoEntrada.Exito =
                    BitacoraTimbrado.MarcarComoEnvioCorreoSolicitadoBitacoraTimbrado(Token.IdUsuario, IdBitacoraTimbrado, EnvioCorreoSolicitado);

                if (!ResultadoEntrada.Exito)
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como EnvioCorreoSolicitado.";
            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.MarcarComoEnvioCorreoSolicitado");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como EnvioCorreoSolicitado.";
            }

            return ResultadoEntrada;
        }

        /// <summary>
        /// MarcarComoCorreoEnviado
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,IdBitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado MarcarComoCorreoEnviado(EToken Token, ESesion Sesion, int IdBitacoraTimbrado, bool CorreoEnviado)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // The flag is written first, then a note with server data whose result is
                // discarded, so Exito reflects only the flag write.
                ResultadoEntrada.Exito =
                    BitacoraTimbrado.MarcarComoCorreoEnviadoBitacoraTimbrado(Token.IdUsuario, IdBitacoraTimbrado, CorreoEnviado);

                ActualizarProceso(Token, Sesion, IdBitacoraTimbrado,
                    "Correo solicitado Por:" + Environment.NewLine + Utilerias.ObtenerDatosServidor() + Environment.NewLine);

                if (!ResultadoEntrada.Exito)
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como CorreoEnviado.";
            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.MarcarComoCorreoEnviado");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como CorreoEnviado.";
            }

            return ResultadoEntrada;
        }

        /// <summary>
        /// MarcarComoCancelacionSolicitada
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,IdBitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado MarcarComoCancelacionSolicitada(EToken Token, ESesion Sesion, int IdBitacoraTimbrado, bool CancelacionSolicitada)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // Cancellation flags follow the same flag-then-note pattern. The request and
                // acknowledgement XML are stored separately through
                // ActualizarTextoXmlSolicitudCancelacion and ActualizarTextoXmlAcuseCancelacion.
                ResultadoEntrada.Exito =
                    BitacoraTimbrado.MarcarComoCancelacionSolicitada(Token.IdUsuario, IdBitacoraTimbrado, CancelacionSolicitada);

                ActualizarProceso(Token, Sesion, IdBitacoraTimbrado,
                    "Cancelación solicitada Por:" + Environment.NewLine + Utilerias.ObtenerDatosServidor() + Environment.NewLine);

                if (!ResultadoEntrada.Exito)
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como CancelacionSolicitada.";
            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.MarcarComoCancelacionSolicitada");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como CancelacionSolicitada.";
            }

            return ResultadoEntrada;
        }

        /// <summary>
        /// MarcarComoCancelado
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,IdBitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado MarcarComoCancelado(EToken Token, ESesion Sesion, int IdBitacoraTimbrado, bool Cancelado)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // The cancelled flag is written, then the note, with no check that a cancellation
                // was requested first; any such rule would live in the data layer.
                ResultadoEntrada.Exito =
                    BitacoraTimbrado.MarcarComoCancelado(Token.IdUsuario, IdBitacoraTimbrado, Cancelado);

                ActualizarProceso(Token, Sesion, IdBitacoraTimbrado,
                    "Cancelado Por:" + Environment.NewLine + Utilerias.ObtenerDatosServidor() + Environment.NewLine);

                if (!ResultadoEntrada.Exito)
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como Cancelado.";
            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.MarcarComoCancelado");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como Cancelado.";
            }

            return ResultadoEntrada;
        }


        /// <summary>
        /// MarcarComoXMLGenerado
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,IdBitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado MarcarComoXMLGenerado(EToken Token, ESesion Sesion, int IdBitacoraTimbrado)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // This marker takes no boolean, so it can only set the generated state the data
                // layer assigns; it cannot clear it. A note with server data follows.
                ResultadoEntrada.Exito =
                    BitacoraTimbrado.MarcarComoXMLGeneradoBitacoraTimbrado(Token.IdUsuario, IdBitacoraTimbrado);

                ActualizarProceso(Token, Sesion, IdBitacoraTimbrado,
                    "XML Generado Por:" + Environment.NewLine + Utilerias.ObtenerDatosServidor() + Environment.NewLine);

                if (!ResultadoEntrada.Exito)
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como XML Generado.";
            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.MarcarComoXMLGenerado");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como XML Generado.";
            }

            return ResultadoEntrada;
        }

        /// <summary>
        /// MarcarComoXMLNoGeneradoParaDelphi
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,IdBitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado MarcarComoXMLNoGeneradoParaDelphi(EToken Token, ESesion Sesion, int IdBitacoraTimbrado)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // No process note is written for this marker, so the process text keeps whatever
                // it held before. A false result only sets the failure message.
                ResultadoEntrada.Exito =
                    BitacoraTimbrado.MarcarComoXMLNoGeneradoParaDelphi(Token.IdUsuario, IdBitacoraTimbrado);

                if (!ResultadoEntrada.Exito)
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como XML No Generado.";
            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.MarcarComoXMLNoGeneradoParaDelphi");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como XML No Generado.";
            }

            return ResultadoEntrada;
        }

        /// <summary>
        /// MarcarComoPDFNoGeneradoParaDelphi
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,IdBitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado MarcarComoPDFNoGeneradoParaDelphi(EToken Token, ESesion Sesion, int IdBitacoraTimbrado)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // Same as the XML not-generated marker but for the PDF stage: only the flag is
                // written and no note is recorded.
                ResultadoEntrada.Exito =
                    BitacoraTimbrado.MarcarComoPDFNoGeneradoParaDelphi(Token.IdUsuario, IdBitacoraTimbrado);

                if (!ResultadoEntrada.Exito)
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como PDF No Generado.";
            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.MarcarComoPDFNoGeneradoParaDelphi");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como PDF No Generado.";
            }

            return ResultadoEntrada;
        }

        /// <summary>
        /// MarcarComoPDFNoGeneradoParaIdeaFormato
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,IdBitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado MarcarComoPDFNoGeneradoParaIdeaFormato(EToken Token, ESesion Sesion, int IdBitacoraTimbrado)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // A separate PDF not-generated marker with its own data-layer call and the same
                // message and error handling as the previous one. It also records no note.
                ResultadoEntrada.Exito =
                    BitacoraTimbrado.MarcarComoPDFNoGeneradoParaIdeaFormato(Token.IdUsuario, IdBitacoraTimbrado);

                if (!ResultadoEntrada.Exito)
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como PDF No Generado.";
            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.MarcarComoPDFNoGeneradoParaDelphi");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al marcar el registro como PDF No Generado.";
            }

            return ResultadoEntrada;
        }


        /// <summary>
        /// ActualizarTextoXml
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,IdBitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado ActualizarTextoXml(EToken Token, ESesion Sesion, int IdBitacoraTimbrado, string TextoXml)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                // A null TextoXml is rejected before any write, but an empty string passes and is
                // stored. Sellar, Timbrar and TimbrarV3 call this to persist the rewritten
                // TextoXml, and the process note follows the write.
                if (Token == null || Sesion == null || TextoXml == null)
                    throw new ArgumentNullException(Token == null ? "Token" : TextoXml == null ? "TextoXml" : "Sesión"); // Entrada no válida, se generará una excepción

                ResultadoEntrada.Exito =
                    BitacoraTimbrado.ActualizarTextoXmlBitacoraTimbrado(Token.IdUsuario, IdBitacoraTimbrado, TextoXml);

                ActualizarProceso(Token, Sesion, IdBitacoraTimbrado,
                    "XML actualizado Por:" + Environment.NewLine + Utilerias.ObtenerDatosServidor() + Environment.NewLine);

                if (!ResultadoEntrada.Exito)
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al Actualizar el texto XML.";
            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.ActualizarTextoXml");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al Actualizar el texto XML.";
            }

            return ResultadoEntrada;
        }

        /// <summary>
        /// ActualizarTextoXmlSolicitudCancelacion
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,IdBitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado ActualizarTextoXmlSolicitudCancelacion(EToken Token, ESesion Sesion, int IdBitacoraTimbrado, string TextoXml)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // TextoXml is not checked for null here and goes to the data layer as given. No
                // process note is recorded for the cancellation-request text.
                ResultadoEntrada.Exito =
                    BitacoraTimbrado.ActualizarTextoXmlSolicitudCancelacion(Token.IdUsuario, IdBitacoraTimbrado, TextoXml);

                if (!ResultadoEntrada.Exito)
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al Actualizar el texto XML.";
            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.ActualizarTextoXml");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al Actualizar el texto XML.";
            }

            return ResultadoEntrada;
        }

        /// <summary>
        /// ActualizarTextoXmlAcuseCancelacion
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,IdBitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado ActualizarTextoXmlAcuseCancelacion(EToken Token, ESesion Sesion, int IdBitacoraTimbrado, string TextoXml)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // Stores the cancellation acknowledgement text with the same rules as the request
                // text: no null check on TextoXml and no process note.
                ResultadoEntrada.Exito =
                    BitacoraTimbrado.ActualizarTextoXmlAcuseCancelacion(Token.IdUsuario, IdBitacoraTimbrado, TextoXml);

                if (!ResultadoEntrada.Exito)
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al Actualizar el texto XML.";
            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.ActualizarTextoXml");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al Actualizar el texto XML.";
            }

            return ResultadoEntrada;
        }

        /// <summary>
        /// ActualizarAddenda
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,IdBitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado ActualizarAddenda(EToken Token, ESesion Sesion, int IdBitacoraTimbrado, string Addenda)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // Sellar calls this with the addenda it detached from the comprobante, formatted
                // through XElement, before the seal is computed. The addenda is thus kept apart
                // from the sealed text. The result is not checked by Sellar.
                ResultadoEntrada.Exito =
                    BitacoraTimbrado.ActualizarAddendaBitacoraTimbrado(Token.IdUsuario, IdBitacoraTimbrado, Addenda);

                if (!ResultadoEntrada.Exito)
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al Actualizar la Addenda.";
            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.ActualizarAddenda");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al Actualizar la Addenda.";
            }

            return ResultadoEntrada;
        }

        /// <summary>
        /// ActualizarMensaje
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,IdBitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado ActualizarMensaje(EToken Token, ESesion Sesion,
            int IdBitacoraTimbrado, string Mensaje)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // The second value is a numeric error code derived from Mensaje. Null or blank
                // text gives null; Éxito or Exito in any case gives 0; any other text gives
                // Convert.ToInt64(TiposErrores.None). Example: "éxito" becomes "ÉXITO" and stores
                // 0, "Timeout" stores the None value, and "  " stores null. Mensaje itself is
                // stored unchanged.
                ResultadoEntrada.Exito =
                    BitacoraTimbrado.ActualizarMensajeBitacoraTimbrado(Token.IdUsuario, IdBitacoraTimbrado, Mensaje,
                        (!string.IsNullOrWhiteSpace(Mensaje) ? ((("ÉXITO".Equals(Mensaje.ToUpperInvariant()) || ("EXITO".Equals(Mensaje.ToUpperInvariant()))) ? 0L : Convert.ToInt64(TiposErrores.None))) : (long?) null));

                if (!ResultadoEntrada.Exito)
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al Actualizar la Mensaje.";
            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.ActualizarMensaje");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al Actualizar la Mensaje.";
            }

            return ResultadoEntrada;
        }

        /// <summary>
        /// ActualizarProceso
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,IdBitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado ActualizarProceso(EToken Token, ESesion Sesion, int IdBitacoraTimbrado,
            string Proceso)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // This helper records the process notes for the MarcarComo methods, Reprocesar,
                // EnvioCorreoManual and the stamping methods. Whether the text is appended or
                // replaces the old note is decided by the data layer. A false result sets no
                // message, so only Exito tells the caller.
                ResultadoEntrada.Exito =
                    BitacoraTimbrado.ActualizarProceso(Token.IdUsuario, IdBitacoraTimbrado, Proceso);
            }
            catch (ArgumentNullException ArgEx)
            {
                // Argument and invalid-operation errors are not logged. Callers in this class
                // ignore the returned EResultado, so these messages are seen only by direct
                // callers.
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.ActualizarProceso");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al Actualizar el Proceso.";
            }

            return ResultadoEntrada;
        }

        /// <summary>
        /// ActualizarFechaHoraConsultaEstatus
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,IdBitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado ActualizarFechaHoraConsultaEstatus(EToken Token, ESesion Sesion, int IdBitacoraTimbrado,
            DateTime FechaHoraConsultaEstatus)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // The DateTime is passed unchanged, with no conversion of its Kind or time zone.
                ResultadoEntrada.Exito =
                    BitacoraTimbrado.ActualizarFechaHoraConsultaEstatus(Token.IdUsuario, IdBitacoraTimbrado, FechaHoraConsultaEstatus);

                if (!ResultadoEntrada.Exito)
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al Actualizar la FechaHoraConsultaEstatus.";
            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.ActualizarFechaHoraConsultaEstatus");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al Actualizar la FechaHoraConsultaEstatus.";
            }

            return ResultadoEntrada;
        }


        /// <summary>
        /// Reprocesar
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,IdBitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado Reprocesar(EToken Token, ESesion Sesion, int IdBitacoraTimbrado, string Txt)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // The new Txt goes to ReprocesarDocumentoBitacoraTimbrado without the blank check
                // Agregar applies. A process note with server data then follows, whatever the
                // result.
                ResultadoEntrada.Exito =
                    BitacoraTimbrado.ReprocesarDocumentoBitacoraTimbrado(Token.IdUsuario, IdBitacoraTimbrado, Txt);

                ActualizarProceso(Token, Sesion, IdBitacoraTimbrado,
                    "Reprocesado Por:" + Environment.NewLine + Utilerias.ObtenerDatosServidor() + Environment.NewLine);

                if (!ResultadoEntrada.Exito)
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al Reprocesar.";
            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.Reprocesar");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al Reprocesar.";
            }

            return ResultadoEntrada;
        }


        /// <summary>
        /// BindFromXML
        /// FechaCreacion: 29/03/2019
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static void BindFromXML(this EBitacoraTimbrado BitacoraTimbrado)
        {
            // A null entity is ignored without any signal. As an extension method it fills the
            // passed entity in place and returns nothing; callers check IsBindXML afterwards to
            // know whether the parse completed.
            if (BitacoraTimbrado == null)
                return;
            // Every exception is swallowed. A failure leaves the fields set before the failing
            // step with their new values and IsBindXML false. AsignarUUIDADocumento binds again on
            // each call while IsBindXML stays false.
            try
            {
                var xmlDoc = new XmlDocument();
                // The stamped text is parsed when it is non-empty; otherwise the working TextoXml
                // is used. If both are null or empty, LoadXml throws and no field is set.
                xmlDoc.LoadXml(!string.IsNullOrEmpty(BitacoraTimbrado.TextoXmlTimbrado)
                    ? BitacoraTimbrado.TextoXmlTimbrado
                    : BitacoraTimbrado.TextoXml);
                // Elements are found by their prefixed names, so the document must use the cfdi
                // prefix literally. A missing element gives null through the XmlNodeList indexer,
                // and the ?. chains below fall back to empty strings or "0".
                var nodoCep = xmlDoc.GetElementsByTagName("cfdi:Comprobante")?[0];
                var nodoEmisor = xmlDoc.GetElementsByTagName("cfdi:Emisor")?[0];
                var nodoReceptor = xmlDoc.GetElementsByTagName("cfdi:Receptor")?[0];

                //Datos Comprobante
                BitacoraTimbrado.VersionCFDi = nodoCep?.Attributes?["Version"]?.InnerText ?? "";
                // A missing Total becomes "0" and thus 0m. Convert.ToDecimal parses with the
                // current thread culture, so the decimal separator expected follows that culture.
                BitacoraTimbrado.ImporteTotal =
                    Convert.ToDecimal(nodoCep?.Attributes?["Total"]?.Value ?? "0");

                //Datos Receptor
                BitacoraTimbrado.RFCReceptor =
                    nodoReceptor?.Attributes?["Rfc"]?.Value ?? "";

                //Datos Emisor
                BitacoraTimbrado.RFCEmisor =
                    nodoEmisor?.Attributes?["Rfc"]?.Value ?? "";
                BitacoraTimbrado.ClaveRegimenFiscalEmisor =
                    nodoEmisor?.Attributes?["RegimenFiscal"]?.Value ?? "";
                BitacoraTimbrado.LugarExpedicion =
                    nodoCep?.Attributes?["LugarExpedicion"]?.Value ?? "";

                // Fecha is read without ?. guards, so a missing comprobante or Fecha attribute
                // throws here. The catch swallows it, IsBindXML stays false, and the fields
                // assigned above keep their values.
                BitacoraTimbrado.FechaHoraGeneracionCFDi =
                    Convert.ToDateTime(nodoCep.Attributes["Fecha"].Value);

                BitacoraTimbrado.SelloCFD =
                    nodoCep?.Attributes?["Sello"]?.Value ?? "";
                BitacoraTimbrado.Certificado =
                    nodoCep?.Attributes?["Certificado"]?.Value ?? "";

                // Serie and Folio are filled from Txt only when either is blank. They are taken
                // from the line that Utilerias.getLineBySubstring returns for the marker "0100|",
                // split on pipes. Example: "0100|T|A|123" gives Serie "A" and Folio "123". A line
                // with fewer than four fields throws IndexOutOfRangeException and ends the bind.
                if (string.IsNullOrWhiteSpace(BitacoraTimbrado.Serie) ||
                    string.IsNullOrWhiteSpace(BitacoraTimbrado.Folio))
                {
                    var LineaTipoCFD = Utilerias.getLineBySubstring(BitacoraTimbrado.Txt, "0100|").Split('|');
                    BitacoraTimbrado.Serie = LineaTipoCFD[2];
                    BitacoraTimbrado.Folio = LineaTipoCFD[3];
                }

                // The UUID is read only when none is stored yet and stamped text exists. A blank
                // UUID with no TextoXmlTimbrado stays blank.
                if (string.IsNullOrWhiteSpace(BitacoraTimbrado.UUID) &&
                    !string.IsNullOrEmpty(BitacoraTimbrado.TextoXmlTimbrado ))
                {
                    var nodoEleTimbrado = xmlDoc.GetElementsByTagName("tfd:TimbreFiscalDigital")?[0];
                    BitacoraTimbrado.UUID =
                        nodoEleTimbrado?.Attributes?["UUID"]?.Value ?? "";
                }

                // Set last, so it is true only when every step above completed without an
                // exception.
                BitacoraTimbrado.IsBindXML = true;
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// EnvioCorreoManual
        /// FechaCreacion: 10/04/2019
        /// EntidadesEntrada: Token,Sesion
        /// ResultadoEntidad: EResultado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static EResultado EnvioCorreoManual(EToken Token, ESesion Sesion, int idUsuario, EBitacoraTimbrado documentoBitacora, bool envioCorreoSolicitado)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // The flag write uses the idUsuario argument as the acting user, not
                // Token.IdUsuario, and always sets the flag to true. A null documentoBitacora
                // throws here, before anything is written.
                ResultadoEntrada.Exito =
                    BitacoraTimbrado.MarcarComoEnvioCorreoSolicitadoBitacoraTimbrado(idUsuario, documentoBitacora.IdBitacoraTimbrado, true);

                ActualizarProceso(Token, Sesion, documentoBitacora.IdBitacoraTimbrado,
                    "Correo re-solicitado Por:" + Environment.NewLine + Utilerias.ObtenerDatosServidor() + Environment.NewLine);

                if (!ResultadoEntrada.Exito)
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al Reprocesar.";

                // If any stored user or internal error is ClaveConexionInvalida or
                // DatosLicenciaInvalidos, the message is reset to Éxito, which ActualizarMensaje
                // stores with code 0. A null ErroresServicio throws here, after the flag and note
                // were already written, and the general catch logs it.
                if (documentoBitacora.ErroresServicio.ErroresUsuario.Any(E => E.TipoError == TiposErrores.ClaveConexionInvalida || E.TipoError == TiposErrores.DatosLicenciaInvalidos)
                    || documentoBitacora.ErroresServicio.ErroresInternos.Any(E => E.TipoError == TiposErrores.ClaveConexionInvalida || E.TipoError == TiposErrores.DatosLicenciaInvalidos))
                    ActualizarMensaje(Token, Sesion, documentoBitacora.IdBitacoraTimbrado, "Éxito");
            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.EnvioCorreoManual");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al enviar el correo.";
            }

            return ResultadoEntrada;
        }
        /// <summary>
        /// ObtenerDocumentosConUUIDAsignado
        /// FechaCreacion: 05/04/2019
        /// </summary>
        public static List<EBitacoraTimbrado> ObtenerDocumentosConUUIDAsignado(EToken Token, ESesion Sesion, ETipoDocumentoPOS tipoDocumentoPOS, int idEmpresa)
        {
            var dt = new DataTable();
            var LisBitacoraTimbradoFiltrado = new List<EBitacoraTimbrado>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // Scoped to Token.IdLicencia plus the given company and type; the session's
                // company is not used. The result is an empty list on any failure, and only errors
                // other than argument errors are logged.
                dt = BitacoraTimbrado.ObtenerDocumentosConUUIDAsignado(Token.IdLicencia, idEmpresa, (int)tipoDocumentoPOS);

                if (dt != null && dt.Rows.Count > 0)
                        LisBitacoraTimbradoFiltrado = (from DataRow dr in dt.AsEnumerable()
                            select new EBitacoraTimbrado(dr)).ToList();
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.ObtenerDocumentosConUUIDAsignado");
            }
            return LisBitacoraTimbradoFiltrado;
        }
        /// <summary>
        /// ObtenerDTDocumentosConErrorTimbrado
        /// FechaCreacion: 05/04/2019
        /// </summary>
        public static DataTable ObtenerDTDocumentosConErrorTimbrado(EToken Token, ESesion Sesion, ETipoDocumentoPOS tipoDocumentoPOS, int idEmpresa, DateTime fechaIni, DateTime fechaFin)
        {
            var dtbitacora = new DataTable();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // Returns the raw DataTable rather than entities. On failure the caller gets the
                // empty table created above, and a null from the data layer is passed through
                // unchanged.
                dtbitacora = BitacoraTimbrado.ObtenerDocumentosConErrorTimbrado(Token.IdLicencia, idEmpresa, (int)tipoDocumentoPOS, fechaIni, fechaFin);
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.ObtenerDTDocumentosConErrorTimbrado");
            }
            return dtbitacora;
        }

        /// <summary>
        /// Obtener
        /// FechaCreacion: 22/04/2019
        /// EntidadesEntrada: Token,Sesion
        /// ResultadoEntidad: EReporteBitacoraTimbrado
        /// ManejoErrores: Atrapa las excepciones de argumenos
        /// </summary>
        public static List<EReporteBitacoraTimbrado> Obtener(EToken Token, ESesion Sesion, DateTime FechaI, DateTime FechaF, bool esSuper)
        {
            var LisBitacoraTimbrado = new List<EReporteBitacoraTimbrado>();
            var dt = new DataTable();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                // esSuper chooses between the range query without a license argument and the one
                // limited to Token.IdLicencia. No check here decides who may pass true. The bounds
                // are passed unchanged, so whether they are inclusive depends on the data layer.
                if (esSuper == true)
                    dt = BitacoraTimbrado.ObtenerBitacoraTimbradoPorRangoFecha(FechaI, FechaF);
                else
                    dt = BitacoraTimbrado.ObtenerBitacoraTimbradoPorRangoFechaPorLicencia(FechaI, FechaF, Token.IdLicencia);

                if (dt != null)
                    if (dt.Rows.Count > 0)
                        LisBitacoraTimbrado = (from DataRow dr in dt.AsEnumerable()
                                               select new EReporteBitacoraTimbrado(dr)).ToList();

            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.Obtener");
            }

            return LisBitacoraTimbrado;
        }


        /// <summary>
        /// ObtenerDatosCancelacion
        /// FechaCreacion: 24/04/2019
        /// </summary>
        public static DataTable ObtenerDatosCancelacion(EToken Token, ESesion Sesion, int IdDocumento, ETipoDocumentoPOS TipoDocumento)
        {
            var dt = new DataTable();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // Keyed like the Obtener overload by document and type. It returns the raw table,
                // the empty table created above on failure, or a null passed through from the data
                // layer.
                dt = BitacoraTimbrado.ObtenerDatosCancelacionPorIdDocumento(Token.IdLicencia, IdDocumento, (int)TipoDocumento);
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.ObtenerDatosCancelacion");
            }
            return dt;
        }

        /// <summary>
        /// Copies the stamped UUID, or for REP the fiscal data, from a log entry onto its source
        /// document, choosing the target by TipoDocumento. The null check sits outside the try, so
        /// a null Token or Sesion throws ArgumentNullException to the caller. The try catches only
        /// that type, so errors from the lookups and updates propagate. A null entry returns R with
        /// an empty message.
        /// </summary>
        public static EResultado AsignarUUIDADocumento(EToken Token, ESesion Sesion,
            EBitacoraTimbrado BitacoraTimbrado, string PathXSL = "")
        {
            var R = new EResultado();
            // Starting from an empty string lets the later += build a message without a leading
            // "null" concern.
            R.Info.Mensaje = "";

            if (Token == null || Sesion == null)
                throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

            try
            {
                if (BitacoraTimbrado != null)
                {
                    // Exito starts true, so a stamped entry of a type with no branch below reports
                    // success without any update. Only Venta, Cotizacion, ReciboHonorario and REP
                    // have branches.
                    R.Exito = true;
                    // The UUID, Serie, Folio, Certificado and SelloCFD used below come from
                    // BindFromXML when the entry is not yet bound. A failed bind leaves them as
                    // they were, possibly blank, and they are still used.
                    if (!BitacoraTimbrado.IsBindXML)
                        BindFromXML(BitacoraTimbrado);

                    if (BitacoraTimbrado.Timbrado)
                    {
                        if (BitacoraTimbrado.TipoDocumento == ETipoDocumentoPOS.Venta)
                        {
                            // For a sale, the invoice is found from the document id and its
                            // IdFactura receives the UUID. The Cotizacion branch instead passes
                            // IdDocumento directly as the invoice id.
                            var F_Entrada = LNFacturas.ObtenerPorDocumento(Token, Sesion, BitacoraTimbrado.IdDocumento);
                            R.Exito = IxdeRex.Facturas.ActualizarUUIDFactura(Token.IdLicencia, Token.IdUsuario,
                                F_Entrada.IdFactura, BitacoraTimbrado.UUID);

                            //Validar licencia de lector code.
                            var EmpresaTemp = LNEmpresa.ObtenerEmpresa(Token, Sesion, BitacoraTimbrado.IdEmpresa);
                            // Only companies with a Sync license whose order is already marked as
                            // sent go on to the synchronization call. For every other company the
                            // invoice update alone decides Exito.
                            if (EmpresaTemp.TipoLicencia == ETipoLicencia.Sync)
                            {
                                //Obtener pedido
                                var PedidoTemp = LNPedido.ObtenerPedido(Token, Sesion, BitacoraTimbrado.IdDocumento);
                                if (PedidoTemp.EnviadoACONTPAQ)
                                {
                                    //Consumir número de detalles sin enviar. Si hay detalles sin enviar no enviras el UUID.
                                    var DetalleSinEnviar = IxdeRex.DetallePedido.NumeroDetallesSinEnviarComercial(
                                        Token.IdLicencia, Token.IdUsuario, BitacoraTimbrado.IdDocumento);

                                    var ResultTemp = new EResultado();

                                    // The synchronization call runs only when no order details are
                                    // pending. Otherwise the message names Serie and Folio and
                                    // ResultTemp stays a fresh EResultado, whose Exito and message
                                    // then feed the combination below.
                                    if (DetalleSinEnviar == 0)
                                        ResultTemp = IxdeRex.LogicaNegocios.Sincronizaciones.Comercial.Documentos.ActualizarUUID(
                                            Token, Sesion, ETipoDocumentoPOS.Venta, BitacoraTimbrado.IdDocumento);
                                    else
                                        R.Info.Mensaje = "El Documento " + BitacoraTimbrado.Serie + BitacoraTimbrado.Folio +
                                            " aún tiene detalles pendientes por enviar a Comercial.";

                                    R.Exito = ResultTemp.Exito && R.Exito;
                                    // Messages are joined with a leading space, so the final text
                                    // can start with a space when R.Info.Mensaje was empty.
                                    R.Info.Mensaje += " " + ResultTemp.Info.Mensaje;
                                }
                            }
                        }
                        else if (BitacoraTimbrado.TipoDocumento == ETipoDocumentoPOS.Cotizacion)
                        {
                            R.Exito = IxdeRex.Facturas.ActualizarUUIDFactura(Token.IdLicencia, Token.IdUsuario,
                                BitacoraTimbrado.IdDocumento, BitacoraTimbrado.UUID);
                        }
                        else if (BitacoraTimbrado.TipoDocumento == ETipoDocumentoPOS.ReciboHonorario)
                        {
                            // A fee receipt is looked up from the document id, and its own
                            // IdReciboHonorarios receives the UUID.
                            var RecHonorariosTemp = LNRecibosHonorarios.ObtenerPedidoRecibosHonorarios(Token, Sesion, BitacoraTimbrado.IdDocumento);
                            R.Exito = RecibosHonorarios.ActualizarUUIDReciboHonorario(
                                Token.IdLicencia, Token.IdUsuario,
                                RecHonorariosTemp.IdReciboHonorarios, BitacoraTimbrado.UUID);
                        }
                        else if (BitacoraTimbrado.TipoDocumento == ETipoDocumentoPOS.REP)
                        {
                            // For REP entries the stored value is the output of the PathXSL
                            // stylesheet over TextoXmlTimbrado, not just the UUID. Without a path
                            // the method fails with a message and nothing is written.
                            if (!string.IsNullOrWhiteSpace(PathXSL))
                            {
                                // The true argument enables XSLT debugging for this transform. The
                                // stylesheet's OutputSettings drive the XmlWriter, so its output
                                // method applies to the text captured.
                                var XSLTTemp = new XslCompiledTransform(true);
                                XSLTTemp.Load(PathXSL);
                                var TextoTempReady = "";
                                var TextoTemp = "";

                                using (var sw = new StringWriter())
                                {
                                    using (var wr = XmlWriter.Create(sw, XSLTTemp.OutputSettings))
                                    {
                                        // The stamped text is read as stored, without the pipe
                                        // replacement Sellar applies before its transform.
                                        var textreader = XmlReader.Create(new StringReader(BitacoraTimbrado.TextoXmlTimbrado));
                                        XSLTTemp.Transform(textreader, wr);
                                        TextoTempReady = sw.ToString();
                                        textreader.Dispose();
                                    }
                                }

                                TextoTemp = BitacoraTimbrado.Certificado;
                                var TextoTemp2 = BitacoraTimbrado.SelloCFD;

                                // The certificate, the transform output and the seal read by
                                // BindFromXML are written in one call, in the order Certificado,
                                // transformed text, SelloCFD.
                                R.Exito = RecepcionesPagos.ActualizarDatosFiscalesRecepcionPago(
                                    Token.IdLicencia, Token.IdUsuario,
                                    BitacoraTimbrado.IdDocumento, TextoTemp, TextoTempReady, TextoTemp2);
                            }
                            else
                            {
                                R.Exito = false;
                                R.Info.Mensaje = "Para REP´s se debe definir una ruta de XSL.";
                            }
                        }
                    }
                    else
                    {
                        // An entry not yet stamped fails with a message naming Serie and Folio,
                        // and no update is made.
                        R.Exito = false;
                        R.Info.Mensaje = "El Documento " + BitacoraTimbrado.Serie + BitacoraTimbrado.Folio + " aún no se timbra.";
                    }
                }
            }
            catch (ArgumentNullException) { }

            return R;
        }

        /// <summary>
        /// Sellar
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,BitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// </summary>
        public static EResultado Sellar(EToken Token, ESesion Sesion, EBitacoraTimbrado BitacoraTimbrado,
             byte[] binarioCER, byte[] binarioKEY, string ClavePrivada, string pathxsl)
        {
            // Seals the CFDI text in place: crops it, detaches the addenda, adds the certificate,
            // builds the original string through the XSLT at pathxsl, signs it and saves it. A
            // null or already sealed entry skips all work and returns Exito true. The
            // ErroresInternos and ErroresUsuario objects thrown below are not caught here.
            var R = new EResultado();

            if (BitacoraTimbrado != null && !BitacoraTimbrado.Sellado)
            {
                // Only text starting with an XML declaration is processed. Anything else is thrown
                // as an ErroresInternos of type ErrorXML1 whose Mensaje is the whole TextoXml.
                if (BitacoraTimbrado.TextoXml.StartsWith("<?xml", StringComparison.InvariantCultureIgnoreCase))
                {
                    var xmlcontarxml = false;

                    // StartsWith just matched with the same comparison, so POSI is 0. The constant
                    // 19 is the length of "</cfdi:Comprobante>", so Length ends just past the
                    // closing tag and any trailing text is cut. Example: a closing tag at index
                    // 500 gives Length 519. With no closing tag, IndexOf returns -1, Length
                    // becomes 18, and LoadXml then fails.
                    var POSI = BitacoraTimbrado.TextoXml.IndexOf("<?xml", StringComparison.InvariantCultureIgnoreCase);
                    var Length = BitacoraTimbrado.TextoXml.IndexOf("</cfdi:Comprobante>", StringComparison.InvariantCultureIgnoreCase) + 19 - POSI;
                    // Entities escaped twice, such as "&amp;quot;", are reduced to one level, so
                    // the parsed document shows the intended character and not a literal "&quot;".
                    BitacoraTimbrado.TextoXml = BitacoraTimbrado.TextoXml.Substring(POSI, Length)
                        .Replace("&amp;quot;", "&quot;")
                        .Replace("&amp;apos;", "&apos;")
                        .Replace("&amp;lt;", "&lt;")
                        .Replace("&amp;gt;", "&gt;");

                    // Parsing checks the cropped text. Malformed XML throws XmlException out of
                    // Sellar before anything is saved.
                    var XmlDoc = new XmlDocument();
                    XmlDoc.LoadXml(BitacoraTimbrado.TextoXml);

                    // The check uses the bound VersionCFDi. An entry not bound through BindFromXML
                    // has a blank version and skips this step.
                    if (BitacoraTimbrado.TipoDocumento == ETipoDocumentoPOS.Cotizacion
                        && BitacoraTimbrado.VersionCFDi == "3.3")  // QUITAR ESTE NODO YA QUE CAUSA UN PROBLEMA EN LA CADENA ORIGINAL
                    {
                        // Indexing [0] on an empty node list yields null, so a document without
                        // cfdi:Receptor leaves NodoReceptor null and the ?. keeps this step from
                        // throwing.
                        var NodoReceptor = XmlDoc.GetElementsByTagName("cfdi:Receptor")[0];
                        var NodoAtrReceptor = NodoReceptor?.Attributes["Nombre"];
                        if (NodoAtrReceptor != null)
                            NodoReceptor.Attributes.Remove(NodoAtrReceptor);
                    }

                    var nodoCep = XmlDoc.GetElementsByTagName("cfdi:Comprobante")[0];
                    // nodoAddenda is null when there is no addenda, which leaves TextoAddenda and
                    // the text untouched.
                    var nodoAddenda = XmlDoc.GetElementsByTagName("cfdi:Addenda")[0];

                    //ADDENDA SE ELIMINA PARA NO SER PROCESADA POR EL XSLT DE ORIGINAL
                    if (nodoAddenda != null)
                    {
                        // RemoveChild requires the addenda to be a direct child of the
                        // comprobante; one nested deeper makes it throw. The outer XML is
                        // formatted by XElement, saved through ActualizarAddenda and kept in
                        // TextoAddenda, so Timbrar can reattach it after stamping.
                        nodoCep.RemoveChild(nodoAddenda);
                        var Addenda = XElement.Parse(nodoAddenda.OuterXml).ToString();
                        ActualizarAddenda(Token, Sesion, BitacoraTimbrado.IdBitacoraTimbrado, Addenda);

                        using (var sw = new StringWriter())
                        {
                            using (var writer = XmlWriter.Create(sw))
                            {
                                XmlDoc.WriteTo(writer);
                                writer.Flush();
                                BitacoraTimbrado.TextoXml = sw.GetStringBuilder().ToString();
                            }
                        }

                        // TextoXml now lacks the addenda. The flag marks the text for saving at
                        // the end, but a throw before that point leaves the stored text unchanged.
                        xmlcontarxml = true;
                        BitacoraTimbrado.TextoAddenda = Addenda;
                    }

                    //CADENAORIGINAL

                    if (binarioCER != null && binarioKEY != null && !string.IsNullOrWhiteSpace(ClavePrivada))
                    {
                        // Reaching this call requires the certificate bytes, the key bytes and a
                        // non-blank password. Otherwise a CertificadoNoEncontrado user error is
                        // thrown, although ActualizarAddenda may already have stored the addenda.
                        var strCert = SelloDigital.Certificado(binarioCER);
                        // leerCER supplies the certificate number through its last out parameter.
                        // A false return raises a CertificadoInvalido internal error.
                        if (SelloDigital.leerCER(binarioCER, out _, out _, out _, out var serie))
                        {
                            // XmlAttributeCollection.Append replaces an attribute of the same
                            // name, so sealing again overwrites NoCertificado and Certificado
                            // instead of duplicating them. They are added before the transform, so
                            // the original string is computed with them.
                            XmlDoc.DocumentElement.Attributes.Append(XmlDoc.CreateAttribute("NoCertificado")).Value = serie;
                            XmlDoc.DocumentElement.Attributes.Append(XmlDoc.CreateAttribute("Certificado")).Value = strCert;
                            using (var sw = new StringWriter())
                            {
                                using (var writer = XmlWriter.Create(sw))
                                {
                                    XmlDoc.WriteTo(writer);
                                    writer.Flush();
                                    BitacoraTimbrado.TextoXml = sw.GetStringBuilder().ToString();
                                }
                            }
                            xmlcontarxml = true;

                            // The stylesheet at pathxsl is loaded on every call, with debugging
                            // off. A missing or invalid file throws out of Sellar before signing.
                            var XSLT = new XslCompiledTransform(false);
                            XSLT.Load(pathxsl);
                            var TextoTempReady = "";
                            using (var sw = new StringWriter())
                            {
                                using (var wr = XmlWriter.Create(sw, XSLT.OutputSettings))
                                {
                                    // Each pipe in the serialized document is replaced by the text
                                    // &amp;#124; before parsing. It therefore reaches the
                                    // transform as the literal characters &#124; rather than as a
                                    // bare pipe character.
                                    var textreader = XmlReader.Create(new StringReader(XmlDoc.OuterXml.Replace("|", "&amp;#124;")));
                                    XSLT.Transform(textreader, wr);
                                    TextoTempReady = sw.ToString();
                                }
                            }

                            // An empty or whitespace original string is treated as a failed
                            // transform and raises ErrorCadenaOriginal instead of signing empty
                            // text.
                            if (!string.IsNullOrWhiteSpace(TextoTempReady))
                            {
                                // The original string is signed with the key bytes and password.
                                // Sello is added only after the transform, so the seal is not part
                                // of the signed text.
                                var strSello = SelloDigital.Sellar(TextoTempReady, binarioKEY, ClavePrivada);
                                XmlDoc.DocumentElement.Attributes.Append(XmlDoc.CreateAttribute("Sello")).Value = strSello;
                                using (var sw = new StringWriter())
                                {
                                    using (var writer = XmlWriter.Create(sw))
                                    {
                                        XmlDoc.WriteTo(writer);
                                        writer.Flush();
                                        BitacoraTimbrado.TextoXml = sw.GetStringBuilder().ToString();
                                    }
                                }
                                xmlcontarxml = true;
                                // The in-memory Sellado flag follows the stored flag. If that
                                // write fails, the entity stays unsealed, yet the sealed TextoXml
                                // is still saved below and Exito is true.
                                if (MarcarComoSellado(Token, Sesion, BitacoraTimbrado.IdBitacoraTimbrado, true).Exito)
                                    BitacoraTimbrado.Sellado = true;
                            }
                            else
                                throw new ErroresInternos
                                {
                                    TipoError = TiposErrores.ErrorCadenaOriginal,
                                    Mensaje = "Error al generar la cadena original"
                                };
                        }
                        else
                            throw new ErroresInternos
                            {
                                TipoError = TiposErrores.CertificadoInvalido,
                                Mensaje = "Error en la digestión del certificado"
                            };
                    }
                    else
                        throw new ErroresUsuario { TipoError = TiposErrores.CertificadoNoEncontrado, Mensaje = "Faltan los certificados o la clave privada" };

                    // The only way here is through the successful sealing branch, which sets
                    // xmlcontarxml, so the sealed text is written back on every path that reaches
                    // this line.
                    if (xmlcontarxml)//Se actualiza el textoxml por que fue sellado.
                        ActualizarTextoXml(Token, Sesion, BitacoraTimbrado.IdBitacoraTimbrado, BitacoraTimbrado.TextoXml);

                }
                else
                    throw new ErroresInternos { TipoError = TiposErrores.ErrorXML1, Mensaje = BitacoraTimbrado.TextoXml };
            }

            // Exito is true on every normal return; failures surface only as thrown errors or as
            // an unset Sellado flag on the entity.
            R.Exito = true;

            return R;
        }

        /// <summary>
        /// Timbrar
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,BitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// </summary>
        public static EResultado Timbrar(EToken Token, ESesion Sesion, EBitacoraTimbrado BitacoraTimbrado,
            EConfiguracionCFDs ConfiguracionCFD, string IdentityID)
        {
            // Works in two stages guarded by the entity's flags, so a call resumes at whichever
            // stage is missing: getting the timbre, then building the final text with the addenda.
            // Null inputs or an unsealed entry skip everything and still return Exito true.
            // ErroresInternos and ErroresUsuario are thrown, not caught here.
            var R = new EResultado();

            if (Token != null && Sesion != null && BitacoraTimbrado != null && ConfiguracionCFD != null)
            {
                if (BitacoraTimbrado.Sellado && !BitacoraTimbrado.Timbrado)
                {
                    var XmlDoc = new XmlDocument();
                    // TextoXml must hold the sealed text Sellar produced. A parse failure throws
                    // before any service call.
                    XmlDoc.LoadXml(BitacoraTimbrado.TextoXml);

                    // The default xmlns attribute is removed from the comprobante before
                    // serializing. The rewritten TextoXml is saved only after a successful stamp.
                    var nodoCep = XmlDoc.GetElementsByTagName("cfdi:Comprobante")[0];
                    nodoCep.Attributes.RemoveNamedItem("xmlns");
                    using (var sw = new StringWriter())
                    {
                        using (var writer = XmlWriter.Create(sw))
                        {
                            XmlDoc.WriteTo(writer);
                            writer.Flush();
                            BitacoraTimbrado.TextoXml = sw.GetStringBuilder().ToString();
                        }
                    }

                    //Validar documento
                    var vResultado = LNDocumentos.EsTimbrable(Token, Sesion, BitacoraTimbrado.TipoDocumento,
                        BitacoraTimbrado.IdDocumento);

                    // Any answer from LNDocumentos.EsTimbrable other than Timbrable raises the
                    // cancelled-document user error without contacting the service.
                    if (vResultado == EDocumentoTimbrable.Timbrable)
                    {
                        string strTimbre;

                        // Test certificates get a local dummy timbre from
                        // LNXML.GenerarTimbreDummy. Otherwise the text goes to the stamp endpoint
                        // from Utilerias with the IdentityID token, the subscription key and
                        // NickName without @ as headers. Before posting, pipes become &amp;#124;,
                        // apostrophes become &apos;, and double-escaped entities lose one level;
                        // the stored TextoXml is not changed.
                        if (ConfiguracionCFD.CertificadosDePrueba)
                            strTimbre = LNXML.GenerarTimbreDummy(Token, Sesion, BitacoraTimbrado).OuterXml;
                        else
                            strTimbre = new WsBase().Post(Utilerias.UrlWebServiceISV + "stamp", BitacoraTimbrado.TextoXml.Replace("|", "&amp;#124;")
                                .Replace("'", "&apos;")
                                .Replace("&amp;quot;", "&quot;")
                                .Replace("&amp;apos;", "&apos;")
                                .Replace("&amp;lt;", "&lt;")
                                .Replace("&amp;gt;", "&gt;"), new WsParametro("token", IdentityID, EwsTipoParametro.Header),
                                    new WsParametro("Ocp-Apim-Subscription-Key", Utilerias.APIKeyTimbrado, EwsTipoParametro.Header),
                                    new WsParametro("licenseId", BitacoraTimbrado.NickName.Replace("@", ""), EwsTipoParametro.Header));

                        // The note is recorded once the request returns and before its content is
                        // checked, so a rejected stamp still leaves this note.
                        ActualizarProceso(Token, Sesion, BitacoraTimbrado.IdBitacoraTimbrado,
                            "Timbre solicitado Por:" + Environment.NewLine + Utilerias.ObtenerDatosServidor() + Environment.NewLine);

                        // Success is decided only by the reply containing tfd:TimbreFiscalDigital.
                        // Any other reply, including an error body, is thrown as ErrorWebService
                        // with the reply as its message.
                        if (strTimbre.Contains(@"tfd:TimbreFiscalDigital"))
                        {
                            // The live reply is unwrapped as a quoted string: the first and last
                            // characters are dropped and every backslash is removed. Example: the
                            // reply "<tfd:T a=\"1\"/>" becomes <tfd:T a="1"/>. The dummy timbre is
                            // already XML and skips this.
                            if (!ConfiguracionCFD.CertificadosDePrueba)
                                strTimbre = strTimbre.Substring(1, strTimbre.Length - 2).Replace(@"\", "");

                            var fragment = XmlDoc.CreateDocumentFragment();
                            // An existing cfdi:Complemento is reused. Otherwise a new element is
                            // created with namespace URI "cfdi", which serializes as
                            // xmlns:cfdi="cfdi" and is removed by the Replace below. AppendChild
                            // moves an existing complement to the end of the comprobante.
                            var EleComplementoC = XmlDoc.GetElementsByTagName("cfdi:Complemento")[0];
                            if (EleComplementoC == null)
                                EleComplementoC = XmlDoc.CreateNode(XmlNodeType.Element, "cfdi", "Complemento", "cfdi");
                            EleComplementoC.Attributes.RemoveNamedItem("xmlns:cfdi");
                            // Setting InnerXml parses the timbre in XmlDoc's context. Malformed
                            // timbre text throws here, after the note but before anything is
                            // saved.
                            fragment.InnerXml = strTimbre;
                            EleComplementoC.AppendChild(fragment);
                            nodoCep.AppendChild(EleComplementoC);
                            using (var sw = new StringWriter())
                            {
                                using (var writer = XmlWriter.Create(sw))
                                {
                                    XmlDoc.WriteTo(writer);
                                    writer.Flush();
                                    BitacoraTimbrado.TextoXml = sw.GetStringBuilder().ToString()
                                        .Replace("<cfdi:Complemento xmlns:cfdi=\"cfdi\">", "<cfdi:Complemento>");
                                }
                            }

                            // The stamped text is saved before the flag, so the timbre is stored
                            // even if marking it Timbrado fails. The UUID comes from the inserted
                            // element, or is empty when it has none.
                            ActualizarTextoXml(Token, Sesion, BitacoraTimbrado.IdBitacoraTimbrado, BitacoraTimbrado.TextoXml);

                            BitacoraTimbrado.Timbrado = MarcarComoTimbrado(Token, Sesion, BitacoraTimbrado.IdBitacoraTimbrado,
                                true,
                                XmlDoc?.GetElementsByTagName("tfd:TimbreFiscalDigital")?[0]?.Attributes?["UUID"]?.Value ??
                                "").Exito;
                        }
                        else
                            throw new ErroresInternos { TipoError = TiposErrores.ErrorWebService, Mensaje = strTimbre };
                    }
                    else
                        throw new ErroresUsuario
                        {
                            TipoError = TiposErrores.ErrorGenerico,
                            Mensaje = @"El documento se canceló, por lo que no se puede generar."
                        };
                }

                // This stage also runs for entries stamped on an earlier call. It rebuilds the
                // final XML from the stored TextoXml and the addenda Sellar kept in TextoAddenda.
                if (BitacoraTimbrado.Sellado && BitacoraTimbrado.Timbrado && !BitacoraTimbrado.XmlTimbrado)
                {
                    var xmlDocTimbrar = new XmlDocument();
                    // At this point TextoXml contains the complement with the timbre, from this
                    // call or a previous one.
                    xmlDocTimbrar.LoadXml(BitacoraTimbrado.TextoXml);
                    var xmlDocAddenda = new XmlDocument();
                    // A blank TextoAddenda means the document has no addenda. Otherwise it must
                    // hold parseable XML with a cfdi:Addenda element, or LoadXml or the InnerXml
                    // access below throws out of the method.
                    var TieneAddenda = !string.IsNullOrWhiteSpace(BitacoraTimbrado.TextoAddenda);
                    if (TieneAddenda)
                        xmlDocAddenda.LoadXml(BitacoraTimbrado.TextoAddenda);
                    var nodoCep = xmlDocTimbrar.GetElementsByTagName("cfdi:Comprobante")[0];
                    // With no addenda, xmlDocAddenda stays empty and nodoAddenda is null, but it
                    // is only read when TieneAddenda is true.
                    var nodoAddenda = xmlDocAddenda.GetElementsByTagName("cfdi:Addenda")[0];

                    var fragment = xmlDocTimbrar.CreateDocumentFragment();
                    // A new cfdi:Addenda element receives only the saved element's inner content
                    // and is appended as the comprobante's last child, after the complement.
                    var elemento = xmlDocTimbrar.CreateNode(XmlNodeType.Element, "cfdi", "Addenda", "cfdi");
                    elemento.Attributes.RemoveNamedItem("xmlns:cfdi");
                    if (TieneAddenda)
                    {
                        fragment.InnerXml = nodoAddenda.InnerXml;
                        elemento.AppendChild(fragment);
                        nodoCep.AppendChild(elemento);
                    }

                    // The full text with the addenda goes to MarcarComoXmlTimbrado. Only if that
                    // succeeds is TextoXmlTimbrado set, the addenda detached again in memory, and
                    // the message reset to Éxito, which ActualizarMensaje stores with code 0.
                    BitacoraTimbrado.XmlTimbrado =
                         MarcarComoXmlTimbrado(Token, Sesion, BitacoraTimbrado.IdBitacoraTimbrado, true,
                            xmlDocTimbrar.OuterXml).Exito;

                    if (BitacoraTimbrado.XmlTimbrado)
                    {
                        BitacoraTimbrado.TextoXmlTimbrado = xmlDocTimbrar.OuterXml;
                        if (TieneAddenda)
                            nodoCep.RemoveChild(elemento);
                        ActualizarMensaje(Token, Sesion, BitacoraTimbrado.IdBitacoraTimbrado, "Éxito");
                    }
                }
            }

            // Exito is true on every normal return; callers learn how far the entry got from
            // Timbrado and XmlTimbrado on the entity.
            R.Exito = true;
            return R;
        }

        /// <summary>
        /// TimbrarV3
        /// FechaCreacion: 29/03/2019
        /// EntidadesEntrada: Token,Sesion,BitacoraTimbrado
        /// ResultadoEntidad: EResultado
        /// </summary>
        public static EResultado TimbrarV3(EToken Token, ESesion Sesion, EBitacoraTimbrado BitacoraTimbrado,
            EConfiguracionCFDs ConfiguracionCFD, ConfigurationV3 ConfiguracionV3)
        {
            // Same two-stage flow and flag guards as Timbrar. Only the live stamping call differs:
            // it goes through an HttpClient with headers from ConfigurationV3 and expects a JSON
            // StampResult reply.
            var R = new EResultado();

            if (Token != null && Sesion != null && BitacoraTimbrado != null && ConfiguracionCFD != null)
            {
                if (BitacoraTimbrado.Sellado && !BitacoraTimbrado.Timbrado)
                {
                    var XmlDoc = new XmlDocument();
                    XmlDoc.LoadXml(BitacoraTimbrado.TextoXml);

                    var nodoCep = XmlDoc.GetElementsByTagName("cfdi:Comprobante")[0];
                    nodoCep.Attributes.RemoveNamedItem("xmlns");
                    using (var sw = new StringWriter())
                    {
                        using (var writer = XmlWriter.Create(sw))
                        {
                            XmlDoc.WriteTo(writer);
                            writer.Flush();
                            BitacoraTimbrado.TextoXml = sw.GetStringBuilder().ToString();
                        }
                    }

                    //Validar documento
                    var vResultado = LNDocumentos.EsTimbrable(Token, Sesion, BitacoraTimbrado.TipoDocumento,
                        BitacoraTimbrado.IdDocumento);

                    if (vResultado == EDocumentoTimbrable.Timbrable)
                    {
                        string strTimbre = "";

                        if (ConfiguracionCFD.CertificadosDePrueba)
                            strTimbre = LNXML.GenerarTimbreDummy(Token, Sesion, BitacoraTimbrado).OuterXml;
                        else
                        {
                            // A new HttpClient is created for each call and disposed once the
                            // reply has been read.
                            var client = new HttpClient();
                            var URL = "https://timbrado.example/stamp-isv-cloud/api/Stamp/Cfdi";

                            // Every header value comes from ConfiguracionV3. Unlike Timbrar, the
                            // license id and subscription key are not taken from the entity or
                            // Utilerias.
                            client.DefaultRequestHeaders.Add("x-product", ConfiguracionV3.XProduct);
                            client.DefaultRequestHeaders.Add("x-product-type", ConfiguracionV3.XProductType);
                            client.DefaultRequestHeaders.Add("x-product-version", ConfiguracionV3.XProductVersion);
                            client.DefaultRequestHeaders.Add("x-application-id", ConfiguracionV3.XApplicationId);
                            client.DefaultRequestHeaders.Add("X-License-Code", ConfiguracionV3.XLicenceCode);
                            client.DefaultRequestHeaders.Add("X-Service-Id", ConfiguracionV3.XServiceId);
                            client.DefaultRequestHeaders.Add("licenseId", ConfiguracionV3.LicenceId);
                            client.DefaultRequestHeaders.Add("Ocp-Apim-Subscription-Key", ConfiguracionV3.SubscriptionKey);

                            HttpResponseMessage response;
                            // The text gets the same escaping as in Timbrar and is sent as UTF-8
                            // bytes labelled application/json.
                            var XMLInput = BitacoraTimbrado.TextoXml.Replace("|", "&amp;#124;")
                                .Replace("'", "&apos;")
                                .Replace("&amp;quot;", "&quot;")
                                .Replace("&amp;apos;", "&apos;")
                                .Replace("&amp;lt;", "&lt;")
                                .Replace("&amp;gt;", "&gt;");

                            var arrayBytesPdf = Encoding.UTF8.GetBytes(XMLInput);

                            using (var content = new ByteArrayContent(arrayBytesPdf))
                            {
                                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                                // The POST is waited on through Result, so the calling thread
                                // blocks until the service replies. Transport failures escape the
                                // method as AggregateException.
                                response = client.PostAsync(URL, content).Result;
                            }

                            // A non-success status or a StampResult with Success false leaves
                            // strTimbre empty. The check below then throws ErrorWebService with an
                            // empty message, and the reply body is not kept.
                            if (response != null && response.IsSuccessStatusCode)
                            {
                                var result = response.Content.ReadAsStringAsync().Result;

                                var Stamp = JsonConvert.DeserializeObject<StampResult>(result);
                                if (Stamp.Success)
                                {
                                    strTimbre = Stamp.Result.Xml;
                                }
                            }

                            client.Dispose();
                        }

                        ActualizarProceso(Token, Sesion, BitacoraTimbrado.IdBitacoraTimbrado,
                            "Timbre solicitado Por:" + Environment.NewLine + Utilerias.ObtenerDatosServidor() + Environment.NewLine);

                        if (strTimbre.Contains(@"tfd:TimbreFiscalDigital"))
                        {
                            // Stamp.Result.Xml is unwrapped the same way as Timbrar's reply: the
                            // first and last characters are dropped and the backslashes removed.
                            if (!ConfiguracionCFD.CertificadosDePrueba)
                                strTimbre = strTimbre.Substring(1, strTimbre.Length - 2).Replace(@"\", "");

                            var fragment = XmlDoc.CreateDocumentFragment();
                            var EleComplementoC = XmlDoc.GetElementsByTagName("cfdi:Complemento")[0];
                            if (EleComplementoC == null)
                                EleComplementoC = XmlDoc.CreateNode(XmlNodeType.Element, "cfdi", "Complemento", "cfdi");
                            EleComplementoC.Attributes.RemoveNamedItem("xmlns:cfdi");
                            fragment.InnerXml = strTimbre;
                            EleComplementoC.AppendChild(fragment);
                            nodoCep.AppendChild(EleComplementoC);
                            using (var sw = new StringWriter())
                            {
                                using (var writer = XmlWriter.Create(sw))
                                {
                                    XmlDoc.WriteTo(writer);
                                    writer.Flush();
                                    BitacoraTimbrado.TextoXml = sw.GetStringBuilder().ToString()
                                        .Replace("<cfdi:Complemento xmlns:cfdi=\"cfdi\">", "<cfdi:Complemento>");
                                }
                            }

                            ActualizarTextoXml(Token, Sesion, BitacoraTimbrado.IdBitacoraTimbrado, BitacoraTimbrado.TextoXml);

                            BitacoraTimbrado.Timbrado = MarcarComoTimbrado(Token, Sesion, BitacoraTimbrado.IdBitacoraTimbrado,
                                true,
                                XmlDoc?.GetElementsByTagName("tfd:TimbreFiscalDigital")?[0]?.Attributes?["UUID"]?.Value ??
                                "").Exito;
                        }
                        else
                            throw new ErroresInternos { TipoError = TiposErrores.ErrorWebService, Mensaje = strTimbre };
                    }
                    else
                        throw new ErroresUsuario
                        {
                            TipoError = TiposErrores.ErrorGenerico,
                            Mensaje = @"El documento se canceló, por lo que no se puede generar."
                        };
                }

                // Identical to Timbrar's second stage: rebuild with the saved addenda, store
                // through MarcarComoXmlTimbrado, then reset the message to Éxito.
                if (BitacoraTimbrado.Sellado && BitacoraTimbrado.Timbrado && !BitacoraTimbrado.XmlTimbrado)
                {
                    var xmlDocTimbrar = new XmlDocument();
                    xmlDocTimbrar.LoadXml(BitacoraTimbrado.TextoXml);
                    var xmlDocAddenda = new XmlDocument();
                    var TieneAddenda = !string.IsNullOrWhiteSpace(BitacoraTimbrado.TextoAddenda);
                    if (TieneAddenda)
                        xmlDocAddenda.LoadXml(BitacoraTimbrado.TextoAddenda);
                    var nodoCep = xmlDocTimbrar.GetElementsByTagName("cfdi:Comprobante")[0];
                    var nodoAddenda = xmlDocAddenda.GetElementsByTagName("cfdi:Addenda")[0];

                    var fragment = xmlDocTimbrar.CreateDocumentFragment();
                    var elemento = xmlDocTimbrar.CreateNode(XmlNodeType.Element, "cfdi", "Addenda", "cfdi");
                    elemento.Attributes.RemoveNamedItem("xmlns:cfdi");
                    if (TieneAddenda)
                    {
                        fragment.InnerXml = nodoAddenda.InnerXml;
                        elemento.AppendChild(fragment);
                        nodoCep.AppendChild(elemento);
                    }

                    BitacoraTimbrado.XmlTimbrado =
                         MarcarComoXmlTimbrado(Token, Sesion, BitacoraTimbrado.IdBitacoraTimbrado, true,
                            xmlDocTimbrar.OuterXml).Exito;

                    if (BitacoraTimbrado.XmlTimbrado)
                    {
                        BitacoraTimbrado.TextoXmlTimbrado = xmlDocTimbrar.OuterXml;
                        if (TieneAddenda)
                            nodoCep.RemoveChild(elemento);
                        ActualizarMensaje(Token, Sesion, BitacoraTimbrado.IdBitacoraTimbrado, "Éxito");
                    }
                }
            }
            R.Exito = true;
            return R;
        }

        /// <summary>
        /// Both the check of EstadoDestino and the write happen inside
        /// BitacoraTimbrado.ValidaryActualizarEstadoProcesado. A false result gives a failure
        /// message that does not say which part failed, and no process note is recorded.
        /// </summary>
        public static EResultado ValidaryActualizarEstatusProcesado(EToken Token, ESesion Sesion, int IdBitacoraTimbrado,
            EstadoProcesado EstadoDestino)
        {
            var ResultadoEntrada = new EResultado();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión"); // Entrada no válida, se generará una excepción

                ResultadoEntrada.Exito =
                    BitacoraTimbrado.ValidaryActualizarEstadoProcesado(Token.IdUsuario, IdBitacoraTimbrado, EstadoDestino);

                if (!ResultadoEntrada.Exito)
                    ResultadoEntrada.Info.Mensaje = "Ocurrió un error al actualizar el EstadoProcesado del registro.";
            }
            catch (ArgumentNullException ArgEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = ArgEx.Message;
            }
            catch (InvalidOperationException IOEx)
            {
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = IOEx.Message;
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNBitacoraTimbrado.ActualizarEstatusProcesado");
                ResultadoEntrada.Info.Estado = EstadoEntidad.ADVERTENCIA;
                ResultadoEntrada.Info.Mensaje = "Ocurrió un error al actualizar el EstadoProcesado del registro..";
            }

            return ResultadoEntrada;
        }
    }
}
