using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
	/// <summary>
    /// Clase que contiene los métodos de la lógica de negocios para el proceso de binarios de gastos archivos
    /// <para>Versión: 1.0.0</para>
    /// <para>Fecha de creación: 05/12/2024</para>
    /// <para>Modificación: 05/12/2024</para>
    /// </summary>
    public static class LNBinariosGastosArchivos
    {

        /// <summary>
        /// Obtiene la configuracion del Gasto
        /// </summary>
        /// <param name="Token">Elemento de <see cref="EToken"/> que representa el token del usuario actual</param>
        /// <param name="Sesion">Elemento de <see cref="ESesion"/> que representa la sesión actual</param>
        /// <param name="idGasto">Elemento de <see cref="int" /> que representa el ID del gasto</param>
        /// <returns>Elemento de <see cref="EBinariosGastosArchivos"/> que representa la configuración</returns>
        public static List<EBinariosGastosArchivos> ObtenerPorIdGasto(EToken Token, ESesion Sesion, int idGasto)
        {
            // An empty list is returned on no rows and on any failure, never null; a gasto can
            // have several files, so all matching rows are mapped.
            List<EBinariosGastosArchivos> eObjResult = new List<EBinariosGastosArchivos>();
            try
            {
                //Verificar que se hayan indicado los parámetros obligatorios
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : "Sesión"));

                // The lookup is scoped to the token's licence, so an idGasto from another licence
                // returns no rows.
                DataTable dt = IxdeRex.BinariosGastosArchivos.ObtenerPorIdGasto(idGasto, Token.IdLicencia);

                if (dt != null && dt.Rows.Count > 0)
                    eObjResult = dt.AsEnumerable().Select(dr => new EBinariosGastosArchivos(dr, "")).ToList();
            }
            catch (System.Exception ex)
            {
                LNBitacoras.RegistrarError(Token: Token, Sesion: Sesion, ex: ex, Componente: "LNBinariosGastosArchivos.ObtenerPorIdGasto");
            }
            return eObjResult;
        }

            /// <summary>
            /// Obtiene registros de los gastos
            /// </summary>
            /// <param name="Token">Elemento de <see cref="EToken"/> que representa el token del usuario actual</param>
            /// <param name="Sesion">Elemento de <see cref="ESesion"/> que representa la sesión actual</param>
            /// <returns>Elemento de <see cref="EBinariosGastosArchivos"/> que representa la configuración</returns>
            public static List<EBinariosGastosArchivos> Obtener(EToken Token, ESesion Sesion)
        {
            // An empty list is returned on no rows and on any failure, never null.
            List<EBinariosGastosArchivos> eObjResult = new List<EBinariosGastosArchivos>();
            try
            {
                //Verificar que se hayan indicado los parámetros obligatorios
                if (Token == null || Sesion == null)
                    throw new System.ArgumentNullException((Token == null ? "Token" : "Sesión"));

                // All file records for the token's licence are loaded at once, blobs included.
                DataTable dt = IxdeRex.BinariosGastosArchivos.Obtener(Token.IdLicencia);

                if (dt != null && dt.Rows.Count > 0)
                    eObjResult = dt.AsEnumerable().Select(dr => new EBinariosGastosArchivos(dr, "")).ToList();
            }
            catch (System.Exception ex)
            {
                LNBitacoras.RegistrarError(Token: Token, Sesion: Sesion, ex: ex, Componente: "LNBinariosGastosArchivos.Obtener");
            }

            return eObjResult;
        }
        /// <summary>
        /// Unlike the other save methods, there is no argument validation; a null Token raises
        /// NullReferenceException, which the catch logs with a null Token.
        /// </summary>
        public static EResultado AgregarBinarioGastosArchivos(EToken Token, ESesion Sesion, int idGasto, byte[] foto, int tipoBinario, string archivo,  string ext,int IdGastoArchivo)
        {
            EResultado eObjResult = new EResultado();
            try
            {
                bool ver = BinariosGastosArchivos.AgregarBinarioGastosArchivos(Token.IdLicencia,idGasto,Token.IdUsuario,ext, archivo,foto,tipoBinario, IdGastoArchivo);
                if (ver)
                {
                    eObjResult.Exito = true;
                    eObjResult.Info.Estado = EstadoEntidad.Correcto;
                    // On success Mensaje carries the file name rather than "Éxito", so callers
                    // reading Mensaje get the name back.
                    eObjResult.Info.Mensaje = archivo;
                }
                else
                {
                    eObjResult.Exito = false;
                    eObjResult.Info.Estado = EstadoEntidad.Error;
                    eObjResult.Info.Mensaje = "Error al agregar el binario del gasto";
                }
            }
            catch (Exception AuxEx)
            {
                eObjResult.Exito = false;
                eObjResult.Info.Estado = EstadoEntidad.Error;
                // The raw exception message is returned to the caller as well as logged.
                eObjResult.Info.Mensaje = AuxEx.Message;
                // The log identifier names the modify method, so add failures are recorded under
                // ModificarBinarioGastosArchivos.
                LNBitacoras.RegistrarError(Token:Token, Sesion:Sesion, ex:AuxEx, Componente: "LNBinariosGastosArchivos.ModificarBinarioGastosArchivos" );
            }
            return eObjResult;
        }

        /// <summary>
        /// No argument validation is done; empty or null foto, archivo or ext are passed straight
        /// to the store call.
        /// </summary>
        public static EResultado ModificarBinarioGastosArchivos(EToken Token, ESesion Sesion, byte[] foto, int idBinarioGastosArchivos, int tipoBinario, string archivo, string ext)
        {
            EResultado eObjResult = new EResultado();
            try
            {
                bool ver = BinariosGastosArchivos.ModificarBinarioGastosArchivos(Token.IdLicencia,Token.IdUsuario,  idBinarioGastosArchivos, ext, archivo, foto,tipoBinario);
                if (ver)
                {
                    eObjResult.Exito = true;
                    eObjResult.Info.Estado = EstadoEntidad.Correcto;
                    // On success Mensaje holds the file name, matching the add method.
                    eObjResult.Info.Mensaje = archivo;
                }
                else
                {
                    eObjResult.Exito = false;
                    eObjResult.Info.Estado = EstadoEntidad.Error;
                    eObjResult.Info.Mensaje = "Error al modificar el binario del gasto";
                }
            }
            catch (Exception AuxEx)
            {
                eObjResult.Exito = false;
                eObjResult.Info.Estado = EstadoEntidad.Error;
                eObjResult.Info.Mensaje = AuxEx.Message;
                LNBitacoras.RegistrarError(Token: Token, Sesion: Sesion, ex: AuxEx, Componente: "LNBinariosGastosArchivos.ModificarBinarioGastosArchivos");
            }
            return eObjResult;
        }
    }
}
