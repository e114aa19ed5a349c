/*
 * Groups the episode view models of one TV show into seasons and exposes aggregate state for
 * binding. AddEpisode routes an episode to the season whose name matches once leading zeros are
 * stripped, or else creates a new season; RemoveEpisode drops any season it leaves empty. Both
 * methods refresh the thumbnail episode and raise Count. Marked and offline state are read from
 * all seasons. The poster falls back from the metadata poster to the thumbnail episode's image and
 * then to a shared default, and handlers are moved whenever the thumbnail episode or metadata is
 * replaced so their change events reach this show's listeners.
 */
namespace Elnolin.Sdk.ViewModels
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using System.Windows;
  using System.Windows.Input;
  using System.Windows.Media;
  using System.Windows.Media.Imaging;
  using Desktop.MediaLibrary;
  using Ellemex.Library;
  using Ellemex.MediaLibrary;
  using Ellemex.Nfx.Core;
  using Elnolin.Sdk.Controls;

  /// <summary>
  ///   Represents a TVShow in the actual view model
  /// </summary>
  public class TVShowItemViewModel : ViewModelBase, ICanMarkViewModel, ITVShowItemViewModel
  {
    public static readonly Uri DefaultTVShowThumbnailUri = new Uri("pack://application:,,,/Ellemex.MediaLibrary;component/Resources/Images/DefaultTVShowThumbnail.png");

    /// <summary>
    /// Built once per type and shared by every instance; PosterImage returns it whenever no better
    /// image exists.
    /// </summary>
    public static readonly BitmapImage DefaultTVShowThumbnail = ImageProvider.CreateImageSource(DefaultTVShowThumbnailUri, false);

    private ObservableCollection<SeasonItemViewModel> seasons = new ObservableCollection<SeasonItemViewModel>();

    private EpisodeItemViewModel thumbnailItem = null;

    private TVShowMetadata metadata = null;

    public ObservableCollection<SeasonItemViewModel> Seasons
    {
      get
      {
        return this.seasons;
      }
    }

    public long Key { get; set; }

    public int Count
    {
      get
      {
        // Adds up each season's Count, so a show with no seasons reports 0.
        return this.seasons.Sum(season => season.Count);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the tv show is marked or not.
    /// </summary>
    public bool IsMarked
    {
      get
      {
        // All is true for an empty sequence, so a show with no seasons reads as marked.
        return this.seasons.All(season => season.IsMarked);
      }

      set
      {
        // The comparison is against the aggregate. Setting true with only some seasons marked
        // marks them all, but setting false in that state does nothing, because the aggregate is
        // already false.
        if (this.IsMarked != value)
        {
          foreach (var season in this.seasons)
          {
            season.IsMarked = value;
          }

          this.ReportPropertyChanged("IsMarked");
        }
      }
    }

    /// <summary>
    /// Gets a value indicating whether the contained file is offline.
    /// </summary>
    /// <remarks>Overrides file online state.</remarks>
    public bool IsOneDriveFileOffline
    {
      get
      {
        // Like IsMarked, this is true when there are no seasons.
        return this.seasons.All(season => season.IsOneDriveFileOffline);
      }
    }

    /// <summary>
    /// Gets a value indicating whether the contained file is offline.
    /// </summary>
    /// <remarks>Overrides file online state.</remarks>
    public bool IsFileOffline
    {
      get
      {
        return this.seasons.All(season => season.IsFileOffline);
      }
    }

    /// <summary>
    /// Gets the image to display for the TV Show.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
    public EpisodeItemViewModel ThumbnailItem
    {
      get
      {
        return this.thumbnailItem;
      }
      set
      {
        // The old episode is unsubscribed before the swap, so a replaced episode no longer raises
        // PosterImage on this show.
        if (this.thumbnailItem != value)
        {
          if (this.thumbnailItem != null)
          {
            this.thumbnailItem.PropertyChanged -= this.thumbnailItem_PropertyChanged;
          }

          this.thumbnailItem = value;

          if (this.thumbnailItem != null)
          {
            this.thumbnailItem.PropertyChanged += this.thumbnailItem_PropertyChanged;
          }

          // PosterImage is derived from the thumbnail, so it is raised together with
          // ThumbnailItem.
          this.ReportPropertyChanged(new[] {"ThumbnailItem", "PosterImage"});
        }
      }
    }

    public ImageSource PosterImage
    {
      get
      {
        if (this.Metadata == null || this.Metadata.PosterImage == null)
        {
          if (this.ThumbnailItem != null)
          {
            // This is a reference comparison. An episode still showing its own placeholder gets
            // the show-level placeholder instead.
            if (this.ThumbnailItem.Thumbnail == this.ThumbnailItem.DefaultThumbnail)
            {
              return DefaultTVShowThumbnail;
            }

            return this.ThumbnailItem.Thumbnail;
          }

          return DefaultTVShowThumbnail;
        }

        return this.Metadata.PosterImage;
      }
    }

    public TVShowMetadata Metadata
    {
      get
      {
        return this.metadata;
      }
      set
      {
        if (this.metadata != value)
        {
          if (this.metadata != null)
          {
            // The old metadata is detached so that its later PosterImage changes stop reaching
            // this show.
            this.metadata.PropertyChanged -= this.metadata_PropertyChanged;
          }

          this.metadata = value;

          if (this.metadata != null)
          {
            this.metadata.PropertyChanged += this.metadata_PropertyChanged;
          }

          this.ReportPropertyChanged(new[] {"Metadata", "PosterImage"});
        }
      }
    }

    /// <summary>
    /// Only the thumbnail episode is watched, so offline changes in other episodes are not
    /// forwarded from here.
    /// </summary>
    private void thumbnailItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "Thumbnail")
      {
        this.ReportPropertyChanged("PosterImage");
      }
      else if (e.PropertyName.Equals("IsFileOffline"))
      {
        this.ReportPropertyChanged("IsFileOffline");
      }
      else if (e.PropertyName.Equals("IsOneDriveFileOffline"))
      {
        this.ReportPropertyChanged("IsOneDriveFileOffline");
      }
    }

    private void metadata_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "PosterImage")
      {
        this.ReportPropertyChanged("PosterImage");
      }
    }

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    public void AddEpisode(EpisodeItemViewModel episode)
    {
      foreach (var season in this.seasons)
      {
        // For example, a season named "01" accepts an episode whose season is "1".
        if (CompareSeason(season.Name, episode.Season))
        {
          season.AddEpisode(episode);
          // A matching season keeps the current thumbnail and only fills one in when none is set.
          if (this.ThumbnailItem == null)
          {
            this.ThumbnailItem = this.GetThumbnailItem();
          }

          this.ReportPropertyChanged("Count");
          return;
        }
      }

      var newSeason =
        new SeasonItemViewModel
          {
            Name = episode.Season,
          };

      newSeason.AddEpisode(episode);
      this.seasons.Add(newSeason);
      // A new season always makes its first episode the thumbnail, even when a thumbnail already
      // existed.
      this.ThumbnailItem = episode;
      this.ReportPropertyChanged("Count");
    }

    public bool RemoveEpisode(EpisodeItemViewModel episode)
    {
      foreach (var season in this.seasons)
      {
        if (season.RemoveEpisode(episode))
        {
          // Removing from the collection inside the foreach is only possible because the method
          // returns before the enumerator moves on.
          if (season.Episodes.Count == 0)
          {
            this.seasons.Remove(season);
          }

          // After any removal the thumbnail is taken again from the first season, which may now be
          // a different one or null.
          this.ThumbnailItem = this.GetThumbnailItem();

          this.ReportPropertyChanged("Count");

          return true;
        }
      }

      // No season held the episode, so nothing changes and no notification is raised.
      return false;
    }

    [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
    public EpisodeItemViewModel GetThumbnailItem()
    {
      // This is the first season in insertion order, not the lowest season number.
      var season = this.seasons.FirstOrDefault();
      if (season != null)
      {
        return season.GetThumbnailItem();
      }

      return null;
    }

    /// <summary>
    ///   Gets all episodes contained with in this TV Show
    /// </summary>
    /// <returns> </returns>
    [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
    public IEnumerable<EpisodeItemViewModel> GetEpisodes()
    {
      IEnumerable<EpisodeItemViewModel> episodes = new List<EpisodeItemViewModel>();

      foreach (var season in this.seasons)
      {
        // Union drops duplicate episodes and stays deferred, so the combined sequence is only
        // built when the caller enumerates it.
        episodes = episodes.Union(season.GetEpisodes());
      }

      return episodes;
    }

    private static bool CompareSeason(string source, string destination)
    {
      // Equal strings match here, including two nulls.
      if (source == destination)
      {
        return true;
      }

      source = string.IsNullOrEmpty(source) ? "" : source.TrimStart('0');
      destination = string.IsNullOrEmpty(destination) ? "" : destination.TrimStart('0');
      // Tracing "007" against "7" gives "7" and "7", a match. Tracing "00" against "0" gives ""
      // and "", which fails on length, and null against "" fails the same way.
      return source.Length > 0
             && source == destination;
    }

    public ICommand MarkCommand
    {
      get
      {
        // Each read of MarkCommand returns a new command instance.
        return new GenericCommand
        {
          CanExecuteCallback = _ => true,
          ExecuteCallback = p =>
          {
            // The parameter is unboxed, so a null parameter or one that is not a bool throws.
            var value = (bool)p;
            this.IsMarked = value;
          }
        };
      }
    }

    /// <summary>
    /// Called when the ItemViewModel is marked/demarked.
    /// </summary>
    public void OnIsMarkedChanged()
    {
      // Raises the notification without changing any state, so listeners re-read the aggregate
      // from the seasons.
      this.ReportPropertyChanged("IsMarked");
    }
  }
}
