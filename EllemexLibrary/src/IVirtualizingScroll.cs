using System.Windows;

namespace Ellemex.Library
{
    /// <summary>
    /// Exposes the panel that does the scrolling.
    /// </summary>
    public interface IVirtualizingScroll
    {
        FrameworkElement ScrollablePanel { get; }
    }
}
