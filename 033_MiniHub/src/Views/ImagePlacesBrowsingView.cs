/*
 * Builds the view for browsing image places on top of PlacesBrowsingView. It differs only in the
 * stack and detail settings it reads and the view model it binds, and each of these is looked up
 * by a string key.
 */
using Elnolin.Sdk;
using Elnolin.Sdk.List;
using Elnolin.Sdk.Selecting;
using Elnolin.Sdk.Settings;
using Elnolin.Sdk.Attributes;
using MiniHub.Configuration;
using MiniHub.Helper;
using MiniHub.ViewModels;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace MiniHub.Views
{
    /// <summary>
    /// NonShared makes MEF create a fresh view for each request. The export key is the same string
    /// used below to fetch the view model.
    /// </summary>
    [ExportView("MainViewMode.ImagePlacesBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImagePlacesBrowsingView : PlacesBrowsingView
    {
        public ImagePlacesBrowsingView()
        {
            StackSetting = MiniHubViewSettingsHelper.Instance.Settings["ImagePlacesStackView"];
            DetailSetting = MiniHubViewSettingsHelper.Instance.Settings["ImagePlacesDetailView"];

            DataContext = Locator.Instance.ViewModels["MainViewMode.ImagePlacesBrowsing"];
        }
    }
}
