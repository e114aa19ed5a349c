using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// The quick tags shared by the quick-tag bars: at most <see cref="QuickTagHelper.QuickTagCount"/>
    /// tags, each name once. A tag dropped on a quick tag replaces it unless that one is pinned.
    /// </summary>
    public class QuickTags
    {
        private readonly ObservableCollection<QuickTag> quickTagList = new ObservableCollection<QuickTag>();

        public ObservableCollection<QuickTag> QuickTagList
        {
            get { return quickTagList; }
        }

        /// <summary>
        /// Puts the tag name in place of the target quick tag. Without a target the name is added
        /// while there is room, else it replaces the last tag that is not pinned. A name that is
        /// already a quick tag, or a pinned target, changes nothing.
        /// </summary>
        public void ReplaceQuickTag(string tagName, QuickTag target)
        {
            if (string.IsNullOrEmpty(tagName) || quickTagList.Any(tag => string.Equals(tag.Name, tagName, StringComparison.CurrentCultureIgnoreCase)))
            {
                return;
            }

            if (target == null)
            {
                if (quickTagList.Count < QuickTagHelper.QuickTagCount)
                {
                    quickTagList.Add(new QuickTag { Name = tagName });
                    return;
                }

                target = quickTagList.LastOrDefault(tag => !tag.IsPinned);
            }

            if (target == null || target.IsPinned)
            {
                return;
            }

            var index = quickTagList.IndexOf(target);
            if (index < 0)
            {
                return;
            }

            // A new item (not a renamed one) so that the bars bound to the list show the new name.
            quickTagList[index] = new QuickTag { Name = tagName, IsReplaced = true };
        }
    }
}
