/*
 * Exception type for internal errors that carries its own type, message and timestamp. Binary
 * serialization stores these three values, and the matching constructor reads them back.
 * JsonIgnore hides the numeric id, Message and HelpLink from Newtonsoft.Json.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class ErroresInternos : Exception
    {
        [JsonIgnore]
        public Int32 IdTipoError
        {
            get { return Convert.ToInt32(TipoError); }
        }

        public TiposErrores TipoError { get; set; }
        public String Mensaje { get; set; }
        public DateTime FechaHora { get; set; }

        [JsonIgnore]
        public override string Message
        {
            get { return base.Message; }
        }
        public override string StackTrace
        {
            get { return base.StackTrace; }
        }
        [JsonIgnore]
        public override string HelpLink
        {
            get { return base.HelpLink; }
        }

        public ErroresInternos()
        {
            Mensaje = "";
            FechaHora = DateTime.Now;
        }

        /// <summary>
        /// Each value is read back as a string. TipoError must match an enum name or Enum.Parse
        /// throws, and FechaHora is parsed by Utilerias.ConvertFromMultiplePossibleFormats.
        /// </summary>
        public ErroresInternos(SerializationInfo info, StreamingContext context)
        {
            TipoError = (TiposErrores)Enum.Parse(typeof(TiposErrores), info.GetString("TipoError"));
            Mensaje   = info.GetString("Mensaje");
            FechaHora = Utilerias.ConvertFromMultiplePossibleFormats(info.GetString("FechaHora"));
        }
        /// <summary>
        /// When info is null, nothing is written.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info != null)
            {
                info.AddValue("TipoError", TipoError);
                info.AddValue("Mensaje", Mensaje);
                info.AddValue("FechaHora", FechaHora);
            }
        }
    }
}
