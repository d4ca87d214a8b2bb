/*
 * Exception type for errors shown to users, carrying its own type, message and timestamp. It works
 * like ErroresInternos: binary serialization writes these three values, and the matching
 * constructor reads them back. JsonIgnore keeps the numeric id, Message, StackTrace and HelpLink
 * out of Newtonsoft.Json output.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class ErroresUsuario: Exception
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
        [JsonIgnore]
        public override string StackTrace
        {
            get { return base.StackTrace; }
        }
        [JsonIgnore]
        public override string HelpLink
        {
            get { return base.HelpLink; }
        }

        public ErroresUsuario()
        {
            Mensaje = "";
            FechaHora = DateTime.Now;
        }

        /// <summary>
        /// TipoError is parsed from its string form with Enum.Parse, which throws on an unknown
        /// name. FechaHora is parsed from text by Utilerias.ConvertFromMultiplePossibleFormats.
        /// </summary>
        public ErroresUsuario(SerializationInfo info, StreamingContext context)
        {
            TipoError = (TiposErrores)Enum.Parse(typeof(TiposErrores), info.GetString("TipoError"));
            Mensaje   = info.GetString("Mensaje");
            FechaHora = Utilerias.ConvertFromMultiplePossibleFormats( info.GetString("FechaHora") );
        }
        /// <summary>
        /// Stores only the type, message and time, and skips writing when info is null.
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
