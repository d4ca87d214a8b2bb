#region Inclusiones
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxdeRex.Entidades;
#endregion
namespace IxdeRex.LogicaNegocios
{
	/// <summary>
    /// Clase que contiene los métodos de la lógica de negocios para la configuración de binarios de ticket
    /// <para>Versión: 1.0.0</para>
    /// <para>Fecha de creación: 24/11/2024</para>
    /// <para>Fecha de modificación: 24/11/2024</para>
    /// </summary>
    public static class LNBinariosConfiguracionTicket
    {
        /// <summary>
        /// Obtiene el registro de la configuracion de los Binarios de los Tickets
        /// </summary>
        /// <param name="Token">Elemento de <see cref="EToken"/> que representa el token del usuario actual</param>
        /// <param name="Sesion">Elemento de <see cref="ESesion"/> que representa la sesión actual</param>
        /// <param name="IdConfigTicket">Elemento de <see cref="int" /> que representa el ID de la configuración del Ticket</param>
        /// <returns>Elemento de <see cref="EBinariosConfiguracionTicket"/> que representa la configuración</returns>
        public static EBinariosConfiguracionTicket Obtener(IxdeRex.Entidades.EToken Token, IxdeRex.Entidades.ESesion Sesion, int IdConfigTicket)
        {
            // A record with default values, not null, is returned when nothing is found or any
            // exception occurs, so callers cannot tell a missing row from a failed query by the
            // result alone.
            IxdeRex.Entidades.EBinariosConfiguracionTicket eObjResult = new IxdeRex.Entidades.EBinariosConfiguracionTicket();
            try
            {
                //Verificar que se hayan indicado los parámetros obligatorios
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : "Sesión"));

                // The read is scoped to the licence taken from the token, so an id that belongs to
                // another licence yields no row.
                DataTable dt = IxdeRex.BinariosConfiguracionTicket.Obtener(IdConfigTicket, Token.IdLicencia);

