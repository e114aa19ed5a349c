namespace Elnolin.Sdk.Helper
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using Ellemex.License;

    /// <summary>
    /// A web link of the licence data (see <see cref="WebLinkHelper.CreateWebLink(WebLinkId, bool)"/>):
    /// its address in the current UI language, and the page opened in the browser where the licence
    /// lets the user open web links.
    /// </summary>
    public sealed class WebLink : IDisposable
    {
        private IWebLink link;

        internal WebLink(WebLinkId id)
        {
            link = new CWebLinkAdapter(id, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// The link's address; empty where the licence data knows no address for it.
        /// </summary>
        public string GetURL()
        {
            if (link == null)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            return link.GetURL() ?? string.Empty;
        }

        /// <summary>
        /// Opens the page in the browser. Nothing opens without an address, or where the licence
        /// does not let the user open web links.
        /// </summary>
        public void OpenPage()
        {
            var url = GetURL();
            if (!string.IsNullOrEmpty(url) && LicenseHelper.CanOpenWebLink)
            {
                Process.Start(url);
            }
        }

        public void Dispose()
        {
            link = null;
        }
    }
}
