/*
 * Groups episode view models into one season and derives the season's count, mark, offline flags
 * and poster from them. AddEpisode and RemoveEpisode keep the collection and ThumbnailItem in
 * step: the first episode added becomes the thumbnail item, and after a removal the first
 * remaining episode, or null, takes its place. The season subscribes to its ThumbnailItem and its
 * Metadata and re-raises PosterImage and offline notices so bindings refresh. Setting IsMarked,
 * directly or through MarkCommand, pushes the mark onto each episode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Controls;

namespace Elnolin.Sdk.ViewModels
{
  public class SeasonItemViewModel : ViewModelBase, ICanMarkViewModel, ITVShowItemViewModel
  {
    private EpisodeItemViewModel thumbnailItem;
    private TVShowMetadata metadata;

    public static readonly Uri DefaultTVShowThumbnailUri = new Uri("pack://application:,,,/Ellemex.MediaLibrary;component/Resources/Images/DefaultTVShowThumbnail.png");
    /// <summary>
    /// Created once and shared by every season; PosterImage uses it when there is no thumbnail
    /// item, or when that item shows its own default thumbnail.
    /// </summary>
    public static readonly System.Windows.Media.Imaging.BitmapImage DefaultTVShowThumbnail = ImageProvider.CreateImageSource(DefaultTVShowThumbnailUri, false);

    [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
    public ObservableCollection<EpisodeItemViewModel> Episodes
    {
      get
      {
        return episodes;
      }
    }

    #region Rest of TVShow properties

    public string Name { get; set; }
    public int Count { get { return episodes.Count; } }

    /// <summary>
    /// The library key of the season (its TVShowSeason row).
    /// </summary>
    public long PKSeason { get { return (Metadata.Item as Ellemex.Framework.MediaLibrary.TVShowSeason).PKTVShowSeason; } }

    #endregion


    #region ICanMarkViewModel Members

    public bool IsMarked
    {
      get
      {
        // All over an empty collection is true, so a season with no episodes reads as marked, and
        // the two offline flags below read true as well.
        return episodes.All(episode => episode.IsMarked);
      }
      set
      {
        // This compares against the aggregate value. With one of two episodes marked, IsMarked
        // reads false, so setting false does nothing and the marked episode stays marked; setting
        // true marks both episodes.
        if (IsMarked != value)
        {
          foreach (var episode in episodes)
          {
            episode.SetIsMarked(value);
          }
          ReportPropertyChanged("IsMarked");
        }
      }
    }

    public bool IsOneDriveFileOffline
    {
      get { return episodes.All(episode => episode.IsOneDriveFileOffline); }
    }

    public bool IsFileOffline
    {
      get { return episodes.All(episode => episode.IsFileOffline); }
    }

    #endregion

    private ObservableCollection<EpisodeItemViewModel> episodes = new ObservableCollection<EpisodeItemViewModel>();

    /// <summary>
    /// Only the thumbnail item is subscribed to, so offline changes are relayed from that one
    /// episode alone.
    /// </summary>
    private void thumbnailItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "Thumbnail")
      {
        ReportPropertyChanged("PosterImage");
      }
      else if (e.PropertyName.Equals("IsFileOffline"))
      {
        ReportPropertyChanged("IsFileOffline");
      }
      else if (e.PropertyName.Equals("IsOneDriveFileOffline"))
      {
        ReportPropertyChanged("IsOneDriveFileOffline");
      }
    }

    void metadata_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "PosterImage")
      {
        ReportPropertyChanged("PosterImage");
      }
    }

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    public void AddEpisode(EpisodeItemViewModel episode)
    {
      // Duplicates are detected by FileKey rather than by reference: a second view model with the
      // same FileKey is ignored and no notice is raised.
      foreach (var episodeItem in episodes)
      {
        if (episodeItem.FileKey == episode.FileKey)
        {
          return;
        }
      }

      episodes.Add(episode);

      // Only the first episode added becomes the thumbnail item; later additions leave it in
      // place.
      if (ThumbnailItem == null)
      {
        ThumbnailItem = episode;
      }

      ReportPropertyChanged("Count");
    }

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    public bool RemoveEpisode(EpisodeItemViewModel episode)
    {
      foreach (var episodeItem in episodes)
      {
        if (episodeItem.FileKey == episode.FileKey)
        {
          // The method returns right after Remove, so the foreach never continues over the
          // modified collection.
          episodes.Remove(episodeItem);
          // Recomputed after any removal. If the removed episode was the thumbnail item, the first
          // remaining one takes over; an empty season gets null, which makes PosterImage fall back
          // to the show default.
          ThumbnailItem = GetThumbnailItem();
          ReportPropertyChanged("Count");
          return true;
        }
      }

      return false;
    }

    [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
    public EpisodeItemViewModel GetThumbnailItem()
    {
      // Returns null when the season has no episodes.
      return episodes.FirstOrDefault();
    }

    [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
    public EpisodeItemViewModel ThumbnailItem
    {
      get
      {
        return thumbnailItem;
      }
      set
      {
        // The old item is unsubscribed before the new one is subscribed, so a replaced episode
        // stops driving this season's notices.
        if (thumbnailItem != value)
        {
          if (thumbnailItem != null)
          {
            thumbnailItem.PropertyChanged -= thumbnailItem_PropertyChanged;
          }
          thumbnailItem = value;
          if (thumbnailItem != null)
          {
            thumbnailItem.PropertyChanged += thumbnailItem_PropertyChanged;
          }

          // PosterImage depends on the thumbnail item, so both names are raised together.
          ReportPropertyChanged("ThumbnailItem", "PosterImage");
        }
      }
    }

    public ImageSource PosterImage
    {
      get
      {
        // Precedence: metadata poster when Metadata is set, then the episode thumbnail, then the
        // show default, which also replaces an episode's own default thumbnail.
        return (Metadata != null ? Metadata.PosterImage : null) ?? (ThumbnailItem != null ? (ThumbnailItem.Thumbnail == ThumbnailItem.DefaultThumbnail ? DefaultTVShowThumbnail : ThumbnailItem.Thumbnail) : DefaultTVShowThumbnail);
      }
    }

    public TVShowMetadata Metadata
    {
      get
      {
        return metadata;
      }
      set
      {
        if (metadata != value)
        {
          if (metadata != null)
          {
            metadata.PropertyChanged -= metadata_PropertyChanged;
          }
          metadata = value;
          if (metadata != null)
          {
            metadata.PropertyChanged += metadata_PropertyChanged;
          }

          // The poster prefers the metadata image, so swapping metadata must refresh PosterImage
          // as well.
          ReportPropertyChanged("Metadata", "PosterImage");
        }
      }
    }

    #region Methods that create visual item view models using episodes

    [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
    public IEnumerable<EpisodeItemViewModel> GetEpisodes()
    {
      // Returns the same live collection that Episodes exposes, so callers see later adds and
      // removes.
      return episodes;
    }

    #endregion

    #region ICommand

    public ICommand MarkCommand
    {
      get
      {
        // A new command is built on each read. Its callback casts the parameter to bool, so a null
        // parameter throws NullReferenceException and a non-bool parameter throws
        // InvalidCastException.
        return new GenericCommand
          {
            CanExecuteCallback = p =>
              {
                return true;
              },
            ExecuteCallback = p =>
              {
                var mark = (bool)p;
                IsMarked = mark;
              }
          };
      }
    }

    #endregion

    /// <summary>
    /// Lets an episode's mark change refresh the aggregate; it changes no value itself.
    /// </summary>
    public void OnIsMarkedChanged()
    {
      ReportPropertyChanged("IsMarked");
    }
  }
}
