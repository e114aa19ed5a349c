namespace Ellemex.Framework.UXLibrary.Helper
{
    /// <summary>
    /// Declares the resize mode of a border-based window resize operation
    /// </summary>
    internal enum WindowBorderResizeMode
    {
        /// <summary>
        /// Not in a resize operation
        /// </summary>
        None,
        /// <summary>
        /// To the left
        /// </summary>
        West,
        /// <summary>
        /// To the right
        /// </summary>
        East,
        /// <summary>
        /// Upwards
        /// </summary>
        North,
        /// <summary>
        /// Downwards
        /// </summary>
        South,
        /// <summary>
        /// To the left and up
        /// </summary>
        WestNorth,
        /// <summary>
        /// To the left and down
        /// </summary>
        WestSouth,
        /// <summary>
        /// To the right and up
        /// </summary>
        EastNorth,
        /// <summary>
        /// To the right and down
        /// </summary>
        EastSouth
    }
}
