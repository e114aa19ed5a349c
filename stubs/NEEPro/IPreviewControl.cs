// Stand-in for NEEPro.IPreviewControl of the maker's editing engine (COM interop): what part of the frame a zoom effect shows at a time.
namespace NEEPro
{
    public interface IPreviewControl
    {
        TLRect GetDisplayArea(uint width, uint height, double timePoint);
    }
}
