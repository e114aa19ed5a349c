// Stand-in for NEEPro.IClipArt of the maker's editing engine (COM interop): the image of a clip-art effect.
namespace NEEPro
{
    public interface IClipArt
    {
        string GetImagePath();

        void SetImagePath(string path);

        void SetImageSize(uint width, uint height);

        TLRect GetEffectScope();
    }
}
