/*
 * Backs one poster tile of an IPosterOwner, which is either an existing poster file at Uri or,
 * when IsButton is set, a tile for adding a poster. The Image is read from disk lazily: setting
 * IsLoaded or IsSelected runs ToggleImage, which loads the file while either flag is on, drops it
 * once both are off, and pushes the selected tile's image to the owner. Command imports a chosen
 * file through the add tile, resizing it and writing it into the owner's poster folder; on a
 * poster tile it marks that poster as being edited. RemoveCommand deletes a poster. The static
 * getters find cached poster files under the app data folder, trying a TMDB-id folder before a
 * key-based fallback folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Helper;
using Ellemex.MediaLibrary;
using MediaLibraryBrowsing = Elnolin.Sdk.Helper.MediaLibraryBrowsing;
namespace Elnolin.Sdk.ViewModels
{
	public class PosterViewModel : System.ComponentModel.INotifyPropertyChanged
  {
		private ImageSource image;
		private bool isSelected;
    private bool isLoaded;
    private bool isButton;

		public double Width
		{
			get { return width; }
		}

		public double Height
		{
			get { return height; }
		}

		/// <summary>
		/// Local file of the poster; ToggleImage, removal and editing all read its LocalPath.
		/// </summary>
		public Uri Uri { get; set; }

		public ImageSource Image
    {
      get
      {
        return image;
      }

      set
      {
        if (this.image != value)
        {
          this.image = value;

          this.ReportPropertyChanged("Image");
        }
      }
    }

		public bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				if (isSelected != value)
				{
					this.isSelected = value;
					this.ReportPropertyChanged("IsSelected");
					// The flag change is reported before ToggleImage runs, and ToggleImage then
					// raises its own Image notification if the image changes.
					ToggleImage();
				}
			}
		}

    public bool IsLoaded
    {
      get
      {
        return isLoaded;
      }
      set
      {
        if (isLoaded != value)
        {
          this.isLoaded = value;
          this.ReportPropertyChanged("IsLoaded");
          ToggleImage();
        }
      }
    }

    public bool IsButton
    {
      get
      {
        return isButton;
      }
      set
      {
        if (isButton != value)
        {
          this.isButton = value;
          this.ReportPropertyChanged("IsButton");
        }
      }
    }

    public PosterViewModel() { }
		public PosterViewModel(double width, double height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Tile size used when the parameterless constructor runs.
		/// </summary>
		private double width = 80;
		private double height = 122;

    /// <summary>
    /// Owner whose poster folder, poster list and selected image this tile reads and updates; both
    /// commands and any selected tile need it set.
    /// </summary>
    public IPosterOwner MovieItem { get; set; }

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public ICommand Command
    {
      // Each access builds a new command object that is always executable.
      get
      {
        return new Ellemex.Library.GenericCommand
        {
          CanExecuteCallback = (a) =>
          {
            return true;
          },
          ExecuteCallback = (a) =>
          {
            // The add tile imports a new poster; any other tile only marks its own poster as being
            // edited, in the else branch.
            if (IsButton)
            {
              // A Count of 11 or more stops the import with a message; with exactly ten posters
              // one more can still be added.
              if (this.MovieItem.Posters.Count > 10)
              {
                UXMessageBox.Show(Resources.Strings.IDS_POSTER_MORE_THAN_TEN);
                return;
              }
              // The context screen picks the metadata window that is reported: the TV shows screen
              // reports the TV show window and every other screen the movie window. Episodes
              // report Episode Image instead of Poster. The same block repeats in the else branch
              // and in RemoveCommand.
              var contextScreen = LiveGuideHelper.GetContextScreen();
              MediaLibraryBrowsing.LevelThree navigationWindow = MediaLibraryBrowsing.LevelThree.UpdateMovieMetadata;
              if (contextScreen == MediaLibraryBrowsing.ContextScreen.TVShowsScreen)
              {
                navigationWindow = MediaLibraryBrowsing.LevelThree.UpdateTVShowMetadata;
              }
              string value = "Poster";
              TVShowMetadata metadata = this.MovieItem as TVShowMetadata;
              if (metadata != null && metadata.Item is TVShowEpisode)
              {
                value = "Episode Image";
              }
              LiveGuideHelper.Instance.Select((int)MediaLibraryBrowsing.LevelZero.Mediabrowsing, (int)MediaLibraryBrowsing.LevelOne.ActionTaken, (int)navigationWindow, (int)MediaLibraryBrowsing.LevelFour.Default, (int)contextScreen, (int)MediaLibraryBrowsing.LevelSix.Default, value, String.Empty);
              var dialog = new System.Windows.Forms.OpenFileDialog();
              dialog.Filter = "Image Files|*.jpg;*.jpeg;*.png;*.bmp;*.gif";
              // Cancelling the dialog, or a chosen path that no longer exists, ends the command
              // without changes.
              if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
              {
                return;
              }
              string filePath = dialog.FileName;
              if (!System.IO.File.Exists(filePath))
              {
                return;
              }

              Stream outputStream = null;

              try
              {
                using (var manager = new Ellemex.Library.ImageManager(filePath))
                {
                  // The image is scaled to fit within 185 by 278 with its aspect ratio kept, then
                  // exported into a stream that is rewound to the start before it is copied.
                  System.Drawing.Size targetSize = new System.Drawing.Size(185, 278);
                  manager.Apply(new PosterResizeOperation(true, targetSize));

                  outputStream = manager.Export(ImageProcessLib.ImageProcess_ImageFormat.IMAGEPROCESS_IMAGEFORMAT_PNG);
                  outputStream.Seek(0, SeekOrigin.Begin);

                  string fileName = Path.GetFileNameWithoutExtension(filePath);
                  string extension = Path.GetExtension(filePath);

                  // Appends a counter until the name is free in the poster folder, and the
                  // suffixes accumulate: with a.jpg and a_1.jpg present, the file becomes
                  // a_1_2.jpg. The path is joined by plain concatenation, so LocalPosterFolder
                  // must end with a separator.
                  int count = 1;
                  while (System.IO.File.Exists(this.MovieItem.LocalPosterFolder + fileName + extension))
                  {
                    fileName = fileName + "_" + count.ToString(System.Globalization.CultureInfo.CurrentCulture);
                    count++;
                  }
                  using (FileStream fs = new FileStream(this.MovieItem.LocalPosterFolder + fileName + extension, FileMode.Create))
                  {
                    byte[] resizedBytes = new byte[outputStream.Length];
                    outputStream.Read(resizedBytes, 0, (int)outputStream.Length);
                    fs.Write(resizedBytes, 0, resizedBytes.Length);
                  }

                }
                // The owner is refreshed only after the file stream and the image manager are
                // closed; any failure during the import is traced and leaves the owner
                // unrefreshed.
                this.MovieItem.UpdatePosters();
                this.MovieItem.LoadPosters();
              }
              catch (Exception e)
              {
                Trace.TraceError(e.Message);
              }
            }
            else
            {
              MediaLibraryBrowsing.ContextScreen contextScreen = LiveGuideHelper.GetContextScreen();

              MediaLibraryBrowsing.LevelThree navigationWindow = MediaLibraryBrowsing.LevelThree.UpdateMovieMetadata;
              if (contextScreen == MediaLibraryBrowsing.ContextScreen.TVShowsScreen)
              {
                navigationWindow = MediaLibraryBrowsing.LevelThree.UpdateTVShowMetadata;
              }

              string value = "Poster";
              TVShowMetadata metadata = this.MovieItem as TVShowMetadata;
              if (metadata != null && metadata.Item is TVShowEpisode)
              {
                value = "Episode Image";
              }
              LiveGuideHelper.Instance.Select((int)MediaLibraryBrowsing.LevelZero.Mediabrowsing, (int)MediaLibraryBrowsing.LevelOne.ActionTaken, (int)navigationWindow, (int)MediaLibraryBrowsing.LevelFour.Default, (int)contextScreen, (int)MediaLibraryBrowsing.LevelSix.Default, value, String.Empty);
              // The poster is identified by its file name without extension, the same form the
              // static getters compare against their poster argument.
              this.MovieItem.EditingPoster = System.IO.Path.GetFileNameWithoutExtension(this.Uri.LocalPath);
            }
          }
        };
      }
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public ICommand RemoveCommand
    {
      get
      {
        return new Ellemex.Library.GenericCommand
          {
            CanExecuteCallback = (a) => { return !this.IsButton; },
            ExecuteCallback = (a) =>
            {
              try
              {
                // Uri must be set; a failed delete is traced and skips UpdatePosters, but the
                // action is still reported below.
                System.IO.File.Delete(this.Uri.LocalPath);
                this.MovieItem.UpdatePosters();
              }
              catch (Exception e)
              {
                Trace.TraceError(e.Message);
              }
              MediaLibraryBrowsing.ContextScreen contextScreen = LiveGuideHelper.GetContextScreen();

              MediaLibraryBrowsing.LevelThree navigationWindow = MediaLibraryBrowsing.LevelThree.UpdateMovieMetadata;
              if (contextScreen == MediaLibraryBrowsing.ContextScreen.TVShowsScreen)
              {
                navigationWindow = MediaLibraryBrowsing.LevelThree.UpdateTVShowMetadata;
              }

              string value = "Poster";
              TVShowMetadata metadata = this.MovieItem as TVShowMetadata;
              if (metadata != null && metadata.Item is TVShowEpisode)
              {
                value = "Episode Image";
              }
              LiveGuideHelper.Instance.Select((int)MediaLibraryBrowsing.LevelZero.Mediabrowsing, (int)MediaLibraryBrowsing.LevelOne.ActionTaken, (int)navigationWindow, (int)MediaLibraryBrowsing.LevelFour.Default, (int)contextScreen, (int)MediaLibraryBrowsing.LevelSix.Default, value, String.Empty);
            }
          };
      }
    }

    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    protected void ReportPropertyChanged(params string[] propertyNames)
    {
      // Copying the handler first keeps a concurrent unsubscribe from nulling the delegate between
      // the check and the calls.
      var eventHandler = this.PropertyChanged;
      if (eventHandler == null)
        return;
      // Raises one event per name in the order given; with no subscribers nothing is raised.
      foreach (var properyName in propertyNames)
      {
        eventHandler(this, new System.ComponentModel.PropertyChangedEventArgs(properyName));
      }
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public void ToggleImage()
    {

      // The image is kept while the tile is loaded or selected and released once both flags are
      // off.
      if (this.isLoaded || this.isSelected)
      {
        // Loads only when the file exists and no image is held yet, so repeated calls do not
        // reread the file; a read failure is traced and leaves Image null.
        if (System.IO.File.Exists(this.Uri.LocalPath) && this.Image == null)
        {
          try
          {
            using (FileStream fileStream = new FileStream(this.Uri.LocalPath, FileMode.Open, FileAccess.Read))
            {
              this.Image = Ellemex.MediaLibrary.ImageProvider.CreateImageSource(fileStream);
            }
          }
          catch (Exception e)
          {
            MHStackTrace.Instance.Trace(e);
            this.Image = null;
          }
        }

      }
      else
      {
        this.Image = null;
      }

      // A selected tile pushes its image to the owner, and that image is null if the file is
      // missing or unreadable.
      if (this.isSelected)
      {
        this.MovieItem.PosterImage = this.Image;
      }
    }

    /// <summary>
    /// Looks first in movies\{tmdbId}-{movieKey}\ when tmdbId is non-empty and not -1, then in
    /// movies\-{key}\ if nothing was found there. For example, tmdbId 603, movieKey 12 and key 40
    /// try ...\movies\603-12\ and then ...\movies\-40\. CreateDirectory also creates each folder
    /// when it is missing, unlike the TV getters, which only check that the folder exists.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "tmdb")]
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public static ImageSource GetMoviePoster(string tmdbId, long movieKey, string poster, long key)
    {
      try
      {
        string filePath = string.Empty;

        if (!Ellemex.Library.Extensions.CollectionExtensions.IsNullOrEmpty(tmdbId)
          && tmdbId != "-1")
        {
          // With an empty poster the first file found is taken; otherwise it takes the file whose
          // name without extension equals poster.
          FileInfo fi = System.IO.Directory.CreateDirectory(DefaultSettings.BaseDirectoryForAppData + @"\movies\" + tmdbId + "-" + movieKey + @"\")
          .EnumerateFiles().FirstOrDefault(item => string.IsNullOrEmpty(poster)
          || Path.GetFileNameWithoutExtension(item.Name) == poster);
          if (fi != null)
          {
            filePath = fi.FullName;
          }
        }

        if (string.IsNullOrEmpty(filePath))
        {
          FileInfo fi = System.IO.Directory.CreateDirectory(DefaultSettings.BaseDirectoryForAppData + @"\movies\-" + key + @"\")
            .EnumerateFiles().FirstOrDefault(item => string.IsNullOrEmpty(poster)
            || Path.GetFileNameWithoutExtension(item.Name) == poster);
          if (fi != null)
          {
            filePath = fi.FullName;
          }
        }

        // Finding no file returns null, and any exception, such as an unreadable file, is traced
        // and also returns null.
        if (!string.IsNullOrEmpty(filePath))
        {
          using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
          {
            return Ellemex.MediaLibrary.ImageProvider.CreateImageSource(fileStream);
          }
        }

        return null;
      }
      catch (Exception e)
      {
        MHStackTrace.Instance.Trace(e);
        return null;
      }
    }

    /// <summary>
    /// Tries tvshows\{tmdbId}\ and then tvshows\-{key}\, skipping folders that do not exist.
    /// EnumerateFiles yields full paths, so names are taken from the path. If nothing matches,
    /// FirstOrDefault returns null, which the IsNullOrEmpty check treats as not found and moves on
    /// to the fallback.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "tmdb")]
    public static ImageSource GetTVShowPoster(string tmdbId, long key, string poster)
    {
      try
      {
        string filePath = string.Empty;

        string posterPath = DefaultSettings.BaseDirectoryForAppData + @"\tvshows\" + tmdbId + @"\";
        if (System.IO.Directory.Exists(posterPath))
        {
          filePath = System.IO.Directory.EnumerateFiles(posterPath).FirstOrDefault(item => string.IsNullOrEmpty(poster)
            || Path.GetFileNameWithoutExtension(item) == poster);
        }

        if (string.IsNullOrEmpty(filePath))
        {
          posterPath = DefaultSettings.BaseDirectoryForAppData + @"\tvshows\-" + key + @"\";
          if (System.IO.Directory.Exists(posterPath))
          {
            filePath = System.IO.Directory.EnumerateFiles(posterPath).FirstOrDefault(item => string.IsNullOrEmpty(poster)
            || Path.GetFileNameWithoutExtension(item) == poster);
          }
        }

        if (!string.IsNullOrEmpty(filePath))
        {

          using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
          {
            return Ellemex.MediaLibrary.ImageProvider.CreateImageSource(fileStream);
          }
        }

        return null;
      }
      catch (Exception e)
      {
        MHStackTrace.Instance.Trace(e);
        return null;
      }
    }

    /// <summary>
    /// Season posters sit one level below the show, in tvshows\{tvShowTMDBId}\{seasonTMDBId}\, with
    /// tvshows\-{tvShowKey}\-{season}\ as the fallback.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "tv")]
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "TMDB")]
    public static ImageSource GetSeasonPoster(string tvShowTMDBId, long tvShowKey, string seasonTMDBId, string season, string poster)
    {
      try
      {
        string filePath = string.Empty;

        string posterPath = DefaultSettings.BaseDirectoryForAppData + @"\tvshows\" + tvShowTMDBId + @"\" + seasonTMDBId + @"\";

        if (System.IO.Directory.Exists(posterPath))
        {
          filePath = System.IO.Directory.EnumerateFiles(posterPath).FirstOrDefault(item => string.IsNullOrEmpty(poster)
          || Path.GetFileNameWithoutExtension(item) == poster);
        }

        if (string.IsNullOrEmpty(filePath))
        {
          posterPath = DefaultSettings.BaseDirectoryForAppData + @"\tvshows\-"
                + tvShowKey + @"\-" + season + @"\";
          if (System.IO.Directory.Exists(posterPath))
          {
            filePath = System.IO.Directory.EnumerateFiles(posterPath).FirstOrDefault(item => string.IsNullOrEmpty(poster)
            || Path.GetFileNameWithoutExtension(item) == poster);
          }
        }


        if (!string.IsNullOrEmpty(filePath))
        {
          using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
          {
            return Ellemex.MediaLibrary.ImageProvider.CreateImageSource(fileStream);
          }
        }

        return null;
      }
      catch (Exception e)
      {
        MHStackTrace.Instance.Trace(e);
        return null;
      }
    }

    /// <summary>
    /// Episode folders combine the episode's TMDB id with key as {episodeTMDBId}-{key} under the
    /// show and season folders, so show 5, season 7, episode 9 and key 3 give ...\tvshows\5\7\9-3\.
    /// The fallback is tvshows\-{tvShowKey}\-{season}\-{episode}\.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "tv")]
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "TMDB")]
    public static ImageSource GetEpisodePoster(string tvShowTMDBId, long tvShowKey, string seasonTMDBId, string season, string episodeTMDBId, string episode, string poster, string key)
    {
      try
      {
        string filePath = string.Empty;

        string posterPath = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}\\tvshows\\{1}\\{2}\\{3}-{4}\\", DefaultSettings.BaseDirectoryForAppData, tvShowTMDBId, seasonTMDBId, episodeTMDBId, key);

        if (System.IO.Directory.Exists(posterPath))
        {
          filePath = System.IO.Directory.EnumerateFiles(posterPath).FirstOrDefault(item => string.IsNullOrEmpty(poster)
          || Path.GetFileNameWithoutExtension(item) == poster);
        }

        if (string.IsNullOrEmpty(filePath))
        {
          posterPath = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}\\tvshows\\-{1}\\-{2}\\-{3}\\", DefaultSettings.BaseDirectoryForAppData, tvShowKey, season, episode);
          if (System.IO.Directory.Exists(posterPath))
          {
            filePath = System.IO.Directory.EnumerateFiles(posterPath).FirstOrDefault(item => string.IsNullOrEmpty(poster)
            || Path.GetFileNameWithoutExtension(item) == poster);
          }
        }


        if (!string.IsNullOrEmpty(filePath))
        {
          using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
          {
            return Ellemex.MediaLibrary.ImageProvider.CreateImageSource(fileStream);
          }
        }

        return null;
      }
      catch (Exception e)
      {
        MHStackTrace.Instance.Trace(e);
        return null;
      }
    }

    /// <summary>
    /// Finds the show or movie record linked to the file key by joining file rows to
    /// MovieAndTVShow, returning null when none matches. It then calls the four-argument overload
    /// with the record's TMDBId, its primary key, Posters as the poster name, and the file key as
    /// the fallback folder key.
    /// </summary>
    public static ImageSource GetMoviePoster(long fileKey)
    {
      var movieAndTVShow = Ellemex.MediaLibrary.MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
      {
        return mediaLibrary.Entities.MovieAndTVShowFile.Join(
          mediaLibrary.Entities.MovieAndTVShow,
          mf => mf.FKMovieAndTVShow,
          m => m.PKMovieAndTVShow, (mf, m) => new { mf, m }).Where(pair => pair.mf.FKFile == fileKey).Select(pair => pair.m).FirstOrDefault();
      });

      if (movieAndTVShow == null)
      {
        return null;
      }

      return GetMoviePoster(movieAndTVShow.TMDBId, movieAndTVShow.PKMovieAndTVShow, movieAndTVShow.Posters, fileKey);
    }
  }
}
