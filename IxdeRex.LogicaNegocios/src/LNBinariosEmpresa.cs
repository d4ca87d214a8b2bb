using System;
using System.Collections.Generic;
using System.Linq;
using IxdeRex.Entidades;
using System.Data;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Clase que contiene los métodos de la lógica de negocios para el proceso de binarios de empresa
    /// <para>Versión: 1.0.0</para>
    /// <para>Fecha de creación: 03/12/2024</para>
    /// <para>Modificación: 03/12/2024</para>
    /// </summary>
    public static class LNBinariosEmpresa
    {
        /// <summary>
        /// Obtiene la configuracion de la empresa
        /// </summary>
        /// <param name="Token">Elemento de <see cref="EToken"/> que representa el token del usuario actual</param>
        /// <param name="Sesion">Elemento de <see cref="ESesion"/> que representa la sesión actual</param>
        /// <param name="IdEmpresa">Elemento de <see cref="int" /> que representa el ID de la empresa</param>
        /// <returns>Elemento de <see cref="EBinariosEmpresa"/> que representa la configuración</returns>
        public static EBinariosEmpresa ObtenerPorIdEmpresa(EToken Token, ESesion Sesion, int IdEmpresa)
        {
            // A default record is returned when no row exists or any exception occurs, so an empty
            // result does not distinguish the two.
            EBinariosEmpresa eObjResult = new EBinariosEmpresa();
            try
            {
                //Verificar que se hayan indicado los parámetros obligatorios
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : "Sesión"));

                // The lookup is scoped to the licence in the token, so an IdEmpresa from another
                // licence returns no row.
                DataTable dt = IxdeRex.BinariosEmpresa.ObtenerPorIdEmpresa(IdEmpresa, Token.IdLicencia);

                // Only the first row is mapped; extra rows for the same company are ignored.
                if (dt != null && dt.Rows.Count > 0)
                    eObjResult = new EBinariosEmpresa(dt.Rows[0], "");
            }
            catch (System.Exception ex)
            {
                // All exceptions, including the null Token or Sesion check, are logged and
                // swallowed, so this method never throws.
                LNBitacoras.RegistrarError(Token: Token, Sesion: Sesion, ex: ex, Componente: "LNBinariosEmpresa.ObtenerPorIdEmpresa");
            }
            return eObjResult;
        }

            /// <summary>
            /// Obtiene registros de la configuracion de la la empresa
            /// </summary>
            /// <param name="Token">Elemento de <see cref="EToken"/> que representa el token del usuario actual</param>
            /// <param name="Sesion">Elemento de <see cref="ESesion"/> que representa la sesión actual</param>
            /// <returns>Elemento de <see cref="EBinariosEmpresa"/> que representa la configuración</returns>
            public static List<EBinariosEmpresa> Obtener(EToken Token, ESesion Sesion)
        {
            // An empty list is returned on no rows and on any failure, never null.
            List<EBinariosEmpresa> eObjResult = new List<EBinariosEmpresa>();
            try
            {
                //Verificar que se hayan indicado los parámetros obligatorios
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : "Sesión"));

                // All records for the token's licence are loaded at once, blobs included.
                DataTable dt = IxdeRex.BinariosEmpresa.Obtener(Token.IdLicencia);

                if (dt != null && dt.Rows.Count > 0)
                    eObjResult = dt.AsEnumerable().Select(dr => new EBinariosEmpresa(dr, "")).ToList();
            }
            catch (System.Exception ex)
            {
                LNBitacoras.RegistrarError(Token: Token, Sesion: Sesion, ex: ex, Componente: "LNBinariosEmpresa.Obtener");
            }

            return eObjResult;
        }


        /// <summary>
        /// Guarda el binario configuracion de la empresa
        /// </summary>
        /// <param name="Token">Elemento de <see cref="EToken"/> que representa el token del usuario actual</param>
        /// <param name="Sesion">Elemento de <see cref="ESesion"/> que representa la sesión actual</param>
        /// <param name="idEmpresa">Elemento de <see cref="int"/> que representa id del registro de config de la empresa</param>
        /// <param name="binario"> Elemento de <see cref="byte[]"/> que representa el archivo binario que se cargará</param>
        /// <param name="tipoBinario">Elemento de <see cref="int"/> que representa el IdTipoBinario</param>
        /// <param name="nombreArchivo">Elemento de <see cref="string"/> que representar el nombre del archivo que se cargará</param>
        /// <param name="ext">Elemento de <see cref="string"/> que representa la extension del archivo</param>
        /// <returns></returns>
        public static IxdeRex.Entidades.EResultado RegistrarBinarioEmpresa(IxdeRex.Entidades.EToken Token, IxdeRex.Entidades.ESesion Sesion, int idEmpresa, byte[] binario, int tipoBinario, string nombreArchivo, string ext)
        {
            var eObjResult = new IxdeRex.Entidades.EResultado();
            // Mensaje starts empty because a non-blank Mensaje below marks a validation failure.
            eObjResult.Info.Mensaje = "";

            try
            {
                //Verificar que se hayan indicado los parámetros obligatorios
                if (Token == null || Sesion == null || binario == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : (binario == null ? "Archivo binario" : "Sesión")));

                // Each failed check overwrites Mensaje, so when several fail only the last message
                // is returned.
                if (idEmpresa <= 0)
                    eObjResult.Info.Mensaje = "No se encontro el registro de empresa";

                // A null binario already threw above, so only the zero-length case produces this
                // message.
                if (binario == null || binario.Length == 0)
                    eObjResult.Info.Mensaje = "El binario se encuentra vacio o no existe";

                // tipoBinario must be positive to pass validation, yet the store call below passes
                // the literal 1 instead of this value.
                if (tipoBinario <= 0)
                    eObjResult.Info.Mensaje = "El tipo binario es obligatorio";

                if (string.IsNullOrWhiteSpace(nombreArchivo))
                    eObjResult.Info.Mensaje = "El nombre del archivo es obligatorio";

                // Validation failures return with Exito false and Info.Estado left unset.
                if (!string.IsNullOrWhiteSpace(eObjResult.Info.Mensaje.ToString()))
                {
                    eObjResult.Exito = false;
                    return eObjResult;
                }

                // The extension is not checked for blank before this call, unlike the update
                // method.
                eObjResult.Exito = IxdeRex.BinariosEmpresa.AgregarBinarioEmpresa(Token.IdLicencia, Token.IdUsuario, idEmpresa, ext, nombreArchivo,binario, 1);

                // A false result from the store leaves Mensaje empty and Estado unset; callers
                // must rely on Exito.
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
                // Only exceptions other than ArgumentNullException and InvalidOperationException
                // are logged; the caller gets a generic message.
                LNBitacoras.RegistrarError(Token: Token, Sesion: Sesion, ex: ex, Componente: "LNBinariosEmpresa.RegistrarBinarioEmpresa");
                eObjResult.Info.Estado = EstadoEntidad.Error;
                eObjResult.Info.Mensaje = "Ocurrió un error al registrar el binario. Consulte la bitácora de errores para más detalles.";
            }

            return eObjResult;
        }

        /// <summary>
        /// Actualiza el binario configuracion de la empresa 
        /// </summary>
        /// <param name="Token">Elemento de <see cref="EToken"/> que representa el token del usuario actual</param>
        /// <param name="Sesion">Elemento de <see cref="ESesion"/> que representa la sesión actual</param>
        /// <param name="eBinarioEmpresa">Elemento de <see cref="EBinariosEmpresa"/> que representa el binario a actualizar</param>
        /// <returns></returns>
        public static IxdeRex.Entidades.EResultado ActualizarBinarioEmpresa(IxdeRex.Entidades.EToken Token, IxdeRex.Entidades.ESesion Sesion, IxdeRex.Entidades.EBinariosEmpresa eBinarioEmpresa)
        {
            var eObjResult = new IxdeRex.Entidades.EResultado();
            // Mensaje starts empty because a non-blank Mensaje below marks a validation failure.
            eObjResult.Info.Mensaje = "";

            try
            {
                //Verificar que se hayan indicado los parámetros obligatorios
                if (Token == null || Sesion == null || eBinarioEmpresa == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : (eBinarioEmpresa == null ? "Archivo binario" : "Sesión")));

                // Each failed check overwrites Mensaje, so only the last failing check's message
                // is returned.
                if (eBinarioEmpresa.IdBinarioEmpresa <= 0)
                    eObjResult.Info.Mensaje = "No se encontro el registro de binario";

                if (eBinarioEmpresa.Blob == null || eBinarioEmpresa.Blob.Length == 0)
                    eObjResult.Info.Mensaje = "El binario se encuentra vacio o no existe";

                if (string.IsNullOrWhiteSpace(eBinarioEmpresa.Extension))
                    eObjResult.Info.Mensaje = "La extension es obligatoria";

                if (eBinarioEmpresa.IdTipoBinario <= 0)
                    eObjResult.Info.Mensaje = "El tipo binario es obligatorio";

                if (string.IsNullOrWhiteSpace(eBinarioEmpresa.NombreArchivo))
                    eObjResult.Info.Mensaje = "El nombre del archivo es obligatorio";

                if (!string.IsNullOrWhiteSpace(eObjResult.Info.Mensaje.ToString()))
                {
                    eObjResult.Exito = false;
                    return eObjResult;
                }

                // The update is keyed on IdBinarioEmpresa within the token's licence and passes
                // the entity's own IdTipoBinario.
                eObjResult.Exito = IxdeRex.BinariosEmpresa.ModificarBinarioEmpresa(
                    Token.IdLicencia,
                    Token.IdUsuario,
                    eBinarioEmpresa.IdBinarioEmpresa,
                    eBinarioEmpresa.NombreArchivo,
                    eBinarioEmpresa.Extension,
                    eBinarioEmpresa.Blob,
                    eBinarioEmpresa.IdTipoBinario);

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
                LNBitacoras.RegistrarError(Token: Token, Sesion: Sesion, ex: ex, Componente: "LNBinariosEmpresa.ActualizarBinarioEmpresa");
                eObjResult.Info.Estado = EstadoEntidad.Error;
                eObjResult.Info.Mensaje = "Ocurrió un error al Actualizar el binario. Consulte la bitácora de errores para más detalles.";
            }

            return eObjResult;
        }


    }
}
