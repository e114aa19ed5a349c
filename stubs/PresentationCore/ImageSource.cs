// Stand-in for WPF's ImageSource (PresentationCore) where no picture is drawn: the type of the backup program's job
// icons (012's UIJobItem.Icon), which the home list's items hold; ResourceProvider finds none without an application.
namespace System.Windows.Media
{
    public abstract class ImageSource
    {
    }
}
