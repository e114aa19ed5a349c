/*
 * An adorner that draws a dark, opaque rectangle holding a live VisualBrush copy of the dragged
 * element at the current cursor position. The cursor is read in screen coordinates with Win32
 * GetCursorPos and converted into adorner space with PointFromScreen. Drawing is skipped while the
 * main window's ImageLater reports IsDrawAdorn.
 */
namespace CalmeVan.UIControl
{
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;

    public class DragDropAdorner : Adorner
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;

            public int Y;
        }

        [DllImport("user32.dll", EntryPoint = "GetCursorPos", CharSet = CharSet.Auto)]
        public static extern bool GetCursorPos(ref POINT pt);

        private FrameworkElement mDraggedElement;

        public DragDropAdorner(UIElement parent)
            : base(parent)
        {
            // The adorner is not hit-testable, so it does not take mouse or drop events from the
            // elements under the cursor.
            this.IsHitTestVisible = false;

            this.mDraggedElement = parent as FrameworkElement;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            MainWindow mwindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mwindow.ImageLater.IsDrawAdorn)
            {
                return;
            }

            if (this.mDraggedElement != null)
            {
                POINT p = new POINT();
                if (GetCursorPos(ref p))
                {
                    System.Windows.Point curPosInElement = this.PointFromScreen(new System.Windows.Point(p.X, p.Y));

                    // The rectangle's top-left corner sits at the cursor, and it is 10 pixels
                    // smaller than the element on each axis; a 120×90 item draws as 110×80.
                    System.Windows.Rect rect = new System.Windows.Rect(curPosInElement.X, curPosInElement.Y,
                        this.mDraggedElement.ActualWidth - 10.0, this.mDraggedElement.ActualHeight - 10.0);

                    drawingContext.PushOpacity(1.0);

                    Brush background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 57, 57, 57));

                    if (background != null)
                    {
                        // The solid background goes first so the VisualBrush copy is painted over
                        // an opaque area.
                        drawingContext.DrawRectangle(background, new Pen(System.Windows.Media.Brushes.Transparent, 0.0), rect);
                    }

                    drawingContext.DrawRectangle(new VisualBrush(mDraggedElement), new Pen(System.Windows.Media.Brushes.Transparent, 0.0), rect); // 1.0 opacity
                }
            }
        }
    }
}
