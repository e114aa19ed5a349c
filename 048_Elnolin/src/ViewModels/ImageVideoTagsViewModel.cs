using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Helper;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The tag view of the photo or video library: the tags (faces, scene tags, places, user tags) that
    /// the library's files of the view's media kinds carry, in groups, each with the number of those files,
    /// within the chosen folder while the library browses a folder.
    /// </summary>
    public abstract class ImageVideoTagsViewModel : MainViewModelBase
    {
        private readonly ObservableCollection<TagGroupViewModel> tagGroups = new ObservableCollection<TagGroupViewModel>();

        private readonly ObservableCollection<TagItemViewModel> selectedTags = new ObservableCollection<TagItemViewModel>();

        private bool isInitializeCanceled;

        private bool isFolderBrowsingMode;

        private string currentFolderPath;

        private long driveId = -1;

        private int loadId;

        protected ImageVideoTagsViewModel()
        {
            MediaTagsHelper.Default.Loaded += MediaTagsHelper_Loaded;
        }

        public abstract IEnumerable<MediaKind> MediaKinds { get; }

        /// <summary>
        /// The tags of the view's files in their groups (faces, scene tags, places, user tags).
        /// </summary>
        public ObservableCollection<TagGroupViewModel> TagGroups
        {
            get { return tagGroups; }
        }

        /// <summary>
        /// The tags chosen in the view.
        /// </summary>
        public ObservableCollection<TagItemViewModel> SelectedTags
        {
            get { return selectedTags; }
        }

        public abstract ICommand CreateVirtualAlbumCommand { get; }

        public abstract bool IsFaceSupported { get; }

        public abstract bool IsSceneTagSupported { get; }

        /// <summary>
        /// The order of the tags in each group (by name, otherwise the most frequent first).
        /// </summary>
        protected abstract ItemSortMode ItemSortMode { get; set; }

        /// <summary>
        /// Set when the tags being read are no longer wanted (the folder changed meanwhile); a load
        /// that finds it set drops its result.
        /// </summary>
        public bool IsInitializeCanceled
        {
            get { return isInitializeCanceled; }
            set
            {
                if (isInitializeCanceled != value)
                {
                    isInitializeCanceled = value;
                    ReportPropertyChanged(nameof(IsInitializeCanceled));
                }
            }
        }

        public bool IsFolderBrowsingMode
        {
            get { return isFolderBrowsingMode; }
            set
            {
                if (isFolderBrowsingMode != value)
                {
                    isFolderBrowsingMode = value;
                    ReportPropertyChanged(nameof(IsFolderBrowsingMode));
                }
            }
        }

        public string CurrentFolderPath
        {
            get { return currentFolderPath; }
            set
            {
                if (currentFolderPath != value)
                {
                    currentFolderPath = value;
                    ReportPropertyChanged(nameof(CurrentFolderPath));
                }
            }
        }

        /// <summary>
        /// The drive of the chosen folder; -1 when no folder is chosen.
        /// </summary>
        public long DriveId
        {
            get { return driveId; }
            set
            {
                if (driveId != value)
                {
                    driveId = value;
                    ReportPropertyChanged(nameof(DriveId));
                }
            }
        }

        public void ClearAllSelectedTags()
        {
            selectedTags.Clear();
        }

        /// <summary>
        /// Reads the tags of the view's files again. isResetRelatedFiles has each tag read its files anew
        /// (not from what it cached); showLoading marks the view as loading while it runs.
        /// </summary>
        public void LoadTags(bool isResetRelatedFiles, bool showLoading)
        {
            var id = ++loadId;
            IsInitializeCanceled = false;
            if (showLoading)
            {
                IsLoading = true;
            }

            var kinds = MediaKinds.Select(kind => kind.ToString()).ToList();
            var folderPath = IsFolderBrowsingMode ? CurrentFolderPath : null;
            var folderDriveId = DriveId;
            var tags = MediaTagsHelper.Default.Tags.Where(tag => IsKindShown(tag.Kind)).ToList();

            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                var entities = mediaLibrary.Entities;
                var files = from file in entities.File
                            join folder in entities.Folder on file.FKFolder equals folder.PKFolder
                            where kinds.Contains(file.MediaKindString)
                            select new { file.PKFile, folder.FKDrive, folder.FolderName };
                var fileKeys = new HashSet<long>(files.ToList()
                    .Where(file => folderPath == null || (file.FKDrive == folderDriveId && IsInFolder(file.FolderName, folderPath)))
                    .Select(file => file.PKFile));

                var groups = tags
                    .Select(tag => new { Tag = tag, Count = (tag.RetrieveRelatedFiles(isResetRelatedFiles) ?? Enumerable.Empty<long>()).Count(fileKeys.Contains) })
                    .Where(entry => entry.Count > 0)
                    .GroupBy(entry => ToGroupType(entry.Tag.Kind))
                    .OrderBy(group => group.Key)
                    .Select(group => new TagGroupViewModel
                    {
                        Type = group.Key,
                        Name = group.Key.ToString(),
                        Items = new ObservableCollection<TagItemViewModel>(Sort(group.Select(entry => new TagItemViewModel { Title = entry.Tag.Title, Occurrence = entry.Count })))
                    })
                    .ToList();

                BeginInvoke(() =>
                {
                    if (id != loadId || IsInitializeCanceled)
                    {
                        return;
                    }

                    tagGroups.Clear();
                    foreach (var group in groups)
                    {
                        tagGroups.Add(group);
                    }

                    IsLoading = false;
                });
            });
        }

        protected override void OnActivated()
        {
            base.OnActivated();

            // The tags are read again on each visit (Loaded then reads the groups with their files anew), so a tag
            // added meanwhile appears.
            MediaTagsHelper.Default.Load();
        }

        private void MediaTagsHelper_Loaded(object sender, EventArgs e)
        {
            if (IsCurrent)
            {
                LoadTags(true, tagGroups.Count == 0);
            }
        }

        private bool IsKindShown(TagKind kind)
        {
            switch (kind)
            {
                case TagKind.PersonTag:
                    return IsFaceSupported;
                case TagKind.SceneTag:
                    return IsSceneTagSupported;
                default:
                    return true;
            }
        }

        private static TagGroupType ToGroupType(TagKind kind)
        {
            switch (kind)
            {
                case TagKind.PersonTag:
                    return TagGroupType.Face;
                case TagKind.SceneTag:
                    return TagGroupType.SceneTag;
                case TagKind.PlaceTag:
                    return TagGroupType.Place;
                default:
                    return TagGroupType.UserTag;
            }
        }

        private IEnumerable<TagItemViewModel> Sort(IEnumerable<TagItemViewModel> items)
        {
            return ItemSortMode == ItemSortMode.Name
                ? items.OrderBy(item => item.Title, StringComparer.CurrentCultureIgnoreCase)
                : items.OrderByDescending(item => item.Occurrence).ThenBy(item => item.Title, StringComparer.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Whether a folder (path without drive, as the library stores it) is the chosen folder or lies in it.
        /// </summary>
        private static bool IsInFolder(string folderName, string folderPath)
        {
            if (folderName == null)
            {
                return false;
            }

            var chosen = folderPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var root = Path.GetPathRoot(chosen);
            if (!string.IsNullOrEmpty(root))
            {
                chosen = chosen.Substring(root.Length);
            }

            var folder = folderName.Trim(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            chosen = chosen.Trim(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return chosen.Length == 0
                || string.Equals(folder, chosen, StringComparison.OrdinalIgnoreCase)
                || folder.StartsWith(chosen + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }
    }
}
