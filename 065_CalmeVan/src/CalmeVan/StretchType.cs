namespace CalmeVan
{
    /// <summary>
    /// ImageViewer.FixedMode values: 0 fits the image to the view, -1 is a custom zoom, any other
    /// value a percentage.
    /// </summary>
    public static class StretchType
    {
        public const int Normal = 0;
        public const int Custom = -1;
    }
}
