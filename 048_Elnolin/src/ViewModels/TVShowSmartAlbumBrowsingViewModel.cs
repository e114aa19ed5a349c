/*
 * Browses TV show episodes through smart albums such as marked, rated, recently added, recently
 * watched and recently released, and filters library episodes down to the selected album. OnLoaded
 * reads the default albums on the library thread, then posts the sidebar inserts to the
 * dispatcher. Choosing a sidebar entry sets ItemContext, and OnItemContextChanged then adopts that
 * album, syncs the filter and sort selectors, and arms a one-shot timer. When the timer fires,
 * Reload rebuilds the collection view, which queries through BaseFilter and Filter. Filter and
 * sort state live on the selected album view model, and favourite changes update the marked album
 * in place.
 */
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library.Extensions;
using Elnolin.Helper;
using Elnolin.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Threading;
using Ellemex.Library;
using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.Helper;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.Resources;
using LevelTwo = Elnolin.Sdk.Helper.MediaLibraryBrowsing.LevelTwo;
using LevelThree = Elnolin.Sdk.Helper.MediaLibraryBrowsing.LevelThree;

namespace Elnolin.ViewModels
{
	[Export]
	[ExportViewModel("MainViewMode.TVShowSmartAlbumBrowsing")]
	public partial class TVShowSmartAlbumBrowsingViewModel : TVShowBrowsingViewModelBase, ILastViewSupport, IDragSource, IDropTargetExtension, IDropTarget
	{
		/// <summary>
		/// Resolved on first use; only used to push the selected album's thumbnail size to the main
		/// view model.
		/// </summary>
		private readonly Lazy<MainViewModel> lazyMainViewModel = CompositionHelper.Default.Container.GetExport<MainViewModel>();
		/// <summary>
		/// Non-null only while a reload is pending. StartTimerForQuery creates a timer only when
		/// this is null, so calling it again while one is pending does not shorten or reset the
		/// delay. Reload sets it back to null.
		/// </summary>
		private DispatcherTimer countTimer;
		/// <summary>
		/// Cleared briefly in OnItemContextChanged so that syncing the sort selector does not run
		/// Sort through the CurrentSortMode setter.
		/// </summary>
		private bool doSort = true;

		private readonly ObservableCollection<SidebarItem> customItems = new ObservableCollection<SidebarItem>();

		public ObservableCollection<SidebarItem> CustomItems
		{
			get { return this.customItems; }
		}

		/// <summary>
		/// RestoreDefaultSmartAlbum compares the number of these five types with the albums already
		/// stored, and creates the missing ones in this order.
		/// </summary>
		public IEnumerable<MovieSmartAlbumType> DefaultSmartAlbums
		{
			get
			{
				yield return MovieSmartAlbumType.Marked;
				yield return MovieSmartAlbumType.Rated;
				yield return MovieSmartAlbumType.RecentlyAdded;
				yield return MovieSmartAlbumType.RecentlyWatched;
				yield return MovieSmartAlbumType.RecentlyReleased;
			}
		}

		public TVShowSmartAlbumBrowsingViewModel()
		{
		}

		private ObservableCollection<IUIMediaItem> allItems = new ObservableCollection<IUIMediaItem>();
		public TVShowSmartAlbumViewModel TVShowSmartAlbumViewModel { get; private set; }

		/// <summary>
		/// Reads and writes the selected album's mode. With no album it reads as All, and writes
		/// are dropped.
		/// </summary>
		protected override MovieAndTVShowFilterModes CurrentFilterMode
		{
			get
			{
				if (TVShowSmartAlbumViewModel == null)
					return MovieAndTVShowFilterModes.All;
				return TVShowSmartAlbumViewModel.CurrentFilterMode;
			}
			set
			{
				if (TVShowSmartAlbumViewModel == null)
					return;
				this.TVShowSmartAlbumViewModel.CurrentFilterMode = value;
			}
		}

