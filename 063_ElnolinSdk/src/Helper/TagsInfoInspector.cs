namespace Elnolin.Sdk.Helper
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.SmmContracts.MediaLibrary;
    using Ellemex.MediaLibrary;

    using Elnolin.Sdk.Attributes;
    using Elnolin.Sdk.ViewModels;

    /// <summary>
    /// The "Tags" information of library pictures: the tag names of each item, read from the
    /// library. When the library's tags change (tags added, renamed or deleted, or tags given to or
    /// taken from files), it tells its listeners that the tag texts must be read again
    /// (<see cref="TagItemInfoChanged.GlobalChanged"/>).
    /// </summary>
    [ExportItemInfoInspector("Tags", MediaKind.Image)]
    public sealed class TagsInfoInspector : ItemInfoInspector
    {
        private readonly LibraryAdapter libraryAdapter;

        public TagsInfoInspector()
            : this(MediaLibraries.LocalLibrary)
        {
        }

        public TagsInfoInspector(LibraryAdapter libraryAdapter)
        {
            this.libraryAdapter = libraryAdapter;
            if (libraryAdapter != null)
            {
                libraryAdapter.TagsChanged += (sender, e) => ReportTagsChanged();
                libraryAdapter.TagKeyListChanged += (sender, e) => ReportTagsChanged();
            }
        }

        public override void Reset()
        {
            ItemsInfo.Clear();
        }

        /// <summary>
        /// One row per tag name that any of the items carries.
        /// </summary>
        public override bool Inspect(IEnumerable items)
        {
            ItemsInfo.Clear();
            var tagNames = new List<string>();
            InspectItem(items, (item, tags) => tagNames.AddRange(tags));
            foreach (var tagName in tagNames.Distinct())
            {
                AddItemInfo(ItemsInfo, tagName, null, true);
            }

            return ItemsInfo.Count > 0;
        }

        /// <summary>
        /// Hands each library item with the names of its tags to <paramref name="func"/>.
        /// </summary>
        public override bool InspectItem(IEnumerable items, Action<object, IList<string>> func)
        {
            if (items == null || func == null || libraryAdapter == null)
            {
                return false;
            }

            var libraryItems = items.OfType<LibraryItemViewModel>().ToList();
            if (libraryItems.Count == 0)
            {
                return false;
            }

            var tagsOfItems = libraryAdapter.Invoke(mediaLibrary => libraryItems
                .Select(item => new KeyValuePair<LibraryItemViewModel, IList<string>>(
                    item,
                    Tag.GetTagsOfFile(mediaLibrary, item.FileKey).Select(tag => tag.TagName).ToList()))
                .ToList());

            foreach (var pair in tagsOfItems)
            {
                func(pair.Key, pair.Value);
            }

            return true;
        }

        private void ReportTagsChanged()
        {
            ReportItemInfoChanged(new TagItemInfoChangedEventArgs { Changed = TagItemInfoChanged.GlobalChanged });
        }
    }
}
