// Stand-in for the COM type library NMDataServicesLib (the data-services engine): the accessor
// interfaces that its callers open on a URI.
namespace NMDataServicesLib
{
    public interface INMDSCreateStream
    {
        /// <summary>Returns an IStream over the object's content.</summary>
        object CreateStream();
    }

    public interface INMDSGetObjectThumbnail2
    {
        /// <summary>Returns an IStream holding a JPEG thumbnail of the object, at most sizeInPixel on its longer side.</summary>
        object GetThumbnailStream(string mediaType, int sizeInPixel, uint flags);
    }
}