                // Only the first row is mapped; any further rows returned for the same id are
                // ignored.
                if (dt != null && dt.Rows.Count > 0)
                    eObjResult = new IxdeRex.Entidades.EBinariosConfiguracionTicket(dt.Rows[0], "");
            }
            catch (System.Exception ex)
            {
                // Errors are logged and swallowed here, including the null Token or Sesion check,
                // so this method never throws to its caller.
                LNBitacoras.RegistrarError(Token: Token, Sesion: Sesion, ex: ex, Componente: "LNBinariosConfiguracionTicket.Obtener");
            }
            return eObjResult;
        }

        /// <summary>
        /// Obtiene registros de la configuracion de los Binarios de los Tickets
        /// </summary>
        /// <param name="Token">Elemento de <see cref="EToken"/> que representa el token del usuario actual</param>
        /// <param name="Sesion">Elemento de <see cref="ESesion"/> que representa la sesión actual</param>
        /// <returns>Elemento de <see cref="EBinariosConfiguracionTicket"/> que representa la configuración</returns>
        public static List<IxdeRex.Entidades.EBinariosConfiguracionTicket> Obtener(IxdeRex.Entidades.EToken Token, IxdeRex.Entidades.ESesion Sesion)
        {
            // An empty list is returned on no rows and on any failure, never null.
            List<IxdeRex.Entidades.EBinariosConfiguracionTicket> eObjResult = new List<IxdeRex.Entidades.EBinariosConfiguracionTicket>();
            try
            {
                //Verificar que se hayan indicado los parámetros obligatorios
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : "Sesión"));

                // Returns every record for the licence in the token; there is no paging, so all
                // blobs for the licence come back in one table.
                DataTable dt = IxdeRex.BinariosConfiguracionTicket.Obtener(Token.IdLicencia);

                if (dt != null && dt.Rows.Count > 0)
                    eObjResult = dt.AsEnumerable().Select(dr => new EBinariosConfiguracionTicket(dr, "")).ToList();
            }
            catch (System.Exception ex)
            {
                LNBitacoras.RegistrarError(Token: Token, Sesion: Sesion, ex: ex, Componente: "LNBinariosConfiguracionTicket.Obtener");
            }

            return eObjResult;
        }

        /// <summary>
        /// Guarda el binario configuracion del ticket
        /// </summary>
        /// <param name="Token">Elemento de <see cref="EToken"/> que representa el token del usuario actual</param>
        /// <param name="Sesion">Elemento de <see cref="ESesion"/> que representa la sesión actual</param>
        /// <param name="idConfiguracionTicket">Elemento de <see cref="int"/> que representa id del registro de config del ticket</param>
        /// <param name="binario"> Elemento de <see cref="byte[]"/> que representa el archivo binario que se cargará</param>
        /// <param name="tipoBinario">Elemento de <see cref="int"/> que representa el IdTipoBinario</param>
        /// <param name="nombreArchivo">Elemento de <see cref="string"/> que representar el nombre del archivo que se cargará</param>
        /// <param name="extension">Elemento de <see cref="string"/> que representa la extension del archivo</param>
        /// <returns></returns>
        public static IxdeRex.Entidades.EResultado RegistrarBinarioTicket(IxdeRex.Entidades.EToken Token, IxdeRex.Entidades.ESesion Sesion, int idConfiguracionTicket, byte[] binario, int tipoBinario, string nombreArchivo, string extension)
        {
            // Mensaje starts empty because the checks below use a non-blank Mensaje as the signal
            // that validation failed.
            var eObjResult = new IxdeRex.Entidades.EResultado();
            eObjResult.Info.Mensaje = "";

            try
            {
                //Verificar que se hayan indicado los parámetros obligatorios
                if (Token == null || Sesion == null || binario == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : (binario == null ? "Archivo binario" : "Sesión")));

                // Each failed check overwrites Mensaje, so when several checks fail only the last
                // one's message is reported; reordering them changes which message the caller
                // sees.
                if (idConfiguracionTicket <= 0)
                    eObjResult.Info.Mensaje = "No se encontro el registro de configuracion de ticket";

                // The null half of this test cannot be true here because a null binario already
                // threw above; only the zero-length case reaches this message.
                if (binario == null || binario.Length == 0)
                    eObjResult.Info.Mensaje = "El binario se encuentra vacio o no existe";

                if (tipoBinario <= 0)
                    eObjResult.Info.Mensaje = "El tipo binario es obligatorio";

                if (string.IsNullOrWhiteSpace(nombreArchivo))
                    eObjResult.Info.Mensaje = "El nombre del archivo es obligatorio";

                // Validation failures return with Exito false and leave Info.Estado unset, unlike
                // the exception paths that set Inactivo.
                if (!string.IsNullOrWhiteSpace(eObjResult.Info.Mensaje.ToString()))
                {
                    eObjResult.Exito = false;
                    return eObjResult;
                }

                // The extension is passed through without a blank check, unlike the update method,
                // which requires it.
                eObjResult.Exito = IxdeRex.BinariosConfiguracionTicket.RegistrarBinarioTicket(Token.IdUsuario, Token.IdLicencia, extension, nombreArchivo, idConfiguracionTicket, binario, tipoBinario);

                // When the store call returns false, Mensaje stays empty and Estado is not set, so
                // callers must check Exito rather than Mensaje.
                if (eObjResult.Exito)
                {
                    eObjResult.Info.Mensaje = "Éxito";
                    eObjResult.Info.Estado = EstadoEntidad.Correcto;
                }
            }
            catch (ArgumentNullException ex)
            {
                // ArgumentNullException and InvalidOperationException are reported back to the
                // caller without being logged; only other exceptions reach the error log.
                eObjResult.Info.Estado = EstadoEntidad.Error;
                eObjResult.Info.Mensaje = ex.Message;
            }
            catch (System.InvalidOperationException ex)
            {
                eObjResult.Info.Estado = EstadoEntidad.Error;
                eObjResult.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token: Token, Sesion: Sesion, ex: ex, Componente: "LNBinariosConfiguracionTicket.RegistrarBinario");
                eObjResult.Info.Estado = EstadoEntidad.Error;
                eObjResult.Info.Mensaje = "Ocurrió un error al registrar el binario. Consulte la bitácora de errores para más detalles.";
            }

            return eObjResult;
        }

        /// <summary>
        /// Actualiza el binario configuracion del ticket 
        /// </summary>
        /// <param name="Token">Elemento de <see cref="EToken"/> que representa el token del usuario actual</param>
        /// <param name="Sesion">Elemento de <see cref="ESesion"/> que representa la sesión actual</param>
        /// <param name="ticket">Elemento de <see cref="EBinariosConfiguracionTicket"/> que representa el ticket a actualizar</param>
        /// <returns></returns>
        public static IxdeRex.Entidades.EResultado ActualizarBinarioTicket(IxdeRex.Entidades.EToken Token, IxdeRex.Entidades.ESesion Sesion, IxdeRex.Entidades.EBinariosConfiguracionTicket ticket)
        {
            // Mensaje starts empty because the checks below use a non-blank Mensaje as the signal
            // that validation failed.
            var eObjResult = new IxdeRex.Entidades.EResultado();
            eObjResult.Info.Mensaje = "";

            try
            {
                //Verificar que se hayan indicado los parámetros obligatorios
                if (Token == null || Sesion == null || ticket == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : (ticket == null ? "Archivo binario" : "Sesión")));

                // Each failed check overwrites Mensaje, so only the last failing check's message
                // is returned.
                if (ticket.IdBinarioConfiguracionTicket <= 0)
                    eObjResult.Info.Mensaje = "No se encontro el registro de configuracion de ticket";

                if (ticket.Blob == null || ticket.Blob.Length == 0)
                    eObjResult.Info.Mensaje = "El binario se encuentra vacio o no existe";

                if (string.IsNullOrWhiteSpace(ticket.Extension))
                    eObjResult.Info.Mensaje = "La extension es obligatoria";

                if (ticket.IdTipoBinario <= 0)
                    eObjResult.Info.Mensaje = "El tipo binario es obligatorio";

                if (string.IsNullOrWhiteSpace(ticket.NombreArchivo))
                    eObjResult.Info.Mensaje = "El nombre del archivo es obligatorio";

                if (!string.IsNullOrWhiteSpace(eObjResult.Info.Mensaje.ToString()))
                {
                    eObjResult.Exito = false;
                    return eObjResult;
                }

                // The update is keyed on IdBinarioConfiguracionTicket and scoped by the token's
                // licence and user.
                eObjResult.Exito = IxdeRex.BinariosConfiguracionTicket.ActualizarBinarioTicket(Token.IdUsuario, Token.IdLicencia, ticket.IdTipoBinario, ticket.NombreArchivo, ticket.Blob, ticket.Extension, ticket.IdBinarioConfiguracionTicket);

                if (eObjResult.Exito)
                {
                    eObjResult.Info.Mensaje = "Éxito";
                    eObjResult.Info.Estado = EstadoEntidad.Correcto;
                }
            }
            catch (ArgumentNullException ex)
            {
                eObjResult.Info.Estado = EstadoEntidad.Error;
                eObjResult.Info.Mensaje = ex.Message;
            }
            catch (System.InvalidOperationException ex)
            {
                eObjResult.Info.Estado = EstadoEntidad.Error;
                eObjResult.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                // The log identifier and user message are the same as for registration, so update
                // failures appear under the RegistrarBinario name.
                LNBitacoras.RegistrarError(Token: Token, Sesion: Sesion, ex: ex, Componente: "LNBinariosConfiguracionTicket.RegistrarBinario");
                eObjResult.Info.Estado = EstadoEntidad.Error;
                eObjResult.Info.Mensaje = "Ocurrió un error al registrar el binario. Consulte la bitácora de errores para más detalles.";
            }

            return eObjResult;
        }
    }
}
