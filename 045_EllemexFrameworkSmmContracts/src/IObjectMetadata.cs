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
    }
}
