/*
 * Builds the view for browsing video places on top of PlacesBrowsingView. It differs only in the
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
    [ExportView("MainViewMode.VideoPlacesBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VideoPlacesBrowsingView : PlacesBrowsingView
    {
        public VideoPlacesBrowsingView()
        {
            StackSetting = MiniHubViewSettingsHelper.Instance.Settings["VideoPlacesStackView"];
            DetailSetting = MiniHubViewSettingsHelper.Instance.Settings["VideoPlacesDetailView"];

            DataContext = Locator.Instance.ViewModels["MainViewMode.VideoPlacesBrowsing"];
        }
    }
}
