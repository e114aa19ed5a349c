// Stand-in for WPF's Window (PresentationFramework) where nothing is drawn: Show makes the window visible,
// Activate makes it the active window, and its state (minimized or not) is kept, as the backup program's pipe asks
// of its main window. A dialog is shown to no one, so it closes unanswered.
namespace System.Windows
{
    public class Window : UIElement
    {
        public bool IsActive { get; private set; }

        public WindowState WindowState { get; set; }

        public void Show()
        {
            Visibility = Visibility.Visible;
        }

        public bool Activate()
        {
            IsActive = true;
            return true;
        }

        public bool? ShowDialog()
        {
            return null;
        }
    }
}
