using System;

namespace Elnolin.Helper
{
    /// <summary>
    /// The file a published slideshow is written to (its name). It holds no open handle; deleting the file is the
    /// publishing's cleanup.
    /// </summary>
    public sealed class FileMediaItem : IDisposable
    {
        public FileMediaItem(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException(nameof(fileName));
            }

            FileName = fileName;
        }

        public string FileName { get; private set; }

        public void Dispose()
        {
        }
    }
}
