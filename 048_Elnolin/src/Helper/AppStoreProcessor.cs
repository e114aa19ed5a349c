using Elnolin.Sdk;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Helper
{
    /// <summary>
    /// Reaches the app store (the AppStore plug-in exports IAppStore) from the hub's own pages.
    /// </summary>
    static class AppStoreProcessor
    {
        /// <summary>
        /// The app store of the loaded plug-in, or null when no plug-in offers one.
        /// </summary>
        public static IAppStore TryGetAppStore()
        {
            return CompositionHelper.Default.Container.GetExportedValueOrDefault<IAppStore>();
        }
    }
}
