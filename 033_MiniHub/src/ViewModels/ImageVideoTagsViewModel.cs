using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Ellemex.Framework.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    /// <summary>
    /// Base of the tag browser ("Find"): all tags that the items of the view's kind carry
    /// (QueryAllTags), the tags the user picked, and the items that carry every picked tag and
    /// none of the picked tags marked excluded. Folder tags work as a path: picking one shows its
    /// sub-folders as the next tags and keeps only the items below it.
    /// </summary>
    public abstract class ImageVideoTagsViewModel : MainViewModelBase
    {
        // TagItemViewModel kinds and sub-kinds (the numbers its GroupIndex/GroupName read).
        private const int PersonKind = 2;
        private const int PlaceKind = 3;
        private const int ImageFolderSubKind = 8;
        private const int VideoFolderSubKind = 9;
        private const int ImageSceneTagSubKind = 10;
        private const int VideoSceneTagSubKind = 11;

        // Face2.StateInternal of a face the user confirmed (the smart albums count only those).
        private const int ConfirmedFaceState = 6;

        /// <summary>
        /// The folder tags picked so far, outermost first.
        /// </summary>
        protected readonly List<TagItemViewModel> folderTagSelection = new List<TagItemViewModel>();

        private readonly ObservableCollection<TagItemViewModel> allTags = new ObservableCollection<TagItemViewModel>();
        private readonly ObservableCollection<TagItemViewModel> selectedTags = new ObservableCollection<TagItemViewModel>();
        private readonly ObservableCollection<LibraryItemViewModel> items = new ObservableCollection<LibraryItemViewModel>();

        protected ImageVideoTagsViewModel()
        {
            CurrentCollectionView = CollectionViewSource.GetDefaultView(items);
        }

        public ObservableCollection<TagItemViewModel> AllTags
        {
            get { return allTags; }
        }

        public ObservableCollection<TagItemViewModel> SelectedTags
        {
            get { return selectedTags; }
        }

        public ObservableCollection<LibraryItemViewModel> Items
        {
            get { return items; }
        }

        public ICollectionView CurrentCollectionView { get; private set; }

        public override bool IsBrowsingView
        {
            get { return true; }
        }

        /// <summary>
        /// The items of the view's kind.
        /// </summary>
        public abstract IQueryable<LibraryItemViewModel> Filter(MediaLibrary mediaLibrary, IQueryable<LibraryItemViewModel> items);

        /// <summary>
        /// The tags that can be picked next (call on the library's thread).
        /// </summary>
        protected abstract IEnumerable<TagItemViewModel> QueryAllTags(MediaLibrary medialibrary);

        /// <summary>
        /// The library's items that carry every picked tag (folder tags aside) and no excluded one
        /// (call on the library's thread).
        /// </summary>
        protected IQueryable<LibraryItemViewModel> ItemsQuery(MediaLibrary mediaLibrary)
        {
            if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");

            var query = TimelineBrowsingViewModelBase.BaseQuery(mediaLibrary.Entities);
            foreach (var tag in selectedTags.Where(tag => !IsFolderTag(tag)).ToList())
            {
                var fileKeys = GetFileKeys(mediaLibrary, tag);
                query = tag.IsExcluded
                    ? query.Where(item => !fileKeys.Contains(item.FileKey))
                    : query.Where(item => fileKeys.Contains(item.FileKey));
            }

            return query;
        }

        public void AddTagToSelected(TagItemViewModel tag)
        {
            if (tag == null || selectedTags.Contains(tag))
                return;

            if (IsFolderTag(tag))
            {
                folderTagSelection.Add(tag);
            }

            selectedTags.Add(tag);
            Refresh();
        }

        public void RemoveTagFromSelected(TagItemViewModel tag)
        {
            if (tag == null || !selectedTags.Contains(tag))
                return;

            var folderIndex = folderTagSelection.IndexOf(tag);
            if (folderIndex >= 0)
            {
                // A folder leaves with the sub-folders picked below it.
                foreach (var subFolder in folderTagSelection.Skip(folderIndex).ToList())
                {
                    folderTagSelection.Remove(subFolder);
                    selectedTags.Remove(subFolder);
                }
            }
            else
            {
                selectedTags.Remove(tag);
            }

            Refresh();
        }

        /// <summary>
        /// A picked tag was switched between "with" and "without".
        /// </summary>
        public void ToggleExcluded()
        {
            Refresh();
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            Refresh();
        }

        protected override void OnFilesChanged(MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Reads the tags and the items again on the library's thread.
        /// </summary>
        private void Refresh()
        {
            var folderPath = folderTagSelection.Count > 0
                ? folderTagSelection.First().Path + string.Join("\\", folderTagSelection.Select(tag => tag.Title))
                : null;

            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                try
                {
                    QueryStarted();
                    var tags = QueryAllTags(mediaLibrary).ToList();
                    var newItems = Filter(mediaLibrary, ItemsQuery(mediaLibrary)).OrderBy(item => item.ItemCreationTime).ToList();
                    if (folderPath != null)
                    {
                        newItems = newItems.Where(item => (item.RawDriveName + item.RawFolderName).StartsWith(folderPath, StringComparison.OrdinalIgnoreCase)).ToList();
                    }

                    BeginInvoke(() =>
                    {
                        allTags.Clear();
                        foreach (var tag in tags.Where(tag => !selectedTags.Any(selected => IsSameTag(selected, tag))))
                        {
                            tag.Parent = this;
                            allTags.Add(tag);
                        }

                        items.Clear();
                        foreach (var item in newItems)
                        {
                            items.Add(item);
                        }
                    });
                }
                finally
                {
                    QueryFinished();
                }
            });
        }

        private static bool IsFolderTag(TagItemViewModel tag)
        {
            return tag.SubKind == ImageFolderSubKind || tag.SubKind == VideoFolderSubKind;
        }

        private static bool IsSameTag(TagItemViewModel first, TagItemViewModel second)
        {
            return first.Kind == second.Kind && first.SubKind == second.SubKind && first.Key == second.Key && first.Name == second.Name;
        }

        /// <summary>
        /// The keys of the files that carry the tag: a person's confirmed faces, a place's files, a
        /// scene tag's files, or the files a stored tag lists.
        /// </summary>
        private static List<long> GetFileKeys(MediaLibrary mediaLibrary, TagItemViewModel tag)
        {
            var keys = new[] { tag.Key };
            if (tag.Kind == PersonKind)
            {
                return GetIntersectFileKeysForPersons(mediaLibrary, keys).ToList();
            }

            if (tag.Kind == PlaceKind)
            {
                return GetIntersectFileKeysForPlaces(mediaLibrary, keys).ToList();
            }

            if (tag.SubKind == ImageSceneTagSubKind || tag.SubKind == VideoSceneTagSubKind)
            {
                var key = tag.Key;
                return mediaLibrary.Entities.SceneTagFile.Where(sceneTagFile => sceneTagFile.FKSceneTag == key).Select(sceneTagFile => sceneTagFile.FKFile).ToList();
            }

            return GetFileKeysForTags(mediaLibrary, keys).ToList();
        }

        /// <summary>
        /// The files that carry any of the stored tags (each tag keeps the list of its files).
        /// </summary>
        public static IEnumerable<long> GetFileKeysForTags(MediaLibrary mediaLibrary, IEnumerable<long> tagKeys)
        {
            if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");

            return tagKeys.SelectMany(tagKey => GetFileKeysOfTag(mediaLibrary, tagKey)).Distinct().ToList();
        }

        /// <summary>
        /// The files that carry every one of the stored tags; none when no tag is given.
        /// </summary>
        public static IEnumerable<long> GetIntersectFileKeysForTags(MediaLibrary mediaLibrary, IEnumerable<long> tagKeys)
        {
            if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");

            return Intersect(tagKeys.Select(tagKey => GetFileKeysOfTag(mediaLibrary, tagKey)));
        }

        /// <summary>
        /// The files that show every one of the persons (confirmed faces); none when no person is
        /// given.
        /// </summary>
        public static IEnumerable<long> GetIntersectFileKeysForPersons(MediaLibrary mediaLibrary, IEnumerable<long> personKeys)
        {
            if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");

            var faces = mediaLibrary.Entities.Face2;
            return Intersect(personKeys.Select(personKey =>
                (IEnumerable<long>)faces.Where(face => face.FKPerson == personKey && face.StateInternal == ConfirmedFaceState).Select(face => face.FKFile).ToList()));
        }

        /// <summary>
        /// The files that lie in every one of the places; none when no place is given.
        /// </summary>
        public static IEnumerable<long> GetIntersectFileKeysForPlaces(MediaLibrary mediaLibrary, IEnumerable<long> placeKeys)
        {
            if (mediaLibrary == null)
                throw new ArgumentNullException("mediaLibrary");

            var placeFiles = mediaLibrary.Entities.PlaceFile;
            return Intersect(placeKeys.Select(placeKey =>
                (IEnumerable<long>)placeFiles.Where(placeFile => placeFile.FKPlace == placeKey).Select(placeFile => placeFile.FKFile).ToList()));
        }

        private static IEnumerable<long> GetFileKeysOfTag(MediaLibrary mediaLibrary, long tagKey)
        {
            var fileTag = FileTag2.GetFileTag2(mediaLibrary.Entities, tagKey, FileTagType.Tag);
            var fileKeys = fileTag == null ? null : FileTag2.GetAllPrimaryKeyFromBinary(fileTag.KeyList, fileTag.KeyNumber);
            return fileKeys == null ? new List<long>() : fileKeys.Select(fileKey => (long)fileKey).ToList();
        }

        private static IEnumerable<long> Intersect(IEnumerable<IEnumerable<long>> fileKeySets)
        {
            HashSet<long> result = null;
            foreach (var fileKeys in fileKeySets)
            {
                if (result == null)
                {
                    result = new HashSet<long>(fileKeys);
                }
                else
                {
                    result.IntersectWith(fileKeys);
                }
            }

            return result == null ? new List<long>() : result.ToList();
        }
    }
}
