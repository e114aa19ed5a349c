namespace Elnolin.Sdk.Helper
{
    using Ellemex.License;

    /// <summary>
    /// Creates the web links of the licence data (store, help and advertising pages).
    /// </summary>
    public static class WebLinkHelper
    {
        /// <summary>
        /// <paramref name="requiresRunningNumber"/>: the caller asks for the link with the product's
        /// running number. The licence data's link table gives each address whole (it takes the id
        /// and the language only), so the flag changes nothing here.
        /// </summary>
        public static WebLink CreateWebLink(WebLinkId id, bool requiresRunningNumber)
        {
            return new WebLink(id);
        }

        /// <summary>
        /// A link named by its number, as the store's pages pass it.
        /// </summary>
        public static WebLink CreateWebLink(int id, bool requiresRunningNumber)
        {
            return CreateWebLink((WebLinkId)id, requiresRunningNumber);
        }

        /// <summary>
        /// Opens the page that advertises the advanced burn features (the upgrade to the full
        /// burning application).
        /// </summary>
        public static void AdvertiseAdvancedBurnFeatures(WebLinkId id)
        {
            using (var link = CreateWebLink(id, false))
            {
                link.OpenPage();
            }
        }
    }
}
