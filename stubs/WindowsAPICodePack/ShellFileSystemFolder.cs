// Stand-in for Microsoft.WindowsAPICodePack.Shell.ShellFileSystemFolder of the Windows API Code Pack: a folder
// of the file system (here: one location of a library).
namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellFileSystemFolder
    {
        public ShellFileSystemFolder(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}
