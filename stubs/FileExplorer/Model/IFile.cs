// Stand-in for FileExplorer's IFile: a drive, folder or file of the tree with its three-state check box.
namespace FileExplorer.Model
{
    public interface IFile
    {
        string FullPath { get; }

        bool? IsChecked { get; set; }
    }
}
