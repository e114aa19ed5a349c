/*
 * Holds the editable metadata of a TV show, season or episode item. Each Editing* setter trims the
 * input, stores it in the plain property, raises change notifications, and queues the same value
 * onto the wrapped Item through the local media library's BeginInvoke, where it is saved. Sort
 * properties parse the string fields, and NameLowCase builds a lowercase key with zero-padded
 * numbers. The Posters list mirrors image files in a local and an optional online folder, ending
 * with one button entry. Assigning Item rescans those folders and keeps the chosen file name in
 * Poster.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;
using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace Elnolin.Sdk.ViewModels
{
  public class TVShowMetadata : ViewModelBase, IPosterOwner
  {
    /// <summary>
    /// Folder scanned for poster files; UpdatePosters creates it if it does not exist.
    /// </summary>
    string local;
    /// <summary>
    /// Optional second poster folder; when null or empty, only the local folder is scanned.
    /// </summary>
    string online;
    /// <summary>
    /// Chooses the poster entry size: the default PosterViewModel size when true, 139 by 80
    /// otherwise.
    /// </summary>
    bool isPortrait;
    ITVShowItem item;
    /// <summary>
    /// Remembers the last LoadPosters or UnloadPosters call so that entries added later by
    /// UpdatePosters start in the same loaded state.
    /// </summary>
    bool isPostersLoaded;
    ImageSource posterImage;

    [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.Int32.ToString(System.String)")]
    [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase")]
    public string NameLowCase
    {
      get
      {
        // Workaround for season or episode parsing.
        if(!Name.IsNullOrEmpty())
        {
          // Prefixes are matched on the lowercased text. The number after "season", "episode" or
          // "ep" is zero-padded to two digits so that string sorting follows the number. For
          // example, "Season 3" becomes "season 03" and sorts before "season 10".
          var nameLower = Name.Trim().ToLower(CultureInfo.InvariantCulture);
          var trimLength = 0;
          if(nameLower.StartsWith("season", StringComparison.OrdinalIgnoreCase))
          {
            trimLength = "season".Length;
          }
          else if(nameLower.StartsWith("episode", StringComparison.OrdinalIgnoreCase))
          {
            trimLength = "episode".Length;
          }
          else if(nameLower.StartsWith("ep", StringComparison.OrdinalIgnoreCase))
          {
            trimLength = "ep".Length;
          }
          if(trimLength > 0)
          {
            // A single space after the prefix is kept in the prefix part, so that "ep 7" yields
            // "ep 07" and "ep7" yields "ep07".
            if(nameLower.Length > trimLength && nameLower[trimLength] == ' ')
            {
              trimLength += 1;
            }
            var numberText = nameLower.Substring(trimLength);
            nameLower = nameLower.Substring(0, trimLength);
            int number;
            // If nothing follows the prefix, the text is empty, the parse fails, and the prefix
            // alone is returned.
            if(int.TryParse(numberText, out number))
            {
              nameLower += number.ToString("00");
            }
            else
            {
              nameLower += numberText;
            }
          }
          // Name takes priority over OriginalTitle here, which is the opposite of DisplayName.
          return nameLower;
        }
        else if(!OriginalTitle.IsNullOrEmpty())
        {
          return OriginalTitle.Trim().ToLower(CultureInfo.InvariantCulture);
        }
        return string.Empty;
      }
    }

    public string Name { get; set; }

    public string EditingName
    {
      get
      {
        return Name;
      }
      set
      {
        if(value != null)
        {
          var newValue = value.Trim();
          if(newValue != Name)
          {
            // A blank edit leaves Name unchanged. The notifications still make bound views re-read
            // the old value, which reverts the edit box.
            if(newValue.IsNullOrEmpty())
            {
              ReportPropertyChanged(nameof(Name), nameof(EditingName), nameof(DisplayName));
              return;
            }
            // The analytics label depends on whether TMDBId holds a value other than empty or
            // "-1".
            if(TMDBId.IsNullOrEmpty() || TMDBId == "-1")
            {
              GAnalyticsHelper.TrackEvent("Happend Screen", "General", "Manage TV Shows", "Edit TV Show information", "Update TV Show title_online info not ready");
            }
            else
            {
              GAnalyticsHelper.TrackEvent("Happend Screen", "General", "Manage TV Shows", "Edit TV Show information", "Update TV Show title_online info ready");
            }
            Name = newValue;
            ReportPropertyChanged(nameof(Name), nameof(EditingName), nameof(DisplayName));
            // The queued work uses the captured newValue, so a later edit does not change what
            // this call writes.
            MediaLibraries.LocalLibrary.BeginInvoke((MediaLibrary mediaLibrary) =>
            {
              Item.Name = newValue;
              var episode = Item as TVShowEpisode;
              if(episode != null)
              {
                // For an episode, its file row is found by joining File to MovieAndTVShowFile on
                // the file key and matching show key, season and episode. The title is then
                // flagged for metadata write-back instead of a plain save.
                var episodeFile = mediaLibrary.Entities.File
                         .Join(mediaLibrary.Entities.MovieAndTVShowFile,
                               file => file.PKFile,
                               movieFile => movieFile.FKFile,
                               (file, movieFile) => new
                               {
                                 file = file,
                                 movieFile = movieFile
                               }
                              )
                           .Where(joined => joined.movieFile.FKMovieAndTVShow == episode.FKMovieAndTVShow && joined.movieFile.Season == episode.Season && joined.movieFile.Episode == episode.Episode)
                           .Select(joined => joined.file).FirstOrDefault();
                if(episodeFile != null)
                {
                  episodeFile.Title = newValue;
                  episodeFile.IsMetadataNeededWriteBack = true;
                  episodeFile.OnlyWriteBackGmds = true;
                  mediaLibrary.SaveAndStartWriteBack(StartWriteBack.Metadata);
                }
              }
              else
              {
                mediaLibrary.Save();
              }
            });
          }
        }
      }
    }

    public string OriginalTitle { get; set; }

    public string DisplayName
    {
      get
      {
        // Prefers OriginalTitle and falls back to Name, which may be null.
        string orgTitle = OriginalTitle;
        if (!String.IsNullOrEmpty(orgTitle))
          return orgTitle;
        return Name;
      }
    }

    [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Int32.TryParse(System.String,System.Int32@)")]
    public int YearSort
    {
      get
      {
        var year = int.MaxValue;
        // int.TryParse assigns 0 to its output on failure, so an empty or non-numeric Year yields
        // 0, not int.MaxValue.
        int.TryParse(Year, out year);
        return year;
      }
    }

    public string Year { get; set; }

    /// <summary>
    /// Only Year is reported as changed; EditingYear itself is not named in the notification.
    /// </summary>
    public string EditingYear
    {
      get
      {
        return Year;
      }
      set
      {
        if(value != null)
        {
          var newValue = value.Trim();
          if(newValue != Year)
          {
            Year = newValue;
            ReportPropertyChanged(nameof(Year));
            MediaLibraries.LocalLibrary.BeginInvoke((MediaLibrary mediaLibrary) =>
            {
              Item.Year = newValue;
              mediaLibrary.Save();
            });
          }
        }
      }
    }

    [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.DateTime.TryParse(System.String,System.DateTime@)")]
    public DateTime DateReleasedSort
    {
      get
      {
        var dateReleased = DateTime.MinValue;
        // A missing or unparseable date yields DateTime.MinValue, which is what TryParse assigns
        // on failure.
        DateTime.TryParse(DateReleased, out dateReleased);
        return dateReleased;
      }
    }

    public string DateReleased { get; set; }

    public string EditingDateReleased
    {
      get
      {
        return DateReleased;
      }
      set
      {
        // Unlike the other editors, this setter neither trims nor null-checks the value.
        if(DateReleased != value)
        {
          DateReleased = value;
          ReportPropertyChanged(nameof(DateReleased), nameof(EditingDateReleased));
          MediaLibraries.LocalLibrary.BeginInvoke((MediaLibrary mediaLibrary) =>
            {
              // DateReleased is read when the queued work runs, not when the setter ran, so the
              // value stored is whichever one is current at that time.
              Item.DateReleased = DateReleased;
              mediaLibrary.Save();
            });
        }
      }
    }

    public string ContentRating { get; set; }

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    public string EditingContentRating
    {
      get
      {
        return ContentRating;
      }
      set
      {
        // Shared pattern for the remaining editors: trim, skip if equal, update the property,
        // notify, then queue the library write.
        var newValue = value.Trim();
        if(newValue != ContentRating)
        {
          ContentRating = newValue;
          ReportPropertyChanged(nameof(ContentRating));
          MediaLibraries.LocalLibrary.BeginInvoke((MediaLibrary mediaLibrary) =>
          {
            Item.ContentRating = newValue;
            mediaLibrary.Save();
          });
        }
      }
    }

    [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Double.TryParse(System.String,System.Double@)")]
    public double MovieRatingSort
    {
      get
      {
        double movieRating = 0;
        // A missing or non-numeric rating gives 0 for sorting.
        Double.TryParse(MovieRating, out movieRating);
        return movieRating;
      }
    }

    public string MovieRating { get; set; }

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    public string EditingMovieRating
    {
      get
      {
        return MovieRating;
      }
      set
      {
        var newValue = value.Trim();
        if(newValue != MovieRating)
        {
          MovieRating = newValue;
          ReportPropertyChanged(nameof(MovieRating));
          MediaLibraries.LocalLibrary.BeginInvoke((MediaLibrary mediaLibrary) =>
          {
            // The view-model's MovieRating maps to the library item's Rating field.
            Item.Rating = newValue;
            mediaLibrary.Save();
          });
          // The analytics event is sent on the calling thread, right after the library write is
          // queued.
          GAnalyticsHelper.TrackLevelThreeEvent("Happend Screen", "Edit TV Show information", "Rating TV Shows");
        }
      }
    }

    public string Directors { get; set; }

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    public string EditingDirectors
    {
      get
      {
        return Directors;
      }
      set
      {
        var newValue = value.Trim();
        if(newValue != Directors)
        {
          Directors = newValue;
          ReportPropertyChanged(nameof(Directors));
          MediaLibraries.LocalLibrary.BeginInvoke((MediaLibrary mediaLibrary) =>
          {
            Item.Directors = newValue;
            mediaLibrary.Save();
          });
        }
      }
    }

    public string FeaturedCrew { get; set; }

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    public string EditingFeaturedCrew
    {
      get
      {
        return FeaturedCrew;
      }
      set
      {
        var newValue = value.Trim();
        if(newValue != FeaturedCrew)
        {
          FeaturedCrew = newValue;
          ReportPropertyChanged(nameof(FeaturedCrew));
          MediaLibraries.LocalLibrary.BeginInvoke((MediaLibrary mediaLibrary) =>
          {
            Item.FeaturedCrew = newValue;
            mediaLibrary.Save();
          });
        }
      }
    }

    public string SeasonRegulars { get; set; }

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    public string EditingSeasonRegulars
    {
      get
      {
        return SeasonRegulars;
      }
      set
      {
        var newValue = value.Trim();
        if(newValue != SeasonRegulars)
        {
          SeasonRegulars = newValue;
          ReportPropertyChanged(nameof(SeasonRegulars));
          MediaLibraries.LocalLibrary.BeginInvoke((MediaLibrary mediaLibrary) =>
          {
            Item.SeasonRegulars = newValue;
            mediaLibrary.Save();
          });
        }
      }
    }

    public string Writers { get; set; }

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    public string EditingWriters
    {
      get
      {
        return Writers;
      }
      set
      {
        var newValue = value.Trim();
        if(newValue != Writers)
        {
          Writers = newValue;
          ReportPropertyChanged(nameof(Writers));
          MediaLibraries.LocalLibrary.BeginInvoke((MediaLibrary mediaLibrary) =>
          {
            Item.Writers = newValue;
            mediaLibrary.Save();
          });
        }
      }
    }

    public string Cast { get; set; }

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    public string EditingCast
    {
      get
      {
        return Cast;
      }
      set
      {
        var newValue = value.Trim();
        if(newValue != Cast)
        {
          Cast = newValue;
          ReportPropertyChanged(nameof(Cast));
          MediaLibraries.LocalLibrary.BeginInvoke((MediaLibrary mediaLibrary) =>
          {
            // Cast is stored in the library item's Starts field.
            Item.Starts = newValue;
            mediaLibrary.Save();
          });
        }
      }
    }

    public string Countries { get; set; }

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    public string EditingCountries
    {
      get
      {
        return Countries;
      }
      set
      {
        var newValue = value.Trim();
        if(newValue != Countries)
        {
          Countries = newValue;
          ReportPropertyChanged(nameof(Countries));
          MediaLibraries.LocalLibrary.BeginInvoke((MediaLibrary mediaLibrary) =>
          {
            // Countries maps to the singular Country field of the library item.
            Item.Country = newValue;
            mediaLibrary.Save();
          });
        }
      }
    }

    public string Genres { get; set; }

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    public string EditingGenres
    {
      get
      {
        return Genres;
      }
      set
      {
        var newValue = value.Trim();
        if(newValue != Genres)
        {
          Genres = newValue;
          ReportPropertyChanged(nameof(Genres));
          MediaLibraries.LocalLibrary.BeginInvoke((MediaLibrary mediaLibrary) =>
          {
            Item.Genres = newValue;
            mediaLibrary.Save();
          });
        }
      }
    }

    public string Poster { get; set; }

    [SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "item")]
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    public string EditingPoster
    {
      get
      {
        return Poster;
      }
      set
      {
        var newValue = value.Trim();
        // Clearing a poster that was never set does nothing, which avoids a needless save.
        if(string.IsNullOrEmpty(newValue) && Poster == null)
        {
          return;
        }
        if(newValue != Poster)
        {
          // Each non-button entry is selected only if its file name without extension equals the
          // new value. For example, "poster2" selects ...\poster2.png. Poster is updated only when
          // such a file exists.
          foreach(var item in posters)
          {
            if(!item.IsButton)
            {
              if(Path.GetFileNameWithoutExtension(item.Uri.LocalPath) == newValue)
              {
                item.IsSelected = true;
                Poster = newValue;
              }
              else
              {
                item.IsSelected = false;
              }
            }
          }
          // No file matched, so the selection and the displayed image are cleared. Setting the
          // field directly skips the PosterImage setter, so the notification is raised by hand.
          if(Poster != newValue)
          {
            Poster = string.Empty;
            posterImage = null;
            ReportPropertyChanged(nameof(PosterImage));
          }
          ReportPropertyChanged(nameof(Poster), nameof(EditingPoster));
          MediaLibraries.LocalLibrary.BeginInvoke((MediaLibrary mediaLibrary) =>
          {
            // The library receives newValue even when no matching file was found and Poster was
            // reset to empty.
            Item.Posters = newValue;
            mediaLibrary.Save();
          });
        }
      }
    }

    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "TMDB")]
    public string TMDBId { get; set; }

    public ITVShowItem Item
    {
      get
      {
        return item;
      }
      set
      {
        // Assigning a different item triggers a full folder rescan through UpdatePosters.
        if(item != value)
        {
          item = value;
          UpdatePosters();
        }
      }
    }

    /// <summary>
    /// Defaults to portrait poster sizing.
    /// </summary>
    public TVShowMetadata(string local, string online) : this(local, online, true) { }

    ObservableCollection<PosterViewModel> posters = new ObservableCollection<PosterViewModel>();

    public TVShowMetadata(string local, string online, bool isPortrait)
    {
      this.local = local;
      this.online = online;
      this.isPortrait = isPortrait;
      if(isPortrait)
      {
        // The button entry is added first and stays last; UpdatePosters inserts file entries
        // before it and never removes it.
        posters.Add(new PosterViewModel { MovieItem = this, IsButton = true });
      }
      else
      {
        posters.Add(new PosterViewModel(139, 80) { MovieItem = this, IsButton = true });
      }
    }

    public ObservableCollection<PosterViewModel> Posters { get { return posters; } }

    [SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "item")]
    public void UpdatePosters()
    {
      // CreateDirectory returns the existing folder or creates it, so the enumeration below does
      // not fail on a missing folder.
      var localDirectory = Directory.CreateDirectory(local);
      var allFiles = localDirectory.EnumerateFiles();
      if(!string.IsNullOrEmpty(online))
      {
        var onlineDirectory = Directory.CreateDirectory(online);
        allFiles = allFiles.Union(onlineDirectory.EnumerateFiles());
      }
      // Only the files directly in each folder are listed; subfolders are not searched.
      var urls = allFiles.OrderBy(file => file.CreationTime)
                         .Select(file => new Uri(file.FullName))
                         .ToList();
      // Remove not existing posters.
      foreach(var item in posters.Where(item => !item.IsButton && !urls.Contains(item.Uri)).ToList())
      {
        posters.Remove(item);
      }
      // Add new posters.
      foreach(var uri in urls.OrderBy(url => url.LocalPath).Where(uri => !posters.Any(item => !item.IsButton && item.Uri == uri)).ToList())
      {
        PosterViewModel item;
        if(!isPortrait)
        {
          item = new PosterViewModel(139, 80);
          item.MovieItem = this;
          item.Uri = uri;
          // A new entry starts loaded only if LoadPosters was the most recent call.
          item.IsLoaded = isPostersLoaded;
        }
        else
        {
          item = new PosterViewModel();
          item.MovieItem = this;
          item.Uri = uri;
          item.IsLoaded = isPostersLoaded;
        }
        posters.Insert(posters.Count - 1, item);

        // The entry whose file name matches the stored Poster is marked selected.
        if(Path.GetFileNameWithoutExtension(uri.LocalPath) == Poster)
        {
          item.IsSelected = true;
        }
      }
      // If nothing is selected, the first file entry is chosen through EditingPoster, which also
      // saves it to the library. With no files, an empty string is passed; this does nothing if
      // Poster was still null.
      if(!posters.Any(item => !item.IsButton && item.IsSelected))
      {
        var item = posters.FirstOrDefault(itm => !itm.IsButton);
        if(item != null)
        {
          EditingPoster = Path.GetFileNameWithoutExtension(item.Uri.LocalPath);
        }
        else
        {
          EditingPoster = string.Empty;
        }
      }
    }

    [SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", MessageId = "item")]
    public void LoadPosters()
    {
      // The flag is set first so that entries added afterwards are also loaded.
      isPostersLoaded = true;
      foreach(var item in posters)
      {
        if(!item.IsButton)
        {
          item.IsLoaded = true;
        }
      }
    }

    public void UnloadPosters()
    {
      // Unlike LoadPosters, this also marks the button entry as not loaded.
      isPostersLoaded = false;
      foreach(var item in posters)
      {
        item.IsLoaded = false;
      }
    }

    public string LocalPosterFolder
    {
      get
      {
        return local;
      }
    }

    public ImageSource PosterImage
    {
      get
      {
        return posterImage;
      }
      set
      {
        // Change notification is raised only when a different image instance is assigned.
        if (posterImage != value)
        {
          posterImage = value;
          ReportPropertyChanged(nameof(PosterImage));
        }
      }
    }
  }
}
