/*
 * Handles create, update, deactivate and query for units of measure, sitting between callers that
 * pass an EToken and ESesion and the UnidadesMedida data class, which takes the token's license
 * and user ids. The write methods validate the entity and reject a key already used in the same
 * company. They then call the data layer, write an operation log entry through LNBitacoras and
 * report through an EResultado. The query methods turn returned DataTable rows into EUnidadMedida
 * objects. On failure they return an empty list, null, false or a default, logging unexpected
 * exceptions instead of throwing them.
 */
using IxdeRex.Entidades;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace IxdeRex.LogicaNegocios
{
    public static class LNUnidadesMedida
    {
        /// <summary>
        /// Adds a unit and, on success, fills the caller's entity with the id and audit data the
        /// database assigned. It returns an EResultado whose Mensaje holds either error text or the
        /// saved entity.
        /// </summary>
        public static EResultado Agregar(EToken Token, ESesion Sesion, EUnidadMedida Entidad)
        {
            // Mensaje starts as an empty string so the checks below can append to it with +=, and
            // so a blank value after the checks means no check failed.
            EResultado r = new EResultado { Info = { Mensaje = string.Empty } };

            try
            {
                // Reports only the first missing argument, checked in the order Token, entity,
                // session; the name becomes part of the exception message the caller sees.
                if (Token == null || Entidad == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Entidad == null ? "UnidadMedida" : "Sesión");

                Type type = Entidad.GetType();
                PropertyInfo[] properties = typeof(EUnidadMedida).GetProperties(BindingFlags.Public);

                foreach (PropertyInfo prop in properties)
                {
                    string nombrePropiedad = Regex.Replace(
                        prop.Name.Split('.').Last(),
                        "([A-Z])",
                        " $1", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500)).Trim();

                    if ((prop.GetType() == typeof(int) || prop.GetType() == typeof(decimal)) && !new Regex("^(\\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500)).IsMatch(prop.GetValue(type).ToString()))
                        r.Info.Mensaje += $"El campo {nombrePropiedad} solamente admite valores numéricos";

                }

                // Messages accumulate, so an entity with IdEmpresa 0 and a blank key produces both
                // lines, separated by newlines, in one error.
                if (Entidad.Empresa.IdEmpresa == 0)
                    r.Info.Mensaje += "El campo Empresa es obligatorio\n";

                if (string.IsNullOrWhiteSpace(Entidad.ClaveUnidad))
                    r.Info.Mensaje += "El campo Clave Unidad es obligatorio\n";

                // Every accumulated message is raised at once, so the caller sees all failed
                // checks together instead of only the first.
                if (!string.IsNullOrWhiteSpace(r.Info.Mensaje.ToString()))
                    throw new InvalidOperationException(r.Info.Mensaje.ToString());

                // The duplicate check is scoped to the company, so the same key may exist in
                // another company.
                if (UnidadesMedida.ExisteUnidadMedida(Token.IdLicencia, Token.IdUsuario, Entidad.Empresa.IdEmpresa, Entidad.ClaveUnidad))
                {
                    throw new InvalidOperationException("La unidad de medida con la clave: " + Entidad.ClaveUnidad + " ya existe en la empresa seleccionada");
                }

                DataTable DTUnidadMedida = UnidadesMedida.AgregarUnidadMedida(Token.IdLicencia, Token.IdUsuario, Entidad.Empresa.IdEmpresa, Entidad.ClaveUnidad, Entidad.ClaveSAT, Entidad.Descripcion, Entidad.UsaBascula, Entidad.FactorConversion, Entidad.IdUnidadCONTPAQ, Entidad.NumeroDecimales);

                // If no row comes back, Exito stays false and Mensaje stays an empty string, with
                // no error state set.
                if (DTUnidadMedida != null && DTUnidadMedida.Rows.Count > 0)
                {
                    r.Exito = true;
                    DataRow dataRow = DTUnidadMedida.Rows[0];
                    // Only the first returned row is read; its generated id and create and change
                    // stamps are copied into the caller's own entity object.
                    Entidad.IdUnidadMedida = Convert.ToInt32(dataRow["IdUnidadMedida"]);
                    Entidad.UsuarioAlta.IdUsuario = Convert.ToInt32(dataRow["IdUsuarioAlta"]);
                    Entidad.UsuarioAlta.Usuario = dataRow["UsuarioAlta"].ToString();
                    Entidad.FechaHoraAlta = Convert.ToDateTime(dataRow["FechaHoraAlta"]);
                    Entidad.UsuarioCambio.IdUsuario = Convert.ToInt32(dataRow["IdUsuarioCambio"]);
                    Entidad.UsuarioCambio.Usuario = dataRow["UsuarioCambio"].ToString();
                    Entidad.FechaHoraCambio = Convert.ToDateTime(dataRow["FechaHoraCambio"]);
                    // Logged after the copy so the serialized JSON includes the new id and audit
                    // fields.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNUnidadesMedida.Agregar", "La unidad de medida se agregó con éxito :\n\n" + JsonConvert.SerializeObject(Entidad));
                    r.Info.Mensaje = Entidad;
                }
            }
            catch (ArgumentNullException e)
            {
                // Argument and validation errors reach the caller with their own message and are
                // not written to the error log.
                r.Info.Estado = EstadoEntidad.Error;
                r.Info.Mensaje = e.Message;
            }
            catch (InvalidOperationException e)
            {
                r.Info.Estado = EstadoEntidad.Error;
                r.Info.Mensaje = e.Message;
            }
            catch (Exception e)
            {
                // Any other exception is logged with its details, and the caller gets only a
                // generic message pointing to the error log.
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNUnidadesMedida.Agregar");
                r.Info.Estado = EstadoEntidad.Error;
                r.Info.Mensaje = "Ocurrió un error al agregar la unidad de medida. Consulte la bitácora de errores para más detalles.";
            }

            return r;
        }

        /// <summary>
        /// Updates an existing unit identified by IdUnidadMedida, with the same validation as
        /// Agregar; the key is only changed when ModificarClaveUnidad is true.
        /// </summary>
        public static EResultado Modificar(EToken Token, ESesion Sesion, EUnidadMedida Entidad, bool ModificarClaveUnidad = false)
        {
            EResultado r = new EResultado { Info = { Mensaje = string.Empty } };

            try
            {
                if (Token == null || Entidad == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Entidad == null ? "UnidadMedida" : "Sesión");

                Type type = Entidad.GetType();
                PropertyInfo[] properties = typeof(EUnidadMedida).GetProperties(BindingFlags.Public);

                foreach (PropertyInfo prop in properties)
                {
                    string nombrePropiedad = Regex.Replace(
                        prop.Name.Split('.').Last(),
                        "([A-Z])",
                        " $1", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500)).Trim();

                    if ((prop.GetType() == typeof(int) || prop.GetType() == typeof(decimal)) && !new Regex("^(\\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500)).IsMatch(prop.GetValue(type).ToString()))
                        r.Info.Mensaje += $"El campo {nombrePropiedad} solamente admite valores numéricos";
                }

                if (Entidad.Empresa.IdEmpresa == 0)
                    r.Info.Mensaje += "El campo Empresa es obligatorio\n";

                if (string.IsNullOrWhiteSpace(Entidad.ClaveUnidad))
                    r.Info.Mensaje += "El campo Clave Unidad es obligatorio\n";

                if (!string.IsNullOrWhiteSpace(r.Info.Mensaje.ToString()))
                    throw new InvalidOperationException(r.Info.Mensaje.ToString());

                // Reads the stored version before updating, both to compare keys and to log the
                // before and after state.
                EUnidadMedida unidadAnterior = ObtenerUnidadMedida(Token, Sesion, Entidad.IdUnidadMedida);

                // Rejects the update only when the key exists and differs from the stored one. For
                // example, keeping "KG" on the unit that already has "KG" passes, but renaming it
                // to another unit's existing key "PZA" fails.
                if (UnidadesMedida.ExisteUnidadMedida(Token.IdLicencia, Token.IdUsuario, Entidad.Empresa.IdEmpresa, Entidad.ClaveUnidad) && Entidad.ClaveUnidad != unidadAnterior.ClaveUnidad)
                {
                    throw new InvalidOperationException("La unidad de medida con la clave: " + Entidad.ClaveUnidad + " ya existe en la empresa seleccionada");
                }

                // A blank key is passed to the data call when the key is not to be changed, and
                // this blank value also appears in the returned entity and in the "Después" log.
                if(!ModificarClaveUnidad)
                    Entidad.ClaveUnidad = "";

                // Exito comes straight from the data layer's boolean; a false result gives no
                // message and no error state.
                r.Exito = UnidadesMedida.ModificarUnidadMedida(Token.IdLicencia, Token.IdUsuario, Entidad.IdUnidadMedida, Entidad.ClaveSAT, Entidad.Descripcion, Entidad.UsaBascula, Entidad.FactorConversion, Entidad.IdUnidadCONTPAQ, Entidad.NumeroDecimales, Entidad.ClaveUnidad);

                if (r.Exito)
                {
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNUnidadesMedida.Modificar", "La unidad de medida se modificó con éxito :\n\nAntes : " + JsonConvert.SerializeObject(unidadAnterior) + "\n\n Después:" + JsonConvert.SerializeObject(Entidad));
                    r.Info.Mensaje = Entidad;
                }
            }
            catch (ArgumentNullException e)
            {
                r.Info.Estado = EstadoEntidad.Error;
                r.Info.Mensaje = e.Message;
            }
            catch (InvalidOperationException e)
            {
                r.Info.Estado = EstadoEntidad.Error;
                r.Info.Mensaje = e.Message;
            }
            catch (Exception e)
            {
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNUnidadesMedida.Modificar");
                r.Info.Estado = EstadoEntidad.Error;
                r.Info.Mensaje = "Ocurrió un error al modificar la unidad de medida. Consulte la bitácora de errores para más detalles.";
            }

            return r;
        }

        /// <summary>
        /// Deactivates a unit by id and logs its key.
        /// </summary>
        public static EResultado Baja(EToken Token, ESesion Sesion, int IdUnidadMedida)
        {
            EResultado r = new EResultado { Info = { Mensaje = string.Empty } };

            try
            {
                // An id of 0 is treated like a missing argument, giving an ArgumentNullException
                // whose name is "IdUnidadMedida".
                if (Token == null || IdUnidadMedida == 0 || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : IdUnidadMedida == 0 ? "IdUnidadMedida" : "Sesión");

                // Read before deactivating so the log entry can name the unit by its key.
                EUnidadMedida unidad = ObtenerUnidadMedida(Token, Sesion, IdUnidadMedida);

                r.Exito = UnidadesMedida.BajaUnidadMedida(Token.IdLicencia, Token.IdUsuario, IdUnidadMedida);

                if (r.Exito)
                {
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNUnidadesMedida.Baja", $"Se dio de baja con éxito la unidad de medida con clave: {unidad.ClaveUnidad}");
                }
            }
            catch (ArgumentNullException e)
            {
                r.Info.Estado = EstadoEntidad.Error;
                r.Info.Mensaje = e.Message;
            }
            catch (InvalidOperationException e)
            {
                r.Info.Estado = EstadoEntidad.Error;
                r.Info.Mensaje = e.Message;
            }
            catch (Exception e)
            {
                LNBitacoras.RegistrarError(Token, Sesion,  e, "LNUnidadesMedida.Baja");
                r.Info.Estado = EstadoEntidad.Error;
                r.Info.Mensaje = "Ocurrió un error al dar de baja la unidad de medida. Consulte la bitácora de errores para más detalles.";
            }

            return r;
        }

        /// <summary>
        /// Lists the units of the given company; on any failure it returns an empty list.
        /// </summary>
        public static List<EUnidadMedida> Obtener(EToken Token, ESesion Sesion, int IdEmpresa)
        {
            List<EUnidadMedida> lstUnidadesMedida = new List<EUnidadMedida>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable DTUnidadMedida = UnidadesMedida.ObtenerUnidadesMedida(Token.IdLicencia, Token.IdUsuario, IdEmpresa);

                if (DTUnidadMedida != null && DTUnidadMedida.Rows.Count > 0)
                {
                    foreach (DataRow dataRow in DTUnidadMedida.Rows)
                        lstUnidadesMedida.Add(new EUnidadMedida(dataRow));
                }
            }
            catch (Exception e)
            {
                // Clears the list so a failure partway through the rows never returns a partial
                // list.
                lstUnidadesMedida.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNUnidadesMedida.Obtener");
            }

            return lstUnidadesMedida;
        }

        /// <summary>
        /// Lists units filtered by the given role, taking the company from the session instead of
        /// from a parameter.
        /// </summary>
        public static List<EUnidadMedida> ObtenerUnidadesMedida(EToken Token, ESesion Sesion, int idRol)
        {
            List<EUnidadMedida> lstUnidadesMedida = new List<EUnidadMedida>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable DTUnidadMedida = UnidadesMedida.ObtenerUnidadesMedida(Token.IdLicencia, Token.IdUsuario, idRol, Sesion.IdEmpresa);

                if (DTUnidadMedida != null && DTUnidadMedida.Rows.Count > 0)
                {
                    foreach (DataRow dataRow in DTUnidadMedida.Rows)
                        lstUnidadesMedida.Add(new EUnidadMedida(dataRow));
                }
            }
            catch (Exception e)
            {
                lstUnidadesMedida.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNUnidadesMedida.ObtenerUnidadesMedida");
            }

            return lstUnidadesMedida;
        }

        /// <summary>
        /// Returns the unit with the given id, or null when the argument check fails, no row
        /// matches or an error occurs. Errors are written to the console and to the error log.
        /// </summary>
        public static EUnidadMedida ObtenerUnidadMedida(EToken Token, ESesion Sesion, int IdUnidadMedida)
        {
            EUnidadMedida unidad = null;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable DTUnidadMedida = UnidadesMedida.ObtenerUnidadMedida(Token.IdLicencia, Token.IdUsuario, IdUnidadMedida);

                if (DTUnidadMedida != null && DTUnidadMedida.Rows.Count > 0)
                {
                    DataRow dataRow = DTUnidadMedida.Rows[0];
                    unidad = new EUnidadMedida(dataRow);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNUnidadesMedida.ObtenerUnidadMedida");
            }

            return unidad;
        }

        /// <summary>
        /// Looks up a company's unit by its CONTPAQ id and returns null if none matches. A null
        /// Token or Sesion is swallowed without logging; other errors are logged under the tag
        /// "LNUnidadesMedida.Obtener".
        /// </summary>
        public static EUnidadMedida ObtenerConIdCONTPAQ(EToken Token, ESesion Sesion, int IdEmpresa, int IdUnidadCONTPAQ)
        {
            EUnidadMedida unidad = null;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable DTUnidadMedida = UnidadesMedida.ObtenerConIdCONTPAQ(Token.IdLicencia, Token.IdUsuario, IdEmpresa, IdUnidadCONTPAQ);

                if (DTUnidadMedida != null && DTUnidadMedida.Rows.Count > 0)
                    unidad = new EUnidadMedida(DTUnidadMedida.Rows[0]);
            }
            catch (ArgumentNullException) { }
            catch (Exception e)
            {
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNUnidadesMedida.Obtener");
            }

            return unidad;
        }

        /// <summary>
        /// Lists a company's units for CONTPAQ lookups. On a null argument it returns an empty list
        /// without logging.
        /// </summary>
        public static List<EUnidadMedida> ObtenerConIdCONTPAQ(EToken Token, ESesion Sesion, int IdEmpresa)
        {
            List<EUnidadMedida> lstUnidadesMedida = new List<EUnidadMedida>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable DTUnidadMedida = UnidadesMedida.ObtenerConIdCONTPAQ(Token.IdLicencia, Token.IdUsuario, IdEmpresa);

                if (DTUnidadMedida != null && DTUnidadMedida.Rows.Count > 0)
                {
                    foreach (DataRow dataRow in DTUnidadMedida.Rows)
                        lstUnidadesMedida.Add(new EUnidadMedida(dataRow));
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception e)
            {
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNUnidadesMedida.Obtener");
            }

            return lstUnidadesMedida;
        }

        /// <summary>
        /// Looks up a unit by company and key and returns null when no match is found or on
        /// failure.
        /// </summary>
        public static EUnidadMedida ObtenerConClave(EToken Token, ESesion Sesion, int IdEmpresa, string ClaveUnidad)
        {
            EUnidadMedida unidad = null;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dtUnidadMedida = UnidadesMedida.ObtenerConClave(Token.IdLicencia, Token.IdUsuario, IdEmpresa, ClaveUnidad);

                if (dtUnidadMedida != null && dtUnidadMedida.Rows.Count > 0)
                    unidad = new EUnidadMedida(dtUnidadMedida.Rows[0]);
            }
            catch (ArgumentNullException) { }
            catch (Exception e)
            {
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNUnidadesMedida.ObtenerConClave");
            }

            return unidad;
        }

        public static int ObtenerDecimales(EToken Token, ESesion Sesion, int IdEmpresa, string ClaveUnidad)
        {
            // Falls back to 2 decimals when the unit is not found or an error occurs. A unit
            // stored with NumeroDecimales 3 returns 3; an unknown key returns 2.
            int decimales = 2;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dtUnidadMedida = UnidadesMedida.ObtenerConClave(Token.IdLicencia, Token.IdUsuario, IdEmpresa, ClaveUnidad);

                if (dtUnidadMedida != null && dtUnidadMedida.Rows.Count > 0)
                    decimales = Convert.ToInt32(dtUnidadMedida.Rows[0]["NumeroDecimales"]);
            }
            catch (ArgumentNullException) { }
            catch (Exception e)
            {
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNUnidadesMedida.ObtenerConClave");
            }

            return decimales;
        }

        public static bool EsDocumentoConUnidadesMedida(EToken Token, ESesion Sesion, ETipoDocumentoPOS tipoDocumentoPOS, int IdEmpresa, int IdDocumento)
        {
            bool conunidadesmedida = false;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                // Starts with an empty table so any document type not listed in the switch yields
                // false instead of failing.
                DataTable dtDocumento = new DataTable();

                switch (tipoDocumentoPOS)
                {
                    case ETipoDocumentoPOS.Comanda:
                        dtDocumento = LNDetallePedido.ObtenerDTDetallePedido(Token, Sesion, IdDocumento);
                        break;

                    case ETipoDocumentoPOS.Cotizacion:
                        dtDocumento = DetalleCotizacion.ObtenerDetalleCotizacion(Token.IdLicencia, Token.IdUsuario, IdDocumento);
                        break;

                    case ETipoDocumentoPOS.Devolucion:
                        dtDocumento = DetalleDevolucion.ObtenerDetalleDevolucion(Token.IdLicencia, Token.IdUsuario, IdDocumento);
                        break;

                    case ETipoDocumentoPOS.TransferenciaGlobal:
                        dtDocumento = DetalleTransferenciasGlobales.ObtenerDetalleTransferenciasGlobalesPorIdTransferenciaGlobal(Token.IdLicencia, Token.IdUsuario, IdDocumento, true);
                        break;
                }

                // True when at least one detail row has a non-empty ClaveUnidad; a table with no
                // rows stays false.
                if (dtDocumento.Rows.Count > 0)
                    conunidadesmedida = dtDocumento.AsEnumerable().Where(r => !string.IsNullOrEmpty(r["ClaveUnidad"].ToString())).Any();

                // The table is only disposed on the success path; an exception skips this line.
                dtDocumento.Dispose();
            }
            catch (ArgumentNullException) { }
            catch (Exception e)
            {
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNUnidadesMedida.EsDocumentoConUnidadesMedida");
            }

            return conunidadesmedida;
        }

        /// <summary>
        /// Asks the data layer whether the entity's key is the base unit for its company; returns
        /// false on a missing argument or an error.
        /// </summary>
        public static bool EsUnidadBase(EToken Token, ESesion Sesion, EUnidadMedida UnidadMedida)
        {
            bool unidadbase = false;

            try
            {
                if (Token == null || Sesion == null || UnidadMedida == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Sesion == null ? "Sesión" : "UnidadMedida");

                unidadbase = UnidadesMedida.EsUnidadBase(Token.IdLicencia, Token.IdUsuario, UnidadMedida.Empresa.IdEmpresa, UnidadMedida.ClaveUnidad);
            }
            catch (ArgumentNullException) { }
            catch (Exception e)
            {
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNUnidadesMedida.EsUnidadBase");
            }

            return unidadbase;
        }

        /// <summary>
        /// Extension comparison of two units by company, key, SAT key and description only; ids,
        /// factors and audit fields are ignored.
        /// </summary>
        public static bool IgualA(this EUnidadMedida Unidad1, EUnidadMedida Unidad2)
        {
            // Null on either side is never equal, even when both are null.
            if (Unidad1 == null || Unidad2 == null)
                return false;

            // The null-conditional means two units that both lack Empresa still compare equal on
            // this first term.
            return Unidad1.Empresa?.IdEmpresa == Unidad2.Empresa?.IdEmpresa
                && Unidad1.ClaveUnidad == Unidad2.ClaveUnidad
                && Unidad1.ClaveSAT == Unidad2.ClaveSAT
                && Unidad1.Descripcion == Unidad2.Descripcion;
        }
    }
}
