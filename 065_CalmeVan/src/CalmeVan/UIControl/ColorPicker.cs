namespace CalmeVan.UIControl
{
    /// <summary>
    /// The colour picker of the colour dialog: the shared one of the video tools (NVCommon).
    /// </summary>
    public class ColorPicker : SelleVan.Common.ColorPicker
    {
    }
}
