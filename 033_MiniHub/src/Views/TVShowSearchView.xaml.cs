/*
 * Exports a non-shared TV show search view that reuses TVShowBrowsingView, with its own view
 * setting and view model.
 */
using System.ComponentModel.Composition;
using MiniHub.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.Views
{
    [ExportViewAttribute("MainViewMode.TVShowSearch")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TVShowSearchView : TVShowBrowsingView
    {
        public TVShowSearchView()
        {
            // Runs after the base constructor, replacing any Setting or DataContext it assigned.
            this.Setting = MiniHubViewSettingsHelper.Instance.Settings["TVShowSearchView"];
            DataContext = Locator.Instance.ViewModels["MainViewMode.TVShowSearch"];
        }
    }
}
