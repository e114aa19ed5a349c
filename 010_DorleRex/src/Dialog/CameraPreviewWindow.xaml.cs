using System;
using System.Windows;
using System.Windows.Input;
using CaptureScreenLib;

namespace DorleRex.Dialog
{
    /// <summary>
    /// Marks where the camera picture goes on the screen: a frame around the preview area that the
    /// user can drag, with the camera control bar (shape, size, frame, apply/cancel) kept next to
    /// it. Apply closes it with the area kept in CameraRect; Cancel closes it without.
    /// </summary>
    public partial class CameraPreviewWindow : Window
    {
        /// <summary>
        /// The width of the frame drawn around the preview area, in device independent units.
        /// </summary>
        public double strokeThickness = 2;

        private readonly CameraControlBar controlBar;

        public CameraPreviewWindow(ScreenRect boundRect, double ratio)
        {
            InitializeComponent();
            frame.BorderThickness = new Thickness(strokeThickness);
            controlBar = new CameraControlBar(this, boundRect, ratio);
            Loaded += CameraPreviewWindow_Loaded;
            LocationChanged += (sender, e) => UpdateControlBarPosition();
            Closed += CameraPreviewWindow_Closed;
        }

        /// <summary>
        /// The preview area (inside the frame) as it stood when Apply was pressed, in device
        /// independent units.
        /// </summary>
        public Rect CameraRect { get; private set; }

        public void SetSize(double left, double top, double width, double height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Centres the control bar under the frame, or above it when it would leave the screen.
        /// </summary>
        public void UpdateControlBarPosition()
        {
            if (!controlBar.IsLoaded)
                return;
            var screen = System.Windows.Forms.Screen.FromHandle(this.GetHandle());
            double screenBottom = NativeMethods.ConvertPixelToDIU(screen.WorkingArea.Bottom, screen);
            double width = double.IsNaN(Width) ? ActualWidth : Width;
            double height = double.IsNaN(Height) ? ActualHeight : Height;
            controlBar.Left = Left + (width - controlBar.ActualWidth) / 2;
            double below = Top + height;
            controlBar.Top = below + controlBar.ActualHeight <= screenBottom ? below : Top - controlBar.ActualHeight;
        }

        public void Apply()
        {
            CameraRect = new Rect(Left + strokeThickness, Top + strokeThickness, previewctr.ActualWidth, previewctr.ActualHeight);
            DialogResult = true;
        }

        public void Cancel()
        {
            DialogResult = false;
        }

        private void CameraPreviewWindow_Loaded(object sender, RoutedEventArgs e)
        {
            controlBar.Owner = this;
            controlBar.Show();
            controlBar.UpdateLayout();
            UpdateControlBarPosition();
        }

        private void CameraPreviewWindow_Closed(object sender, EventArgs e)
        {
            controlBar.Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
