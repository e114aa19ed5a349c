using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DorleRex.FreeFormSelection;

namespace DorleRex.Helper
{
    /// <summary>
    /// Lets the user mark an area of the screen the owner window is on: a borderless window over the
    /// whole screen, dimmed, where dragging draws the selection box (which can then be moved and
    /// resized by its handles). Enter or a double-click on the box accepts it and RecordRect holds
    /// the area in screen pixels; Escape cancels.
    /// </summary>
    public class BitmapScreen : Window
    {
        private readonly Canvas canvas = new Canvas();
        private readonly System.Windows.Forms.Screen screen;
        private ScreenBox box;
        private Point dragStart;
        private bool isDragging;

        public BitmapScreen(Window owner, bool isCamera)
        {
            screen = owner != null ? System.Windows.Forms.Screen.FromHandle(owner.GetHandle()) : System.Windows.Forms.Screen.PrimaryScreen;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            AllowsTransparency = true;
            Topmost = true;
            ShowInTaskbar = false;
            Background = new SolidColorBrush(Color.FromArgb(0x40, 0, 0, 0));
            Left = NativeMethods.ConvertPixelToDIU(screen.Bounds.Left, screen);
            Top = NativeMethods.ConvertPixelToDIU(screen.Bounds.Top, screen);
            Width = NativeMethods.ConvertPixelToDIU(screen.Bounds.Width, screen);
            Height = NativeMethods.ConvertPixelToDIU(screen.Bounds.Height, screen);
            Cursor = Cursors.Cross;
            canvas.Background = Brushes.Transparent;
            Content = canvas;

            box = new ScreenBox(canvas, screen.Bounds.Width, screen.Bounds.Height, screen, true, isCamera);
            box.DoubleClick += (sender, e) => Accept();
            canvas.MouseLeftButtonDown += Canvas_MouseLeftButtonDown;
            canvas.MouseMove += Canvas_MouseMove;
            canvas.MouseLeftButtonUp += Canvas_MouseLeftButtonUp;
            KeyDown += BitmapScreen_KeyDown;
        }

        /// <summary>
        /// The accepted area in screen pixels.
        /// </summary>
        public Rect RecordRect { get; private set; }

        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Source != canvas)
                return;
            if (!canvas.Children.Contains(box))
                canvas.Children.Add(box);
            dragStart = e.GetPosition(canvas);
            box.SetSize(dragStart.X, dragStart.Y, 0, 0);
            isDragging = canvas.CaptureMouse();
        }

        private void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (!isDragging)
                return;
            Point current = e.GetPosition(canvas);
            box.SetSize(Math.Min(dragStart.X, current.X), Math.Min(dragStart.Y, current.Y),
                Math.Abs(current.X - dragStart.X), Math.Abs(current.Y - dragStart.Y));
        }

        private void Canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!isDragging)
                return;
            isDragging = false;
            canvas.ReleaseMouseCapture();
            box.FinishSelection();
        }

        private void BitmapScreen_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                Accept();
            else if (e.Key == Key.Escape)
                DialogResult = false;
        }

        private void Accept()
        {
            if (!canvas.Children.Contains(box) || box.Width <= 0 || box.Height <= 0)
                return;
            Rect area = box.SelectRect;
            RecordRect = new Rect(
                screen.Bounds.Left + NativeMethods.ConvertDIUToPixel(area.X, screen),
                screen.Bounds.Top + NativeMethods.ConvertDIUToPixel(area.Y, screen),
                NativeMethods.ConvertDIUToPixel(area.Width, screen),
                NativeMethods.ConvertDIUToPixel(area.Height, screen));
            DialogResult = true;
        }
    }
}
