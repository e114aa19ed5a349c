/*
 * Mutable integer crop margins for the four sides, with constructors for all zeros, explicit
 * values or a copy. IsEmpty is true only when all four sides are zero.
 */
namespace MotionTracker.Helper
{
    public class CropRect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public CropRect()
        { 
            Left = 0;
            Top = 0;
            Right = 0;
            Bottom = 0;
        }

         public CropRect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>
        /// A null reference leaves all four sides at their default of zero.
        /// </summary>
        public CropRect(CropRect reference)
        {
            if (reference != null)
            {
                Left = reference.Left;
                Top = reference.Top;
                Right = reference.Right;
                Bottom = reference.Bottom;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return Left == 0 && Top == 0 && Right == 0 && Bottom == 0;
            }
        }
    }
}
