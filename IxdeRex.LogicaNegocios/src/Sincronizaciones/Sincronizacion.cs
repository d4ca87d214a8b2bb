/*
 * Tracks the progress of long-running synchronizations for each license, company and entity. It
 * keeps a shared dictionary of Progreso objects in the Redis cache under "DicProgreso", and keeps
 * the CancellationTokenSource of each run in process memory. Asignar registers or updates a run
 * and notifies its progress; Validar, Existe and Obtener read a run; Cancelar trips the token and
 * marks the run cancelled; Finalizar and Limpiar drop the run. Each write reads the whole
 * dictionary, changes it and stores it back with a four-hour expiry. While Cancelar runs, the
 * static _isBusy flag makes Finalizar, Asignar and Limpiar return true without doing anything.
 */
using IxdeRex.Entidades;
using IxdeRex.LogicaNegocios.REDIS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
    public static class Sincronizacion
    {
        /// <summary>
        /// Set only for the duration of Cancelar, and shared by every caller in the process because
        /// the class is static.
        /// </summary>
        private static bool _isBusy; 
        /// <summary>
        /// Uses the same keys as DicProgreso, but lives only in this process, so entries here and
        /// in Redis can diverge; Asignar creates it on first use.
        /// </summary>
        private static Dictionary<string,CancellationTokenSource> dcTokenCancelacion;

        /// <summary>
        /// Returns the stored Progreso for the key, or null when the dictionary or key is missing
        /// or any error occurs; errors are logged, not thrown.
        /// </summary>
        public static Progreso Validar(EToken Token, ESesion Sesion, string EntidadSincronizacion)
        {
            Progreso r = null;
            try
            {
                // The exception names the first null argument found and is caught by the method's
                // own catch, so it only reaches the log.
                if ((Token == null || EntidadSincronizacion == null) || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : EntidadSincronizacion == null ? "Entidad Sincronización" : "Sesión");

                Dictionary<string, Progreso> DicProgreso = RedisCache.Key.Obtener<Dictionary<string, Progreso>>("DicProgreso");
                if ( DicProgreso!=null)
                {
                    // The key joins license, company and entity with underscores: IdLicencia "L1",
                    // IdEmpresa 5 and entity "Clientes" give "L1_5_Clientes". Every method builds
                    // it the same way.
                    string Key = Token.IdLicencia + "_" + Sesion.IdEmpresa.ToString() + "_"+ EntidadSincronizacion;
                    if (DicProgreso.ContainsKey(Key))                    
                        r = DicProgreso[Key];                                            
                }              
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token,Sesion,ex, "Sincronizaciones.ValidarSincronizacion");
            }
            return r;
        }

        /// <summary>
        /// Tells whether a run for the key is still active.
        /// </summary>
        public static bool Existe(EToken Token, ESesion Sesion, string EntidadSincronizacion)
        {
            bool r = false;
            try
            {
                if ((Token == null || EntidadSincronizacion == null) || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : EntidadSincronizacion == null ? "Entidad Sincronización" : "Sesión");

                Dictionary<string, Progreso> DicProgreso = RedisCache.Key.Obtener<Dictionary<string, Progreso>>("DicProgreso");
                string Key = Token.IdLicencia + "_" + Sesion.IdEmpresa.ToString() + "_" + EntidadSincronizacion;
                if (DicProgreso !=null && DicProgreso.ContainsKey(Key))
                {
                    Progreso ps = DicProgreso[Key];
                    // Only the statuses INICIO and PROGRESO, compared case-insensitively, count as
                    // active; any other status gives false.
                    r = ps.Estatus.ToString().ToUpperInvariant() == "INICIO" || ps.Estatus.ToUpperInvariant()== "PROGRESO";
                }                
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token,Sesion,ex,"Sincronizaciones.ValidarSincronizacion");
            }
            return r;
        }

        /// <summary>
        /// Removes the run from both the cached dictionary and the local token map, and returns
        /// false only after a logged error.
        /// </summary>
        public static bool Finalizar(EToken Token, ESesion Sesion, string EntidadSincronizacion)
        {
            try
            {
                // While Cancelar holds the flag, this returns true without removing anything.
                if (_isBusy) return true;

                if ((Token == null || EntidadSincronizacion == null) || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : EntidadSincronizacion == null ? "Entidad Sincronización" : "Sesión");

                Dictionary<string, Progreso> DicProgreso = RedisCache.Key.Obtener<Dictionary<string, Progreso>>("DicProgreso");
                string Key = Token.IdLicencia + "_" + Sesion.IdEmpresa.ToString() + "_" + EntidadSincronizacion;
                if (DicProgreso != null && DicProgreso.ContainsKey(Key))
                    DicProgreso.Remove(Key);
                if (dcTokenCancelacion != null && dcTokenCancelacion.ContainsKey(Key)) dcTokenCancelacion.Remove(Key);           

                // The dictionary is written back even when the key was not present, which also
                // restarts the four-hour expiry.
                RedisCache.Key.Asignar("DicProgreso", DicProgreso, TimeSpan.FromHours(4));             
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.ValidarSincronizacion");
                return false;
            }
            return true;
        }        

        /// <summary>
        /// Registers a new run or updates an existing one, and is where a cancelled run stops:
        /// OperationCanceledException is the only exception let out to the caller.
        /// </summary>
        public static bool Asignar(EToken Token, ESesion Sesion, Progreso ProgresoSincronizacion, CancellationTokenSource TokenCancelacion)
        {
            try
            { 
                if (_isBusy) return true;

                if ((Token == null || ProgresoSincronizacion == null) || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : ProgresoSincronizacion == null ? "Progreso Sincronización" : "Sesión");

                string Key = Token.IdLicencia + "_" + Sesion.IdEmpresa.ToString() + "_" + ProgresoSincronizacion.Entidad;
                // A missing dictionary starts empty, so the first run creates the cache entry.
                Dictionary<string, Progreso> DicProgreso = RedisCache.Key.Obtener<Dictionary<string, Progreso>>("DicProgreso") ?? new Dictionary<string, Progreso>();
               
                if (!DicProgreso.ContainsKey(Key))
                {
                    DicProgreso.Add(Key, ProgresoSincronizacion);
                    if (dcTokenCancelacion == null) dcTokenCancelacion = new Dictionary<string, CancellationTokenSource>();
                    // Add throws if the key is already in the local map while absent from Redis;
                    // that ends in the logged-error path returning false.
                    dcTokenCancelacion.Add(Key, TokenCancelacion);                   
                }
                else
                {
                    // Read again so the cancellation check below sees the latest state stored by
                    // Cancelar.
                    DicProgreso = RedisCache.Key.Obtener<Dictionary<string, Progreso>>("DicProgreso") ?? new Dictionary<string, Progreso>();
                    Progreso sp = DicProgreso[Key];
                    // Indexing throws when the local map is null or lacks the key that Redis has;
                    // that is logged and returns false.
                    CancellationTokenSource TokenCancelacionCache = dcTokenCancelacion[Key];

                    // When the stored token was cancelled, the "Cancelado" step is added once, the
                    // stored progress is notified, and the throw stops the caller's work.
                    if (TokenCancelacionCache != null && TokenCancelacionCache.IsCancellationRequested)
                    {        
                        
                        if (!sp.Pasos.Any(p => p.Mensaje == "Cancelado"))
                        {
                            sp.Add(new PasoProgreso("Cancelado", EEstatusProgreso.Cancelado, ""));
                            RedisCache.Key.Asignar("DicProgreso", DicProgreso, TimeSpan.FromHours(4));
                        }

                        LNNotificaciones.NotificarProgreso(Token, Sesion, sp);

                        TokenCancelacionCache.Token.ThrowIfCancellationRequested();
                    }
                    else
                    {
                        // The new progress replaces the stored one only when the stored run is not
                        // marked cancelled by status or by step; otherwise the caller's own token
                        // is cancelled and the throw stops it.
                        if (sp.Estatus.ToUpperInvariant() != "CANCELADO" && !sp.Pasos.Any(p => p.Mensaje == "Cancelado"))
                            DicProgreso[Key] = ProgresoSincronizacion;
                        else if (TokenCancelacion != null)
                        {
                            TokenCancelacion?.Cancel();
                            TokenCancelacion.Token.ThrowIfCancellationRequested();
                        }
                    }
                }     

                // Checked again because Cancelar may have set the flag during this call; if so,
                // the new progress is neither saved nor notified, so it cannot overwrite the
                // cancellation.
                if (!_isBusy) {
                    RedisCache.Key.Asignar("DicProgreso", DicProgreso, TimeSpan.FromHours(4));
                    LNNotificaciones.NotificarProgreso(Token, Sesion, ProgresoSincronizacion);               
                }
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.ValidarSincronizacion");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Cancels the run's token and appends a single "Cancelado" step to its stored progress, so
        /// the next Asignar for that run throws.
        /// </summary>
        public static bool Cancelar(EToken Token, ESesion Sesion, string EntidadSincronizacion)
        {
            try
            {
                // Raised first so that concurrent Finalizar, Asignar and Limpiar calls skip their
                // writes while the dictionary changes; it is lowered on both success and failure.
                _isBusy = true;
                if ((Token == null || EntidadSincronizacion == null) || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : EntidadSincronizacion == null ? "Entidad Sincronización" : "Sesión");
                
                Dictionary<string, Progreso> DicProgreso = RedisCache.Key.Obtener<Dictionary<string, Progreso>>("DicProgreso");
                string Key = Token.IdLicencia + "_" + Sesion.IdEmpresa.ToString() + "_" + EntidadSincronizacion;
                // When the key is absent nothing happens, and the result is still true.
                if (DicProgreso != null && DicProgreso.ContainsKey(Key))
                {                    
                    if(dcTokenCancelacion != null && dcTokenCancelacion.ContainsKey(Key))
                    {
                        CancellationTokenSource ts = dcTokenCancelacion[Key];
                        ts.Cancel();
                    }
                    Progreso sp = DicProgreso[Key];
                    // The Mensaje check keeps repeated cancellations from adding the step twice.
                    if (!sp.Pasos.Any(p => p.Mensaje == "Cancelado"))
                    {
                        sp.Add(new PasoProgreso("Cancelado", EEstatusProgreso.Cancelado, ""));
                        RedisCache.Key.Asignar("DicProgreso", DicProgreso, TimeSpan.FromHours(4));                        
                    }                   
                }
                _isBusy = false;
            }
            catch (Exception ex)
            {
                _isBusy = false;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.ValidarSincronizacion");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Removes only the local token source; the progress in Redis stays until Finalizar or
        /// expiry.
        /// </summary>
        public static bool Limpiar(EToken Token, ESesion Sesion, string EntidadSincronizacion)
        {
            try
            {
                if (_isBusy) return true;

                if ((Token == null || EntidadSincronizacion == null) || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : EntidadSincronizacion == null ? "Entidad Sincronización" : "Sesión");

                string Key = Token.IdLicencia + "_" + Sesion.IdEmpresa.ToString() + "_" + EntidadSincronizacion;
                if (dcTokenCancelacion != null && dcTokenCancelacion.ContainsKey(Key)) dcTokenCancelacion.Remove(Key);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Limpiar");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a fresh empty Progreso when the dictionary or key is missing, because the failed
        /// lookup is caught and logged, so callers never get null.
        /// </summary>
        public static Progreso Obtener(EToken Token, ESesion Sesion, string EntidadSincronizacion)
        {
            Progreso r = new Progreso();
            try
            {
                if ((Token == null || EntidadSincronizacion == null) || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : EntidadSincronizacion == null ? "Entidad Sincronización" : "Sesión");

                Dictionary<string, Progreso> DicProgreso = RedisCache.Key.Obtener<Dictionary<string, Progreso>>("DicProgreso");
                
                string Key = Token.IdLicencia + "_" + Sesion.IdEmpresa.ToString() + "_" + EntidadSincronizacion;
                r = DicProgreso[Key];

                // Writing the unchanged dictionary back renews its four-hour expiry on every
                // successful read.
                RedisCache.Key.Asignar("DicProgreso", DicProgreso, TimeSpan.FromHours(4));
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.ValidarSincronizacion");
            }
            return r;
        }
    }
}
