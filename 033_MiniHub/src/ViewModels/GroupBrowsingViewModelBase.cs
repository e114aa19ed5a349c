using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// Base of the group views (places, scene tags): the library's groups of the items that
    /// BaseFilter keeps, shown as a stack of groups; opening a group shows its items (the detail
    /// view) until the user goes back.
    /// </summary>
    public abstract class GroupBrowsingViewModelBase<TGroup> : MainViewModelBase
        where TGroup : class
    {
        private readonly ObservableCollection<TGroup> groups = new ObservableCollection<TGroup>();
        private readonly string viewModePropertyName;
        private IList<object> selectedGroups = new List<object>();
        private bool isDetailView;
        private TGroup currentGroup;

        /// <param name="viewModePropertyName">The subclass's view mode property, reported when the mode changes.</param>
        protected GroupBrowsingViewModelBase(string viewModePropertyName)
        {
            this.viewModePropertyName = viewModePropertyName;
        }

        public IList<object> SelectedGroups
        {
            get { return selectedGroups; }
        }

        /// <summary>
        /// The group whose items the detail view shows.
        /// </summary>
        public TGroup CurrentGroup
        {
            get { return currentGroup; }
            private set
            {
                currentGroup = value;
                ReportPropertyChanged(nameof(CurrentGroup));
            }
        }

        public override bool IsBrowsingView
        {
            get { return true; }
        }

        public override bool CanGoBack
        {
            get { return IsDetailView; }
        }

        protected ObservableCollection<TGroup> Groups
        {
            get { return groups; }
        }

        /// <summary>
        /// Whether the detail view (rather than the stack of groups) is shown.
        /// </summary>
        protected bool IsDetailView
        {
            get { return isDetailView; }
            private set
            {
                if (isDetailView != value)
                {
                    isDetailView = value;
                    ReportPropertyChanged(viewModePropertyName, nameof(CanGoBack));
                }
            }
        }

        /// <summary>
        /// The items of the view's kind.
        /// </summary>
        protected abstract IQueryable<LibraryItemViewModel> BaseFilter(IQueryable<LibraryItemViewModel> items);

        /// <summary>
        /// Reads the groups, in name order, of the <paramref name="items"/> (by file key); run on the library's thread.
        /// </summary>
        protected abstract List<TGroup> ReadGroups(Entities entities, Dictionary<long, LibraryItemViewModel> items);

        protected abstract long GroupKey(TGroup group);

        public void SetSelectedGroups(IList<object> groups)
        {
            selectedGroups = groups ?? new List<object>();
            ReportPropertyChanged(nameof(SelectedGroups));
        }

        /// <summary>
        /// Shows the items of the group <paramref name="group"/>; anything else (nothing selected)
        /// leaves the stack as it is.
        /// </summary>
        public void GoToDetailView(object group)
        {
            var selectedGroup = group as TGroup;
            if (selectedGroup == null)
            {
                return;
            }

            CurrentGroup = selectedGroup;
            IsDetailView = true;
        }

        public override void GoBack()
        {
            IsDetailView = false;
            CurrentGroup = null;
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            LoadGroups();
        }

        protected override void OnFilesChanged(MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
        {
            LoadGroups();
        }

        /// <summary>
        /// The groups of <paramref name="sources"/> (in their order) that hold any of the
        /// <paramref name="items"/>; <paramref name="create"/> makes a group with its items.
        /// </summary>
        protected static List<TGroup> ToGroups<TSource>(IEnumerable<TSource> sources, Func<TSource, long> key, Dictionary<long, List<long>> filesByKey,
            Dictionary<long, LibraryItemViewModel> items, Func<TSource, List<LibraryItemViewModel>, TGroup> create)
        {
            var groups = new List<TGroup>();
            foreach (var source in sources)
            {
                List<long> fileKeys;
                if (!filesByKey.TryGetValue(key(source), out fileKeys))
                {
                    continue;
                }

                var groupItems = fileKeys.Where(items.ContainsKey).Select(fileKey => items[fileKey]).ToList();
                if (groupItems.Count == 0)
                {
                    continue;
                }

                groups.Add(create(source, groupItems));
            }

            return groups;
        }

        /// <summary>
        /// Reads the groups of the items that BaseFilter keeps, in name order.
        /// </summary>
        protected List<TGroup> ReadGroups(Entities entities)
        {
            var items = BaseFilter(TimelineBrowsingViewModelBase.BaseQuery(entities)).ToList().ToDictionary(item => item.FileKey);
            return ReadGroups(entities, items);
        }

        /// <summary>
        /// Reads the groups and their items on the library's thread and shows them.
        /// </summary>
        private void LoadGroups()
        {
            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                try
                {
                    QueryStarted();
                    var groups = ReadGroups(mediaLibrary.Entities);

                    BeginInvoke(() =>
                    {
                        this.groups.Clear();
                        foreach (var group in groups)
                        {
                            this.groups.Add(group);
                        }

                        if (CurrentGroup != null)
                        {
                            CurrentGroup = groups.FirstOrDefault(group => GroupKey(group) == GroupKey(CurrentGroup));
                            if (CurrentGroup == null)
                            {
                                GoBack();
                            }
                        }
                    });
                }
                finally
                {
                    QueryFinished();
                }
            });
        }
    }
}
