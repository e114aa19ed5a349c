namespace SelleVan.Common
{
    /// <summary>
    /// Hands back the fields written by an <see cref="ISerializer"/>, in the order they were written.
    /// </summary>
    public interface IDeserializer
    {
        object Read();

        void Reset();
    }
}
