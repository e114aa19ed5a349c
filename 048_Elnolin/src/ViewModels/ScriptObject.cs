/*
 * Exposes a purchase callback to script in a hosted page. When a product is bought, it forwards
 * the product name, download path and license to the app store, together with the page's cookies.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Elnolin.Helper;
using Elnolin.Sdk.ViewModels;


namespace Elnolin.ViewModels
{
    /// <summary>
    /// Class that allows to use methods of .NET object in JavaScript code
    /// </summary>
    [ComVisible(true)]
    public class ScriptObject
    {
        /// <summary>
        /// Null when built with the parameterless constructor, in which case purchases pass an
        /// empty cookie string.
        /// </summary>
        private WebBrowser pagesContainer;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptObject" /> class.
        /// </summary>
        public ScriptObject()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptObject" /> class.
        /// </summary>
        /// <param name="pagesContainer">A <see cref="WebBrowser"/> control with displayed page</param>
        public ScriptObject(WebBrowser pagesContainer)
        {
            this.pagesContainer = pagesContainer;
        }

        public void OnProductPurchased(string productName, string pathForDownload, string license)
        {
            // Nothing happens when no app store is available.
            IAppStore appStore = AppStoreProcessor.TryGetAppStore();
            if (appStore != null)
            {
                // Cookies are read only when the browser has a document with a cookie, and
                // semicolons become commas, so "a=1; b=2" becomes "a=1, b=2".
                string cookies = pagesContainer != null && pagesContainer.Document != null && !String.IsNullOrEmpty(pagesContainer.Document.Cookie) ? 
                    pagesContainer.Document.Cookie.Replace(';', ','): 
                    string.Empty;
                // The fifth argument is true exactly when no download path was given.
                appStore.Purchase(productName, pathForDownload, license, false, String.IsNullOrEmpty(pathForDownload), cookies);
            }
        }
    }
}
