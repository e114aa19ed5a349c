// Stand-in for WPF's MenuItem (PresentationFramework): whether its submenu is open, which the SDK's main view
// models set when a taskbar menu button is opened.
namespace System.Windows.Controls
{
    public class MenuItem : FrameworkElement
    {
        public bool IsSubmenuOpen { get; set; }
    }
}
