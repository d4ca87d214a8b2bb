//Versión: 1.0

using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Business logic for tax associations. Each public method checks the token and session, calls
    /// an Impuestos.Asociaciones data method, and records failures or completed changes through
    /// LNBitacoras. The data method returns either a DataTable, whose rows become
    /// EAsociacionImpuesto objects, or a boolean. Read methods report null arguments, missing rows
    /// and caught exceptions alike as an empty list or null. Write methods report through an
    /// EResultado: Exito is set only on success, and Info.Mensaje collects validation messages or
    /// an error text. Both Modificar methods first call the single-item Obtener so the operation
    /// log can record the state before and after the change.
    /// </summary>
    public static class LNAsociacionesImpuestos
    {
        #region Obtener
        /// <summary>
        /// Método para obtener todas las asociaciones de impuestos.
        /// </summary>
        /// <param name="Token">EToken. Token del usuario.</param>
        /// <param name="Sesion">ESesion. Info de la sesión.</param>
        /// <returns>List<EAsociacionImpuesto></returns>
        public static List<EAsociacionImpuesto> Obtener(EToken Token, ESesion Sesion)
        {
            List<EAsociacionImpuesto> Lista = new List<EAsociacionImpuesto>();

            try
            {
                // A null argument throws here and is caught just below, where the list is only
                // cleared and nothing is logged. The caller gets the same empty list as when no
                // rows exist. The exception names "Token" when the token is null and "Sesión"
                // otherwise.
                if (Token == null || Sesion == null) { throw new ArgumentNullException(Token == null ? ("Token") : ("Sesión")); }

                // Rows are scoped to the token's license and user and to the session's company.
                DataTable dt = Impuestos.Asociaciones.ObtenerTodos(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa);

                // A null or empty table leaves Lista as the empty list created above, so the
                // caller gets an empty list rather than null.
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Each DataRow is passed to the EAsociacionImpuesto constructor, and the
                    // resulting list replaces the initial empty one.
                    Lista = dt.AsEnumerable().Select(dr => new EAsociacionImpuesto(dr)).ToList();
                }
            }
            catch (ArgumentNullException) { Lista.Clear(); }
            catch (Exception ex)
            {
                // If ToList throws while mapping rows, Lista has not been reassigned yet. Clearing
                // it ensures the caller still gets an empty list.
                Lista.Clear();
                // Any ArgumentNullException was caught by the clause above, so Token and Sesion
                // are non-null when this logger runs.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAsociacionesImpuestos.Obtener.cs");
            }

            return Lista;
        }

        /// <summary>
        /// Método para obtener todas las asociaciones de impuestos.
        /// </summary>
        /// <param name="Token">EToken. Token del usuario.</param>
        /// <param name="Sesion">ESesion. Info de la sesión.</param>
        /// <param name="IdRol">int. Id del rol.</param>
        /// <returns>List<EAsociacionImpuesto></returns>
        public static List<EAsociacionImpuesto> Obtener(EToken Token, ESesion Sesion, int IdRol)
        {
            List<EAsociacionImpuesto> Lista = new List<EAsociacionImpuesto>();

            try
            {
                if (Token == null || Sesion == null) { throw new ArgumentNullException(Token == null ? ("Token") : ("Sesión")); }

                // This is the same read as the two-argument overload, with the role id as an extra
                // filter. The overloads are told apart by the int third parameter.
                DataTable dt = Impuestos.Asociaciones.ObtenerTodos(Token.IdLicencia, Token.IdUsuario, IdRol, Sesion.IdEmpresa);

                if (dt != null && dt.Rows.Count > 0)
                {
                    Lista = dt.AsEnumerable().Select(dr => new EAsociacionImpuesto(dr)).ToList();
                }
            }
            catch (ArgumentNullException) { Lista.Clear(); }
            catch (Exception ex)
            {
                Lista.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAsociacionesImpuestos.Obtener.cs");
            }

            return Lista;
        }

        /// <summary>
        /// Método para obtener la información de una asociación de impuestos en especifico.
        /// </summary>
        /// <param name="Token">EToken. Token del usuario.</param>
        /// <param name="IdAsociaicionImpuesto">int. Id de la asociación de impuestos.</param>
        /// <param name="Sesion">ESesion. Info de la sesión.</param>
        /// <returns>EAsociacionImpuesto.</returns>
        public static EAsociacionImpuesto Obtener(EToken Token, int IdAsociaicionImpuesto, ESesion Sesion)
        {
            // The null return value covers not found, a null argument, and a caught exception
            // alike.
            EAsociacionImpuesto vacio = null;

            try
            {
                if (Token == null || Sesion == null) { throw new ArgumentNullException(Token == null ? ("Token") : ("Sesión")); }

                // This lookup passes only license, user and association id. The session's company
                // is not sent, although the session is still required by the null check and by the
                // error log.
                DataTable dt = Impuestos.Asociaciones.Obtener(Token.IdLicencia, Token.IdUsuario, IdAsociaicionImpuesto);

                if (dt != null && dt.Rows.Count > 0)
                {
                    // If the table has several rows, only the first is mapped and returned.
                    vacio = dt.AsEnumerable().Select(dr => new EAsociacionImpuesto(dr)).FirstOrDefault();
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAsociacionesImpuestos.Obtener.cs");
            }

            return vacio;
        }

        /// <summary>
        /// Método para obtener una asociación de impuestos por el nombre externo.
        /// </summary>
        /// <param name="Token">EToken. Token del usuario.</param>
        /// <param name="Sesion">ESesion. Sesión del usuario.</param>
        /// <param name="NombreExterno">string. Nombre externo de la asociación.</param>
        /// <returns>List<EAsociacionimpuesto>.</returns>
        public static List<EAsociacionImpuesto> Obtener(EToken Token, ESesion Sesion, string NombreExterno)
        {
            // This overload is chosen over the IdRol one because its third argument is a string
            // rather than an int.
            List<EAsociacionImpuesto> vacio = new List<EAsociacionImpuesto>();

            try
            {
                if (Token == null || Sesion == null) { throw new ArgumentNullException(Token == null ? ("Token") : ("Sesión")); }

                // The query uses the session's company and the external name. All matching rows
                // are returned as a list, not just one.
                DataTable dt = Impuestos.Asociaciones.Obtener(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, NombreExterno);

                if (dt != null && dt.Rows.Count > 0)
                {
                    vacio = dt.AsEnumerable().Select(dr => new EAsociacionImpuesto(dr)).ToList();
                }
            }
            catch (ArgumentNullException) { vacio.Clear(); }
            catch (Exception ex)
            {
                vacio.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNAsociacionesImpuestos.Obtener.cs");
            }

            return vacio;
        }
        #endregion Obtener
        #region Agregar
        /// <summary>
        /// Método para guardar los valores de una asociación, para poder genearr facturas a través de un flujo de trabajo personalizado.
        /// </summary>
        /// <param name="Token">EToken. Token del usuario.</param>
        /// <param name="Sesion">ESesion. Info de la sesión.</param>
        /// <param name="AsociacionImpuesto">EAsociacionImpuesto</param>
        /// <returns>EResultado</returns>
        public static EResultado Agregar(EToken Token, ESesion Sesion, EAsociacionImpuesto AsociacionImpuesto)
        {
            // The nested initializer Info = { Mensaje = "" } sets Mensaje on the Info object that
            // EResultado already holds; it does not create a new Info. Starting from an empty
            // string lets the validation lines below append to it.
            EResultado r = new EResultado()
            {
                Info = { Mensaje = "" }
            };

            try
            {
                // If this throws, the catch below returns r unchanged: Exito not set to true and
                // Mensaje empty.
                if (Token == null || Sesion == null || AsociacionImpuesto == null) { throw new ArgumentNullException(Token == null ? ("Token") : ("Sesión")); }

                #region Validar
                // Only negative company ids are rejected, so an IdEmpresa of 0 passes. The
                // messages are appended rather than returned one at a time, so every failing check
                // is reported in a single result.
                if (AsociacionImpuesto.IdEmpresa < 0) { r.Info.Mensaje += "No se asigno una empresa.\n"; }
                if (string.IsNullOrWhiteSpace(AsociacionImpuesto.NombreExterno)) { r.Info.Mensaje += "No se asigno un nombre externo.\n"; }
                if (string.IsNullOrWhiteSpace(AsociacionImpuesto.NombreInterno)) { r.Info.Mensaje += "No se asigno un nombre interno.\n"; }
                if (string.IsNullOrWhiteSpace(AsociacionImpuesto.Tipo)) { r.Info.Mensaje += "No se asigno un Tipo."; }
                if (string.IsNullOrWhiteSpace(AsociacionImpuesto.Desglosar)) { r.Info.Mensaje += "No se asigno un Desglose."; }
                if (string.IsNullOrWhiteSpace(AsociacionImpuesto.AplicarEn)) { r.Info.Mensaje += "No se asigno Aplicar en."; }
                #endregion Validar

                // An empty or whitespace message means every check passed. Otherwise the method
                // returns the collected messages without reaching the data layer.
                if (string.IsNullOrWhiteSpace(r.Info.Mensaje.ToString()))
                {
                    // Identificador is passed on without validation. The data layer is expected to
                    // return the new row's key in an IdAsociacionImpuesto column.
                    DataTable dt = Impuestos.Asociaciones.Agregar(Token.IdLicencia, Token.IdUsuario, AsociacionImpuesto.IdEmpresa, AsociacionImpuesto.NombreExterno, AsociacionImpuesto.NombreInterno, AsociacionImpuesto.Tipo, AsociacionImpuesto.Identificador, AsociacionImpuesto.Desglosar, AsociacionImpuesto.AplicarEn);

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // The new id is written into the caller's object, so it is visible to the
                        // caller after return. Because this happens before logging, the id also
                        // appears in the serialized JSON.
                        AsociacionImpuesto.IdAsociacionImpuesto = Convert.ToInt32(dt.Rows[0]["IdAsociacionImpuesto"]);
                        r.Exito = true;

                        // The log entry serializes the whole entity with Newtonsoft.Json after the
                        // id is set.
                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNNotificaciones.cs.Agregar", "Se agregó correctamente la asociación de impuestos " + Newtonsoft.Json.JsonConvert.SerializeObject(AsociacionImpuesto));
                    }
                    else
                    {
                        // A null or empty table is treated as a failure. Exito stays unset and
                        // this message replaces the empty validation text.
                        r.Info.Mensaje = "Ocurrió un error al agregar la asociación " + AsociacionImpuesto.NombreExterno + ", revise la bitácora de errores para másinformación.";
                    }
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace, is returned to the caller in
                // Mensaje.
                r.Info.Mensaje = ex.ToString();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNNotificaciones.cs.Agregar");
            }

            return r;
        }

        /// <summary>
        /// Método para modificar una asociación.
        /// </summary>
        /// <param name="Token">EToken.</param>
        /// <param name="Sesion">ESesion.</param>
        /// <param name="AsociacionImpuesto">EAsociacionImpuesto. Asociación a modificar.</param>
        /// <returns>EResultado.</returns>
        public static EResultado Modificar(EToken Token, ESesion Sesion, EAsociacionImpuesto AsociacionImpuesto)
        {
            EResultado r = new EResultado()
            {
                Info = { Mensaje = "" }
            };

            try
            {
                if (Token == null || Sesion == null || AsociacionImpuesto == null) { throw new ArgumentNullException(Token == null ? ("Token") : ("Sesión")); }

                #region Validar
                // Only NombreInterno and Tipo are checked. NombreExterno and IdEmpresa are not
                // sent to the update below; the external name is changed through
                // ModificarNombreExterno.
                if (string.IsNullOrWhiteSpace(AsociacionImpuesto.NombreInterno)) { r.Info.Mensaje += "No se asigno un nombre interno.\n"; }
                if (string.IsNullOrWhiteSpace(AsociacionImpuesto.Tipo)) { r.Info.Mensaje += "No se asigno un Tipo."; }
                #endregion Validar
                // The previous state is read before the update so the log can show both versions.
                // It is read even when validation has failed. If the lookup fails, Antes is null
                // and serializes as "null".
                EAsociacionImpuesto Antes = Obtener(Token, AsociacionImpuesto.IdAsociacionImpuesto, Sesion);

                if (string.IsNullOrWhiteSpace(r.Info.Mensaje.ToString()))
                {
                    // The data layer returns a boolean, which becomes Exito directly. Desglosar
                    // and AplicarEn are passed without validation.
                    r.Exito = Impuestos.Asociaciones.Modificar(Token.IdLicencia, Token.IdUsuario, AsociacionImpuesto.IdAsociacionImpuesto, AsociacionImpuesto.NombreInterno, AsociacionImpuesto.Tipo, AsociacionImpuesto.Desglosar, AsociacionImpuesto.AplicarEn);

                    if (r.Exito)
                    {
                        // The operation is logged only when the update reports success, with
                        // before and after snapshots as JSON.
                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNNotificaciones.cs.Modificar", "Se modificó correctamente la asociación de impuestos. Antes: " + Newtonsoft.Json.JsonConvert.SerializeObject(Antes) + ", ahora: " + Newtonsoft.Json.JsonConvert.SerializeObject(AsociacionImpuesto));
                    }
                    else
                    {
                        // The message names the association by the NombreExterno held in the
                        // caller's object, which this method does not send to the data layer.
                        r.Info.Mensaje = "Ocurrió un error al modificar la asociación " + AsociacionImpuesto.NombreExterno + ", revise la bitácora de errores para másinformación.";
                    }
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                // As in Agregar, the caller receives the complete exception text instead of a
                // generic message.
                r.Info.Mensaje = ex.ToString();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNNotificaciones.cs.Modificar");
            }

            return r;
        }

        /// <summary>
        /// Método para agregar sin validar que el nombre interno haya sido ingresado.
        /// </summary>
        /// <param name="Token">EToken. Token del usuario.</param>
        /// <param name="Sesion">ESesion. Info de la sesión.</param>
        /// <param name="AsociacionImpuesto">EAsociacionImpuesto</param>
        /// <returns>EResultado</returns>
        public static EResultado AgregarSinValidar(EToken Token, ESesion Sesion, EAsociacionImpuesto AsociacionImpuesto)
        {
            EResultado r = new EResultado()
            {
                Info = { Mensaje = "" }
            };

            try
            {
                if (Token == null || Sesion == null || AsociacionImpuesto == null) { throw new ArgumentNullException(Token == null ? ("Token") : ("Sesión")); }

                #region Validar
                // Only the company and the external name are checked here. NombreInterno, Tipo,
                // Desglosar and AplicarEn may be empty and are passed to the data layer as they
                // are.
                if (AsociacionImpuesto.IdEmpresa < 0) { r.Info.Mensaje += "No se asigno una empresa.\n"; }
                if (string.IsNullOrWhiteSpace(AsociacionImpuesto.NombreExterno)) { r.Info.Mensaje += "No se asigno un nombre externo.\n"; }
                #endregion Validar

                if (string.IsNullOrWhiteSpace(r.Info.Mensaje.ToString()))
                {
                    // This uses the same data call as Agregar. Only the validation above differs.
                    DataTable dt = Impuestos.Asociaciones.Agregar(Token.IdLicencia, Token.IdUsuario, AsociacionImpuesto.IdEmpresa, AsociacionImpuesto.NombreExterno, AsociacionImpuesto.NombreInterno, AsociacionImpuesto.Tipo, AsociacionImpuesto.Identificador, AsociacionImpuesto.Desglosar, AsociacionImpuesto.AplicarEn);

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // The generated id is written back into the caller's object before the
                        // success log serializes it.
                        AsociacionImpuesto.IdAsociacionImpuesto = Convert.ToInt32(dt.Rows[0]["IdAsociacionImpuesto"]);
                        r.Exito = true;

                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNNotificaciones.cs.Agregar", "Se agregó correctamente la asociación de impuestos " + Newtonsoft.Json.JsonConvert.SerializeObject(AsociacionImpuesto));
                    }
                    else
                    {
                        // An empty result is reported as a failure without setting Exito.
                        r.Info.Mensaje = "Ocurrió un error al agregar la asociación " + AsociacionImpuesto.NombreExterno + ", revise la bitácora de errores para másinformación.";
                    }
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                r.Info.Mensaje = ex.ToString();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNNotificaciones.cs.Agregar");
            }

            return r;
        }

        /// <summary>
        /// Método para modificar una asociación.
        /// </summary>
        /// <param name="Token">EToken.</param>
        /// <param name="Sesion">ESesion.</param>
        /// <param name="AsociacionImpuesto">EAsociacionImpuesto. Asociación a modificar.</param>
        /// <returns>EResultado.</returns>
        public static EResultado ModificarNombreExterno(EToken Token, ESesion Sesion, EAsociacionImpuesto AsociacionImpuesto)
        {
            EResultado r = new EResultado()
            {
                Info = { Mensaje = "" }
            };

            try
            {
                if (Token == null || Sesion == null || AsociacionImpuesto == null) { throw new ArgumentNullException(Token == null ? ("Token") : ("Sesión")); }

                #region Validar
                // The external name is the only field validated, because it is the only value this
                // method changes besides the key used to find the row.
                if (string.IsNullOrWhiteSpace(AsociacionImpuesto.NombreExterno)) { r.Info.Mensaje += "No se asigno un nombre externo.\n"; }
                #endregion Validar
                // The snapshot is taken before the update so the log can compare the old and new
                // external names. It is taken regardless of the validation outcome.
                EAsociacionImpuesto Antes = Obtener(Token, AsociacionImpuesto.IdAsociacionImpuesto, Sesion);

                if (string.IsNullOrWhiteSpace(r.Info.Mensaje.ToString()))
                {
                    // Only the id and the new external name are sent. Other fields in the caller's
                    // object are ignored by this update, though they still appear in the "ahora"
                    // JSON of the log.
                    r.Exito = Impuestos.Asociaciones.ModificarNombreExterno(Token.IdLicencia, Token.IdUsuario, AsociacionImpuesto.IdAsociacionImpuesto, AsociacionImpuesto.NombreExterno);

                    if (r.Exito)
                    {
                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNNotificaciones.cs.Modificar", "Se modificó correctamente la asociación de impuestos. Antes: " + Newtonsoft.Json.JsonConvert.SerializeObject(Antes) + ", ahora: " + Newtonsoft.Json.JsonConvert.SerializeObject(AsociacionImpuesto));
                    }
                    else
                    {
                        // A false result from the data layer is reported with the external name
                        // the caller tried to set.
                        r.Info.Mensaje = "Ocurrió un error al modificar la asociación " + AsociacionImpuesto.NombreExterno + ", revise la bitácora de errores para másinformación.";
                    }
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                // On an exception, the full exception text replaces any validation message
                // collected earlier.
                r.Info.Mensaje = ex.ToString();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNNotificaciones.cs.Modificar");
            }

            return r;
        }
        #endregion
    }
}
