namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Describes possible content placement that may affect overlay and drag'n'drop visualization.
    /// </summary>
    public enum ContentPlacement
    {
        /// <summary>
        /// TextOverImage is 0 and is the default placement.
        /// </summary>
        TextOverImage,
        ImageLeftTextRight,
        TextLeftImageRight
    }
}
