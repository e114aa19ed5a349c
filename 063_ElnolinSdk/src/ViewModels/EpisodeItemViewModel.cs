/*
 * An episode view model built on the library item view model and tagged as TV show media. It adds
 * season and episode fields, a season-episode label and a poster image. The poster comes from
 * attached metadata when that metadata has one, and otherwise from the item's thumbnail. A
 * PosterImage change notice is raised when the metadata object is swapped, when the metadata
 * reports its own poster change, and when Thumbnail changes.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;

namespace Elnolin.Sdk.ViewModels
{
  public class EpisodeItemViewModel : LibraryItemViewModel, ITVShowItemViewModel
  {
    private TVShowMetadata metadata;

    public EpisodeItemViewModel()
    {
      MediaKind = Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.eTVShow;
    }

    /// <summary>
    /// The episode of a library item (its columns copied).
    /// </summary>
    public EpisodeItemViewModel(LibraryItemViewModel source)
      : base(source)
    {
      MediaKind = Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.eTVShow;
    }

    public string SeasonEpisode
    {
      get
      {
        // A null or empty Episode gives an empty label; otherwise Episode is placed into the
        // resource format string using the current culture.
        return string.IsNullOrEmpty(Episode)
                 ? string.Empty
                 : string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.Strings.IDS_TVSHOWS_EPISODE_FORMATER, Episode);
      }
    }

    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "TMDB")]
    public string TVShowTMDBId { get; set; }
    public long TVShowKey { get; set; }
    public string Season { get; set; }
    public string Episode { get; set; }
    public TVShowMetadata Metadata
    {
      get
      {
        return metadata;
      }
      set
      {
        // The old metadata is unsubscribed before the new one is subscribed, so a replaced object
        // no longer raises PosterImage here; assigning the same object again raises nothing.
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

          ReportPropertyChanged("Metadata", "PosterImage");
        }
      }
    }

    protected override void OnPropertyChanged(string propertyName)
    {
      base.OnPropertyChanged(propertyName);
      // PosterImage falls back to Thumbnail, so a thumbnail change must also be reported as a
      // poster change.
      if (propertyName == "Thumbnail")
      {
        ReportPropertyChanged("PosterImage");
      }
    }

    void metadata_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "PosterImage")
      {
        ReportPropertyChanged("PosterImage");
      }
    }

    public ImageSource PosterImage
    {
      // When Metadata is set, its poster wins over the episode's own
      // thumbnail.
      get { return (Metadata != null ? Metadata.PosterImage : null) ?? Thumbnail; }
    }

    public string DateReleased { get; set; }

    /// <summary>
    /// Only raises the IsMarked notice; it changes no value itself.
    /// </summary>
    public void OnIsMarkedChanged()
    {
      ReportPropertyChanged("IsMarked");
    }
  }
}
