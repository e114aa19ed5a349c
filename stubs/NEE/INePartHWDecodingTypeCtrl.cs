// Stand-in for NEE.INePartHWDecodingTypeCtrl of the maker's editing engine (COM interop): the file source's hardware decoder (0 software; 1, 2 or 4 a hardware decoder).
namespace NEE
{
    public interface INePartHWDecodingTypeCtrl
    {
        int PartHWDecodingType { get; set; }
    }
}
