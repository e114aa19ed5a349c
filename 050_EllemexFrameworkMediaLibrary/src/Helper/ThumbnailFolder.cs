using System;
using System.Globalization;
using System.IO;

namespace Ellemex.Framework.MediaLibrary.Helper
{
    /// <summary>
    /// A folder with one thumbnail file per library file, named by the file's key.
    /// </summary>
    public class ThumbnailFolder
    {
        public ThumbnailFolder(string root)
        {
            if (root == null) throw new ArgumentNullException("root");
            this.Root = root;
        }

        public string Root { get; private set; }

        public string GetThumbnailFilePath(File file)
        {
            if (file == null) throw new ArgumentNullException("file");
            return System.IO.Path.Combine(this.Root, file.PKFile.ToString(CultureInfo.InvariantCulture) + ".jpg");
        }
    }
}
