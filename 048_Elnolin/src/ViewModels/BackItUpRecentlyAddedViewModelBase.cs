/*
 * Base for the recently-added photo and music content views over backed-up cloud items. On first
 * activation it creates a files manager for the subclass's MediaTypes, hooks its loading and
 * collection events, refreshes it and wraps its Items in the default collection view. That view is
 * filtered by import time, sorted newest first and grouped by import time. Added items are
 * buffered in changedItems and passed to OnCollectionChanged in batches of 100 or when loading
 * finishes; removals and resets are passed on at once. The loading indicator lives on the shared
 * recently-added host view model. Losing authentication, or a connection break while signed out,
 * sends the main view back to backup browsing.
 */
namespace Elnolin.ViewModels
{
	using Ellemex.Library;
	using Ellemex.Library.Extensions;
	using Ellemex.MediaLibrary;
	using Elnolin.Helper;
	using Elnolin.Sdk;
	using Elnolin.Sdk.Attributes;
	using Elnolin.Sdk.CloudUpload;
	using Elnolin.Sdk.Composition;
	using Elnolin.Sdk.Features.LastView;
	using Elnolin.Sdk.Helper;
	using Elnolin.Sdk.Helper.BackItUp;
	using Elnolin.Sdk.ViewModels;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows;
	using System.Windows.Data;
	using System.Windows.Input;

	public abstract class BackItUpRecentlyAddedViewModelBase :
		BackItUpViewModelBase,
		IBrowsingExtension,
		IItemInfoSupportingViewModel,
		ISelectionProvider,
		IDragSource
	{
		/// <summary>
		/// Lazy, so the host view model is resolved from the container only on the first indicator
		/// update.
		/// </summary>
		private readonly Lazy<BackItUpRecentlyAddedViewModel> lazyRecentlyAddedBrowsingViewModel = CompositionHelper.Default.Container.GetExport<BackItUpRecentlyAddedViewModel>();
		private bool isShowIndicator;
		private CollectionView currentCollectionView;
		private List<IUIMediaItem> changedItems = new List<IUIMediaItem>();
		private bool isItemInfoVisible;
		private MediaItemDisplayMode mediaItemDisplayMode;
		private ICollectionView specificFilterModes;
		/// <summary>
		/// Until a filter mode is picked, only items imported since midnight today pass FilterItem.
		/// </summary>
		private DateTime filter = DateTime.Today;
		private bool showAll;

		protected abstract IEnumerable<string> MediaTypes { get; }
		protected abstract RecentlySmartAlbumGroupingMode FilterMode { get; set; }

		public override string Title
		{
			get { return Resources.Strings.IDS_SMART_ALBUM_RECENTLY_ADDED_TITLE; }
		}

		public override bool IsBrowsingView
		{
			get { return true; }
		}

		public override bool IsSidebarVisible
		{
			get { return true; }
		}

		protected override Ellemex.Framework.MediaLibrary.LibraryAdapter LibraryAdapter
		{
			get { return MediaLibraries.LocalLibrary; }
		}

		public override bool CanPlayTo
		{
			get { return false; }
		}

		public int CollectionViewItemCount
		{
			get
			{
				// Returns 0 before CreateCurrentCollectionView has run; after that it counts only
				// the items that pass the filter.
				if (this.currentCollectionView == null)
				{
					return 0;
				}

				return this.currentCollectionView.Count;
			}
		}

		public ICollectionView CurrentCollectionView
		{
			get { return this.currentCollectionView; }
		}

		protected IEnumerable<CloudItemViewModel> Items
		{
			get { return this.FilesManager.Items;}
		}

		protected override void OnLoaded()
		{
			base.OnLoaded();
			BIUAccountViewModel.Instance.PropertyChanged += BIUAccountViewModel_PropertyChanged;
			CallManager.Instance.PropertyChanged += CallManager_PropertyChanged;
		}

		private void BIUAccountViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(e.PropertyName.Equals(nameof(BIUAccountViewModel.IsAuthenticated), StringComparison.OrdinalIgnoreCase))
			{
				if (!BIUAccountViewModel.Instance.IsAuthenticated)
				{
					// When IsAuthenticated turns false, leaves the recently-added content for
					// plain backup browsing.
					base.MainView.TrySelectView(MainViewMode.BackItUpBrowsing);
				}
			}
		}

