namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// The metadata of one media object, as returned by IGlobalMetadataProvider.
    /// </summary>
    public interface IObjectMetadata
    {
        /// <summary>
        /// The object's properties.
        /// </summary>
        IPropertyContainer GeneralMetadata { get; }

        /// <summary>
        /// How the properties were extracted.
        /// </summary>
        IExtractionInfo ExtractionInfo { get; }

        /// <summary>
        /// How the object stands in the metadata store.
        /// </summary>
        IDatabaseInfo DatabaseInfo { get; }

        /// <summary>
        /// The number of streams (audio, video) whose properties are held apart from the general ones.
        /// </summary>
        int StreamCount { get; }

        IPropertyContainer GetStreamMetadata(int streamIndex);
    }
}
