// Stand-in for WPF's MenuItem (PresentationFramework): the type that the SDK's main view models' taskbar popup
// command takes; no menu opens here.
namespace System.Windows.Controls
{
    public class MenuItem : FrameworkElement
    {
    }
}
