/*
 * Tab view models for video, movie and TV show media, each building the list of view modes offered
 * in its tab. Each override fills a list of ViewModeInfo items, each with a display string, a
 * view-mode key, a null argument and a short tag, then wraps the list in a CollectionView. The
 * Export attributes make each class available through MEF composition. The movie and TV show tabs
 * inherit the Video media kind from VideoTabViewModel and replace its entries.
 */
using MiniHub.Filtering;
using MiniHub.ViewModels.Command;
using MiniHub.Views.AlbumView;
using Ellemex.Framework.Library;
using Ellemex.Framework.MedialibView.FilterViewModel;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using MiniHub.Contracts;
using MiniHub.Contracts.AlbumView;
using MiniHub.Contracts.Filtering;
using MiniHub.Controller;
using MiniHub.MediaLib;
using MiniHub.Presenter;
using MiniHub.Resources;
using MiniHub.Views;
using Elnolin.Sdk.Helper;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using MiniHub.Albums;
using System.ComponentModel;
using MiniHub.Filtering.SortHandling;

namespace MiniHub.ViewModels
{
  [Export]
  public class VideoTabViewModel : ImageVideoTabViewModel
  {
    public override MediaKind MediaKind
    {
      get
      {
        return MediaKind.Video;
      }

    }

    protected override ICollectionView BuildTabEntryList()
    {
      List<ViewModeInfo> list = new List<ViewModeInfo>();
      list.Add(new ViewModeInfo(Strings.IDS_MENUPANE_VIDEO, "ImageVideoLibraryViewMode.VideoBrowsing", null, "Time"));
      // The Places entry is added only when the licence check passes, so an unlicensed setup gets
      // three entries: Time, Tags and Albums.
      if (OSMServices.Instance.IsLicenced)
      {
        list.Add(new ViewModeInfo(Strings.IDS_MINIHUB_PLACES, "MainViewMode.VideoPlacesBrowsing", null, "Places"));
      }
      list.Add(new ViewModeInfo(Strings.IDS_MENUPANE_TAGS_ALTERNATIVE, "ImageVideoLibraryViewMode.VideoTags", null, "Tags"));
      list.Add(new ViewModeInfo(Strings.IDS_MENUPANE_ALBUMS, "MiniHubSpecificViewMode.VideoAlbums", null, "Albums"));
      return new CollectionView(list);
    }
  }

  [Export]
  public class MovieTabViewModel : VideoTabViewModel
  {
    /// <summary>
    /// Replaces the video entries rather than extending them: only movie browsing and watchlists
    /// are offered, with no places, tags or albums.
    /// </summary>
    protected override ICollectionView BuildTabEntryList()
    {
      List<ViewModeInfo> list = new List<ViewModeInfo>();
      list.Add(new ViewModeInfo(Strings.IDS_MENUPANE_MOVIE, "MainViewMode.MovieBrowsing", null, "Time"));
      list.Add(new ViewModeInfo(Strings.IDS_MENUPANE_WATCHLISTS, "MiniHubSpecificViewMode.MovieAlbums", null, "Watchlists"));
      return new CollectionView(list);
    }
  }

  [Export]
  public class TVShowTabViewModel : VideoTabViewModel
  {
    /// <summary>
    /// Same two-entry shape as the movie tab with TV show keys; MediaKind stays Video through
    /// inheritance.
    /// </summary>
    protected override ICollectionView BuildTabEntryList()
    {
      List<ViewModeInfo> list = new List<ViewModeInfo>();
      list.Add(new ViewModeInfo(Strings.IDS_MENUPANE_TVSHOW, "MainViewMode.TVShowBrowsing", null, "Time"));
      list.Add(new ViewModeInfo(Strings.IDS_MENUPANE_WATCHLISTS, "MiniHubSpecificViewMode.TVShowAlbums", null, "Watchlists"));
      return new CollectionView(list);
    }
  }
}
