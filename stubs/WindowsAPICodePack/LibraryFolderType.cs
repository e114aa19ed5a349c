// Stand-in for Microsoft.WindowsAPICodePack.Shell.LibraryFolderType of the Windows API Code Pack: the kind of
// content a Windows library is optimized for.
namespace Microsoft.WindowsAPICodePack.Shell
{
    public enum LibraryFolderType
    {
        Generic = 0,
        Documents,
        Music,
        Pictures,
        Videos
    }
}
