using System;
using System.Windows;
using System.Windows.Input;

namespace Elnolin.Plugins.FaceRecognition.Helpers
{
    /// <summary>
    /// Passes on the left mouse button presses anywhere in the main window while monitoring, so a
    /// popup (the name completion list) can close when the user clicks elsewhere.
    /// </summary>
    public sealed class WindowEventHelper
    {
        private static readonly Lazy<WindowEventHelper> instance = new Lazy<WindowEventHelper>(() => new WindowEventHelper());

        private Window monitoredWindow;

        private WindowEventHelper()
        {
        }

        public static WindowEventHelper Instance
        {
            get { return instance.Value; }
        }

        public event MouseButtonEventHandler PreviewMouseLeftButtonDown;

        public void StartMonitorEvent()
        {
            StopMonitorEvent();
            monitoredWindow = Application.Current == null ? null : Application.Current.MainWindow;
            if (monitoredWindow != null)
            {
                monitoredWindow.PreviewMouseLeftButtonDown += Window_PreviewMouseLeftButtonDown;
            }
        }

        public void StopMonitorEvent()
        {
            if (monitoredWindow != null)
            {
                monitoredWindow.PreviewMouseLeftButtonDown -= Window_PreviewMouseLeftButtonDown;
                monitoredWindow = null;
            }
        }

        private void Window_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PreviewMouseLeftButtonDown?.Invoke(sender, e);
        }
    }
}
