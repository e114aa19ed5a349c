// Stand-in for WPF's Panel (PresentationFramework), the rendering surface that RecodeCore's playback controller
// keeps (over UIElement; nothing is laid out or drawn here).
namespace System.Windows.Controls
{
    public abstract class Panel : UIElement
    {
    }
}
