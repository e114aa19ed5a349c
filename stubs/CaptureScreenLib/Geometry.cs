// Stand-in for CaptureScreenLib's geometry and overlay value types (sizes, rectangles in pixels,
// overlay anchors and shapes).
namespace CaptureScreenLib
{
    public struct ScreenSize
    {
        public ScreenSize(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct ScreenRect
    {
        public ScreenRect(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public double Width => Right - Left;
        public double Height => Bottom - Top;
    }

    public enum Anchor
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center,
    }

    public enum ShapeEffect
    {
        None,
        Rectangle,
        RoundedRectangle,
        Circle,
    }
}
