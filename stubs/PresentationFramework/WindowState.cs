// Stand-in for WPF's WindowState (PresentationFramework), with WPF's values.
namespace System.Windows
{
    public enum WindowState
    {
        Normal,
        Minimized,
        Maximized
    }
}
