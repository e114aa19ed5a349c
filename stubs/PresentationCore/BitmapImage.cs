// Stand-in for WPF's BitmapImage (PresentationCore) where no picture is decoded: the type of a file's thumbnail in
// RecodeCore's media info (MediaInfoFile.Thumbnail), which a job's transcoding task looks at, and of the pictures the
// backup program's ResourceProvider loads by address (its job icons); no code path run here makes one.
namespace System.Windows.Media.Imaging
{
    public sealed class BitmapImage : ImageSource
    {
        public BitmapImage(Uri uriSource)
        {
        }
    }
}
