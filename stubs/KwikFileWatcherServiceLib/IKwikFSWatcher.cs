// Stand-in for the NTFS file-watcher service's COM interface (KwikFileWatcherServiceLib): the folders the
// service watches are added and removed one path at a time.
namespace KwikFileWatcherServiceLib
{
    public interface IKwikFSWatcher
    {
        void AddWatchedFolder(string folderPath);

        void RemoveWatchedFolder(string folderPath);
    }
}
