// Stand-in for Windows.Storage.StorageFile of the Windows Runtime: a file found by its path (the hub
// opens Windows Media playlists through it).
using System.IO;
using System.Threading.Tasks;

namespace Windows.Storage
{
    public sealed class StorageFile
    {
        internal StorageFile(string path)
        {
            this.Path = path;
        }

        public string Path { get; private set; }

        public static Task<StorageFile> GetFileFromPathAsync(string path)
        {
            return Task.Run(() =>
            {
                if (!File.Exists(path))
                    throw new FileNotFoundException("The file can't be found.", path);
                return new StorageFile(System.IO.Path.GetFullPath(path));
            });
        }
    }
}
