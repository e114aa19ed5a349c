// Stand-in for WPF's ImageSource (PresentationCore): the type of a library item's thumbnail; nothing is drawn here.
namespace System.Windows.Media
{
    public abstract class ImageSource
    {
    }
}
