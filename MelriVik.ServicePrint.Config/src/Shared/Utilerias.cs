/*
 * Maps a Windows service status to the Spanish word the window displays for it.
 */
using System.ServiceProcess;

namespace MelriVik.ServicePrint.Shared
{
    public static class Utilerias
    {
        /// <summary>
        /// Spanish text of a Windows service status, as the window shows it.
        /// </summary>
        public static string ToSpanish(ServiceControllerStatus estatus)
        {
            switch (estatus)
            {
                case ServiceControllerStatus.Stopped:
                    return "Detenido";
                case ServiceControllerStatus.StartPending:
                    return "Iniciando";
                case ServiceControllerStatus.StopPending:
                    return "Deteniendo";
                case ServiceControllerStatus.Running:
                    return "En ejecución";
                case ServiceControllerStatus.ContinuePending:
                    return "Reanudando";
                case ServiceControllerStatus.PausePending:
                    return "Pausando";
                case ServiceControllerStatus.Paused:
                    return "En pausa";
                default:
                    // All seven defined statuses are handled above, so this runs only for a value
                    // outside them, such as (ServiceControllerStatus)0, and returns its number as
                    // text, "0".
                    return estatus.ToString();
            }
        }
    }
}
