using System;
using Newtonsoft.Json;

namespace DeviceManage.Converter
{
    /// <summary>
    /// Reads JSON written for an interface-typed member (IDeviceInfo, IDevicePartitions) back as
    /// the part's class that implements it. Writing is left to the serializer.
    /// </summary>
    public class InterfaceConverter<TInterface, TConcrete> : JsonConverter where TConcrete : TInterface
    {
        public override bool CanWrite
        {
            get { return false; }
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(TInterface);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            return serializer.Deserialize<TConcrete>(reader);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
