// Stand-in for Windows.Media.Playlists.Playlist of the Windows Runtime: reads a Windows Media playlist
// (.wpl/.zpl: the src of its media elements, relative to the playlist's folder). Entries whose file is
// missing are listed too; the caller checks each file.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.Storage;

namespace Windows.Media.Playlists
{
    public sealed class Playlist
    {
        private Playlist(IList<StorageFile> files)
        {
            this.Files = files;
        }

        public IList<StorageFile> Files { get; private set; }

        public static Task<Playlist> LoadAsync(StorageFile file)
        {
            return Task.Run(() =>
            {
                string folder = System.IO.Path.GetDirectoryName(file.Path);
                var document = XDocument.Load(file.Path);
                var files = new List<StorageFile>();
                foreach (var source in document.Descendants().Where(e => e.Name.LocalName == "media")
                    .Select(e => (string)e.Attribute("src")).Where(src => !string.IsNullOrEmpty(src)))
                {
                    string path = System.IO.Path.IsPathRooted(source) ? source : System.IO.Path.Combine(folder, source);
                    files.Add(new StorageFile(System.IO.Path.GetFullPath(path)));
                }

                return new Playlist(files);
            });
        }
    }
}
