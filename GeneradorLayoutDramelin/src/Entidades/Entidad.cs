/*
 * Defines a serializable abstract base whose constructor gives each derived instance an
 * InfoEntidad with Estado set to Correcto and an empty Mensaje.
 */
using System;

namespace GeneradorLayoutDramelin.Entidades
{
    [Serializable]
    public class InfoEntidad
    {
        public EstadoEntidad Estado;
        public Object Mensaje;
    }

    [Serializable]
    public abstract class Entidad
    {
        public InfoEntidad Info;
        public Entidad()
        {
            this.Info = new InfoEntidad();
            this.Info.Estado = EstadoEntidad.Correcto;
            this.Info.Mensaje = "";
        }
    }

}
