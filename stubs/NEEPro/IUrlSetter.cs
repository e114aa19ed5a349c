// Stand-in for NEEPro.IUrlSetter of the maker's editing engine (COM interop): sets the text or image source of an effect (the watermark).
namespace NEEPro
{
    public interface IUrlSetter
    {
        void SetUrl(uint index, string url, bool isText);
    }
}
