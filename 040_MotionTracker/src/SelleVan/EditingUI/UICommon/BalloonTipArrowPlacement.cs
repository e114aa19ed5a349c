namespace SelleVan.EditingUI.UICommon
{
    // The placement of the balloon tip's arrow.
    public enum BalloonTipArrowPlacement
    {
        /// <summary>
        /// None is 0, the default value of an unassigned placement.
        /// </summary>
        None,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Left,
        Right
    }
}
