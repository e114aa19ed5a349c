namespace SelleVan.Common
{
    /// <summary>
    /// How the preview is rendered.
    /// </summary>
    public enum PreviewRenderMode
    {
        Overlay
    }
}
