using System;
using System.Collections.Generic;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Clase pública que obtiene un listado de las entidades
    /// </summary>
    /// <typeparam name="T">Parámetro del tipo de dato a evaluar</typeparam>
    [Serializable]
    public class ListadoEntidad<T>
    {

        #region Atributos

        #region Públicos

        public InfoEntidad Info;
        public List<T> Lista;

        #endregion

        #endregion

        #region Constructores

        /// <summary>
        /// Starts as Correcto with empty messages and an empty list, so callers can add items and
        /// read Info without null checks.
        /// </summary>
        public ListadoEntidad()
        {
            Info = new InfoEntidad();
            Info.Estado = EstadoEntidad.Correcto;
            Info.Mensaje = "";
            Info.MensajeExtra = "";

            Lista = new List<T>();
        }

        #endregion
    }
}
