/*
 * Data holder for a folder's path, display name and drive id, set by the constructor and left
 * publicly settable.
 */
using Ellemex.Framework;
namespace Elnolin.Sdk.ViewModels
{
    public class FolderViewModel : ViewModelBase
    {
        public string Path { get; set; }

        public string FolderName { get; set; }

        public long DriveId { get; set; }

        public FolderViewModel(string path, string folderName, long driveId)
        {
            this.Path = path;
            this.FolderName = folderName;
            this.DriveId = driveId;
        }
    }
}
