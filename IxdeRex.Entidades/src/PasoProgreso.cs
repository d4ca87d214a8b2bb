/*
 * Records one progress message with its status and detail, stamped with the local time when it is
 * built; Estatus defaults to Progreso and Detalle to an empty string.
 */
using System;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// One step of a progress report (see Progreso).
    /// </summary>
    [Serializable]
    public class PasoProgreso
    {
        public string Mensaje { get; set; }
        public EEstatusProgreso Estatus { get; set; }
        public string Detalle { get; set; }
        public DateTime FechaHora { get; set; }

        public PasoProgreso(string Mensaje, EEstatusProgreso Estatus = EEstatusProgreso.Progreso, string Detalle = "")
        {
            this.Mensaje = Mensaje;
            this.Estatus = Estatus;
            this.Detalle = Detalle;
            FechaHora = DateTime.Now;
        }
    }
}