		/// <summary>
		/// Only acts while the marked album is shown and the event has modified files. Episodes
		/// whose files were just marked as favourites are added, and episodes whose files were
		/// deleted or unmarked are removed. All collection and count changes are posted to the
		/// dispatcher.
		/// </summary>
		protected override void OnFilesChanged(Ellemex.Framework.MediaLibrary.MediaLibrary sender,
			MediaLibraryFilesChangedEventArgs e)
		{
			base.OnFilesChanged(sender, e);
			if (TVShowSmartAlbumViewModel != null && TVShowSmartAlbumViewModel is TVShowMarkedAlbumViewModel &&
			    !e.Modified.IsNullOrEmpty())
			{
				var addedFiles = e.Modified.IsNullOrEmpty()
					? new List<Ellemex.Framework.MediaLibrary.File>()
					: e.Modified.Where(f => f.ChangedProperties.Contains("IsFavorite") && f.IsFavorite == true)
						.ToList();
				IEnumerable<IUIMediaItem> items;
				if (addedFiles.Any())
				{
					// Re-running the full base query with the album filter means only episodes
					// this view would list are added. A newly favourited file outside every
					// indexed TV show folder matches no item and is skipped.
					var filteredItems = BaseFilter(sender, BaseQuery(sender.Entities)).ToList();

					var itemsToAdd = filteredItems.Where(item => addedFiles.Any((file) => file.PKFile == item.FileKey))
						.ToList();
					if (itemsToAdd.Any())
					{
						Dispatcher.BeginInvoke(new Action(() =>
						{
							this.ItemsCount = this.ItemsCount + itemsToAdd.Count;

							itemsToAdd.ForEach(
								item =>
								{
									AddEpisode(item);
									CreateMetadata(item.TVShowKey);
								});
						}));
					}
				}
				// The current items are searched for episodes to remove. Deletion matches by file
				// key, and unmarking matches a modified file whose IsFavorite is now false.
				items = GetItems(null);
				var itemsToDelete = items.OfType<EpisodeItemViewModel>().Where(item =>
						e.Deleted.Any(f => item.FileKey == f.PKFile) ||
						e.Modified.Any(f => f.ChangedProperties.Contains("IsFavorite") && f.IsFavorite == false && item.FileKey == f.PKFile))
					.ToList();
				if (itemsToDelete.Any())
				{
					Dispatcher.BeginInvoke(new Action(() =>
					{
						this.ItemsCount = this.ItemsCount - itemsToDelete.Count;
						itemsToDelete.ForEach(RemoveEpisode);
						// Only the first selected show, or failing that the first selected season,
						// is checked. If removal emptied it, it is dropped and the view steps back
						// to the show or season level.
						if (SelectedTVShows.Count > 0 && SelectedTVShows.First().Count == 0)
						{
							SelectedTVShows.RemoveAt(0);
							SetSelectedTVShows(SelectedTVShows);
							MediaItemViewMode = "MediaHub.MediaItemViewMode.Movie.TVShowView";
						}
						else if (SelectedSeasons.Count > 0 && SelectedSeasons.First().Count == 0)
						{
							SelectedSeasons.RemoveAt(0);
							SetSelectedSeasons(SelectedSeasons);
							MediaItemViewMode = "MediaHub.MediaItemViewMode.Movie.SeasonView";
						}
					}));
				}
			}
		}

		/// <summary>
		/// Passing false only syncs the sidebar with albums already in the library and creates
		/// none. The first reload comes about a second later.
		/// </summary>
		protected override void OnLoaded()
		{
			base.OnLoaded();
			this.RestoreDefaultSmartAlbum(false);
			this.StartTimerForQuery(1);
		}

