/*
 * Manages conversions between pairs of units of measure: adding, modifying, retiring and querying
 * them, and working out conversion factors. Each write method checks its arguments and throws
 * ArgumentNullException or InvalidOperationException for expected problems, so the matching catch
 * puts that message into the EResultado. Any other exception goes to LNBitacoras.RegistrarError
 * and the caller gets a generic message. Queries go through ConversionesUnidadesMedida, whose
 * DataTable rows become EConversionUnidadMedida objects; on error, lists come back empty and
 * single lookups come back null. Modificar and Baja first call ObtenerConversionUnidadMedida to
 * capture the stored record for the operation log.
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
    public static class LNConversionesUnidadesMedida
    {
        /// <summary>
        /// Inserts a new conversion between UnidadMedida1 and UnidadMedida2. On success it fills
        /// the entity with the generated id and audit data from the returned row, and then puts the
        /// entity itself into Info.Mensaje. Exito is set to true only when the insert returns at
        /// least one row.
        /// </summary>
        public static EResultado Agregar(EToken Token, ESesion Sesion, EConversionUnidadMedida Entidad)
        {
            // Mensaje starts empty so that validation messages can be appended to it and then
            // tested for whitespace.
            EResultado Resultado = new EResultado { Info = { Mensaje = string.Empty } };

            try
            {
                //No continuar si se recibió un parámetro vacío
                if (Token == null || Entidad == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : (Entidad == null ? "ConversionUnidadMedida" : "Sesión"));

                //Validación de información faltante
                Type myType = Entidad.GetType();
                PropertyInfo[] properties = typeof(EConversionUnidadMedida).GetProperties(BindingFlags.Public);
                foreach (PropertyInfo prop in properties)
                {
                    var name = Regex.Replace(prop.Name.Split('.').Last().ToString(), "([A-Z])", " $1", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500)).Trim();

                    Regex RegExpICCuenta = new Regex(@"^(\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500));
                    if ((prop.GetType() == typeof(int) || prop.GetType() == typeof(decimal)) && !RegExpICCuenta.IsMatch(prop.GetValue((object)myType).ToString()))
                        Resultado.Info.Mensaje += "El campo " + name + " solamente admite valores numéricos";
                }

                // Both unit ids are required, and the messages accumulate, so a request missing
                // both units reports both lines together. A null UnidadMedida1 or UnidadMedida2
                // throws here and ends in the generic catch.
                if (Entidad.UnidadMedida1.IdUnidadMedida == 0)
                    Resultado.Info.Mensaje += "El campo Unidad Medida 1 es obligatorio\n";

                if (Entidad.UnidadMedida2.IdUnidadMedida == 0)
                    Resultado.Info.Mensaje += "El campo Unidad Medida 2 es obligatorio\n";

                // Any accumulated message is turned into an InvalidOperationException, so it
                // reaches the caller through the same catch as the duplicate check.
                if (!string.IsNullOrWhiteSpace(Resultado.Info.Mensaje.ToString()))
                    throw new InvalidOperationException(Resultado.Info.Mensaje.ToString());

                // The pair made of unit 1 and unit 2 must not exist yet, and the error message
                // names both units by their ClaveUnidad.
                if (ConversionesUnidadesMedida.ExisteConversionUnidadMedida(Token.IdLicencia, Token.IdUsuario,
                    Entidad.UnidadMedida1.IdUnidadMedida, Entidad.UnidadMedida2.IdUnidadMedida))
                    throw new InvalidOperationException("La conversión con las unidades de medida: "
                        + Entidad.UnidadMedida1.ClaveUnidad + " y:" + Entidad.UnidadMedida2.ClaveUnidad + " ya existe");

                // FactorConversion and IdConversionCONTPAQ are stored together with the pair. The
                // first returned row carries the new id and the audit columns that are copied
                // below.
                DataTable dt = ConversionesUnidadesMedida.AgregarConversionUnidadMedida(Token.IdLicencia, Token.IdUsuario, Entidad.UnidadMedida1.IdUnidadMedida,
                    Entidad.UnidadMedida2.IdUnidadMedida, Entidad.FactorConversion, Entidad.IdConversionCONTPAQ);
                if (dt != null && dt.Rows.Count > 0)
                {
                    Resultado.Exito = true;

                    DataRow Fila = dt.Rows[0];
                    Entidad.IdConversionUnidadMedida = Convert.ToInt32(Fila["IdConversionUnidadMedida"]);

                    Entidad.UsuarioAlta.IdUsuario = Convert.ToInt32(Fila["IdUsuarioAlta"]);
                    Entidad.UsuarioAlta.Usuario = Fila["UsuarioAlta"].ToString();
                    Entidad.FechaHoraAlta = Convert.ToDateTime(Fila["FechaHoraAlta"]);

                    Entidad.UsuarioCambio.IdUsuario = Convert.ToInt32(Fila["IdUsuarioCambio"]);
                    Entidad.UsuarioCambio.Usuario = Fila["UsuarioCambio"].ToString();
                    Entidad.FechaHoraCambio = Convert.ToDateTime(Fila["FechaHoraCambio"]);

                    // The log entry holds the whole entity serialized to JSON, taken after the id
                    // and audit fields were filled in.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNConversionesUnidadesMedida.Agregar",
                        "La conversión de unidad de medida se agregó con éxito :\n\n" + JsonConvert.SerializeObject(Entidad));

                    // Info.Mensaje holds a string on errors but the entity object on success, so
                    // callers must check Exito or Estado before reading it.
                    Resultado.Info.Mensaje = Entidad;
                }
            }
            catch (ArgumentNullException ex)
            {
                // The exception message includes the name of the missing argument that was chosen
                // above.
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                // Only unexpected errors are logged, under the method name, and the caller sees a
                // fixed message instead of the exception text.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConversionesUnidadesMedida.Agregar");
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = "Ocurrió un error al agregar la conversión unidad de medida. Consulte la bitácora de errores para más detalles.";
            }

            return Resultado;
        }

        /// <summary>
        /// Updates the factor and CONTPAQ id of an existing conversion. The unit ids are validated
        /// and used in the duplicate test, but they are not passed to the data layer, so the stored
        /// pair keeps its units.
        /// </summary>
        public static EResultado Modificar(EToken Token, ESesion Sesion, EConversionUnidadMedida Entidad)
        {
            EResultado Resultado = new EResultado { Info = { Mensaje = string.Empty } };

            try
            {
                //No continuar si se recibió un parámetro vacío
                if (Token == null || Entidad == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : (Entidad == null ? "ConversionUnidadMedida" : "Sesión"));

                //Validación de información faltante
                Type myType = Entidad.GetType();
                PropertyInfo[] properties = typeof(EConversionUnidadMedida).GetProperties(BindingFlags.Public);
                foreach (PropertyInfo prop in properties)
                {
                    var name = Regex.Replace(prop.Name.Split('.').Last().ToString(), "([A-Z])", " $1", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500)).Trim();

                      Regex RegExpICCuenta = new Regex(@"^(\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500));
                    if ((prop.GetType() == typeof(int) || prop.GetType() == typeof(decimal)) && !RegExpICCuenta.IsMatch(prop.GetValue((object)myType).ToString()))
                        Resultado.Info.Mensaje += "El campo " + name + " solamente admite valores numéricos";
                }

                if (Entidad.UnidadMedida1.IdUnidadMedida == 0)
                    Resultado.Info.Mensaje += "El campo Unidad Medida 1 es obligatorio\n";

                if (Entidad.UnidadMedida2.IdUnidadMedida == 0)
                    Resultado.Info.Mensaje += "El campo Unidad Medida 2 es obligatorio\n";

                if (!string.IsNullOrWhiteSpace(Resultado.Info.Mensaje.ToString()))
                    throw new InvalidOperationException(Resultado.Info.Mensaje.ToString());

                // The stored record is read before the update, both for the duplicate test and for
                // the before/after log. If no record is found this is null, the property access in
                // the next condition throws, and the caller gets the generic error message.
                EConversionUnidadMedida ConversioUnidadMedidaAnterior = ObtenerConversionUnidadMedida(Token, Sesion, Entidad.IdConversionUnidadMedida);

                // The duplicate error is raised only when the requested pair exists and both unit
                // ids differ from the stored ones. For example, with stored units 1 and 2 and a
                // request for 1 and 3 where that pair exists, the test passes, because unit 1
                // matches the stored value.
                if (ConversionesUnidadesMedida.ExisteConversionUnidadMedida(Token.IdLicencia, Token.IdUsuario,
                    Entidad.UnidadMedida1.IdUnidadMedida, Entidad.UnidadMedida2.IdUnidadMedida) &&
                     Entidad.UnidadMedida1.IdUnidadMedida != ConversioUnidadMedidaAnterior.UnidadMedida1.IdUnidadMedida &&
                     Entidad.UnidadMedida2.IdUnidadMedida != ConversioUnidadMedidaAnterior.UnidadMedida2.IdUnidadMedida)
                    throw new InvalidOperationException("La conversión con las unidades de medida: "
                        + Entidad.UnidadMedida1.ClaveUnidad + " y:" + Entidad.UnidadMedida2.ClaveUnidad + " ya existe");

                // Exito comes straight from the data layer's boolean. When it is false, nothing is
                // logged and Info.Mensaje stays empty.
                Resultado.Exito = ConversionesUnidadesMedida.ModificarConversionUnidadMedida(Token.IdLicencia, Token.IdUsuario, Entidad.IdConversionUnidadMedida, Entidad.FactorConversion, Entidad.IdConversionCONTPAQ);
                if (Resultado.Exito)
                {
                    // The log keeps the JSON of the record before the update and of the entity
                    // after it, so the change can be reconstructed.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNConversionesUnidadesMedida.Modificar",
                        "La conversión de unidad de medida se modificó con éxito :\n\nAntes : " + JsonConvert.SerializeObject(ConversioUnidadMedidaAnterior) + "\n\n Después:" + JsonConvert.SerializeObject(Entidad));

                    Resultado.Info.Mensaje = Entidad;
                }
            }
            catch (ArgumentNullException ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConversionesUnidadesMedida.Modificar");
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = "Ocurrió un error al modificar la conversión de unidad de medida. Consulte la bitácora de errores para más detalles.";
            }
            return Resultado;
        }

        /// <summary>
        /// Retires a conversion by its id. A zero id is treated like a missing argument and is
        /// reported through the ArgumentNullException catch under the name
        /// IdConversionUnidadMedida.
        /// </summary>
        public static EResultado Baja(EToken Token, ESesion Sesion, int IdConversionUnidadMedida)
        {
            EResultado Resultado = new EResultado { Info = { Mensaje = string.Empty } };

            try
            {
                //No continuar si se recibió un parámetro vacío
                if (Token == null || IdConversionUnidadMedida == 0 || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : (IdConversionUnidadMedida == 0 ? "IdConversionUnidadMedida" : "Sesión"));

                // This must be read before BajaConversionUnidadMedida runs, because the log line
                // written after the removal needs both unit keys.
                EConversionUnidadMedida ConversioUnidadMedidaAnterior = ObtenerConversionUnidadMedida(Token, Sesion, IdConversionUnidadMedida);

                Resultado.Exito = ConversionesUnidadesMedida.BajaConversionUnidadMedida(Token.IdLicencia, Token.IdUsuario, IdConversionUnidadMedida);
                if (Resultado.Exito)
                {
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNUnidadesMedida.Baja",
                        "Se dio de baja con éxito la conversión con las unidades de medida: " + ConversioUnidadMedidaAnterior.UnidadMedida1.ClaveUnidad
                        + " y:" + ConversioUnidadMedidaAnterior.UnidadMedida2.ClaveUnidad);
                }
            }
            catch (ArgumentNullException ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConversionesUnidadesMedida.Baja");
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = "Ocurrió un error al dar de baja la conversión de unidad de medida. Consulte la bitácora de errores para más detalles.";
            }
            return Resultado;
        }

        /// <summary>
        /// Returns the conversions the data layer lists for the token's license and user. Any
        /// failure, including a null Token or Sesion, is logged and yields an empty list.
        /// </summary>
        public static List<EConversionUnidadMedida> ObtenerConversionesUnidadesMedida(EToken Token, ESesion Sesion)
        {
            List<EConversionUnidadMedida> Conversiones = new List<EConversionUnidadMedida>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable tCon_ConversionesUnidadMedida = ConversionesUnidadesMedida.ObtenerConversionesUnidadesMedida(Token.IdLicencia, Token.IdUsuario);
                if (tCon_ConversionesUnidadMedida != null && tCon_ConversionesUnidadMedida.Rows.Count > 0)
                {
                    foreach (DataRow row in tCon_ConversionesUnidadMedida.Rows)
                        Conversiones.Add(new EConversionUnidadMedida(row));
                }
            }
            catch (Exception ex)
            {
                // Clearing discards any rows added before a failing row, so callers never receive
                // a partial list.
                Conversiones.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConversionesUnidadesMedida.ObtenerConversionesUnidadesMedida");
            }

            return Conversiones;
        }

        /// <summary>
        /// Returns the first matching row as an entity, or null when nothing matches or any error
        /// occurs.
        /// </summary>
        public static EConversionUnidadMedida ObtenerConversionUnidadMedida(EToken Token, ESesion Sesion, int IdConversionUnidadMedida)
        {
            EConversionUnidadMedida ConversionUnidadMedida = null;
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dt = ConversionesUnidadesMedida.ObtenerConversionUnidadMedida(Token.IdLicencia, Token.IdUsuario, IdConversionUnidadMedida);
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow DR = dt.Rows[0];
                    ConversionUnidadMedida = new EConversionUnidadMedida(DR);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConversionesUnidadesMedida.ObtenerConversionUnidadMedida");
            }

            return ConversionUnidadMedida;
        }

        /// <summary>
        /// Lists the conversions whose first unit is IdUnidad1; ObtenerFactorConversion uses it to
        /// find the conversions that start from a base unit.
        /// </summary>
        public static List<EConversionUnidadMedida> ObtenerPorUnidad1(EToken Token, ESesion Sesion, int IdUnidad1)
        {
            List<EConversionUnidadMedida> Conversiones = new List<EConversionUnidadMedida>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable tCon_ConversionesUnidadMedida = ConversionesUnidadesMedida.ObtenerPorUnidad1(Token.IdLicencia, Token.IdUsuario, IdUnidad1);
                if (tCon_ConversionesUnidadMedida != null && tCon_ConversionesUnidadMedida.Rows.Count > 0)
                {
                    foreach (DataRow row in tCon_ConversionesUnidadMedida.Rows)
                        Conversiones.Add(new EConversionUnidadMedida(row));
                }
            }
            catch (Exception ex)
            {
                Conversiones.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConversionesUnidadesMedida.ObtenerPorUnidad1");
            }

            return Conversiones;
        }

        /// <summary>
        /// Looks up a conversion by its CONTPAQ id within one company. A null Token or Sesion
        /// returns null without logging, because the ArgumentNullException catch is empty, while
        /// other errors are logged.
        /// </summary>
        public static EConversionUnidadMedida ObtenerConIdCONTPAQ(EToken Token, ESesion Sesion, int IdEmpresa, int IdConversionCONTPAQ)
        {
            EConversionUnidadMedida ConversionUnidadMedida = null;
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable dt = ConversionesUnidadesMedida.ObtenerConIdCONTPAQ(Token.IdLicencia, Token.IdUsuario, IdEmpresa, IdConversionCONTPAQ);
                if (dt != null && dt.Rows.Count > 0)
                    ConversionUnidadMedida = new EConversionUnidadMedida(dt.Rows[0]);
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConversionesUnidadesMedida.cs.ObtenerConIdCONTPAQ");
            }

            return ConversionUnidadMedida;
        }

        /// <summary>
        /// Extension method that compares two conversions by company id, both unit ids and factor,
        /// ignoring the conversion id and audit data. It returns false if either side is null, even
        /// when both are. Two conversions without an Empresa compare equal on that field, but a
        /// null unit throws.
        /// </summary>
        public static bool IgualA(this EConversionUnidadMedida Conversion1, EConversionUnidadMedida Conversion2)
        {
            if (Conversion1 == null || Conversion2 == null)
                return false;

            return Conversion1.Empresa?.IdEmpresa == Conversion2.Empresa?.IdEmpresa &&
                Conversion1.UnidadMedida1.IdUnidadMedida == Conversion2.UnidadMedida1.IdUnidadMedida &&
                Conversion1.UnidadMedida2.IdUnidadMedida == Conversion2.UnidadMedida2.IdUnidadMedida &&
                Conversion1.FactorConversion == Conversion2.FactorConversion;
        }

        /// <summary>
        /// Returns the factor between ClaveUnidadBase and ClaveUnidad within a company. It finds
        /// the base unit by its key, lists the conversions that start from that unit, and takes the
        /// first one whose second unit has the key ClaveUnidad.
        /// </summary>
        public static decimal ObtenerFactorConversion(EToken Token, ESesion Sesion, string ClaveUnidad, string ClaveUnidadBase, int IdEmpresa)
        {
            // 1 is the neutral result, returned when the base unit or the matching conversion is
            // not found, or when an error occurs.
            decimal Factor = Decimal.One;
            EUnidadMedida UnidadBase;
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                UnidadBase = LNUnidadesMedida.ObtenerConClave(Token, Sesion, IdEmpresa, ClaveUnidadBase);
                if (UnidadBase != null)
                {
                    List<EConversionUnidadMedida> Conversiones = ObtenerPorUnidad1(Token, Sesion, UnidadBase.IdUnidadMedida);
                    EConversionUnidadMedida ConversionFactor = (from c in Conversiones
                                                                where c.UnidadMedida2.ClaveUnidad == ClaveUnidad
                                                                select c).FirstOrDefault();
                    // A stored factor of zero is replaced by 1, so a factor of 0 yields 1 while a
                    // factor of 12 yields 12.
                    if (ConversionFactor != null)
                        Factor = ConversionFactor.FactorConversion == Decimal.Zero ? Decimal.One : ConversionFactor.FactorConversion;
                }
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConversionesUnidadesMedida.cs.ObtenerFactorConversion");
            }

            return Factor;
        }

        /// <summary>
        /// Uses the factor stored on the unit itself instead of one stored on a conversion pair. It
        /// returns 1 when the unit is not found, when its factor is zero, or when an error occurs.
        /// </summary>
        public static decimal ObtenerFactorConversionBascula(EToken Token, ESesion Sesion, string ClaveUnidad, int IdEmpresa)
        {
            decimal Factor = Decimal.One;
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                EUnidadMedida UnidadBase = LNUnidadesMedida.ObtenerConClave(Token, Sesion, IdEmpresa, ClaveUnidad);
                if (UnidadBase != null)
                    Factor = UnidadBase.FactorConversion == Decimal.Zero ? Decimal.One : UnidadBase.FactorConversion;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConversionesUnidadesMedida.cs.ObtenerFactorConversion");
            }

            return Factor;
        }

        /// <summary>
        /// Lists the conversions belonging to the given company, and returns an empty list on any
        /// failure, like the other list queries.
        /// </summary>
        public static List<EConversionUnidadMedida> ObtenerPorIdEmpresa(EToken Token, ESesion Sesion, int idEmpresa)
        {
            List<EConversionUnidadMedida> Conversiones = new List<EConversionUnidadMedida>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                DataTable tCon_ConversionesUnidadMedida = ConversionesUnidadesMedida.ObtenerPorIdEmpresa(Token.IdLicencia, Token.IdUsuario, idEmpresa);
                if (tCon_ConversionesUnidadMedida != null && tCon_ConversionesUnidadMedida.Rows.Count > 0)
                {
                    foreach (DataRow row in tCon_ConversionesUnidadMedida.Rows)
                        Conversiones.Add(new EConversionUnidadMedida(row));
                }
            }
            catch (Exception ex)
            {
                Conversiones.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConversionesUnidadesMedida.ObtenerPorIdEmpresa");
            }

            return Conversiones;
        }
    }
}
