/*
 * Contract for attaching and detaching UI event handlers on a FrameworkElement.
 */
using System.Windows;

namespace DorleRex.Timeline.Helper
{
    public interface IEventHelper
    {
        void AttachUIEvent(FrameworkElement element);

        void DetachUIEvent(FrameworkElement element);
    }
}
