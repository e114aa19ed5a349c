/*
 * Defines a header-bar user control and six subclasses that differ only in the view model they
 * bind to. Each subclass is exported for the custom header bar with the same PositionRight4
 * argument and a non-shared creation policy, so the composition container builds a fresh instance
 * for each import. Each subclass constructor sets DataContext to the view model held in
 * Locator.Instance.ViewModels under a fixed key.
 */
using System.ComponentModel.Composition;
using System.Windows;

using Ellemex.Library.Extensions;

using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ModeMgmt;

using MediaHub.DataModel;

namespace Elnolin.Views
{
    public partial class MovieAndTVShowCustomHeader
    {
        /// <summary>
        /// Loads the shared XAML content. Each subclass's DataContext assignment runs after this
        /// base constructor has finished.
        /// </summary>
        public MovieAndTVShowCustomHeader(
            )
        {
            InitializeComponent();
        }

    }

    /// <summary>
    /// NonShared makes each import receive a new header control rather than a single instance
    /// shared between imports.
    /// </summary>
    [ExportCustomHeaderBarContent("PositionRight4")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MovieBrowsingViewCustomHeader : MovieAndTVShowCustomHeader
    {
        public MovieBrowsingViewCustomHeader(
            )
        {
            // The key must match an entry registered with the locator, or this header gets no
            // movie browsing view model.
            string viewModelName = "MainViewMode.MovieBrowsing";
            DataContext = Locator.Instance.ViewModels[viewModelName];
        }
    }

    [ExportCustomHeaderBarContent("PositionRight4")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MovieAlbumBrowsingViewCustomHeader : MovieAndTVShowCustomHeader
    {
        public MovieAlbumBrowsingViewCustomHeader(
            )
        {
            // Same pattern, keyed to the movie album browsing view model.
            string viewModelName = "MainViewMode.MovieAlbumBrowsing";
            DataContext = Locator.Instance.ViewModels[viewModelName];
        }
    }

    [ExportCustomHeaderBarContent("PositionRight4")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MovieSmartAlbumBrowsingViewCustomHeader : MovieAndTVShowCustomHeader
    {
        public MovieSmartAlbumBrowsingViewCustomHeader(
            )
        {
            // Same pattern, keyed to the movie smart-album browsing view model.
            string viewModelName = "MainViewMode.MovieSmartAlbumBrowsing";
            DataContext = Locator.Instance.ViewModels[viewModelName];
        }
    }

    [ExportCustomHeaderBarContent("PositionRight4")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TVShowBrowsingViewCustomHeader : MovieAndTVShowCustomHeader
    {
        public TVShowBrowsingViewCustomHeader(
            )
        {
            // Same pattern, keyed to the TV-show browsing view model.
            string viewModelName = "MainViewMode.TVShowBrowsing";
            DataContext = Locator.Instance.ViewModels[viewModelName];
        }
    }

    [ExportCustomHeaderBarContent("PositionRight4")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TVShowAlbumBrowsingViewCustomHeader : MovieAndTVShowCustomHeader
    {
        public TVShowAlbumBrowsingViewCustomHeader(
            )
        {
            // Same pattern, keyed to the TV-show album browsing view model.
            string viewModelName = "MainViewMode.TVShowAlbumBrowsing";
            DataContext = Locator.Instance.ViewModels[viewModelName];
        }
    }

    [ExportCustomHeaderBarContent("PositionRight4")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TVShowSmartAlbumBrowsingViewCustomHeader : MovieAndTVShowCustomHeader
    {
        public TVShowSmartAlbumBrowsingViewCustomHeader(
            )
        {
            // Same pattern, keyed to the TV-show smart-album browsing view model.
            string viewModelName = "MainViewMode.TVShowSmartAlbumBrowsing";
            DataContext = Locator.Instance.ViewModels[viewModelName];
        }
    }

}