		/// <summary>
		/// Runs on the library thread. With restore true, missing default albums are created and
		/// the list then holds only the new types, so only those get sidebar entries. For example,
		/// if Marked and Rated exist, three albums are created and the list becomes RecentlyAdded,
		/// RecentlyWatched and RecentlyReleased. With restore false, every stored default type is
		/// considered.
		/// </summary>
		public void RestoreDefaultSmartAlbum(bool restore)
		{
			LibraryAdapter.BeginInvoke(mediaLibrary =>
			{
				// Default albums are the TV show smart albums whose type lies strictly between None
				// and Filter; their types are read in ascending order.
				var existDefaultAlbums = mediaLibrary.Entities.SmartAlbum.Where(
					album =>
						album.AlbumType > (int)SmartAlbumType.None && album.AlbumType < (int)SmartAlbumType.Filter &&
						album.MediaKindType == (long)SmartAlbumMediaKindType.TVShow)
					.OrderBy(album => album.AlbumType)
					.Select(album => album.AlbumType).ToList();
				if (restore)
				{
					// The check is by count, not by type. With five or more stored defaults,
					// nothing is created, saved or inserted, and SmartAlbumLoaded is not raised.
					if (existDefaultAlbums.Count >= this.DefaultSmartAlbums.Count())
						return;
					var defaultSmartAlbums = this.DefaultSmartAlbums.Where(defaultAlbum => !existDefaultAlbums.Contains((int)defaultAlbum)).Select(defaultAlbum =>
					   SmartAlbum.CreateNewSmartAlbum(mediaLibrary.Entities, GetDefaultAlbumTitleByType(defaultAlbum),
								defaultAlbum, SmartAlbumSortMode.AddedAscending,
								SmartAlbumMediaKindType.TVShow)).ToList();

					existDefaultAlbums =
						defaultSmartAlbums.Select(item => item.AlbumType).ToList();
				}
				if (existDefaultAlbums.Any())
				{
					// Saves whenever the list is non-empty, even when nothing was created.
					mediaLibrary.Save(true);

					Dispatcher.BeginInvoke(new Action(() =>
					{
						// A snapshot taken before any insert. Each type is inserted only if no
						// sidebar entry of that type already exists, so repeated calls do not add
						// duplicates.
						var smAlbums = this.CustomItems.OfType<TVShowSmartAlbumSidebarItem>().ToArray();

						if (existDefaultAlbums.Contains((int)MovieSmartAlbumType.Marked))
						{
							if (!smAlbums.Any(item => item.SmartAlbumViewModel != null && item.SmartAlbumViewModel.SmartAlbumType == MovieSmartAlbumType.Marked))
							{
								customItems.Insert(0, new TVShowSmartAlbumSidebarItem(new TVShowMarkedAlbumViewModel()));
							}
						}

						if (existDefaultAlbums.Contains((int)MovieSmartAlbumType.RecentlyWatched))
						{
							if (
								!smAlbums.Any(
									item =>
										item.SmartAlbumViewModel != null &&
										item.SmartAlbumViewModel.SmartAlbumType == MovieSmartAlbumType.RecentlyWatched))
							{
								// The target slots are 0 for Marked, 1 for RecentlyWatched, 2 for
								// RecentlyAdded and 3 for RecentlyReleased. Math.Min keeps Insert
								// within range: with an empty sidebar and only RecentlyWatched
								// present, the index becomes 0.
								int index = Math.Min(1, this.customItems.Count);
								customItems.Insert(index, new TVShowSmartAlbumSidebarItem(new TVShowRecentlyViewedAlbumViewModel()));
							}
						}

						if (existDefaultAlbums.Contains((int)MovieSmartAlbumType.RecentlyAdded))
						{
							if (
								!smAlbums.Any(
									item =>
										item.SmartAlbumViewModel != null &&
										item.SmartAlbumViewModel.SmartAlbumType == MovieSmartAlbumType.RecentlyAdded))
							{
								int index = Math.Min(2, this.customItems.Count);
								customItems.Insert(index, new TVShowSmartAlbumSidebarItem(new TVShowRecentlyAddedAlbumViewModel()));
							}
						}

						if (existDefaultAlbums.Contains((int)MovieSmartAlbumType.RecentlyReleased))
						{
							if (
								!smAlbums.Any(
									item =>
										item.SmartAlbumViewModel != null &&
										item.SmartAlbumViewModel.SmartAlbumType == MovieSmartAlbumType.RecentlyReleased))
							{
								int index = Math.Min(3, this.customItems.Count);
								customItems.Insert(index, new TVShowSmartAlbumSidebarItem(new TVShowLatelyReleasedAlbumViewModel()));
							}
						}

						// Raised on the dispatcher after the inserts, and only when the type list
						// was non-empty.
						OnSmartAlbumLoaded();
					}));
				}
			});
		}

