// Stand-in for MFEditing.VideoExtensions of the maker's editing engine (COM interop): the Windows video extensions whose presence the codec detector checks.
namespace MFEditing
{
    public enum VideoExtensions
    {
        PR_HEVCExtension,
    }
}
