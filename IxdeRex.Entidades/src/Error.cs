/*
 * Plain error record. It either starts empty with the current time, or copies the type, message
 * and time from an ErroresUsuario or an ErroresInternos.
 */
using System;
using Newtonsoft.Json;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class Error
    {
        /// <summary>
        /// Returns TipoError as a number, and JsonIgnore keeps Newtonsoft.Json from writing it.
        /// </summary>
        [JsonIgnore]
        public Int32 IdTipoError
        {
            get { return Convert.ToInt32(TipoError); }
        }

        public TiposErrores TipoError { get; set; }
        public String Mensaje { get; set; }
        public DateTime FechaHora { get; set; }

        public Error()
        {
            Mensaje = "";
            FechaHora = DateTime.Now;
        }
        public Error(ErroresUsuario Error)
        {
            Mensaje = Error.Mensaje;
            FechaHora = Error.FechaHora;
            TipoError = Error.TipoError;
        }
        public Error(ErroresInternos Error)
        {
            Mensaje = Error.Mensaje;
            FechaHora = Error.FechaHora;
            TipoError = Error.TipoError;
        }
    }
}
