// Stand-in for WPF's FrameworkElement (PresentationFramework), over UIElement; nothing is laid out or drawn here.
// The SDK's virtualizing items (IVirtualizingAware) name it.
namespace System.Windows
{
    public class FrameworkElement : UIElement
    {
    }
}
