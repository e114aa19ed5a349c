using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmBasics;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Elnolin.Sdk.ViewModels
{
	/// <summary>
	/// View model for movie.
	/// </summary>
	public class MovieItemViewModel : LibraryItemViewModel, IPosterOwner
	{
        #region Private Fields

		private string tmdbId;

		private bool needUpdate;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		public string Name { get; set; }

        /// <summary>
        /// Gets the name low case.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase")]
		public string NameLowCase
		{
			get
			{
				// Sorting falls back from Name to Title to FileName. A blank-only Name still wins
				// over Title and trims to an empty string.
				if (!Name.IsNullOrEmpty())
				{
					return Name.Trim().ToLower(CultureInfo.InvariantCulture);
				}
				if (!Title.IsNullOrEmpty())
				{
					return Title.Trim().ToLower(CultureInfo.InvariantCulture);
				}
				if (!FileName.IsNullOrEmpty())
				{
					return FileName.Trim().ToLower(CultureInfo.InvariantCulture);
				}
				return string.Empty;
			}
		}

        /// <summary>
        /// Gets or sets the TMDb id.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "TMDB")]
		public string TMDBId
		{
			get
			{
				return tmdbId;
			}
			set
			{
				// The refresh is queued only when the id actually changes, so setting the same
				// value again does no folder work.
				if (value != tmdbId)
				{
					tmdbId = value;
					// Poster refresh is queued on the UI dispatcher because it changes the Posters
					// collection that the view is bound to. It runs after the setter returns, not
					// inside it.
					System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => this.UpdatePosters()));
				}
			}
		}

        /// <summary>
        /// Gets or sets the editing TMDb id.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "TMDB")]
		public string EditingTMDBId
		{
			get
			{
				return TMDBId;
			}
			set
			{
				if (value != null)
				{
					var newValue = value.Trim();
					// Values are compared after trimming, so an edit that only adds or removes
					// spaces is not saved.
					if (newValue != TMDBId)
					{
						this.TMDBId = newValue;
						ReportPropertyChanged("TMDbId", "EditingTMDbId");
						// The library write is queued, so Movie is updated after the view model
						// has already shown the new value.
						MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
						{
							this.Movie.TMDBId = newValue;
							mediaLibrary.Save(true);
						});
					}
				}
			}
		}

        /// <summary>
        /// Gets or sets a value indicating whether [need update].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [need update]; otherwise, <c>false</c>.
        /// </value>
		public bool NeedUpdate
		{
			get
			{
				return needUpdate;
			}
			set
			{
				if (value != needUpdate)
				{
					needUpdate = value;
					// The value is captured when the setter runs, so the saved flag is the one set
					// here.
					MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
                    {
                        this.Movie.NeedUpdate = value;
                        mediaLibrary.Save(true);
                    });
                }
			}
		}

		/// <summary>
		/// Gets or sets the editing name.
		/// </summary>
		/// <value>
		/// The editing name.
		/// </value>
		public string EditingName
		{
			get
			{
				return Name;
			}
			set
			{
				if (value != null)
				{
					var newValue = value.Trim();
                    if (newValue != Name)
                    {
						// A blank title is refused. Raising change notices anyway makes a bound
						// editor show the old name again.
						if (newValue.IsNullOrEmpty())
						{
							ReportPropertyChanged("Name", "EditingName");
							return;
						}

						// "-1" is treated the same as no id at all.
						if (TMDBId.IsNullOrEmpty() || TMDBId == "-1")
						{
							GAnalyticsHelper.TrackEvent("Happend Screen", new string[4]
							{
								"General",
								"Manage Movies",
								"Edit movie information",
								"Update movie title_online info not ready"
							});
						}
						else
						{
							GAnalyticsHelper.TrackEvent("Happend Screen", new string[4]
							{
								"General",
								"Manage Movies",
								"Edit movie information",
								"Update movie title_online info ready"
							});
						}
						// Analytics are sent before the name is stored, and only when the trimmed
						// value is different.
						this.Name = newValue;
						ReportPropertyChanged("Name", "EditingName");
						// A title edit also sets the file entity title and flags a metadata
						// write-back, unlike the other fields, which only save the library.
						MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
						{
							this.Movie.Name = newValue;
							this.FileEntity.Title = newValue;
                            this.FileEntity.IsMetadataNeededWriteBack = true;
                            this.FileEntity.OnlyWriteBackGmds = true;
							mediaLibrary.SaveAndStartWriteBack(StartWriteBack.Immediately);
						});
					}
				}
			}
		}
		/// <summary>
		/// Gets or sets the year.
		/// </summary>
		/// <value>
		/// The year.
		/// </value>
		public string Year { get; set; }
		/// <summary>
		/// Gets or sets the editing year.
		/// </summary>
		/// <value>
		/// The editing year.
		/// </value>
		public string EditingYear
		{
			get
			{
				return Year;
			}
			set
			{
				if (value != null)
				{
					var newValue = value.Trim();
                    if (newValue != Year)
                    {
						this.Year = newValue;
						ReportPropertyChanged("Year");
						MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
						{
							this.Movie.Year = newValue;
							mediaLibrary.Save(true);
						});
					}
				}
			}
		}
        /// <summary>
        /// Gets the release date for sorting.
        /// </summary>
        /// <value>
        /// The release date.
        /// </value>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.DateTime.TryParse(System.String,System.DateTime@)")]
		public DateTime DateReleasedSort
		{
			get
			{
				var result = DateTime.MinValue;
				// If parsing fails, TryParse sets the result to DateTime.MinValue, so unparsable
				// dates sort first. The culture is the current one.
				DateTime.TryParse(DateReleased, out result);
				return result;
			}
		}
		/// <summary>
		/// Gets or sets the release date.
		/// </summary>
		/// <value>
		/// The release date.
		/// </value>
		public string DateReleased { get; set; }
		/// <summary>
		/// Gets or sets the editing release date.
		/// </summary>
		/// <value>
		/// The editing release date.
		/// </value>
		public string EditingDateReleased
		{
			get
			{
				return DateReleased;
			}
			set
			{
				// Unlike the other editors, this one neither trims nor ignores null, so null or
				// whitespace is stored as given.
				if (DateReleased != value)
				{
					DateReleased = value;
					ReportPropertyChanged("DateReleased", "EditingReleasedDate");
					MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
					{
						// The lambda reads DateReleased when it runs, not when it is queued. A
						// later edit made before it runs is the value that gets saved.
						this.Movie.DateReleased = DateReleased;
						mediaLibrary.Save(true);
					});
				}
			}
		}
		/// <summary>
		/// Gets or sets the content rating.
		/// </summary>
		/// <value>
		/// The content rating.
		/// </value>
		public string ContentRating { get; set; }
		/// <summary>
		/// Gets or sets the editing content rating.
		/// </summary>
		/// <value>
		/// The editing content rating.
		/// </value>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public string EditingContentRating
		{
			get
			{
				return ContentRating;
			}
			set
			{
				// A null value throws here; the other editors below do the same.
				var newValue = value.Trim();
				if (newValue != ContentRating)
				{
					this.ContentRating = newValue;
					ReportPropertyChanged("ContentRating");
					MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
					{
						this.Movie.ContentRating = newValue;
						mediaLibrary.Save(true);
					});
				}
			}
		}
        /// <summary>
        /// Gets the movie rating for sorting.
        /// </summary>
        /// <value>
        /// The movie rating.
        /// </value>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Double.TryParse(System.String,System.Double@)")]
		public double MovieRatingSort
		{
			get
			{
				var result = 0.0;
				// Ratings that cannot be parsed sort as 0.0. For example, "7.5" gives 7.5 under a
				// culture that uses "." for decimals.
				double.TryParse(MovieRating, out result);
				return result;
			}
		}
		/// <summary>
		/// Gets or sets the movie rating.
		/// </summary>
		/// <value>
		/// The movie rating.
		/// </value>
		public string MovieRating { get; set; }
		/// <summary>
		/// Gets or sets the editing movie rating.
		/// </summary>
		/// <value>
		/// The editing movie rating.
		/// </value>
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
				if (newValue != MovieRating)
				{
					this.MovieRating = newValue;
					ReportPropertyChanged("MovieRating");
					MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
					{
						this.Movie.Rating = newValue;
						mediaLibrary.Save(true);
					});
					GAnalyticsHelper.TrackLevelThreeEvent("Happend Screen", new string[2]
					{
						"Edit movie information",
						"Rating movies"
					});
				}
			}
		}
		/// <summary>
		/// Gets or sets the directors.
		/// </summary>
		/// <value>
		/// The directors.
		/// </value>
		public string Directors { get; set; }
		/// <summary>
		/// Gets or sets the editing directors.
		/// </summary>
		/// <value>
		/// The editing directors.
		/// </value>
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
				if (newValue != Directors)
				{
					this.Directors = newValue;
					ReportPropertyChanged("Directors");
					MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
					{
						this.Movie.Directors = newValue;
						mediaLibrary.Save(true);
					});
				}
			}
		}
		/// <summary>
		/// Gets or sets the writers.
		/// </summary>
		/// <value>
		/// The writers.
		/// </value>
		public string Writers { get; set; }
		/// <summary>
		/// Gets or sets the editing writers.
		/// </summary>
		/// <value>
		/// The editing writers.
		/// </value>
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
				if (newValue != Writers)
				{
					this.Writers = newValue;
					ReportPropertyChanged("Writers");
					MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
					{
						this.Movie.Writers = newValue;
						mediaLibrary.Save(true);
					});
				}
			}
		}
		/// <summary>
		/// Gets or sets the cast.
		/// </summary>
		/// <value>
		/// The cast.
		/// </value>
		public string Cast { get; set; }
		/// <summary>
		/// Gets or sets the editing cast.
		/// </summary>
		/// <value>
		/// The editing cast.
		/// </value>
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
				if (newValue != Cast)
				{
					this.Cast = newValue;
					ReportPropertyChanged("Cast");
					MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
					{
						this.Movie.Starts = newValue;
						mediaLibrary.Save(true);
					});
				}
			}
		}
		/// <summary>
		/// Gets or sets the countries.
		/// </summary>
		/// <value>
		/// The countries.
		/// </value>
		public string Countries { get; set; }
		/// <summary>
		/// Gets or sets the editing countries.
		/// </summary>
		/// <value>
		/// The editing countries.
		/// </value>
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
				if (newValue != Countries)
				{
					this.Countries = newValue;
					ReportPropertyChanged("Countries");
					MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
					{
						this.Movie.Country = newValue;
						mediaLibrary.Save(true);
					});
				}
			}
		}
		/// <summary>
		/// Gets or sets the genres.
		/// </summary>
		/// <value>
		/// The genres.
		/// </value>
		public string Genres { get; set; }
		/// <summary>
		/// Gets or sets the editing genres.
		/// </summary>
		/// <value>
		/// The editing genres.
		/// </value>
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
				if (newValue != Genres)
				{
					this.Genres = newValue;
					ReportPropertyChanged("Genres");
					MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
					{
						this.Movie.Genres = newValue;
						mediaLibrary.Save(true);
					});
				}
			}
		}
		/// <summary>
		/// Gets or sets the poster.
		/// </summary>
		/// <value>
		/// The poster.
		/// </value>
		public string Poster { get; set; }
		/// <summary>
		/// Gets or sets the editing poster filename (without extension).
		/// </summary>
		/// <value>
		/// The editing poster filename.
		/// </value>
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
				if (newValue != this.Poster)
				{
					// A poster is selected when its file name without extension equals the new
					// value. If no file matches, the poster image is cleared below.
					foreach (var poster in posters)
					{
						if (!poster.IsButton)
						{
							if (Path.GetFileNameWithoutExtension(poster.Uri.LocalPath) == newValue)
							{
								poster.IsSelected = true;
								this.Poster = newValue;
							}
							else
							{
								poster.IsSelected = false;
							}
						}
					}

					// When nothing matched, the Poster property is left empty, but the unmatched
					// name is still saved to Movie.Posters.
					if (this.Poster != newValue)
					{
						this.Poster = string.Empty;
						this.posterImage = null;
						ReportPropertyChanged("PosterImage");
					}
					ReportPropertyChanged("Poster", "EditingPoster");

					MediaLibraries.LocalLibrary.BeginInvoke(mediaLibrary =>
					{
						// The saved value is the name typed in, even when no poster file had that
						// name.
						this.Movie.Posters = newValue;
						mediaLibrary.Save(true);
					});
				}
			}
		}
		/// <summary>
		/// Gets the posters URIs.
		/// </summary>
		/// <value>
		/// The posters URIs.
		/// </value>
		public ObservableCollection<PosterViewModel> Posters
		{
			get
			{
				return posters;
			}
		}
		/// <summary>
		/// Private value storage for Posters property.
		/// </summary>
		private ObservableCollection<PosterViewModel> posters = new ObservableCollection<PosterViewModel>();

		/// <summary>
		/// Gets or sets the poster image.
		/// </summary>
		/// <value>
		/// The poster image.
		/// </value>
		public ImageSource PosterImage
		{
			get
			{
				// With no poster chosen, the thumbnail is shown; OnPropertyChanged passes
				// thumbnail changes on for this case.
				if (posterImage == null)
				{
					return Thumbnail;
				}
				return posterImage;
			}
			set
			{
				if (posterImage != value)
				{
					this.posterImage = value;
					ReportPropertyChanged("PosterImage");
				}
			}
		}

		/// <summary>
		/// Gets or sets the movie and TV show.
		/// </summary>
		/// <value>
		/// The movie and TV show.
		/// </value>
		public MovieAndTVShow Movie { get; set; }

		/// <summary>
		/// Gets or sets the playlist file entity.
		/// </summary>
		/// <value>
		/// The playlist file entity.
		/// </value>
		public PlaylistFile PlaylistFile
		{
			get;
			set;
		}

		/// <summary>
		/// 在播放清单（收藏）中的播放位置
		/// Gets or sets the position.
		/// </summary>
		/// <value>
		/// The position.
		/// </value>
		public int Position
		{
			get
			{
				if (this.PlaylistFile != null)
				{
					return this.PlaylistFile.Position;
				}
				return 0;
			}
			set
			{
				if (this.PlaylistFile != null)
				{
					this.PlaylistFile.Position = value;
				}
			}
		}

		#region Volatile

		/// <summary>
		/// Private value storage for PosterImage property.
		/// </summary>
		private ImageSource posterImage;

		#endregion

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MovieItemViewModel"/> class.
		/// </summary>
		public MovieItemViewModel()
		{
			// This button item has no Uri. The poster loops skip it by checking IsButton.
			posters.Add(new PosterViewModel
			{
				MovieItem = this,
				IsButton = true
			});
		}

		/// <summary>
		/// The movie of a library item (its columns copied), with the add-poster button.
		/// </summary>
		public MovieItemViewModel(LibraryItemViewModel source)
			: base(source)
		{
			posters.Add(new PosterViewModel
			{
				MovieItem = this,
				IsButton = true
			});
		}

		#endregion

		/// <summary>
		/// Triggers by changing of property with specified name. Should be overridden to handle other common properties.
		/// </summary>
		/// <param name="propertyName">The name of changed property.</param>
		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);

			// PosterImage falls back to Thumbnail, so the view must hear about a thumbnail change
			// while no poster image is set.
			if (propertyName == "Thumbnail")
			{
				if (this.posterImage == null)
				{
					ReportPropertyChanged("PosterImage");
				}
			}
		}

        /// <summary>
        /// URI for default movie thumbnail.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		public static readonly Uri DefaultMovieThumbnailUri = new Uri("pack://application:,,,/Ellemex.MediaLibrary;component/Resources/Images/DefaultMovieThumbnail.png");
        /// <summary>
        /// Default movie thumbnail.
        /// </summary>
		public static readonly BitmapImage DefaultMovieThumbnail = 
			Ellemex.MediaLibrary.ImageProvider.CreateImageSource(DefaultMovieThumbnailUri, false);

        /// <summary>
        /// Gets the default thumbnail.
        /// </summary>
		public override ImageSource DefaultThumbnail
		{
			get
			{
				return DefaultMovieThumbnail;
			}
		}

        /// <summary>
        /// Gets the local poster folder.
        /// </summary>
		public string LocalPosterFolder
		{
			get
			{
				string fileKey = this.FileKey.ToString(CultureInfo.CurrentCulture);
				// The folder name is "-" plus the file key. A key formatted with a leading minus
				// gives a double dash.
				string localDirectory = DefaultSettings.BaseDirectoryForAppData + @"\movies\-" + fileKey + @"\";
                return localDirectory;
			}
		}

        /// <summary>
        /// Updates the postes.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "defaultPoster")]
		public void UpdatePosters()
        {
			// This builds the same path as LocalPosterFolder. If the layout changes, both places
			// must be changed together.
			string fileKey = this.FileKey.ToString(CultureInfo.CurrentCulture);
            var localPosterFolder = DefaultSettings.BaseDirectoryForAppData + @"\movies\-" + fileKey + @"\";
            // Creating the folder here guarantees that EnumerateFiles has a folder to read, even
            // for a movie that has no posters yet.
            var directory = Directory.CreateDirectory(localPosterFolder);
            var items = directory.EnumerateFiles() as IEnumerable<FileInfo>;

            // Posters from the second folder are merged in only when a TMDb id is set and is not
            // "-1"; the same two values count as "online info not ready" in EditingName.
            if (!this.tmdbId.IsNullOrEmpty() && this.tmdbId != "-1")
            {
                // The second folder name joins the TMDb id and the library key, so the same id on
                // two movies gives two separate folders. CreateDirectory returns the existing
                // folder when it is already there.
                var remoteDirectory = Directory.CreateDirectory(DefaultSettings.BaseDirectoryForAppData + @"\movies\" + this.tmdbId + "-" + this.Movie.PKMovieAndTVShow + @"\");
                items = items.Union(remoteDirectory.EnumerateFiles());
            }
			// Posters are listed oldest first by file creation time, so a newly added file lands
			// just before the trailing add button rather than at the front.
			var urls = items.OrderBy(file => file.CreationTime).Select(file => new Uri(file.FullName)).ToList();

			// Posters whose files are gone from both folders are dropped; the button has no file
			// and is skipped. ToList takes a copy first so the collection can be changed inside
			// the loop.
			foreach (var item in posters.Where(item => !item.IsButton && !urls.Contains(item.Uri)).ToList())
			{
				posters.Remove(item);
			}

			// Only files that have no poster item yet get one, so calling this again does not
			// duplicate existing items or reset their selection.
			foreach (var uri in urls.Where(uri => !posters.Any(item => !item.IsButton && item.Uri == uri)).ToList())
			{
				var item = new PosterViewModel
				{
					MovieItem = this,
					Uri = uri,
					IsLoaded = isPostersLoaded
				};
				// The add button is created in the constructor and never removed, so it stays
				// last; inserting at Count - 1 keeps every poster ahead of it.
				posters.Insert(posters.Count - 1, item);
				if (Path.GetFileNameWithoutExtension(uri.LocalPath) == this.Poster)
				{
					item.IsSelected = true;
				}
			}

			// When no poster matches the stored name, the first poster in the list is picked, or
			// the name is cleared if there are none. That assignment goes through EditingPoster,
			// so it also updates selection and saves to the library.
			if (!posters.Any(item => !item.IsButton && item.IsSelected))
			{
				var firstUrl = posters.FirstOrDefault(item => !item.IsButton);
				if (firstUrl != null)
				{
					this.EditingPoster = Path.GetFileNameWithoutExtension(firstUrl.Uri.LocalPath);
				}
				else
				{
					this.EditingPoster = string.Empty;
				}
			}
		}

		/// <summary>
		/// Private flag to track loaded state for posters.
		/// </summary>
		private bool isPostersLoaded;

        /// <summary>
        /// Loads the postes.
        /// </summary>
		public void LoadPosters()
		{
			// The flag is set first so that posters added later by UpdatePosters start out loaded.
			this.isPostersLoaded = true;
			foreach (var poster in posters)
			{
				if (!poster.IsButton)
				{
					poster.IsLoaded = true;
				}
			}
		}

        /// <summary>
        /// Unloads the postes.
        /// </summary>
		public void UnloadPosters()
		{
			this.isPostersLoaded = false;
			foreach (var poster in posters)
			{
				// Unlike LoadPosters, this also clears IsLoaded on the button item.
				poster.IsLoaded = false;
			}
		}
    }
}
