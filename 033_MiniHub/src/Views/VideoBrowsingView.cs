/*
 * Video browsing view exported under the VideoBrowsing view-mode key, with a new instance per
 * request; its constructor takes settings and view model from shared name-keyed lookups.
 */
using System.ComponentModel.Composition;
using MiniHub.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace MiniHub.Views
{
    [ExportView("ImageVideoLibraryViewMode.VideoBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VideoBrowsingView : ImageVideoBrowsingView
    {
        public VideoBrowsingView()
        {
            Setting = MiniHubViewSettingsHelper.Instance.Settings["VideoBrowsingView"];
            DataContext = Locator.Instance.ViewModels["ImageVideoLibraryViewMode.VideoBrowsing"];
        }
    }
}
