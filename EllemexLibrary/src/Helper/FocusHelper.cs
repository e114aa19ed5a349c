using System.Windows;
using System.Windows.Input;

namespace Ellemex.Library.Helper
{
    /// <summary>
    /// The state of the keyboard focus.
    /// </summary>
    public static class FocusHelper
    {
        /// <summary>
        /// Whether an element that is shown (connected to a presentation source) has the keyboard
        /// focus; false when nothing or a detached element has it.
        /// </summary>
        public static bool IsKeyboardFocusValid
        {
            get
            {
                var focused = Keyboard.FocusedElement as DependencyObject;
                return focused != null && PresentationSource.FromDependencyObject(focused) != null;
            }
        }
    }
}
