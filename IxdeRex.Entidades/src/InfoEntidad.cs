/*
 * Status and message holder for entity results. Its constructor sets nothing, so Mensaje and
 * MensajeExtra start null until a caller such as Entidad fills them.
 */
using System;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class InfoEntidad
    {

        #region Atributos

        #region Públicos

        public EstadoEntidad Estado;
        public Object Mensaje;
        public Object MensajeExtra;

        #endregion

        #endregion

        #region Constructores

        public InfoEntidad()
        {
            
        }

        #endregion
    }
}
