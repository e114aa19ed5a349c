/*
 * Exposes the panel that scrolls under virtualization for an implementer.
 */
using System.Windows;
namespace BraveRex.Controls
{
    public interface IVirtualizingScroll
    {
        FrameworkElement ScrollablePanel { get; }
    }
}
