namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Gathers metadata to store and writes it into the global metadata store in one go.
    /// </summary>
    public interface IGlobalMetadataStoreWriter
    {
        void Store(IMediaObjectId objectId, IObjectMetadata metadata);

        /// <summary>
        /// Writes what is gathered now.
        /// </summary>
        void ForceUpdate();
    }
}
