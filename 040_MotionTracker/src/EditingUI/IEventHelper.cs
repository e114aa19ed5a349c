using System.Windows;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Hooks a view model's mouse and keyboard handling to its element and unhooks it.
    /// </summary>
    public interface IEventHelper
    {
        void AttachUIEvent(FrameworkElement element);

        void DetachUIEvent(FrameworkElement element);
    }
}
