/*
 * Lists the movie files of the library that lie under folders indexed for movies, sorted by name,
 * and tracks the user's selection among them. The constructor subscribes to the core settings and
 * loads at once. Reload runs the query through LibraryAdapter.BeginInvoke and applies the result
 * through BeginInvoke, so the list fills after construction. A change of HideOfflineFiles or of
 * the library's files reloads the list. Each reload replaces the item collection, drops the cached
 * sorted view and clears the selection. The ISelectionProvider members expose the same selection
 * and the sorted view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The screen of all movies: the movie files of the folders indexed for movies (offline ones left out
    /// when the library hides them), by name; the user's selection among them and opening it.
    /// </summary>
    [Export]
    [ExportViewModel("MainViewMode.MovieBrowsing")]
    public class MovieBrowsingViewModel : MainViewModelBase, ISelectionProvider
    {
        /// <summary>
        /// Taken from the composition container when the view model is built, so the container must
        /// already hold an ICoreSettings export.
        /// </summary>
        private readonly ICoreSettings coreSettings = CompositionHelper.Default.Container.GetExportedValue<ICoreSettings>();

        private ObservableCollection<IUIMediaItem> allItems = new ObservableCollection<IUIMediaItem>();

        /// <summary>
        /// Built lazily over allItems; Reload sets it to null so the next read wraps the new
        /// collection.
        /// </summary>
        private ICollectionView collectionView;

        /// <summary>
        /// Never null: it starts as EmptyItemsList, and SetSelectedItems rejects null.
        /// </summary>
        private IList<IUIMediaItem> selectedItems = EmptyItemsList;

        private int itemsCount;

        private event EventHandler selectionChanged;

        public MovieBrowsingViewModel()
        {
            coreSettings.PropertyChanged += CoreSettings_PropertyChanged;
            Reload();
        }

        public override string Title
        {
            get { return string.Format(CultureInfo.CurrentCulture, Strings.IDS_BROWSING_TITLE, Strings.IDS_MOVIES); }
        }

        public override bool IsBrowsingView
        {
            get { return true; }
        }

        protected override string ContentType
        {
            get { return "ContentType.Movie"; }
        }

        public ICommand CreateVirtualAlbumCommand
        {
            get { return MainView.CreateMovieAlbumCommand; }
        }

        /// <summary>
        /// The movies, by name.
        /// </summary>
        public ICollectionView CollectionView
        {
            get
            {
                if (collectionView == null)
                {
                    collectionView = new ListCollectionView(allItems);
                    // Sorting is by the NameLowCase property in ascending order.
                    collectionView.SortDescriptions.Add(new SortDescription("NameLowCase", ListSortDirection.Ascending));
                }

                return collectionView;
            }
        }

        public int ItemsCount
        {
            get { return itemsCount; }
            private set
            {
                // Change is reported only when the count really changes; a reload with the same
                // count raises nothing.
                if (itemsCount != value)
                {
                    itemsCount = value;
                    ReportPropertyChanged(nameof(ItemsCount));
                }
            }
        }

        public IList<IUIMediaItem> SelectedItems
        {
            get { return selectedItems; }
        }

        /// <summary>
        /// Replacing the selection notifies bindings and ISelectionProvider listeners, then asks
        /// WPF to re-evaluate the CanExecute state of its commands.
        /// </summary>
        public void SetSelectedItems(IList<IUIMediaItem> value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            selectedItems = value;
            ReportPropertyChanged(nameof(SelectedItems));
            selectionChanged?.Invoke(this, EventArgs.Empty);
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Opens the selection (double-click or Enter). A single OneDrive file that is not on this
        /// computer is downloaded instead.
        /// </summary>
        public void DefaultAction()
        {
            // Only a single selected offline OneDrive item triggers a download; with several items
            // selected, offline or not, the default command runs.
            if (selectedItems.Count == 1)
            {
                var item = selectedItems[0] as LibraryItemViewModel;
                if (item != null && item.IsOneDriveFileOffline)
                {
                    OneDriveDownloadProgressViewModel.Download(item, true);
                    return;
                }
            }

            var command = DefaultActionCommand;
            // The command may be null or unable to run for the current selection; then nothing
            // happens.
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        protected override void OnFilesChanged(MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
        {
            Reload();
        }

        private void CoreSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ICoreSettings.HideOfflineFiles))
            {
                Reload();
            }
        }

        private void Reload()
        {
            // Read before the query is queued, so the query uses the value in force when Reload
            // was called.
            var hideOfflineFiles = coreSettings.HideOfflineFiles;
            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                // Only folders whose scanned media kinds include "video/movie" count.
                var movieFolders = mediaLibrary.IndexedFolders.Where(folder => folder.ScannedMediaKindsStrings.Contains("video/movie")).Select(folder => folder.FolderPath).ToList();
                var movieKind = MediaKind.Movie.ToString();
                // The kind and offline filters are part of the query. The folder prefix test runs
                // in memory on the list ToList produced, comparing the concatenated drive and
                // folder names without regard to case. For example, drive "D:" and folder
                // "\Films\A" give "D:\Films\A", which matches the indexed folder "d:\films".
                var items = MovieQueries.Movies(mediaLibrary.Entities)
                    .Where(item => item.MediaKindString == movieKind && (!hideOfflineFiles || !item.IsFileOffline))
                    .ToList()
                    .Where(item => movieFolders.Any(folder => (item.RawDriveName + item.RawFolderName).StartsWith(folder, StringComparison.OrdinalIgnoreCase)))
                    .ToList();

                BeginInvoke(() =>
                {
                    allItems = new ObservableCollection<IUIMediaItem>(items);
                    // Cleared before CollectionView changed is raised, so the getter builds a view
                    // over the new items.
                    collectionView = null;
                    ItemsCount = allItems.Count;
                    // The previous selection refers to items that are no longer listed.
                    SetSelectedItems(EmptyItemsList);
                    ReportPropertyChanged(nameof(CollectionView));
                });
            });
        }

        #region ISelectionProvider

        IEnumerable ISelectionProvider.SelectedItems
        {
            get { return selectedItems; }
        }

        public bool IsSingleSelection
        {
            get { return selectedItems.Count == 1; }
        }

        public bool IsEmptySelection
        {
            get { return selectedItems.Count == 0; }
        }

        public SelectionSource SelectionSource
        {
            get { return SelectionSource.Library; }
        }

        IEnumerable ISelectionProvider.Items
        {
            // Returns the sorted view, so selection consumers see the items in name order.
            get { return CollectionView; }
        }

        GroupDescription ISelectionProvider.Description
        {
            // No grouping and no separate sort description are offered to selection consumers.
            get { return null; }
        }

        SortDescription? ISelectionProvider.SortDescription
        {
            get { return null; }
        }

        event EventHandler ISelectionProvider.SelectionChanged
        {
            // The interface event forwards to the private field that SetSelectedItems raises.
            add { selectionChanged += value; }
            remove { selectionChanged -= value; }
        }

        #endregion
    }
}
