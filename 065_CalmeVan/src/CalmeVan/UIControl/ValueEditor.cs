namespace CalmeVan.UIControl
{
    /// <summary>
    /// The numeric editor of the text property panel: the shared one of the video tools (NVCommon).
    /// </summary>
    public class ValueEditor : SelleVan.Common.ValueEditor
    {
    }
}
