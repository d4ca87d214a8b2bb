/*
 * Reads and creates notes attached to a route visit. The lookup maps each row to an entity and
 * returns an empty list on error. Creation checks the required ids and decodes the base64 photo,
 * or a data URI, before it binarizes it as JPG. It then inserts the note and stores the photo as a
 * binary linked to the new note id. Failures come back as an EResultado in Error state instead of
 * exceptions, and a success carries the new id as text.
 */
using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace IxdeRex.LogicaNegocios
{
    public static class LNNotasRutaVisita
    {
        /// <summary>
        /// Token is not null-checked, so a null Token throws inside the try; the error is logged
        /// and an empty list is returned. A query with no rows also gives an empty list.
        /// </summary>
        public static List<ENotasRutaVisita> ObtenerNotasRutaVisitaPorIdRutaVisita(EToken Token, ESesion Sesion, int IdRutaVisita)
        {
            List<ENotasRutaVisita> lstNotaRV = new List<ENotasRutaVisita>();
            try
            {
                DataTable dt = NotasRutaVisita.ObtenerNotasRutaVisitaPorRutaVisita(Token.IdLicencia, Token.IdUsuario, IdRutaVisita);

                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow item in dt.Rows)
                        lstNotaRV.Add(new ENotasRutaVisita(item));
                }
            }
            catch (Exception excepcion)
            {
                // Clearing drops rows mapped before the failure, so callers never see a partial
                // list.
                lstNotaRV.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, excepcion, "LNNotasRutaVisita.cs");
            }
            return lstNotaRV;
        }
        public static EResultado AgregarNotaRutaVisitaRetId(EToken Token, ESesion Sesion, ENotasRutaVisitaAgregar NotaRutaVisita)
        {
            EResultado resultado = new EResultado();
            //Validaciones Campos:
            string msjError = ""; int notaRutaVisitaRetId = 0;
            DataTable dt_Foto = new DataTable();

            try
            {
                #region Validaciones

                Type t = NotaRutaVisita.GetType();
                var Propiedades = typeof(ENotasRutaVisitaAgregar).GetProperties();
                // Each property name is turned into a display name by putting a space before each
                // capital; for example, IdRutaVisita becomes "Id Ruta Visita".
                foreach (PropertyInfo prop in Propiedades)
                {
                    //Obtener nombre del campo:
                    string ColumnName = Regex.Replace(prop.Name.Split('.').Last(), "([A-Z])", " $1", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500)).Trim();
                    //Validar solamente numeros
                    if (prop.GetType() == typeof(int) || prop.GetType() == typeof(decimal))
                    {
                        Regex Letras = new Regex(@"^(\d+)$",RegexOptions.None, TimeSpan.FromMilliseconds(500));
                        if (!Letras.IsMatch(prop.GetValue(t).ToString()))
                        {
                            msjError = msjError + "El campo " + ColumnName + " solamente admite valores numéricos"; 
                        }
                    }


                    
                }

                // A zero counts as missing. Both checks append their text, so one response can
                // report both missing fields, each followed by a newline.
                if (NotaRutaVisita.IdRutaVisita == 0)
                {
                    msjError += "El campo IdRutaVisita es obligatorio\n"; ;
                }
                if (NotaRutaVisita.IdTipoNotaRutaVisita == 0)
                {
                    msjError += "El campo IdTipoNotaRutaVisita es obligatorio\n" ;
                }

                #endregion

                // Any validation text blocks the save, and that text is returned as the message.
                if (msjError == "")
                {
                    string idRutaVisita = NotaRutaVisita.IdRutaVisita.ToString();
                    // A null Foto throws here and is reported through the catch block with the
                    // exception's message.
                    string foto = NotaRutaVisita.Foto.ToString();
                    // Given a data URI such as "data:image/png;base64,AAAA", only the part after
                    // the first comma, "AAAA", is kept. Plain base64 text passes through
                    // unchanged.
                    if (foto.Contains("data:image/"))
                        foto = Regex.Match(foto, "data:image/(?<type>.+?),(?<data>.+)", RegexOptions.None, TimeSpan.FromMilliseconds(500)).Groups["data"].Value;
                    // Decoding and binarizing come before the insert, so malformed base64 fails
                    // before any note row is written.
                    byte[] bytesFoto = Convert.FromBase64String(foto);
                    byte[] bytesFotoBinarizada = Utilerias.BinarizarImg(bytesFoto, "jpg");

                    // The photo argument is an empty string here; the image is stored separately
                    // in the next step.
                    notaRutaVisitaRetId = NotasRutaVisita.AgregarNotaRutaVisitaRetId(Token.IdLicencia, Token.IdUsuario, NotaRutaVisita.IdRutaVisita, NotaRutaVisita.IdTipoNotaRutaVisita, NotaRutaVisita.Nota, "");
                    if (notaRutaVisitaRetId > 0)
                    {
                        // The binary is keyed by the new note id, with the route visit id as text.
                        // If this step fails, the inserted note is not removed here and the result
                        // is Error.
                        if (LNBinariosNotasRutasVisitas.AgregarBinarioNotaRutaVisita(Token, Sesion, notaRutaVisitaRetId, bytesFotoBinarizada, 1, idRutaVisita, "jpg").Exito)
                        {
                            resultado.Exito = true;
                            resultado.Info.Estado = EstadoEntidad.Correcto;
                            // On success the message carries the new note id as text, for example
                            // "57".
                            resultado.Info.Mensaje = notaRutaVisitaRetId.ToString();
                        }
                        else
                        {
                            resultado.Exito = false;
                            resultado.Info.Estado = EstadoEntidad.Error;
                            resultado.Info.Mensaje = "Ocurrio un error al guardar el binario de ruta visita";
                        }
                    }
                    else
                    {
                       
                            // msjError is always empty on this path, so a non-positive id gives
                            // the Error state with an empty message.
                            resultado.Exito = false;
                            resultado.Info.Estado = EstadoEntidad.Error;
                            resultado.Info.Mensaje = msjError;
                       
                    }
                }
                else
                {
                    resultado.Exito = false;
                    resultado.Info.Estado = EstadoEntidad.Error;
                    resultado.Info.Mensaje = msjError;
                }
            }
            catch (Exception excepcion)
            {
                resultado.Exito = false;
                resultado.Info.Estado = EstadoEntidad.Error;
                // The raw exception message goes back to the caller, and the exception is also
                // logged.
                resultado.Info.Mensaje = excepcion.Message;
                LNBitacoras.RegistrarError(Token, Sesion, excepcion, "LNNotasRutaVisita.cs");
            }

            return resultado;
        }
    }
}
