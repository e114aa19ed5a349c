using System.Windows;

namespace Ellemex.Library
{
    /// <summary>
    /// Lets an item react when a virtualizing panel starts or stops rendering its container.
    /// </summary>
    public interface IVirtualizingAware
    {
        void RenderingStarted(FrameworkElement itemContainer);

        void RenderingStopped(FrameworkElement itemContainer);
    }
}
