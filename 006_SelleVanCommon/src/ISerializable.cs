namespace SelleVan.Common
{
    /// <summary>
    /// An object that writes its fields to a serializer and reads them back in the same order.
    /// </summary>
    public interface ISerializable
    {
        void Write(ISerializer serializer);

        void Read(IDeserializer deserializer);
    }
}
