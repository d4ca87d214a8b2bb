/*
 * Reads and updates a user's VR app configuration through ConfiguracionesAppVR, which returns
 * either DataTables or a success flag. The read method turns each returned row into an
 * EConfiguracionAppVR, and if any exception occurs it logs to LNBitacoras and returns the list as
 * built so far. The update method checks the request, turns a zero cash-register id into null, and
 * reports its outcome in an EResultado whose Exito, Info.Estado and Info.Mensaje are set on every
 * path.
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
    public static class LNConfiguracionVR
    {
        /// <summary>
        /// Token supplies the license and calling user ids, while idusuario selects whose
        /// configuration is read. The list comes back empty when no rows are returned, so callers
        /// cannot tell an empty result from a failure.
        /// </summary>
        public static List<EConfiguracionAppVR> ObtenerConfiguracionAppVRPorIdUsuario(EToken Token, ESesion Sesion, int idusuario)
        {
            List<EConfiguracionAppVR> datos = new List<EConfiguracionAppVR>();
            try
            {
                DataTable dt = ConfiguracionesAppVR.ObtenerConfiguracionAppVRPorIdUsuario(Token.IdLicencia, Token.IdUsuario, idusuario);
                if (dt != null && dt.Rows.Count > 0)
                    foreach (DataRow item in dt.Rows)
                        datos.Add(new EConfiguracionAppVR(item));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                // Errors are logged with the file name as their origin and are not rethrown.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfiguracionVR.cs");
            }
            return datos;
        }

        public static EResultado ActualizarCajaEImpresoraEnConfiguracionAppVR(EToken Token, ESesion Sesion, EConfiguracionAppVRActualizar entidad)
        {
            var resultado = new EResultado();
            // Collects validation messages, and the update only runs while this stays empty.
            string Errores = "";
            try
            {
                Type myType = entidad.GetType();
                PropertyInfo[] properties = typeof(EConfiguracionAppVRActualizar).GetProperties();
                foreach (PropertyInfo prop in properties)
                {
                    var name = Regex.Replace(prop.Name.Split('.').Last().ToString(), "([A-Z])", " $1", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500)).Trim();
                    Regex RegExpICCuenta = new Regex(@"^(\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500));
                    if ((prop.GetType() == typeof(int) || prop.GetType() == typeof(decimal)) && !RegExpICCuenta.IsMatch(prop.GetValue((object)myType).ToString()))
                    {
                        Errores += "El campo " + name + " solamente admite valores numéricos";
                    }
                }

                // A zero IdConfigAppVR means no target record was given, so the request is
                // rejected before the data layer is called.
                if (entidad.IdConfigAppVR == 0)
                {
                    Errores += "El campo IdConfigAppVR es obligatorio\n";
                }

                if (Errores == "")
                {
                    // Zero is treated as no cash register, so the data call receives null instead:
                    // IdCaja 0 becomes null, while 5 passes through unchanged.
                    if (entidad.IdCaja == 0)
                        entidad.IdCaja = null;

                    if (ConfiguracionesAppVR.ActualizarCajaEImpresoraEnConfiguracionAppVR
                        (Token.IdLicencia, Token.IdUsuario, entidad.IdConfigAppVR, entidad.IdCaja, entidad.Impresora))
                    {
                        resultado.Exito = true;
                        resultado.Info.Estado = EstadoEntidad.Correcto;
                        resultado.Info.Mensaje = "La caja e impresora de actualizarón con éxito";
                    }
                    else
                    {
                        resultado.Exito = false;
                        resultado.Info.Estado = EstadoEntidad.Error;
                        resultado.Info.Mensaje = Errores;
                    }
                }
                else
                {
                    resultado.Exito = false;
                    resultado.Info.Estado = EstadoEntidad.Error;
                    resultado.Info.Mensaje = Errores;
                }
            }
            catch (Exception ex)
            {
                resultado.Exito = false;
                resultado.Info.Estado = EstadoEntidad.Error;
                // Unexpected failures return the exception's own message, and the error is logged
                // to the bitácora.
                resultado.Info.Mensaje = ex.Message;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfiguracionVR.cs");
            }

            return resultado;
        }
    }
}
