// Stand-in for NEE.IMediaSample of the maker's editing engine (COM interop): a media sample handed to a grabber callback.
namespace NEE
{
    public interface IMediaSample
    {
    }
}
