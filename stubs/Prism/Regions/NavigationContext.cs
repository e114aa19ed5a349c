// Stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: only the members the backup program calls.
using System;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// A navigation request: the service that carries it out, the target URI and its query parameters.
    /// </summary>
    public class NavigationContext
    {
        public NavigationContext(IRegionNavigationService navigationService, Uri uri)
        {
            NavigationService = navigationService;
            Uri = uri;
            Parameters = new UriQuery(GetQuery(uri));
        }

        public IRegionNavigationService NavigationService { get; private set; }

        public Uri Uri { get; private set; }

        public UriQuery Parameters { get; private set; }

        internal static string GetQuery(Uri uri)
        {
            if (uri == null)
                return null;
            string text = uri.IsAbsoluteUri ? uri.Query : uri.OriginalString;
            int index = text.IndexOf('?');
            return index < 0 ? null : text.Substring(index + 1);
        }

        /// <summary>The target's name: the URI without its query, and for an absolute URI its last segment.</summary>
        internal static string GetTargetName(Uri uri)
        {
            string text = uri.IsAbsoluteUri ? uri.AbsolutePath : uri.OriginalString;
            int index = text.IndexOf('?');
            if (index >= 0)
                text = text.Substring(0, index);
            return text.Trim('/').Substring(text.Trim('/').LastIndexOf('/') + 1);
        }
    }
}
