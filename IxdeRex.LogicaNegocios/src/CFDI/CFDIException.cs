using System;

namespace IxdeRex.LogicaNegocios.CFDI
{
    #region Exception clamada para cuando sucede algo con el CFDI

    /// <summary>
    /// Clase que representa una excepcion para el CFDI
    /// </summary>
    public class CFDIException : Exception
    {
        /// <summary>
        /// Constructor vacio
        /// </summary>
        public CFDIException() { }

        /// <summary>
        /// Contructor con un mesage que sera el motivo de la excepcion
        /// </summary>
        /// <param name="message">Motivo de la excpecion</param>
        public CFDIException(string message)
            : base(message)
        {

        }
        /// <summary>
        /// Constructor con un message y con una excepcion x que llamo la excepcion
        /// </summary>
        /// <param name="message">Motivo de la excpecion</param>
        /// <param name="inner">Excepcion principal que levanta esta excepcion</param>
        public CFDIException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
    #endregion
}
