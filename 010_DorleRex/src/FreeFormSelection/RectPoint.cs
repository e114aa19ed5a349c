namespace DorleRex.FreeFormSelection
{
    /// <summary>
    /// specify the position of the point in the Screen Box.
    /// </summary>
    public enum RectPoint
    {
        /// <summary>
        /// the point in the middle.
        /// </summary>
        Middle = 0,
        /// <summary>
        /// the point in the left.
        /// </summary>
        Left = 1,
        /// <summary>
        /// the point in the top.
        /// </summary>
        Top = 2,
        /// <summary>
        /// the point in the left top.
        /// </summary>
        LeftTop = 3,
        /// <summary>
        /// the point in the right.
        /// </summary>
        Right = 4,
        /// <summary>
        /// the point in the right top.
        /// </summary>
        RightTop = 6,
        /// <summary>
        /// the point in the bottom.
        /// </summary>
        Bottom = 8,
        /// <summary>
        /// the point in the left bottom.
        /// </summary>
        LeftBottom = 9,
        /// <summary>
        /// the point in the right bottom.
        /// </summary>
        RightBottom = 12,
    }
}
