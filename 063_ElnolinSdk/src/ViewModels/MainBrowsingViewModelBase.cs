using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Base of the main views that browse library items in groups: the grouping mode and the item
    /// view mode (thumbnails, list...) of the items, the items and the view that shows them
    /// (filtered by the search), the selection, and the commands on the selected items. The
    /// view's settings (ApplicationSettingsBase) are the ones the derived view passes in.
    /// </summary>
    public abstract partial class MainBrowsingViewModelBase : MainViewModelBase, IBrowsingViewModel
    {
        private readonly ObservableCollection<LibraryItemViewModel> items = new ObservableCollection<LibraryItemViewModel>();
        private IList<IUIMediaItem> selectedItems = EmptyItemsList;
        private EventHandler selectionChanged = delegate { };
        private ICollectionView currentDetailCollectionView;
        private string mediaItemViewMode;
        private MediaItemGroupingMode mediaItemGroupingMode;

        protected MainBrowsingViewModelBase()
        {
        }

        protected MainBrowsingViewModelBase(ApplicationSettingsBase settings)
        {
            ViewSettings = settings;
        }

        /// <summary>
        /// The settings of the derived view (null when it passed none). Not named Settings: the derived
        /// views name their own Properties.Settings class so.
        /// </summary>
        protected ApplicationSettingsBase ViewSettings { get; private set; }

        /// <summary>
        /// How the items are shown (the view's item view mode name); OnMediaItemViewModeChanged
        /// hears of a change.
        /// </summary>
        public string MediaItemViewMode
        {
            get { return mediaItemViewMode; }
            set
            {
                if (mediaItemViewMode != value)
                {
                    var oldValue = mediaItemViewMode;
                    mediaItemViewMode = value;
                    ReportPropertyChanged(nameof(MediaItemViewMode));
                    OnMediaItemViewModeChanged(oldValue, value);
                }
            }
        }

        /// <summary>
        /// The items the view browses.
        /// </summary>
        public ObservableCollection<LibraryItemViewModel> Items
        {
            get { return items; }
        }

        /// <summary>
        /// The view of the items that the view shows: those the search keeps (IsSearchVisible).
        /// </summary>
        public virtual ICollectionView CurrentDetailCollectionView
        {
            get
            {
                if (currentDetailCollectionView == null)
                {
                    currentDetailCollectionView = CollectionViewSource.GetDefaultView(items);
                    currentDetailCollectionView.Filter = item => IsSearchVisible(item as IUIMediaItem);
                }

                return currentDetailCollectionView;
            }

            protected set
            {
                currentDetailCollectionView = value;
                ReportPropertyChanged(nameof(CurrentDetailCollectionView));
            }
        }

        public IList<IUIMediaItem> SelectedItems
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
            get { return SelectionSource.MediaItems; }
        }

        public GroupDescription Description
        {
            get { return null; }
        }

        public SortDescription? SortDescription
        {
            get { return null; }
        }

        public event EventHandler SelectionChanged
        {
            add { selectionChanged += value; }
            remove { selectionChanged -= value; }
        }

        IEnumerable ISelectionProvider.SelectedItems
        {
            get { return selectedItems; }
        }

        IEnumerable ISelectionProvider.Items
        {
            get { return items; }
        }

        public virtual void SetSelectedItems(IList<IUIMediaItem> value)
        {
            if (value != selectedItems)
            {
                selectedItems = value ?? EmptyItemsList;
                selectionChanged(this, EventArgs.Empty);
                ReportPropertyChanged(nameof(SelectedItems), nameof(IsSingleSelection), nameof(IsEmptySelection));
            }
        }

        public virtual ICommand OpenInWindowsExplorerCommand
        {
            get { return SdkBrowsingCommands.CreateOpenInWindowsExplorerCommand(this); }
        }

        /// <summary>
        /// Shows the information of the selected items; the views that offer it override it.
        /// </summary>
        public virtual ICommand ShowItemInfoCommand
        {
            get { return null; }
        }

        /// <summary>
        /// Whether the search keeps the item: all items when no search runs, else those whose
        /// title or file name holds the searched text (any letter case).
        /// </summary>
        protected virtual bool IsSearchVisible(IUIMediaItem item)
        {
            var query = SearchQuery;
            if (string.IsNullOrEmpty(query) || item == null)
            {
                return true;
            }

            var libraryItem = item as LibraryItemViewModel;
            var names = libraryItem != null ? new[] { libraryItem.Title, libraryItem.RawFileName } : new[] { item.DisplayName };
            return names.Any(name => name != null && name.IndexOf(query, StringComparison.CurrentCultureIgnoreCase) >= 0);
        }

        /// <summary>
        /// Applies the search to the shown items again.
        /// </summary>
        protected void UpdateFilter()
        {
            CurrentDetailCollectionView.Refresh();
        }

        /// <summary>
        /// The items were read: the view is no longer loading.
        /// </summary>
        protected virtual void OnQueryFinished()
        {
            QueryFinished();
        }

        protected virtual void OnMediaItemViewModeChanged(string oldValue, string newValue)
        {
        }

        public MediaItemGroupingMode MediaItemGroupingMode
        {
            get { return mediaItemGroupingMode == MediaItemGroupingMode.Undefined ? RawMediaItemGroupingModes.FirstOrDefault() : mediaItemGroupingMode; }
            set
            {
                if (mediaItemGroupingMode != value)
                {
                    mediaItemGroupingMode = value;
                    ReportPropertyChanged(nameof(MediaItemGroupingMode));
                }
            }
        }
    }
}
