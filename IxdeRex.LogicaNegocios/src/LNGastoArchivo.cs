/*
 * Stores a file attached to an existing expense and lists the files attached to one expense.
 * Adding checks the required fields and the extension, confirms the expense exists for the token's
 * license and user, and decodes the Base64 content, which may be wrapped in a data URI. It then
 * picks a binary type from the extension, creates the attachment row, and hands the bytes to
 * LNBinariosGastosArchivos together with that row's id. Results come back in an EResultado, with
 * the new attachment id as text in Mensaje on success. Exceptions are logged through LNBitacoras
 * and their message is returned.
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
    public static class LNGastoArchivo
    {
        /// <summary>
        /// The checks run in a fixed order: required fields, refused extension, unknown expense,
        /// then the row insert and the binary save. Each failure ends with Exito false and its own
        /// message, and nothing is written before the expense has been confirmed and the content
        /// decoded.
        /// </summary>
        public static EResultado AgregarGastoArchivo(EToken Token, ESesion Sesion, EGastoArchivoAgregar GastoArchivo)
        {
            EResultado ROperacion = new EResultado();
            string mensaje = "";

            try
            {
                Type gastoType = GastoArchivo.GetType();

                PropertyInfo[] props = typeof(EGastoArchivoAgregar).GetProperties(BindingFlags.Public);

                foreach (PropertyInfo prop in props)
                {
                    string nameProp = Regex.Replace((prop.Name.Split('.').Last()), "([A-Z])", " $1", RegexOptions.Compiled, System.TimeSpan.FromMilliseconds(500)).Trim();
                    Regex numeros = new Regex(@"^(\d+)$", RegexOptions.None, System.TimeSpan.FromMilliseconds(500));

                    //Si el campo tiene el tipo de dato numerico se valida que el campo este constituido SOLO por datos numericos, incluyendo el enter y tab 
                    if ((prop.GetType() == typeof(int) || prop.GetType() == typeof(decimal)) && numeros.IsMatch(prop.GetValue(gastoType).ToString()) == false)
                    {
                        mensaje += "El campo " + nameProp + " solamente admite valores numéricos";
                    }
                }

                // All four checks run, so the message lists every missing field at once. An
                // IdGasto of 0 counts as missing. The string checks use IsNullOrEmpty, so a value
                // of only spaces passes here.
                if (GastoArchivo.IdGasto == 0) mensaje += "El campo IdGasto es obligatorio" + "\n";
                if (string.IsNullOrEmpty(GastoArchivo.Archivo)) mensaje += "El campo Archivo es obligatorio" + "\n";
                if (string.IsNullOrEmpty(GastoArchivo.ExtensionArchivo)) mensaje += "El campo ExtensionArchivo es obligatorio" + "\n";
                if (string.IsNullOrEmpty(GastoArchivo.NombreArchivo)) mensaje += "El campo NombreArchivo es obligatorio" + "\n";

                if (mensaje == "")
                {

                    // Only exe, iso and apk are refused. The comparison goes through ToLower and
                    // drops a leading dot, so "EXE" and ".exe" are refused too. Any other extension
                    // continues, including ones that have no case in the switch below.
                    string extension = GastoArchivo.ExtensionArchivo.ToLower().TrimStart('.');
                    if ((extension != "exe") && (extension != "iso") && (extension != "apk"))
                    {
                        // The expense must exist for this license and user. Zero rows ends with
                        // "El idGasto no es válido" before any decoding or writing.
                        DataTable dGasto = Gastos.ObtenerGasto(
                        Token.IdLicencia,
                        Token.IdUsuario,
                        GastoArchivo.IdGasto);

                        if (dGasto.Rows.Count > 0)
                        {

                            string archivo = GastoArchivo.Archivo.ToString();
                            DataTable dGastoArchivo = GastosArchivos.ObtenerGastosArchivosPorGasto(
                            Token.IdLicencia,
                            Token.IdUsuario,
                            GastoArchivo.IdGasto);

                            if (archivo.Contains("data:") == true)
                            {
                                // For "data:image/png;base64,QUJD", the lazy groups stop at the
                                // first '/' and the first ',', so the data group is "QUJD".
                                // Content without the "data:" prefix is used as it stands.
                                archivo = Regex.Match(archivo, @"data:(?<type>.+?)/(?<extension>.+?),(?<data>.+)", RegexOptions.None, System.TimeSpan.FromMilliseconds(500)).Groups["data"].Value;
                            }
                            // Text that is not valid Base64 throws here. The catch below then
                            // returns the exception message, and no row has been created yet.
                            byte[] ArchivoBytes = Convert.FromBase64String(archivo);
                            byte[] ArchivoBytesArchivo = null;

                            //Si el archivo a insertar es una imagen, el binario se grabara como fotografia, si se graba en un formato no definido, el binario se grabara con el tipo por defecto
                            int Tipo = 10;

                            // Matching ignores case through ToLower, but the leading dot is not
                            // dropped here. A value of ".png" therefore reaches the default case,
                            // keeps Tipo 10 and skips image processing.
                            switch (GastoArchivo.ExtensionArchivo.ToLower())
                            {
                                case "jpg":
                                case "jpeg":
                                case "png":
                                case "gif":
                                case "ico":
                                    Tipo = (int)TiposBinarios.Imagen;
                                    // Only the image cases set ArchivoBytesArchivo, so only images
                                    // are stored as the output of BinarizarImg.
                                    ArchivoBytesArchivo = Utilerias.BinarizarImg(ArchivoBytes, GastoArchivo.ExtensionArchivo);
                                    break;
                                case "xls":
                                case "xlsx":
                                    Tipo = (int)TiposBinarios.Excel;
                                    break;
                                case "doc":
                                case "docx":
                                    Tipo = (int)TiposBinarios.Word;
                                    break;
                                case "xml":
                                    Tipo = (int)TiposBinarios.Xml;
                                    break;
                                case "pdf":
                                    Tipo = (int)TiposBinarios.PDF;
                                    break;
                                default:
                                    Tipo = 10;
                                    break;
                            }

                            // The attachment row is inserted first, with two empty strings, so
                            // that its id exists before the binary is saved. The binary call then
                            // links the bytes to both IdGasto and this id.
                            int idGastoArchivo = GastosArchivos.AgregarGastoArchivoRetId(
                            Token.IdLicencia,
                            Token.IdUsuario,
                            GastoArchivo.IdGasto,
                            "",
                            "");

                            if (idGastoArchivo > 0)
                            {
                                // Sends the processed image bytes when they were produced, and
                                // otherwise the raw decoded bytes. The chosen Tipo, the name and
                                // the extension go along exactly as received.
                                EResultado resBinGastosArchivos = LNBinariosGastosArchivos.AgregarBinarioGastosArchivos(
                                    Token, Sesion,
                                    GastoArchivo.IdGasto,
                                    ArchivoBytesArchivo != null ? ArchivoBytesArchivo : ArchivoBytes,
                                    Tipo,
                                    GastoArchivo.NombreArchivo,
                                    GastoArchivo.ExtensionArchivo,
                                    idGastoArchivo);

                                // On success, Mensaje carries idGastoArchivo as text for the
                                // caller.
                                if (resBinGastosArchivos.Exito == true)
                                {
                                    ROperacion.Exito = true;
                                    ROperacion.Info.Estado = EstadoEntidad.Correcto;
                                    ROperacion.Info.Mensaje = idGastoArchivo.ToString();
                                }
                                else
                                {
                                    ROperacion.Exito = false;
                                    ROperacion.Info.Estado = EstadoEntidad.Error;
                                    ROperacion.Info.Mensaje = "Ocurrio un error al guardar el binario del archivo de gasto";
                                }
                            }
                            else
                            {
                                ROperacion.Exito = false;
                                ROperacion.Info.Estado = EstadoEntidad.Error;
                                ROperacion.Info.Mensaje = mensaje;
                            }
                            
                        }
                        else
                        {
                            ROperacion.Exito = false;
                            ROperacion.Info.Estado = EstadoEntidad.Error;
                            ROperacion.Info.Mensaje = "El idGasto no es válido";
                        }
                    }
                    else
                    {
                        ROperacion.Exito = false;
                        ROperacion.Info.Estado = EstadoEntidad.Error;
                        ROperacion.Info.Mensaje = "La extención del archivo no es valida";
                    }

                }
                else
                {
                    ROperacion.Exito = false;
                    ROperacion.Info.Estado = EstadoEntidad.Error;
                    ROperacion.Info.Mensaje = mensaje;
                }
            }

            catch (Exception Ex)
            {
                // An exception from decoding, the data layer or the binary save ends here. Its
                // message is returned and it is logged with this file's name.
                ROperacion.Exito = false;
                ROperacion.Info.Estado = EstadoEntidad.Error;
                ROperacion.Info.Mensaje = Ex.Message;

                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNGastoArchivo.cs");
            }

            return ROperacion;
        }

        /// <summary>
        /// Builds one EGastoArchivo per row found for the expense under the token's license and
        /// user. A null table, zero rows or an exception each give an empty list, and an exception
        /// is logged first.
        /// </summary>
        public static List<EGastoArchivo> ObtenerGastosArchivosPorGasto(EToken Token, ESesion Sesion, int idGasto)
        {
            List<EGastoArchivo> gastoarchivos = new List<EGastoArchivo>();
            try
            {

                DataTable dGastoArchivo = GastosArchivos.ObtenerGastosArchivosPorGasto(
                        Token.IdLicencia,
                        Token.IdUsuario,
                        idGasto);

                if (dGastoArchivo != null && dGastoArchivo.Rows.Count > 0)
                {
                    foreach (DataRow drGastoArchivo in dGastoArchivo.Rows)
                    {
                        gastoarchivos.Add(new EGastoArchivo(drGastoArchivo));
                    }
                }

            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNGastoArchivo.cs");
            }

            return gastoarchivos;
        }
    }
}
