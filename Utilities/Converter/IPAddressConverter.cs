using System;
using System.Net;
using Newtonsoft.Json;

namespace Utilities.Converter
{
    /// <summary>
    /// Writes an IP address as its text and reads it back.
    /// </summary>
    public class IPAddressConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(IPAddress);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value == null ? null : value.ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            string text = reader.Value as string;
            // An empty token or one that is not a string reads as null; text that is not an
            // address makes IPAddress.Parse throw a FormatException.
            return string.IsNullOrEmpty(text) ? null : IPAddress.Parse(text);
        }
    }
}
