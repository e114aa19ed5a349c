namespace SelleVan
{
    /// <summary>
    /// The language code the vendor's web pages take (?vlang=) for a UI culture name such as
    /// "de-DE": its language part. Empty for an empty name.
    /// </summary>
    public static class VlangHelper
    {
        public static string GetVLang(string cultureName)
        {
            if (string.IsNullOrEmpty(cultureName))
                return string.Empty;
            return cultureName.Split('-')[0].ToLowerInvariant();
        }
    }
}
