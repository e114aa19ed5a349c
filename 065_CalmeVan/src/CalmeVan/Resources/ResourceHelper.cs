namespace CalmeVan.Resources
{
    /// <summary>
    /// Resource helpers the main window imports.
    /// </summary>
    public static class ResourceHelper
    {
        /// <summary>
        /// The text of a string-table key (the key itself when the table has none).
        /// </summary>
        public static string GetResourceString(string key)
        {
            return StringLoader.LoadString(key);
        }
    }
}
