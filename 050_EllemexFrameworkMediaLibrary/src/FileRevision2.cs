namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// A file as the face views list it (the photos and videos a person's faces come from).
    /// </summary>
    public class FileRevision2
    {
        public FileRevision2(File file)
        {
            File = file;
        }

        public File File { get; private set; }
    }
}
