using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// The grouped items of a browsing view: the items of its media kinds read from its library
    /// (BaseQuery), kept up to date from the library's file changes, shown grouped by the grouping
    /// mode; the overview shows the groups (the first item view mode), the detail view the items of
    /// the selected groups (the last).
    /// </summary>
    public abstract partial class MainBrowsingViewModelBase
    {
        private ICollectionView currentCollectionView;
        private IList<CollectionViewGroup> selectedGroups = new List<CollectionViewGroup>();
        private List<long> deletedFileKeys = new List<long>();

        /// <summary>
        /// The item view modes the view offers: the first is the overview, the last the detail view.
        /// </summary>
        protected virtual IEnumerable<string> SupportedMediaItemViewModes
        {
            get { yield break; }
        }

        /// <summary>
        /// The media kinds of the items the view shows.
        /// </summary>
        protected virtual IEnumerable<MediaKind> MediaKinds
        {
            get { yield break; }
        }

        /// <summary>
        /// The grouping modes the view offers; the first one is used while none is chosen.
        /// </summary>
        protected virtual IEnumerable<MediaItemGroupingMode> RawMediaItemGroupingModes
        {
            get { yield break; }
        }

        /// <summary>
        /// The grouped view of all items.
        /// </summary>
        public ICollectionView CurrentCollectionView
        {
            get { return currentCollectionView; }
            protected set
            {
                if (currentCollectionView != value)
                {
                    currentCollectionView = value;
                    ReportPropertyChanged(nameof(CurrentCollectionView));
                }
            }
        }

        /// <summary>
        /// The view shown now (the derived views pick among theirs).
        /// </summary>
        [PropertyDependency(nameof(CurrentCollectionView))]
        public virtual ICollectionView ActiveCollectionView
        {
            get { return CurrentCollectionView; }
        }

        /// <summary>
        /// Whether the items are being read.
        /// </summary>
        public bool IsQueryRunning
        {
            get { return IsLoading; }
        }

        public IList<CollectionViewGroup> SelectedGroups
        {
            get { return selectedGroups; }
        }

        [PropertyDependency(nameof(SelectedGroups))]
        public CollectionViewGroup SelectedGroup
        {
            get { return selectedGroups.FirstOrDefault(); }
        }

        /// <summary>
        /// Selects the groups and their items.
        /// </summary>
        public void SetSelectedGroups(IEnumerable<CollectionViewGroup> groups)
        {
            SetSelectedGroupsNotItems(groups);
            SetSelectedItems(selectedGroups.SelectMany(group => group.Items.OfType<IUIMediaItem>()).ToList());
        }

        /// <summary>
        /// Selects the groups and leaves the item selection as it is.
        /// </summary>
        public void SetSelectedGroupsNotItems(IEnumerable<CollectionViewGroup> groups)
        {
            selectedGroups = (groups ?? Enumerable.Empty<CollectionViewGroup>()).ToList();
            ReportPropertyChanged(nameof(SelectedGroups));
        }

        public void SwitchToOverview()
        {
            MediaItemViewMode = SupportedMediaItemViewModes.FirstOrDefault();
        }

        public void SwitchToDetailView()
        {
            MediaItemViewMode = SupportedMediaItemViewModes.LastOrDefault();
        }

        public virtual void GoToOverview()
        {
            SwitchToOverview();
        }

        /// <summary>
        /// Opens the selected group from the overview; else runs the default action on the selection.
        /// </summary>
        public virtual void DefaultAction()
        {
            if (MediaItemViewMode == SupportedMediaItemViewModes.FirstOrDefault() && SelectedGroup != null)
            {
                SwitchToDetailView();
            }
            else if (DefaultActionCommand != null && DefaultActionCommand.CanExecute(null))
            {
                DefaultActionCommand.Execute(null);
            }
        }

        /// <summary>
        /// The selected items, or all shown items when fewer than two are selected.
        /// </summary>
        public virtual ICollectionView CreateCollectionViewFromSelection()
        {
            if (SelectedItems.Count > 1)
            {
                return CollectionViewSource.GetDefaultView(SelectedItems.ToList());
            }

            var view = ActiveCollectionView;
            return view == null ? null : CollectionViewSource.GetDefaultView(view.OfType<IUIMediaItem>().ToList());
        }

        /// <summary>
        /// The library's items of the view (all kinds; the view keeps those of its MediaKinds).
        /// </summary>
        protected virtual IQueryable<LibraryItemViewModel> BaseQuery(Entities entities)
        {
            return TimelineBrowsingViewModelBase.BaseQuery(entities);
        }

        /// <summary>
        /// The group description of the grouping mode (by folder, or by event name); null groups nothing.
        /// </summary>
        protected GroupDescription GetGroupDescription(MediaItemGroupingMode groupingMode)
        {
            switch (groupingMode)
            {
                case MediaItemGroupingMode.Folder:
                    return new PropertyGroupDescription(nameof(LibraryItemViewModel.RawFolderName));
                case MediaItemGroupingMode.Event:
                    return new PropertyGroupDescription(nameof(LibraryItemViewModel.EventName));
                default:
                    return null;
            }
        }

        /// <summary>
        /// A view of the items, grouped by the description when there is one.
        /// </summary>
        protected virtual ICollectionView CreateCollectionView(IEnumerable collection, GroupDescription groupDescription)
        {
            var view = new ListCollectionView(collection as IList ?? collection.Cast<object>().ToList());
            if (groupDescription != null)
            {
                view.GroupDescriptions.Add(groupDescription);
            }

            return view;
        }

        /// <summary>
        /// Reads the items again from the library and shows them grouped by the grouping mode.
        /// </summary>
        public void InvalidateQuery(UpdateQueryMode mode)
        {
            var library = LibraryAdapter;
            if (library == null)
            {
                return;
            }

            QueryStarted();
            library.BeginInvoke(mediaLibrary =>
            {
                var kinds = MediaKinds.ToList();
                var found = BaseQuery(mediaLibrary.Entities).ToList().Where(item => kinds.Contains(item.MediaKind)).ToList();
                BeginInvoke(() =>
                {
                    var collection = new CustomObservableCollection<LibraryItemViewModel>();
                    OnChunkAdded(collection, found);
                    CurrentCollectionView = CreateCollectionView(collection, GetGroupDescription(MediaItemGroupingMode));
                    OnQueryFinished();
                });
            });
        }

        /// <summary>
        /// The modified files that change what the view shows (all of them here).
        /// </summary>
        protected virtual IEnumerable<File> OnModifiedFilter(IEnumerable<File> modified)
        {
            return modified;
        }

        /// <summary>
        /// Adds a chunk of read items to the shown collection.
        /// </summary>
        protected virtual void OnChunkAdded(CustomObservableCollection<LibraryItemViewModel> collection, IEnumerable<LibraryItemViewModel> cache)
        {
            foreach (var item in cache)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// The view's items of the files: those of its media kinds.
        /// </summary>
        protected virtual IEnumerable<LibraryItemViewModel> GetEffectiveItems(Entities entities, IEnumerable<File> items)
        {
            var keys = (items ?? Enumerable.Empty<File>()).Select(file => file.PKFile).ToList();
            var kinds = MediaKinds.ToList();
            if (keys.Count == 0 || kinds.Count == 0)
            {
                return Enumerable.Empty<LibraryItemViewModel>();
            }

            return BaseQuery(entities).Where(item => keys.Contains(item.FileKey)).ToList().Where(item => kinds.Contains(item.MediaKind));
        }

        /// <summary>
        /// Brings the library's file changes into the shown items (on the view's thread).
        /// </summary>
        protected override void OnFilesChanged(MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
        {
            base.OnFilesChanged(sender, e);
            if (sender == null || e == null)
            {
                return;
            }

            var added = GetEffectiveItems(sender.Entities, e.Added).ToList();
            var modified = GetEffectiveItems(sender.Entities, OnModifiedFilter(e.Modified ?? Enumerable.Empty<File>())).ToList();
            var deleted = (e.Deleted ?? Enumerable.Empty<File>()).Select(file => file.PKFile).ToList();
            BeginInvoke(() =>
            {
                if (added.Count > 0)
                {
                    FilesAdded(added);
                }

                if (modified.Count > 0)
                {
                    FilesModified(modified);
                }

                if (deleted.Count > 0 || modified.Count > 0)
                {
                    deletedFileKeys = deleted;
                    FilesDeleted();
                }
            });
        }

        /// <summary>
        /// Adds the new items to the shown collection.
        /// </summary>
        protected virtual void FilesAdded(IEnumerable<LibraryItemViewModel> newItems)
        {
            var collection = CurrentCollectionView == null ? null : CurrentCollectionView.SourceCollection as CustomObservableCollection<LibraryItemViewModel>;
            if (collection != null)
            {
                OnChunkAdded(collection, newItems.Where(item => !collection.Any(shown => shown.FileKey == item.FileKey)).ToList());
            }
        }

        /// <summary>
        /// Puts the read-again items in the place of the shown ones of the same files.
        /// </summary>
        protected virtual void FilesModified(IList<LibraryItemViewModel> modifiedItems)
        {
            var collection = CurrentCollectionView == null ? null : CurrentCollectionView.SourceCollection as IList<LibraryItemViewModel>;
            if (collection == null)
            {
                return;
            }

            foreach (var item in modifiedItems)
            {
                for (int i = 0; i < collection.Count; i++)
                {
                    if (collection[i].FileKey == item.FileKey)
                    {
                        collection[i] = item;
                    }
                }
            }
        }

        /// <summary>
        /// Takes out of the shown collection the items of deleted files and those now hidden, deleted or removed.
        /// </summary>
        protected virtual void FilesDeleted()
        {
            var collection = CurrentCollectionView == null ? null : CurrentCollectionView.SourceCollection as IList<LibraryItemViewModel>;
            if (collection == null)
            {
                return;
            }

            var keys = deletedFileKeys;
            foreach (var item in collection.Where(item => keys.Contains(item.FileKey) || item.IsHidden || item.IsDeleted || item.IsFileRemoved).ToList())
            {
                collection.Remove(item);
            }
        }
    }
}