		/// <summary>
		/// Matches the sidebar entry whose ItemContext is this exact instance. Null or unmatched
		/// albums leave the sidebar unchanged.
		/// </summary>
		public void RemoveSmartAlbum(TVShowSmartAlbumViewModel album)
		{
			if (album == null)
				return;
			var sidebarItem =
				CustomItems.FirstOrDefault(item => item.ItemContext == album);
			if (sidebarItem != null)
				CustomItems.Remove(sidebarItem);
		}

		/// <summary>
		/// Titles come from two resource classes. Types outside the five defaults get an empty
		/// title.
		/// </summary>
		public static string GetDefaultAlbumTitleByType(MovieSmartAlbumType type)
		{
			switch (type)
			{
				case MovieSmartAlbumType.Marked:
					return Elnolin.Sdk.Resources.Strings.IDS_MARKED;
				case MovieSmartAlbumType.Rated:
					return Elnolin.Resources.Strings.IDS_SMART_ALBUM_RATED;
				case MovieSmartAlbumType.RecentlyAdded:
					return Elnolin.Resources.Strings.IDS_SMART_ALBUM_RECENTLY_ADDED_TITLE;
				case MovieSmartAlbumType.RecentlyWatched:
					return Elnolin.Resources.Strings.IDS_SMART_ALBUM_RECENTLY_WATCHED;
				case MovieSmartAlbumType.RecentlyReleased:
					return Elnolin.Resources.Strings.IDS_SMART_ALBUM_LAST_RELEASED;
				default:
					return string.Empty;
			}
		}

		protected override void OnActivated()
		{
			base.OnActivated();
			if (TVShowSmartAlbumViewModel != null)
			{
				LiveGuideSelect();
			}
		}

		/// <summary>
		/// The view mode is reset and the selection cleared before the new album is adopted. The
		/// filter selector then moves to the new album's mode, or All when the context is not an
		/// album.
		/// </summary>
		protected override void OnItemContextChanged(object oldValue, object newValue)
		{
			this.MediaItemViewMode = "MediaHub.MediaItemViewMode.Movie.TVShowView";
			this.SetSelectedItems(EmptyItemsList);
			TVShowSmartAlbumViewModel = newValue as TVShowSmartAlbumViewModel;

			this.FilteringModes.MoveCurrentTo(this.CurrentFilterMode);
			if (TVShowSmartAlbumViewModel != null)
			{
				// The setter already skips equal values, and clearing doSort stops any change made
				// by the selector move from triggering a second sort.
				doSort = false;
				this.ItemsSortingModes.MoveCurrentTo(this.CurrentSortMode);
				doSort = true;
				this.lazyMainViewModel.Value.ThumbnailSize = this.TVShowSmartAlbumViewModel.ThumbnailSize;
				this.TVShowSmartAlbumViewModel.IsShowAllFiles = false;
				this.TVShowSmartAlbumViewModel.OnActivated();
				SaveAsLastView();
				// If the timer from OnLoaded is still pending, it keeps its original delay,
				// because a new one is made only when none exists.
				StartTimerForQuery(0.1);
				LiveGuideSelect();
			}
			else
				this.ContentViewMode = "MainViewMode.TVShowSmartAlbumBrowsing";

			ReportPropertyChanged("TVShowSmartAlbumViewModel");
		}

