// Stand-in for NEEPro.NeImageInfoKey of the maker's editing engine (COM interop): the keys of INEImageMetaData.GetImageInfo. Two spellings name the same keys.
namespace NEEPro
{
    public enum NeImageInfoKey
    {
        NE_IMAGE_INFO_IMAGE_WIDTH,
        NE_IMAGE_INFO_IMAGE_HEIGHT,
        IMAGEINFO_WIDTH = NE_IMAGE_INFO_IMAGE_WIDTH,
        IMAGEINFO_HEIGHT = NE_IMAGE_INFO_IMAGE_HEIGHT,
        ImageWidth = NE_IMAGE_INFO_IMAGE_WIDTH,
        NeImageInfo_WIDTH = NE_IMAGE_INFO_IMAGE_WIDTH,
        ImageHeight = NE_IMAGE_INFO_IMAGE_HEIGHT,
        NeImageInfo_HEIGHT = NE_IMAGE_INFO_IMAGE_HEIGHT,
    }
}
