using System;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Utilities.Converter
{
    /// <summary>
    /// Writes an IP end point as its address and port and reads it back.
    /// </summary>
    public class IPEndPointConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(IPEndPoint);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var endPoint = (IPEndPoint)value;
            writer.WriteStartObject();
            writer.WritePropertyName("Address");
            writer.WriteValue(endPoint.Address.ToString());
            writer.WritePropertyName("Port");
            writer.WriteValue(endPoint.Port);
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null reads as null. Anything else is loaded whole, so the two properties can
            // come in either order.
            if (reader.TokenType == JsonToken.Null)
                return null;
            JObject obj = JObject.Load(reader);
            // Both properties must be present and the address text must be valid; otherwise the
            // casts or IPAddress.Parse throw.
            return new IPEndPoint(IPAddress.Parse((string)obj["Address"]), (int)obj["Port"]);
        }
    }
}
