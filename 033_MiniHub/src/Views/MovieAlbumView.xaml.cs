/*
 * Shows a movie album, exported for the MovieAlbum main view mode with a new instance for each
 * request. It takes its view model from the locator, and each time it is loaded it picks its view
 * Setting by album.
 */
namespace MiniHub.Views
{
  using MiniHub.ViewModels;
  using Ellemex.Framework.MediaLibrary;
  using Elnolin.Sdk.Attributes;
  using System.ComponentModel.Composition;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Windows;
  using System.Windows.Controls;
  using MiniHub.Helper;

  [ExportViewAttribute( "MainViewMode.MovieAlbum" )] [PartCreationPolicy( CreationPolicy.NonShared )]
  public partial class MovieAlbumView : MovieViewBase
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="MovieAlbumView"/> class.
    /// </summary>
    public MovieAlbumView()
    {
      Loaded += self_Loaded;
      Unloaded += self_Unloaded;
      DataContext = (MovieAlbumViewModel)Elnolin.Sdk.Locator.Instance.ViewModels[ "MainViewMode.MovieAlbum" ];
      InitializeComponent();
    }

    private void self_Unloaded( object sender, RoutedEventArgs e )
    {

    }

    private void self_Loaded( object sender, RoutedEventArgs e )
    {
      MovieAlbumViewModel viewModel = (MovieAlbumViewModel)Elnolin.Sdk.Locator.Instance.ViewModels[ "MainViewMode.MovieAlbum" ];
      Playlist album = viewModel.ItemContext as Playlist;
      // A Playlist context gets its own key made of "MovieAlbumView" followed by its PKPlaylist,
      // so a key of 12 gives "MovieAlbumView12"; any other context uses the shared
      // "MovieAlbumView" entry.
      if( album != null )
        Setting = MiniHubViewSettingsHelper.Instance.Settings[ "MovieAlbumView" + album.PKPlaylist.ToString( CultureInfo.CurrentCulture ) ];
      else
        Setting = MiniHubViewSettingsHelper.Instance.Settings[ "MovieAlbumView" ];
    }
  }
}