		/// <summary>
		/// Expects a selected album, and both callers check for one. Types without a mapping are
		/// reported as Undefined at the third level.
		/// </summary>
		private void LiveGuideSelect()
		{
			LevelOne levelOne = LevelOne.TraditionalBrowsing;
			LevelTwo levelTwo = LevelTwo.TVShow;
			LevelThree levelThree = LevelThree.Undefined;
			if (TVShowSmartAlbumViewModel.SmartAlbumType == MovieSmartAlbumType.Marked)
			{
				levelThree = LevelThree.Favorites;
			}
			else if (TVShowSmartAlbumViewModel.SmartAlbumType == MovieSmartAlbumType.Rated)
			{
				levelThree = LevelThree.Rated;
			}
			else if (TVShowSmartAlbumViewModel.SmartAlbumType == MovieSmartAlbumType.RecentlyAdded)
			{
				levelThree = LevelThree.RecentlyAdded;
			}
			else if (TVShowSmartAlbumViewModel.SmartAlbumType == MovieSmartAlbumType.RecentlyReleased)
			{
				levelThree = LevelThree.RecentlyReleased;
			}
			else if (TVShowSmartAlbumViewModel.SmartAlbumType == MovieSmartAlbumType.RecentlyWatched)
			{
				levelThree = LevelThree.RecentlyWatched;
			}
			LiveGuideHelper.Instance.Select(levelOne.ToInt(), levelTwo.ToInt(), levelThree.ToInt(), 0, 0, (int)LiveGuideViewMode.Undefined, string.Empty, string.Empty);
		}

		/// <summary>
		/// Every base query is narrowed by the currently selected album, which may be null.
		/// </summary>
		protected override IQueryable<EpisodeItemViewModel> BaseFilter(Ellemex.Framework.MediaLibrary.MediaLibrary mediaLibrary, IQueryable<EpisodeItemViewModel> items)
		{
			return Filter(mediaLibrary,items, this.TVShowSmartAlbumViewModel);
		}

		/// <summary>
		/// Throws on a null library or query. Items must be of the TV show kind, and drive name
		/// plus folder name must start with the path of an indexed folder that scans TV shows. With
		/// an album, the online mode treats a TMDB id that is null, empty or "-1" as not matched,
		/// and then the album's own predicate applies. Offline files are dropped last when hidden.
		/// </summary>
		protected IQueryable<EpisodeItemViewModel> Filter(Ellemex.Framework.MediaLibrary.MediaLibrary mediaLibrary,IQueryable<EpisodeItemViewModel> items, TVShowSmartAlbumViewModel smartAlbum)
		{
			if (mediaLibrary == null)
				throw new ArgumentNullException("mediaLibrary");
			if (items == null)
				throw new ArgumentNullException("items");
			var folders = mediaLibrary.IndexedFolders.Where(folder => folder.ScannedMediaKindsStrings.Contains("video/tvshow")).Select(folder => folder.FolderPath);
			var mediaKindString = MediaKind.TVShow.ToString();
			items = items.Where(item => mediaKindString == item.MediaKindString && folders.Any(folder => (item.RawDriveName + item.RawFolderName).StartsWith(folder)));
			if (smartAlbum != null)
			{
				if (smartAlbum.CurrentFilterMode == MovieAndTVShowFilterModes.WithOnline)
				{
					items = items.Where(item => item.TVShowTMDBId != null && item.TVShowTMDBId != "" && item.TVShowTMDBId != "-1");
				}
				else if (smartAlbum.CurrentFilterMode == MovieAndTVShowFilterModes.WithoutOnline)
				{
					items = items.Where(item => item.TVShowTMDBId == null || item.TVShowTMDBId == "" || item.TVShowTMDBId == "-1");
				}
				items = items.Where(smartAlbum.Filter);
			}
			if (HideOfflineFiles)
			{
				items = items.Where(item => !item.IsFileOffline);
			}
			return items;
		}
		/// <summary>
		/// Recounts every album except the one shown, with staggered delays. With three albums
		/// where the second is selected, the first recounts after 1 and the third after 2.
		/// </summary>
		protected override void RefreshOfflineFilesChanged()
		{

			int index = 1;
			foreach (TVShowSmartAlbumSidebarItem sidebarItem in this.CustomItems.OfType<TVShowSmartAlbumSidebarItem>())
			{
				var itemContext = sidebarItem.ItemContext as TVShowSmartAlbumViewModel;
				if (itemContext != null && this.ItemContext != itemContext)
				{
					itemContext.StartTimerForQueryCount(index++);
				}
			}
			base.RefreshOfflineFilesChanged();
		}
		/// <summary>
		/// Applies the same rules as the browsing view to any album, not just the selected one.
		/// </summary>
		public IQueryable<EpisodeItemViewModel> BuildCountQuery(Ellemex.Framework.MediaLibrary.MediaLibrary mediaLibrary, Entities entities,
			TVShowSmartAlbumViewModel smartAlbum)
		{
			return Filter(mediaLibrary,BaseQuery(entities), smartAlbum);
		}
		/// <summary>
		/// The view mode and selection are reset on the calling thread before the rebuild is queued
		/// on the library thread.
		/// </summary>
		public void RefreshSmartAlbum()
		{
			this.MediaItemViewMode = "MediaHub.MediaItemViewMode.Movie.TVShowView";
			this.SetSelectedItems(EmptyItemsList);
			LibraryAdapter.BeginInvoke(mediaLibrary =>
			{
				this.CreateCollectionView(mediaLibrary);
			});
		}

