// Stand-in for NEEPro.IROISelector of the maker's editing engine (COM interop): the region of interest of a video effect and its border shape.
namespace NEEPro
{
    public interface IROISelector
    {
        TLRect Value { get; set; }

        BorderType BorderType { get; set; }
    }
}
