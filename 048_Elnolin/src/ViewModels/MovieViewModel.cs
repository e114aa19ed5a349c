namespace Elnolin.ViewModels
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.IO;
	using System.Net.Http;
	using System.Threading.Tasks;
	using System.Windows;
	using System.Windows.Data;
	using System.Windows.Forms;
	using System.Windows.Input;
	using System.Windows.Media.Imaging;

	using ImageProcessLib;

	using Ellemex.Framework.MediaLibrary.Helper;
	using Ellemex.Framework.Toolkit;
	using Ellemex.Library;
	using Ellemex.Library.Extensions;

	using Elnolin.Helper;
	using Elnolin.Sdk;
	using Elnolin.Sdk.Dialogs;
	using Elnolin.Sdk.Helper;
	using Elnolin.Sdk.Resources;

	using TMDbAPILib.JsonObject.Search;

	/// <summary>
	/// Holds every match of one entry: the original at index 0, then the online matches, then at
	/// most one custom match at the end. Getters and setters forward to the match that is current
	/// in MatchTypes.
	/// </summary>
	public sealed class MovieViewModel : MatchMovieItemViewModel
	{
		#region Members

		private HttpClient client;

		/// <summary>
		/// The order here is the order the user browses. Index 0 is always Original and index 1 is
		/// the first online match.
		/// </summary>
		private readonly IList<KeyValuePair<MovieMatchType, MatchMovieItemViewModel>> matchItems = new ObservableCollection<KeyValuePair<MovieMatchType, MatchMovieItemViewModel>>();

		private ICollectionView matchTypes;

		private MatchMovieItemViewModel currentItem;

		private MovieMatchType currentMatch;

		private bool isGettingMetadataFinished;

		#endregion Members

		#region Constructor

		/// <summary>
		/// Instantiates the <see cref="MovieViewModel"/> with the specified
		/// original match <paramref name="mediaItem"/>.
		/// </summary>
		/// <param name="mediaItem">The original match.</param>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="mediaItem"/> is <see langword="null"/>.
		/// </exception>
		public MovieViewModel(object mediaItem)
		{
			// The default view tracks the current position. Moving that position is the only way
			// currentItem and currentMatch change.
			matchTypes = CollectionViewSource.GetDefaultView(matchItems);
			matchTypes.CurrentChanged += this.matchTypes_CurrentChanged;
			// The handler is attached before this call, so MoveCurrentToFirst already sets
			// currentItem. Without that, the property getters would dereference null.
			this.AddOriginalMatch(mediaItem);
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// Gets the <see cref="HttpClient"/>.
		/// </summary>
		public HttpClient Client
		{
			get
			{
				if (client == null)
				{
					// The client is created on first use and kept for every download from this
					// instance.
					client = new HttpClient(new CustomHttpClientHandler()) { MaxResponseContentBufferSize = int.MaxValue };
					client.Timeout = new TimeSpan(0, 1, 0);
				}

				return client;
			}
		}

		/// <summary>
		/// Returns the type of match by certain <paramref name="matchType"/>.
		/// </summary>
		/// <param name="matchType">
		/// Type of deired match.
		/// </param>
		public MatchMovieItemViewModel this[MovieMatchType matchType]
		{
			get
			{
				foreach (KeyValuePair<MovieMatchType, MatchMovieItemViewModel> pair in matchItems)
				{
					if (pair.Key == matchType)
						return pair.Value;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets the <see cref="ICollectionView"/> of the match types.
		/// </summary>
		public ICollectionView MatchTypes
		{
			get { return matchTypes; }
		}

		/// <summary>
		/// Gets the current match item.
		/// </summary>
		public MatchMovieItemViewModel CurrentItem
		{
			get { return currentItem; }
		}

		/// <summary>
		/// Gets the value, indicates which match is current.
		/// </summary>
		public MovieMatchType CurrentMatch
		{
			get { return currentMatch; }
		}

		public bool IsGettingMetadataFinished
		{
			get { return this.isGettingMetadataFinished; }
			set
			{
				if (this.isGettingMetadataFinished != value)
				{
					isGettingMetadataFinished = value;
					ReportPropertyChanged("IsGettingMetadataFinished");
				}
			}
		}

		/// <summary>
		/// Gets or sets the source unique identifier of the current match.
		/// </summary>
		/// <value>The source unique identifier.</value>
		public override Int32 Id
		{
			[DebuggerStepThrough]
			get { return currentItem.Id; }
			// The first edit to a non-custom match copies it into the custom match and makes that
			// match current. The edit then lands on the copy, so original and online matches stay
			// unchanged.
			set
			{
				if (currentItem.Id != value)
				{
					if (currentMatch != MovieMatchType.Custom)
						AddCustomMatch(currentItem);

					currentItem.Id = value;

					ReportPropertyChanged("Id");
				}
			}
		}

		public override String Title
		{
			[DebuggerStepThrough]
			get
			{
				return currentItem.Title;
			}
		}

		/// <summary>
		/// Gets the original name of the movie.
		/// </summary>
		/// <value>The name of the movie.</value>
		public String Name
		{
			[DebuggerStepThrough]
			get
			{
				return this.OriginalName;
			}
		}

		/// <summary>
		/// Gets or sets the year of the current match.
		/// </summary>
		/// <value>The source year.</value>
		public override String Year
		{
			[DebuggerStepThrough]
			get { return currentItem.Year; }
			set
			{
				if (currentItem.Year != value)
				{
					if (currentMatch != MovieMatchType.Custom)
						AddCustomMatch(currentItem);

					currentItem.Year = value;

					ReportPropertyChanged("Year");
				}
			}
		}

		/// <summary>
		/// Gets or sets the original name of the current match.
		/// </summary>
		/// <value>The original name.</value>
		public override String OriginalName
		{
			[DebuggerStepThrough]
			get
			{
				return currentItem.OriginalName;
			}
			set
			{
				if (currentItem.OriginalName != value)
				{
					if (currentMatch != MovieMatchType.Custom)
						AddCustomMatch(currentItem);

					currentItem.OriginalName = value;

					ReportPropertyChanged("OriginalName");
				}
			}
		}

		public override String Rating
		{
			[DebuggerStepThrough]
			get
			{
				return currentItem.Rating;
			}
			set
			{
				if (currentItem.Rating != value)
				{
					if (currentMatch != MovieMatchType.Custom)
						this.AddCustomMatch(currentItem);

					currentItem.Rating = value;

					this.ReportPropertyChanged("Rating");
				}
			}
		}

		#endregion Properties

		#region Methods

		private async Task<Stream> CoverImageDownloadAsync(String imageUrl)
		{
            if (imageUrl != null)
            {
                try
                {
                    var imageBytes = await this.Client.GetByteArrayAsync(imageUrl).ConfigureAwait(false);
                    return new MemoryStream(imageBytes);
                }
                catch (HttpRequestException)
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
		}

		/// <summary>
		/// Runs whenever the user or code changes the selected match. It refreshes all forwarded
		/// properties for bindings.
		/// </summary>
		private void matchTypes_CurrentChanged(object sender, EventArgs e)
		{
			if (matchTypes.CurrentItem != null)
			{
				KeyValuePair<MovieMatchType, MatchMovieItemViewModel> item =
					(KeyValuePair<MovieMatchType, MatchMovieItemViewModel>)matchTypes.CurrentItem;
				currentItem = item.Value;
				currentMatch = item.Key;

				// A cover is fetched only once per match. After that CoverImage is set, or the
				// stream is, so this branch is skipped.
				if (currentItem.CoverImage == null && currentItem.CoverImageUri != null)
				{
					Task.Factory.StartNew(
						() =>
							{
								try
								{
									// The current match is captured inside the task. If the user
									// switches first, the task reads the newer currentItem.
									MatchMovieItemViewModel matchedItem = currentItem;
									Task<Stream> task = this.CoverImageDownloadAsync(matchedItem.CoverImageUri.ToString());
									// Blocking here is acceptable because this runs on a pool
									// thread, not the UI thread. The download uses
									// ConfigureAwait(false), so it does not wait for this thread.
									task.Wait();
									// A null result means the URL was missing or the request
									// failed, so the match keeps no cover.
									matchedItem.CoverImageStream = task.Result;
								}
								catch (Exception ex)
								{
									MHStackTrace.Instance.Trace(ex);
								}
							});
				}

				ReportPropertyChanged("Id", "Title", "Year", "OriginalName", "Rating", "CoverImage", "CurrentMatch", "CurrentItem");
			}
			else
				currentItem = null;
		}

		/// <summary>
		/// Adds the origin match of the movie.
		/// </summary>
		/// <param name="mediaItem">The origin match.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="mediaItem"/> is <see langword="null"/>.</exception>
		public void AddOriginalMatch(object mediaItem)
		{
			if (mediaItem == null)
				throw new ArgumentNullException("mediaItem");
			// Must run on an empty list. Online and custom keys are computed from their position
			// after this entry.
			Trace.Assert(matchItems.IsNullOrEmpty(), "You have to add original match firstly");

			OriginalMovieItemViewModel originalMovie = new OriginalMovieItemViewModel(mediaItem);
			matchItems.Add(new KeyValuePair<MovieMatchType, MatchMovieItemViewModel>(MovieMatchType.Original, originalMovie));
			matchTypes.MoveCurrentToFirst();
		}

		/// <summary>
		/// Adds the online match in the movie item.
		/// </summary>
		/// <param name="movie">The new movie match.</param>
		/// <exception cref="ArgumentNullException"><paramref name="movie"/> is <see langword="null"/>.</exception>
		public void AddOnlineMatch(SearchMovie movie, Stream bestMatchImage = null)
		{
			if (movie == null)
				throw new ArgumentNullException("movie");
			Trace.Assert(!matchItems.IsNullOrEmpty(), "You have to add original match firstly");

			// The key is derived from position. With only the original present (Count 1), the key
			// is Online. With two items it is Online+1, and so on. A custom match, if present, is
			// not counted and stays last.
			int customCount = this[MovieMatchType.Custom] != null ? 1 : 0;
			MovieMatchType matchKey = (MovieMatchType)(this.matchItems.Count - 1 - customCount + (Int32)MovieMatchType.Online);
			matchItems.Insert(this.matchItems.Count - customCount, new KeyValuePair<MovieMatchType, MatchMovieItemViewModel>(matchKey, new OnlineMovieItemViewModel(movie)));
			// Only the first online match, the best match, gets the supplied image and becomes
			// current. The finally block selects it even if setting the image throws.
			if (this.matchItems.Count == 2)
			{
				try
				{
					if (bestMatchImage != null)
						this.matchItems[1].Value.CoverImageStream = bestMatchImage;
				}
				catch (Exception ex)
				{
					MHStackTrace.Instance.Trace(ex);
				}
				finally
				{
					this.matchTypes.MoveCurrentToPosition(1);
				}
			}
		}

		/// <summary>
		/// Adds the online match in the movie item.
		/// </summary>
		/// <param name="tvShow">The new TV show match.</param>
		/// <exception cref="ArgumentNullException"><paramref name="tvShow"/> is <see langword="null"/>.</exception>
		public void AddOnlineMatch(SearchTv tvShow, Stream bestMatchImage = null)
		{
			if (tvShow == null)
				throw new ArgumentNullException("tvShow");
			Trace.Assert(!matchItems.IsNullOrEmpty(), "You have to add original match firstly");

			// Same position-based numbering as the movie overload, so movie and TV matches share
			// one sequence.
			int customCount = this[MovieMatchType.Custom] != null ? 1 : 0;
			MovieMatchType matchKey = (MovieMatchType)(this.matchItems.Count - 1 - customCount + (Int32)MovieMatchType.Online);
			matchItems.Insert(this.matchItems.Count - customCount, new KeyValuePair<MovieMatchType, MatchMovieItemViewModel>(matchKey, new OnlineMovieItemViewModel(tvShow)));
			if (this.matchItems.Count == 2)
			{
				try
				{
					if (bestMatchImage != null)
						this.matchItems[1].Value.CoverImageStream = bestMatchImage;
				}
				catch (Exception ex)
				{
					MHStackTrace.Instance.Trace(ex);
				}
				finally
				{
					this.matchTypes.MoveCurrentToPosition(1);
				}
			}
		}

		/// <summary>
		/// Adds the custom match.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="source"/> is <see langword="null"/>.</exception>
		public CustomMovieItemViewModel AddCustomMatch(MatchMovieItemViewModel source)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			Trace.Assert(!matchItems.IsNullOrEmpty(), "You have to add original match firstly");

			// At most one custom match exists, and it is always last. A later edit reuses it and
			// overwrites it with the source's values.
			CustomMovieItemViewModel item = matchItems[matchItems.Count - 1].Value as CustomMovieItemViewModel;
			if (item == null)
			{
				item = new CustomMovieItemViewModel();
				matchItems.Insert(
					matchItems.Count,
					new KeyValuePair<MovieMatchType, MatchMovieItemViewModel>(MovieMatchType.Custom, item));
			}

			item.Update(source);
			// Selecting the custom match raises CurrentChanged, so later setters write to the
			// custom item.
			matchTypes.MoveCurrentToLast();

			return item;
		}

		#region IDisposable Implementation

		protected override void Dispose(Boolean disposing)
		{
			base.Dispose(disposing);

			// The handler is detached before the items are disposed, so disposal cannot trigger a
			// selection refresh.
			matchTypes.CurrentChanged -= matchTypes_CurrentChanged;

			foreach (KeyValuePair<MovieMatchType, MatchMovieItemViewModel> pair in matchItems)
			{
				pair.Value.Dispose();
			}

			// The client is only dropped here. The Client getter would build a new one if it is
			// used again.
			client = null;
		}

		#endregion IDisposable Implementation

		#endregion Methods

		#region Commands

		public ICommand ChangeAlbumArtCommand
		{
			get
			{
				// A new command object is returned on each read of this property.
				return new GenericCommand
				{
					CanExecuteCallback = delegate
											{
												return this.currentItem != null;
											},
					ExecuteCallback = delegate
										{
											if (currentItem == null)
												return;
											if (!(this[MovieMatchType.Original] is OriginalMovieItemViewModel))
												return;

											OpenFileDialog dialog = new OpenFileDialog { Filter = "Image Files|*.jpg;*.jpeg;*.png;*.bmp;*.gif" };
											if (dialog.ShowDialog() != DialogResult.OK)
												return;

											String fileName = dialog.FileName;
											if (!File.Exists(fileName))
												return;
											try
											{
												// The chosen image is scaled to fit within 300x300,
												// then re-encoded as JPEG before display.
												Size maxSize = new Size(300, 300);
												BitmapFrame resizedBitmap;

												Stream resizedImageStream = null;
												using (ImageManager imageManager = new ImageManager(fileName))
												{
													imageManager.Apply(new ResizeOperation(true, maxSize));
													resizedImageStream = imageManager.Export(ImageProcess_ImageFormat.JPEG_ImageFormat);
													// The export stream is rewound so BitmapFrame
													// decodes from the start.
													resizedImageStream.Seek(0, SeekOrigin.Begin);
												}
												resizedBitmap = BitmapFrame.Create(resizedImageStream);

												// A local cover counts as an edit, so it goes onto
												// the custom match and the other matches keep their
												// covers.
												CustomMovieItemViewModel source = this.AddCustomMatch(currentItem);
												if (source != null)
												{
													source.CoverImageFile = fileName;
													source.CoverImage = resizedBitmap;
													source.CoverImageUri = new Uri(fileName);
												}
											}
											catch (Exception ex)
											{
												// Unreadable or unsupported files show a message to
												// the user. Other errors are only traced.
												if (ex.IsIORelatedException() || ex is NotSupportedException || ex is FileFormatException)
													UXMessageBox.Show(Elnolin.Resources.Strings.IDS_ALBUM_COVDER_CORRUPT, Strings.IDS_APP_TITLE);
												else
													MHStackTrace.Instance.Trace(ex);
											}
										}
				};
			}
		}

		#endregion Commands
	}
}