		protected override void OnThumbnailSizeChanged(int newValue)
		{
			if (TVShowSmartAlbumViewModel != null)
			{
				TVShowSmartAlbumViewModel.ThumbnailSize = newValue;
			}
		}

		/// <summary>
		/// Fires once: the rebuild is queued, then the timer is stopped and released so that a
		/// later StartTimerForQuery can arm a new one.
		/// </summary>
		void Reload(object sender, EventArgs e)
		{
			LibraryAdapter.BeginInvoke(mediaLibrary =>
			{
				this.CreateCollectionView(mediaLibrary);
			});
			if (countTimer != null)
			{
				countTimer.Stop();
				countTimer = null;
			}
		}
		/// <summary>
		/// The tick is in seconds. The timer runs on the calling thread's dispatcher at background
		/// priority.
		/// </summary>
		public void StartTimerForQuery(double tick)
		{
			if (countTimer == null)
			{
				countTimer = new DispatcherTimer(TimeSpan.FromSeconds(tick), DispatcherPriority.Background, new EventHandler(Reload), Dispatcher.CurrentDispatcher);
				countTimer.IsEnabled = false;
				countTimer.Start();
			}
		}

		/// <summary>
		/// With no album, the sort mode reads as AddedDescending. Writes are ignored when no album
		/// is selected or the value is unchanged, and otherwise re-sort unless doSort is cleared.
		/// </summary>
		public override ItemSortMode CurrentSortMode
		{
			get
			{
				if (TVShowSmartAlbumViewModel == null)
					return ItemSortMode.AddedDescending;
				return this.TVShowSmartAlbumViewModel.CurrentSortMode;
			}
			set
			{
				if (this.TVShowSmartAlbumViewModel != null &&
					this.TVShowSmartAlbumViewModel.CurrentSortMode != value)
				{
					this.TVShowSmartAlbumViewModel.CurrentSortMode = value;
					if (doSort)
						this.Sort();
				}
			}
		}
		#region ILastViewSupport implementß

