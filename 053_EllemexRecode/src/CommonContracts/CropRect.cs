using System;

namespace Ellemex.Recode.CommonContracts
{
    /// <summary>
    /// The pixels cut off each edge of a video picture.
    /// </summary>
    public class CropRect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public CropRect()
        {
        }

        public CropRect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public bool IsEmpty
        {
            get { return Left == 0 && Top == 0 && Right == 0 && Bottom == 0; }
        }
    }
}
