namespace Ellemex.Framework.UXLibrary.Helper
{
    /// <summary>
    /// Side of the button on which the icon is drawn.
    /// </summary>
    public enum ButtonIconHorizontalAlignment
    {
        /// <summary>
        /// Aligned left
        /// </summary>
        Left,
        /// <summary>
        /// Aligned right
        /// </summary>
        Right
    }
}
