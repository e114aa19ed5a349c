namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// The metadata of one media object, as returned by IGlobalMetadataProvider.
    /// </summary>
    public interface IObjectMetadata
    {
    }
}
