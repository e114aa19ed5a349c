namespace Ellemex.Framework.UXLibrary.Controls
{
    /// <summary>
    ///  Where the shadow lies around
    /// </summary>
    public enum ShadowPosition
    {
        /// <summary>
        /// Around places the shadow on all sides.
        /// </summary>
        Around,
        TopLeft,
        TopRight
    }
}
