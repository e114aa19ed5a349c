namespace Ellemex.Recode.Controls
{
    /// <summary>
    /// - An enumeration which defines the Z order explicitly
    /// </summary>
    public enum ZOrder
    {
        /// <summary>
        /// Explicit 0 and 1 fix the values.
        /// </summary>
        BelowCurrentWindow = 0,
        AboveCurrentWindow = 1
    };
}
