// Stand-in for MFEditing.VosPlayResolution of the maker's editing engine (COM interop): the resolution the player renders at while segment tracking.
namespace MFEditing
{
    public enum VosPlayResolution
    {
        Low,
        Medium,
        High,
        FourK,
    }
}
