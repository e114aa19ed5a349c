// Stand-in for AppFormatCOM.Interop.MediaTypes of the maker's disc-format engine (COM interop): the
// medium in a drive. The hub maps it by number to its DiscMediaType, so the values match those.
namespace AppFormatCOM.Interop
{
    public enum MediaTypes
    {
        Unknown = 0,
        NoMedia = 1
    }
}
