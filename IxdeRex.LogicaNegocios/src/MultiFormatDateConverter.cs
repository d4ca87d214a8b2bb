/*
 * Newtonsoft.Json converter for DateTime and DateTime? values. It reads a null token as null and
 * returns a value the reader already parsed as a date unchanged. A string is matched exactly, with
 * the invariant culture, against each format in turn.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Reads JSON dates written in any of DateTimeFormats (tried in order) and writes them with the
    /// first one.
    /// </summary>
    internal class MultiFormatDateConverter : JsonConverter
    {
        /// <summary>
        /// Empty by default: then reading any non-blank string throws, and writing falls back to
        /// the round-trip "o" format.
        /// </summary>
        public List<string> DateTimeFormats { get; set; } = new List<string>();

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DateTime) || objectType == typeof(DateTime?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            if (reader.Value is DateTime fecha)
                return fecha;

            string texto = reader.Value?.ToString();
            // Blank text gives null only for DateTime?; for DateTime it reaches the formats, every
            // TryParseExact fails, and the exception below is thrown.
            if (string.IsNullOrWhiteSpace(texto) && objectType == typeof(DateTime?))
                return null;
            foreach (string formato in DateTimeFormats)
            {
                if (DateTime.TryParseExact(texto, formato, CultureInfo.InvariantCulture, DateTimeStyles.None, out fecha))
                    return fecha;
            }
            // The message carries the rejected text, for example "31/02/2020", so a failing format
            // list can be traced.
            throw new JsonSerializationException($"La fecha '{texto}' no tiene ninguno de los formatos esperados.");
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
                writer.WriteNull();
            else
                writer.WriteValue(((DateTime)value).ToString(DateTimeFormats.Count > 0 ? DateTimeFormats[0] : "o", CultureInfo.InvariantCulture));
        }
    }
}
