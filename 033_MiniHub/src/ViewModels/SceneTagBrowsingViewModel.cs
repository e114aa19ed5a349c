using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// Base of the scene tag views: the library's scene tags as groups of the items that
    /// BaseFilter keeps, shown as a stack of groups; opening a group shows its items
    /// (SceneTagViewMode.Detail) until the user goes back.
    /// </summary>
    public abstract class SceneTagBrowsingViewModel : GroupBrowsingViewModelBase<SceneTagGroupItemViewModel>
    {
        protected SceneTagBrowsingViewModel()
            : base(nameof(SceneTagViewMode))
        {
        }

        public ObservableCollection<SceneTagGroupItemViewModel> SceneTagGroups
        {
            get { return Groups; }
        }

        public SceneTagViewMode SceneTagViewMode
        {
            get { return IsDetailView ? SceneTagViewMode.Detail : SceneTagViewMode.Stack; }
        }

        protected override long GroupKey(SceneTagGroupItemViewModel group)
        {
            return group.SceneTagKey;
        }

        /// <summary>
        /// The scene tags in name order.
        /// </summary>
        protected override List<SceneTagGroupItemViewModel> ReadGroups(Entities entities, Dictionary<long, LibraryItemViewModel> items)
        {
            var sceneTags = entities.SceneTag.ToList();
            var filesBySceneTag = entities.SceneTagFile.ToList()
                .GroupBy(sceneTagFile => sceneTagFile.FKSceneTag)
                .ToDictionary(group => group.Key, group => group.Select(sceneTagFile => sceneTagFile.FKFile).ToList());

            return ToGroups(sceneTags.OrderBy(sceneTag => sceneTag.Name, StringComparer.CurrentCulture), sceneTag => sceneTag.PKSceneTag, filesBySceneTag, items, (sceneTag, groupItems) =>
            {
                var group = new SceneTagGroupItemViewModel
                {
                    SceneTagKey = sceneTag.PKSceneTag,
                    Name = sceneTag.Name
                };
                group.SetItems(groupItems);
                return group;
            });
        }
    }
}
