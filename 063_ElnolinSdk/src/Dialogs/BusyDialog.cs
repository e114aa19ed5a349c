using System.Windows;
using System.Windows.Controls;

namespace Elnolin.Sdk.Dialogs
{
    /// <summary>
    /// The box shown while the application is busy: a running progress bar, without a frame; the
    /// caller closes it.
    /// </summary>
    public class BusyDialog : Window
    {
        public BusyDialog()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Content = new ProgressBar { IsIndeterminate = true, Width = 200, Height = 16, Margin = new Thickness(16) };
        }
    }
}
