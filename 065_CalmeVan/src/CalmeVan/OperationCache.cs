namespace CalmeVan
{
    /// <summary>
    /// The LUT picked in the list and the preview file made with it, kept until the LUT is
    /// applied or dropped.
    /// </summary>
    public static class OperationCache
    {
        public static string SelectedLUTResourceFilePath { get; set; } = string.Empty;

        public static string LUTPreviewFilePath { get; set; } = string.Empty;

        public static void ClearLUTCache()
        {
            SelectedLUTResourceFilePath = string.Empty;
            LUTPreviewFilePath = string.Empty;
        }
    }
}
