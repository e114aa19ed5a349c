using System.Globalization;
using LicenseWrap;

namespace Ellemex.License
{
    /// <summary>
    /// IWebLink over the licence engine's link table. A link the engine does not know gives an
    /// empty address.
    /// </summary>
    public class CWebLinkAdapter : IWebLink
    {
        private readonly WebLinkId id;

        private readonly CultureInfo culture;

        public CWebLinkAdapter(WebLinkId id, CultureInfo culture)
        {
            this.id = id;
            this.culture = culture;
        }

        public string GetURL()
        {
            return LicenseWrapApi.GetWebLinkUrl((int)id, culture?.Name) ?? string.Empty;
        }

        /// <summary>
        /// Opens the link's address in the browser; an empty address opens nothing.
        /// </summary>
        public void OpenPage()
        {
            var url = GetURL();
            if (!string.IsNullOrEmpty(url))
            {
                System.Diagnostics.Process.Start(url);
            }
        }
    }
}
