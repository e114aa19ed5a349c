/*
 * Playback controls bound to the main window's video playback view model and placed at the bottom
 * of its screen. Escape, Page Up and Page Down are kept from revealing the controls. Escape closes
 * the owning window, and Space or Enter plays when playing is allowed and otherwise pauses.
 */
using DorleRex.Helper;
using DorleRex.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using SysForms = System.Windows.Forms;
using DrawingRectangle = System.Drawing.Rectangle;
using Screen = System.Windows.Forms.Screen;
using System.Windows.Automation;

namespace DorleRex.View
{
    /// <summary>
    /// Interaction logic for FullScreenVideoPlaybackControls.xaml
    /// </summary>
    public partial class FullScreenVideoPlaybackControls : FullScreenControlsWindow
    {
        public FullScreenVideoPlaybackControls()
        {

            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            // DataContext is set before InitializeComponent so the XAML bindings find the view
            // model when they are created. The main window must be a MainWindow; otherwise
            // mainWindow is null and this line throws.
            DataContext = mainWindow.VideoPlaybackViewModel;
            InitializeComponent();

            // Spans the main window's screen and sits at its bottom, matching the 120-high window
            // in the XAML. For example, a screen 1080 pixels high is converted to DIUs first, and
            // Top is that height less 120.
            DrawingRectangle bounds = Screen.FromHandle(Application.Current.MainWindow.GetHandle()).Bounds;
            this.Width = DpiHelpers.ConvertPixelToDIU(bounds.Width);
            this.Top = DpiHelpers.ConvertPixelToDIU(bounds.Height) - 120;
        }

        protected override void OnLoaded(RoutedEventArgs args)
        {
            base.OnLoaded(args);
        }


        VideoPlaybackViewModel ViewModel
        {
            get
            {
                return (VideoPlaybackViewModel)(DataContext);
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            // Returning early for these keys skips FadeInWindow's handler, so they neither show
            // the controls nor restart the idle timer. Every other key, including Space and
            // Return, goes to base and reveals them.
            switch (e.Key)
            {
                case Key.Escape:
                case Key.Prior:
                case Key.Next:
                    {
                        return;
                    }
                case Key.Space:
                case Key.Return:
                default:
                    base.OnPreviewKeyDown(e);
                    break;
            }
        }

        private void CloseOwnerWindow()
        {
            if (Owner != null)
            {
                Owner.Close();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            base.OnKeyDown(e);
            switch (e.Key)
            {
                case Key.Escape:
                    // Closing the owner ends the full-screen view, and marking the key handled
                    // stops it from routing further.
                    CloseOwnerWindow();
                    e.Handled = true;
                    break;
                case Key.Space:
                case Key.Return:
                    // Play is tried first, so when both commands can run the key plays; pause runs
                    // only when play cannot.
                    if (ViewModel.CurrentPlaybackController.PlayCommand.CanExecute(null))
                    {
                        ViewModel.CurrentPlaybackController.PlayCommand.Execute(null);
                    }
                    else if (ViewModel.CurrentPlaybackController.PauseCommand.CanExecute(null))
                    {
                        ViewModel.CurrentPlaybackController.PauseCommand.Execute(null);
                    }
                    // The key is marked handled even when neither command could run.
                    e.Handled = true;
                    break;
            }
        }
    }
}
