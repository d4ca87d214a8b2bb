/*
 * Abstract base that gives every derived entity an Info block, started in the Correcto state with
 * empty message texts, so a result carries a status without extra setup.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public abstract class Entidad
    {
        #region Atributos

        #region Publicos

        public InfoEntidad Info;

        #endregion

        #endregion

        #region Constructores

        public Entidad()
        {
            Info = new InfoEntidad();
            Info.Estado = EstadoEntidad.Correcto;
            Info.Mensaje = "";
            Info.MensajeExtra = "";
        }

        #endregion
    }
}