		/// <summary>
		/// Maps the album type to an exported last-view contract. A missing album or an unmapped
		/// type falls back to the rated album's contract.
		/// </summary>
		ILastView ILastViewSupport.LastView
		{
			get
			{
				if (this.TVShowSmartAlbumViewModel != null)
				{
					switch (this.TVShowSmartAlbumViewModel.SmartAlbumType)
					{
						case MovieSmartAlbumType.Marked:
							return
								CompositionHelper.Default.Container.GetExportedValue<ILastView>("TVShow.MarkedAlbum");
						case MovieSmartAlbumType.Rated:
							return
								CompositionHelper.Default.Container.GetExportedValue<ILastView>("TVShow.RatedAlbum");
						case MovieSmartAlbumType.RecentlyAdded:
							return
								CompositionHelper.Default.Container.GetExportedValue<ILastView>("TVShow.RecentlyAddedAlbum");
						case MovieSmartAlbumType.RecentlyWatched:
							return
								CompositionHelper.Default.Container.GetExportedValue<ILastView>("TVShow.RecentlyWatchedAlbum");
						case MovieSmartAlbumType.RecentlyReleased:
							return
								CompositionHelper.Default.Container.GetExportedValue<ILastView>("TVShow.RecentlyReleasedAlbum");
					}
				}
				return
					CompositionHelper.Default.Container.GetExportedValue<ILastView>("TVShow.RatedAlbum");

			}
		}

		#endregion

		/// <summary>
		/// The empty default handler lets OnSmartAlbumLoaded raise the event without a null check.
		/// </summary>
		public event EventHandler SmartAlbumLoaded = (a, b) => { };

		protected virtual void OnSmartAlbumLoaded()
		{
			this.SmartAlbumLoaded(this, EventArgs.Empty);
		}

		#region DragDrop
		IList IDragSource.Items
		{
			get { return (IList) SelectedItems; }
		}

		/// <summary>
		/// Refuses drops when there is no data or the trial has expired. A helper payload is
		/// accepted as Copy only if it carries quick tags, whatever the insertion index. Any other
		/// data is judged by the main view with index -1.
		/// </summary>
		public virtual int CanDrop(DragEventArgs e, int insertionIndex)
		{
			if (e == null || e.Data == null)
				return (int) DragDropEffects.None;
			if (
				LicenseHelper.IsTrialExpired())
				return (int) DragDropEffects.None;

			var targetItems = e.Data.GetData(typeof (DragDropHelper)) as IList;
			if (targetItems != null)
			{
				if (!targetItems.OfType<IDragSourceTag>().IsNullOrEmpty())
				{
					//don't support drop before or after items
					return (int) DragDropEffects.Copy;

				}
				else
				{
					return (int) DragDropEffects.None;
				}
			}
			else
			{
				return this.MainView.CanDrop(e, -1);
			}
		}

		/// <summary>
		/// Tags are applied only for a non-empty helper payload with a non-negative index, a Copy
		/// effect and a library item as the target. A missing payload, an empty payload or a
		/// negative index passes the drop to the main view.
		/// </summary>
		public virtual void Drop(DragEventArgs e, int insertionIndex, object targetItem)
		{
			if (e == null)
				throw new ArgumentNullException("e");
			if (e.Data == null)
				return;
			var targetItems = e.Data.GetData(typeof (DragDropHelper)) as IList;
			if (targetItems != null && targetItems.Count > 0 && insertionIndex >= 0)
			{
				var tags = targetItems.OfType<IDragSourceTag>();
				if (!tags.IsNullOrEmpty() && e.Effects == DragDropEffects.Copy)
				{
					var targetFile = targetItem as LibraryItemViewModel;
					if (targetFile != null)
					{
						CommonQuickTags.ApplyQuickTagToTargetItem(tags, new List<IMediaItem> { targetFile });
					}
				}
			}
			else
			{
				this.MainView.Drop(e, -1, targetItem);
			}

		}

		/// <summary>
		/// Defers entirely to the main view.
		/// </summary>
		public virtual bool CanDropToTargetItem(DragEventArgs e, object targetItem, int data)
		{
			return this.MainView.CanDropToTargetItem(e, targetItem, data);
		}
		#endregion
	}
}
