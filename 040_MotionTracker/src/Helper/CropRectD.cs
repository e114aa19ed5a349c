/*
 * A double-precision version of the crop margins, built from a CropRect or another CropRectD and
 * converted back by truncation. The offset helpers slide the crop window along one axis and keep
 * its total margin on that axis unchanged.
 */
namespace MotionTracker.Helper
{
    public class CropRectD
    {
        public double Left;
        public double Top;
        public double Right;
        public double Bottom;

        public CropRectD()
        {
            Left = 0;
            Right = 0;
            Top = 0;
            Bottom = 0;
        }

        public bool IsEmpty()
        {
            return (this.Left == 0 && this.Right == 0 && this.Top == 0 && this.Bottom == 0);
        }
        /// <summary>
        /// A null CropRect gives all-zero margins, the same as the parameterless constructor.
        /// </summary>
        public CropRectD(CropRect cropRect)
        {
            if (cropRect != null)
            {
                Left = cropRect.Left;
                Right = cropRect.Right;
                Top = cropRect.Top;
                Bottom = cropRect.Bottom;
            }
            else
            {
                Left = 0;
                Right = 0;
                Top = 0;
                Bottom = 0;
            }
        }

        public CropRectD(CropRectD cropRect)
        {
            Left = cropRect.Left;
            Right = cropRect.Right;
            Top = cropRect.Top;
            Bottom = cropRect.Bottom;
        }

        /// <summary>
        /// Shifts the window sideways: Left grows by value and Right shrinks by the same amount, so
        /// Left + Right stays constant. Example: Left 10, Right 20 with OffsetX(5) gives 15 and 15.
        /// A negative value shifts the other way.
        /// </summary>
        public void OffsetX(double value)
        {
            if (value == 0)
            {
                return;
            }
            Left += value; ;
            Right -= value;
        }
        
        /// <summary>
        /// Same as OffsetX on the vertical axis: Top + Bottom stays constant.
        /// </summary>
        public void OffsetY(double value)
        {
            if (value == 0)
            {
                return;
            }
            Top += value;
            Bottom -= value;
        }

        /// <summary>
        /// The int casts truncate toward zero, so 3.7 becomes 3 and -1.5 becomes -1.
        /// </summary>
        public CropRect ToCropRect()
        {
            return new CropRect()
            {
                Left = (int)Left,
                Right = (int)Right,
                Top = (int)Top,
                Bottom = (int)Bottom,
            };
        }
    }
}
