// Stand-in for NEEPro.INEImageMetaData of the maker's editing engine (COM interop): reads an image file's information (size).
namespace NEEPro
{
    public interface INEImageMetaData
    {
        void openURL(string url);

        uint GetMetaDataCount();

        object GetImageInfo(NeImageInfoKey key);
    }
}
