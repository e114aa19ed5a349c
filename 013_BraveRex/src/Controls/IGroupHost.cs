/*
 * Exposes the framework element that acts as a group's panel.
 */
using System.Windows;
namespace BraveRex.Controls
{
    public interface IGroupHost
    {
        FrameworkElement Panel { get; }
    }
}
