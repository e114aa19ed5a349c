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
    /// Base of the scene tag views: the library's scene tags as groups of the items that
    /// BaseFilter keeps, shown as a stack of groups; opening a group shows its items
    /// (SceneTagViewMode.Detail) until the user goes back.
    /// </summary>
    public abstract class SceneTagBrowsingViewModel : MainViewModelBase
    {
        private readonly ObservableCollection<SceneTagGroupItemViewModel> sceneTagGroups = new ObservableCollection<SceneTagGroupItemViewModel>();
        private IList<object> selectedGroups = new List<object>();
        private SceneTagViewMode sceneTagViewMode = SceneTagViewMode.Stack;
        private SceneTagGroupItemViewModel currentGroup;

        public ObservableCollection<SceneTagGroupItemViewModel> SceneTagGroups
        {
            get { return sceneTagGroups; }
        }

        public IList<object> SelectedGroups
        {
            get { return selectedGroups; }
        }

        public SceneTagViewMode SceneTagViewMode
        {
            get { return sceneTagViewMode; }
            private set
            {
                if (sceneTagViewMode != value)
                {
                    sceneTagViewMode = value;
                    ReportPropertyChanged(nameof(SceneTagViewMode), nameof(CanGoBack));
                }
            }
        }

        /// <summary>
        /// The scene tag whose items the detail view shows.
        /// </summary>
        public SceneTagGroupItemViewModel CurrentGroup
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
            get { return SceneTagViewMode == SceneTagViewMode.Detail; }
        }

        /// <summary>
        /// The items of the view's kind.
        /// </summary>
        protected abstract IQueryable<LibraryItemViewModel> BaseFilter(IQueryable<LibraryItemViewModel> items);

        public void SetSelectedGroups(IList<object> groups)
        {
            selectedGroups = groups ?? new List<object>();
            ReportPropertyChanged(nameof(SelectedGroups));
        }

        /// <summary>
        /// Shows the items of the scene tag <paramref name="group"/>; anything else (nothing selected)
        /// leaves the stack as it is.
        /// </summary>
        public void GoToDetailView(object group)
        {
            var sceneTagGroup = group as SceneTagGroupItemViewModel;
            if (sceneTagGroup == null)
            {
                return;
            }

            CurrentGroup = sceneTagGroup;
            SceneTagViewMode = SceneTagViewMode.Detail;
        }

        public override void GoBack()
        {
            SceneTagViewMode = SceneTagViewMode.Stack;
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
        /// Reads the scene tags and their items on the library's thread and shows them in name
        /// order.
        /// </summary>
        private void LoadGroups()
        {
            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                try
                {
                    QueryStarted();
                    var entities = mediaLibrary.Entities;
                    var items = BaseFilter(TimelineBrowsingViewModelBase.BaseQuery(entities)).ToList().ToDictionary(item => item.FileKey);
                    var sceneTags = entities.SceneTag.ToList();
                    var filesBySceneTag = entities.SceneTagFile.ToList()
                        .GroupBy(sceneTagFile => sceneTagFile.FKSceneTag)
                        .ToDictionary(group => group.Key, group => group.Select(sceneTagFile => sceneTagFile.FKFile).ToList());

                    var groups = new List<SceneTagGroupItemViewModel>();
                    foreach (var sceneTag in sceneTags.OrderBy(sceneTag => sceneTag.Name, StringComparer.CurrentCulture))
                    {
                        List<long> fileKeys;
                        if (!filesBySceneTag.TryGetValue(sceneTag.PKSceneTag, out fileKeys))
                        {
                            continue;
                        }

                        var groupItems = fileKeys.Where(items.ContainsKey).Select(key => items[key]).ToList();
                        if (groupItems.Count == 0)
                        {
                            continue;
                        }

                        var group = new SceneTagGroupItemViewModel
                        {
                            SceneTagKey = sceneTag.PKSceneTag,
                            Name = sceneTag.Name
                        };
                        group.SetItems(groupItems);
                        groups.Add(group);
                    }

                    BeginInvoke(() =>
                    {
                        sceneTagGroups.Clear();
                        foreach (var group in groups)
                        {
                            sceneTagGroups.Add(group);
                        }

                        if (CurrentGroup != null)
                        {
                            CurrentGroup = groups.FirstOrDefault(group => group.SceneTagKey == CurrentGroup.SceneTagKey);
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