		private void CallManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(e.PropertyName.Equals(nameof(CallManager.IsConnectionBreak), StringComparison.OrdinalIgnoreCase))
			{
				if(CallManager.Instance.IsConnectionBreak && !BIUAccountViewModel.Instance.IsAuthenticated)
				{
					// Queued on the dispatcher rather than run inline, unlike the authentication
					// handler above.
					this.Dispatcher.BeginInvoke(new Action(() =>
					{
						base.MainView.TrySelectView(MainViewMode.BackItUpBrowsing);
					}));
				}
			}
		}

        protected override void OnActivated()
		{
			base.OnActivated();
			// Restores the thumbnail size stored for this ViewMode; OnThumbnailSizeChanged writes
			// changes back under the same key.
			base.MainView.ThumbnailSize = (int)KwikViewHelper.Value.GetThumbnailSize(base.ViewMode);

			// The null check makes this setup run once per instance; later activations only
			// recompute the indicator.
			if (this.FilesManager == null)
			{
				this.FilesManager = BackItUpFilesManager.GetInstance(MediaTypes, this);
				this.FilesManager.LoadingStarted += filesManager_LoadingStarted;
				this.FilesManager.LoadingFinished += filesManager_LoadingFinished;
				this.FilesManager.Items.CollectionChanged += items_CollectionChanged;
				// The handlers are attached before RefreshItems, so no loading or collection event
				// from the refresh is missed.
				this.FilesManager.RefreshItems();
				this.CreateCurrentCollectionView(this.FilesManager.Items);
			}

			this.SetShowIndicator();
		}

		protected override void OnThumbnailSizeChanged(int newValue)
		{
			base.ThumbnailSize = newValue;
			KwikViewHelper.Value.SetThumbnailSize(base.ViewMode, newValue);
		}

		protected virtual void CreateCurrentCollectionView(IEnumerable<CloudItemViewModel> items)
		{
			// GetDefaultView returns the view WPF shares for this source collection, so the
			// filter, sort and grouping set here apply wherever that default view is used.
			this.currentCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(items);
			this.currentCollectionView.Filter = FilterItem;
			this.RefineSortDescription(this.currentCollectionView.SortDescriptions);
			this.currentCollectionView.GroupDescriptions.Add(new ItemImportTimeGroupDescription());
			// Both names are raised so that count bindings pick up the new view as well.
			base.ReportPropertyChanged(nameof(CurrentCollectionView), nameof(CollectionViewItemCount));
		}

		/// <summary>
		/// Empty hook for subclasses. On a reset both lists are null; otherwise one of them is
		/// EmptyItemsList.
		/// </summary>
		protected virtual void OnCollectionChanged(bool isReset, IEnumerable<IUIMediaItem> addedItems, IEnumerable<IUIMediaItem> removedItems){}
	
		protected virtual void OnLoadItemsFinished()
		{
			// Flushes whatever is left below the batch size. For example, 250 single-item adds
			// during a load give two batches of 100 and then 50 here.
			if (changedItems.Count > 0)
			{
				this.OnCollectionChanged(isReset: false, addedItems: changedItems.ToList(), removedItems: EmptyItemsList);
				changedItems.Clear();
				base.ReportPropertyChanged(nameof(this.CollectionViewItemCount));
			}
		}

		void filesManager_LoadingStarted(object sender, EventArgs e)
		{
            isShowIndicator = true;
			// Shown on the host whether or not this view is active, while the finish handler hides
			// it only when active.
			this.lazyRecentlyAddedBrowsingViewModel.Value.ShowIndicator(isShowIndicator);
		}

		void filesManager_LoadingFinished(object sender, EventArgs e)
		{
			this.OnLoadItemsFinished();
            isShowIndicator = false;

			if (this.IsActive)
			{
				this.lazyRecentlyAddedBrowsingViewModel.Value.ShowIndicator(isShowIndicator);
			}
		}

		protected void SetShowIndicator()
		{
			// Not loaded with an empty view gives true. Not loaded with 3 visible items, or
			// already loaded, gives false.
			isShowIndicator = !FilesManager.IsItemsLoaded && (currentCollectionView == null || currentCollectionView.Count == 0);
			lazyRecentlyAddedBrowsingViewModel.Value.ShowIndicator(isShowIndicator);
		}

		private void items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				// Adds are only buffered, and CollectionViewItemCount is not reported until a
				// batch is flushed.
				this.changedItems.AddRange(e.NewItems.OfType<IUIMediaItem>());

				if (changedItems.Count >= 100)
				{
					OnCollectionChanged(false, addedItems: changedItems.ToList(), removedItems: EmptyItemsList);
					changedItems.Clear();
					// The indicator is cleared only once the filtered view shows something; a
					// batch that the filter hides entirely leaves it unchanged.
					if ((currentCollectionView != null) && (currentCollectionView.Count > 0))
					{
						isShowIndicator = false;
					}

					base.ReportPropertyChanged(nameof(this.CollectionViewItemCount));
					if (this.IsActive)
					{
						lazyRecentlyAddedBrowsingViewModel.Value.ShowIndicator(isShowIndicator);
					}
				}
			}
			else if (e.Action == NotifyCollectionChangedAction.Remove)
			{
				this.OnCollectionChanged(isReset: false, addedItems: EmptyItemsList, removedItems: e.OldItems.OfType<IUIMediaItem>().ToList());
				base.ReportPropertyChanged(nameof(this.CollectionViewItemCount));
			}
			else
			{
				// Reset, Replace and Move all drop the pending buffer and are reported as a reset
				// with null lists.
				this.changedItems.Clear();
				this.OnCollectionChanged(isReset: true, addedItems: null, removedItems: null);
				base.ReportPropertyChanged(nameof(this.CollectionViewItemCount));
			}
		}

		public string GroupingTitle
		{
			get { return Sdk.Resources.Strings.IDS_DATE + ":  "; }
		}

		public override bool IsMarkedSupported
		{
			get { return false; }
		}

		protected virtual void RefineSortDescription(SortDescriptionCollection sortDescriptions)
		{
			// Newest imports come first; subclasses may override this to add or change sort keys.
			sortDescriptions.Add(new SortDescription(nameof(IUIMediaItem.ItemImportTime), ListSortDirection.Descending));
		}


		// IItemInfoSupportingViewModel Impl

		public bool IsItemInfoEnabled
		{
			get { return true; }
		}

		public bool IsItemInfoVisible
		{
			get { return this.isItemInfoVisible; }
			set
			{
				if (this.isItemInfoVisible != value)
				{
					this.isItemInfoVisible = value;
					this.ReportPropertyChanged(nameof(this.IsItemInfoVisible));
				}
			}
		}
		//IBrowsingExtension
		public virtual bool CanZoom
		{
			get { return true; }
		}
		public virtual bool IsZoomVisible
		{
			get { return true; }
		}

		public virtual bool CanChangeMediaItemDisplayMode
		{
			get { return true; }
		}

		public virtual bool IsMediaItemDisplayModesSelectorVisible
		{
			// Hidden here, unlike on the host view model, which shows its selector.
			get { return false; }
		}

		public virtual MediaItemDisplayMode MediaItemDisplayMode
		{
			get
			{
				// A plain stored value, not remembered per content mode as on the host.
				return mediaItemDisplayMode;
			}
			set
			{
				if (value != mediaItemDisplayMode)
				{
					this.mediaItemDisplayMode = value;
					this.ReportPropertyChanged(nameof(this.MediaItemDisplayMode));
				}
			}
		}
		private ILastView LastView
		{
			get
			{
				// Any content mode other than image-and-video resolves the music last view.
				if (this.ContentViewMode == MainViewMode.BackItUpRecentlyAddedImageAndVideoBrowsing)
				{
					return CompositionHelper.Default.Container.GetExportedValue<ILastView>("RecentlyAddedImage.View");
				}
				else
				{
					return CompositionHelper.Default.Container.GetExportedValue<ILastView>("RecentlyAddedMusic.View");
				}
			}
		}

		IList IDragSource.Items
		{
			// The as cast yields null when SelectedItems is not an IList.
			get { return this.SelectedItems as IList; }
		}

		#region Commands

		public void DefaultAction()
		{
			// Runs the play command only when it can execute; otherwise it does nothing.
			var command = this.PlayFilesCommand;
			if (command != null && command.CanExecute(null))
			{
				command.Execute(null);
			}
		}

        public virtual ICommand RefreshCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = o => this.FilesManager.IsItemsLoaded || CallManager.Instance.IsConnectionBreak,
                    ExecuteCallback = o => 
                    {
                        this.FilesManager.RefreshItems();
						// Refreshes both this view's files manager and the call manager's own file
						// manager.
						CallManager.Instance.FileManager.Refresh();
                    }
                };
            }
        }

		public ICommand DownloadFilesCommand
		{
			get
			{
				return new GenericCommand
				{
					CanExecuteCallback = a => { return this.SelectedItems.Any(); },
					ExecuteCallback = a => { DownloadFiles(this.SelectedItems); }
				};
			}
		}

		public ICommand PlayFilesCommand
		{
			get
			{
				return new GenericCommand
				{
					CanExecuteCallback = a =>
					{
						var selectedItems = this.SelectedItems.OfType<CloudFileViewModel>();

						if (selectedItems.IsNullOrEmpty())
						{
							return false;
						}

						// OfType drops non-file entries. A single selected file can play even if
						// not downloaded; with several, each one must already be downloaded.
						return selectedItems.Count() == 1 || selectedItems.All(item => item.IsFileDownloaded);
					},
					ExecuteCallback = a =>
					{
						var selectedItems = this.SelectedItems.OfType<CloudFileViewModel>();

						if (selectedItems.IsNullOrEmpty())
						{
							return;
						}

						this.DownloadFileToPlay(selectedItems);
					}
				};
			}
		}

		public ICommand ShowItemInfoCommand
		{
			get
			{
				return new GenericCommand
				{
					CanExecuteCallback = a => { return this.IsItemInfoEnabled; },
					ExecuteCallback = a => { this.IsItemInfoVisible = !this.IsItemInfoVisible; }
				};
			}
		}

		public ICollectionView SpecificFilterModes
		{
			get
			{
				if (specificFilterModes == null)
				{
					// Built once on first read from the enum values, with the current item moved
					// to the stored FilterMode.
					specificFilterModes = typeof(RecentlySmartAlbumGroupingMode).CreateViewFromEnum();
					specificFilterModes.CurrentChanged += specificFilterModes_CurrentChanged;
					specificFilterModes.MoveCurrentTo(FilterMode);
				}

				return specificFilterModes;
			}
		}

		private void specificFilterModes_CurrentChanged(object sender, EventArgs e)
		{
			RecentlySmartAlbumGroupingMode mode = (RecentlySmartAlbumGroupingMode)specificFilterModes.CurrentItem;

			// Each case sets a lower bound on import time. For example, LastWeek gives today's
			// midnight minus 7 days. The default uses DateTime.Now, so only items imported from
			// that moment on pass.
			switch (mode)
			{
				case RecentlySmartAlbumGroupingMode.Today:
					filter = DateTime.Today;
					break;
				case RecentlySmartAlbumGroupingMode.Yesterday:
					filter = DateTime.Today - TimeSpan.FromDays(1);
					break;
				case RecentlySmartAlbumGroupingMode.LastWeek:
					filter = DateTime.Today - TimeSpan.FromDays(7);
					break;
				case RecentlySmartAlbumGroupingMode.Last2Weeks:
					filter = DateTime.Today - TimeSpan.FromDays(14);
					break;
				case RecentlySmartAlbumGroupingMode.Last4Weeks:
					filter = DateTime.Today - TimeSpan.FromDays(28);
					break;
				default:
					filter = DateTime.Now;
					break;
			}

			// Stores the mode for the subclass, re-runs the filter on the view and reports the new
			// count.
			FilterMode = mode;
			currentCollectionView.Refresh();
			ReportPropertyChanged(nameof(this.CollectionViewItemCount));
		}

		protected virtual bool FilterItem(object item)
		{
			IUIMediaItem mediaItem = item as IUIMediaItem;

			// Non-media objects and items imported before the bound are hidden.
			if(mediaItem != null && mediaItem.ItemImportTime >= filter)
			{
				return true;
			}

			return false;
		}

		public virtual bool IsItemsSortingVisible
		{
			get { return false; }
		}

		public virtual ICollectionView ItemsSortingModes
		{
			get { return null; }
		}

		public virtual bool IsItemTypeFilterVisible
		{
			get { return false; }
		}

		public virtual ICollectionView FilteringModes
		{
			get { return null; }
		}

		public bool ShowAll
		{
			get
			{
				return this.showAll;
			}

			set
			{
				if (EqualityComparer<bool>.Default.Equals(this.showAll, value))
				{
					return;
				}

				this.showAll = value;
				this.ReportPropertyChanged(nameof(this.ShowAll));
			}
		}

		public ICommand ShowAllFilesCommand
		{
			get
			{
                return new GenericCommand
                {
                    CanExecuteCallback = o => !this.showAll && this.FilesManager != null && this.FilesManager.Items.Count > 500,
                    ExecuteCallback = o =>
                    {
                        // ShowAll is set before Refresh, so the filter runs again after the flag
                        // changes.
                        this.ShowAll = true;
                        this.CurrentCollectionView.Refresh();
                    }
                };
            }
		}

		#endregion commands
	}
}
