/*
 * Shows the library's scene tags, each as a group of the photos that carry it. It switches between
 * the stack view, where CurrentGroup is null, and a detail view of one group. LoadGroups runs on
 * every activation and every file change: it queries on the library's thread through
 * LibraryAdapter, then uses BeginInvoke to refill SceneTagGroups. It also points CurrentGroup at
 * the fresh group with the same key, or goes back when that tag is gone. The view replaces the two
 * selection lists whole through SetSelectedGroups and SetSelectedItems, which never store null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The scene tag screen: the library's scene tags as groups of the photos that carry them (the stack
    /// view); opening a group shows its photos (the detail view) until the user goes back.
    /// </summary>
    [Export]
    [ExportViewModel("MainViewMode.ImageSceneTagBrowsing")]
    public class ImageSceneTagViewModel : MainViewModelBase
    {
        /// <summary>
        /// Readonly, so bindings always see the same collection; only its contents are replaced,
        /// inside the BeginInvoke in LoadGroups.
        /// </summary>
        private readonly ObservableCollection<ImageSceneTagGroupItemViewModel> sceneTagGroups = new ObservableCollection<ImageSceneTagGroupItemViewModel>();

        private IList<object> selectedGroups = new List<object>();

        /// <summary>
        /// Starts as EmptyItemsList, which SetSelectedItems also stores in place of null, so
        /// selectedItems.Count can be read without a null check.
        /// </summary>
        private IList<IUIMediaItem> selectedItems = EmptyItemsList;

        private ImageSceneTagGroupItemViewModel currentGroup;

        public ObservableCollection<ImageSceneTagGroupItemViewModel> SceneTagGroups
        {
            get { return sceneTagGroups; }
        }

        /// <summary>
        /// The groups selected in the stack view.
        /// </summary>
        public IList<object> SelectedGroups
        {
            get { return selectedGroups; }
        }

        /// <summary>
        /// The photos selected in the detail view.
        /// </summary>
        public IList<IUIMediaItem> SelectedItems
        {
            get { return selectedItems; }
        }

        /// <summary>
        /// The scene tag whose photos the detail view shows; null in the stack view.
        /// </summary>
        public ImageSceneTagGroupItemViewModel CurrentGroup
        {
            get { return currentGroup; }
            private set
            {
                // The reference comparison suppresses notices for the same object; after a reload
                // the matching group is a new object, so assigning it raises them again.
                if (currentGroup != value)
                {
                    currentGroup = value;
                    // IsDetailView and CanGoBack both come from currentGroup, so they are
                    // announced together with it.
                    ReportPropertyChanged(nameof(CurrentGroup), nameof(IsDetailView), nameof(CanGoBack));
                }
            }
        }

        public bool IsDetailView
        {
            get { return currentGroup != null; }
        }

        public override bool IsBrowsingView
        {
            get { return true; }
        }

        public override bool CanGoBack
        {
            get { return IsDetailView; }
        }

        public override string Title
        {
            get { return string.Format(CultureInfo.CurrentCulture, Strings.IDS_BROWSING_TITLE, Strings.IDS_PHOTOS); }
        }

        protected override string ContentType
        {
            get { return "ContentType.Image"; }
        }

        public void SetSelectedGroups(IList<object> groups)
        {
            // Null becomes a new empty list, so SelectedGroups is never null.
            selectedGroups = groups ?? new List<object>();
            ReportPropertyChanged(nameof(SelectedGroups));
        }

        public void SetSelectedItems(IList<IUIMediaItem> items)
        {
            selectedItems = items ?? EmptyItemsList;
            ReportPropertyChanged(nameof(SelectedItems));
        }

        /// <summary>
        /// Shows the photos of the scene tag <paramref name="group"/>; anything else (nothing selected)
        /// leaves the stack view as it is.
        /// </summary>
        public void GoToDetailView(object group)
        {
            var sceneTagGroup = group as ImageSceneTagGroupItemViewModel;
            if (sceneTagGroup == null)
            {
                return;
            }

            // The photo selection is cleared before the group changes, so photos picked in an
            // earlier group are not left selected.
            SetSelectedItems(EmptyItemsList);
            CurrentGroup = sceneTagGroup;
        }

        public override void GoBack()
        {
            // Leaving the detail view also clears the photo selection.
            CurrentGroup = null;
            SetSelectedItems(EmptyItemsList);
        }

        /// <summary>
        /// Opens the selected photos (double-click or Enter in the detail view).
        /// </summary>
        public void DefaultAction()
        {
            var command = DefaultActionCommand;
            // Runs only when photos are selected and the command exists and can run; otherwise
            // nothing happens.
            if (selectedItems.Count > 0 && command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        protected override void OnActivated()
        {
            base.OnActivated();
            // Groups are reloaded on every activation, so tags that changed while the view was
            // hidden show up.
            LoadGroups();
        }

        protected override void OnFilesChanged(MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
        {
            // Any file change reloads all the groups, whichever files changed.
            LoadGroups();
        }

        /// <summary>
        /// Reads the scene tags and their photos on the library's thread; the groups are shown in name
        /// order, the photos of each in creation-time order.
        /// </summary>
        private void LoadGroups()
        {
            LibraryAdapter.BeginInvoke(mediaLibrary =>
            {
                try
                {
                    // QueryStarted is paired with QueryFinished in the finally block, so the pair
                    // stays balanced even when the query throws.
                    QueryStarted();
                    var entities = mediaLibrary.Entities;
                    // The file table keeps the media kind as text, so it is compared with the enum
                    // member's name.
                    var photoKind = MediaKind.Photo.ToString();
                    // The inner joins through file, folder and drive fill in the path parts, and
                    // they drop a tag link whose file, folder or drive row is missing. ToList runs
                    // the query, then ToLookup groups the items by tag key; a photo with three
                    // tags ends up as three separate item objects.
                    var items = (from sceneTagFile in entities.SceneTagFile
                                 join file in entities.File on sceneTagFile.FKFile equals file.PKFile
                                 join folder in entities.Folder on file.FKFolder equals folder.PKFolder
                                 join drive in entities.Drive on folder.FKDrive equals drive.PKDrive
                                 where file.MediaKindString == photoKind
                                 select new { sceneTagFile.FKSceneTag, Item = new SceneTagItemViewModel
                                 {
                                     FileKey = file.PKFile,
                                     RawFileName = file.FileName,
                                     RawFolderName = folder.FolderName,
                                     RawDriveName = drive.DriveName,
                                     Extension = file.Extension,
                                     FileSize = file.FileSize,
                                     FileCreationTime = file.FileCreationTime,
                                     FileModificationTime = file.FileModificationTime,
                                     MediaKindString = file.MediaKindString,
                                     MimeType = file.MimeType,
                                     ItemImportTime = file.ItemImportTime,
                                     ItemCreationTime = file.ItemCreationTime,
                                     Title = file.Title,
                                     Rating = file.Rating,
                                     Width = file.Width,
                                     Height = file.Height,
                                     FileAttributes = file.FileAttributes,
                                     IsFileOffline = (file.FileAttributes & (int)System.IO.FileAttributes.Offline) != 0,
                                     IsMarked = file.IsEdited != 0,
                                     ThumbnailState = (ThumbnailState)file.ThumbnailStateInternal,
                                     Name1 = sceneTagFile.Name1,
                                     MatchingScore1 = sceneTagFile.MatchingScore1 ?? 0,
                                     Name2 = sceneTagFile.Name2,
                                     MatchingScore2 = sceneTagFile.MatchingScore2 ?? 0,
                                     Name3 = sceneTagFile.Name3,
                                     MatchingScore3 = sceneTagFile.MatchingScore3 ?? 0,
                                     IsManual = sceneTagFile.IsManual,
                                 } }).ToList()
                                 .ToLookup(entry => entry.FKSceneTag, entry => entry.Item);

                    // All tags are loaded, then only those with at least one photo in the lookup
                    // are kept, so tags without photos are not shown. Each group's photos are
                    // sorted by creation time, with FileKey breaking ties so that equal times keep
                    // a fixed order.
                    var groups = entities.SceneTag.ToList()
                        .Where(sceneTag => items.Contains(sceneTag.PKSceneTag))
                        .OrderBy(sceneTag => sceneTag.Name, StringComparer.CurrentCulture)
                        .Select(sceneTag => new ImageSceneTagGroupItemViewModel
                        {
                            SceneTagKey = sceneTag.PKSceneTag,
                            Name = sceneTag.Name,
                            Items = items[sceneTag.PKSceneTag].OrderBy(item => item.ItemCreationTime).ThenBy(item => item.FileKey).ToList()
                        })
                        .ToList();

                    // BeginInvoke hands the update over to the view model's own thread, and the
                    // bound collection and CurrentGroup are changed only there.
                    BeginInvoke(() =>
                    {
                        // The collection is cleared and refilled in order, without comparing old
                        // and new groups, so the view sees a reset followed by one add per group.
                        sceneTagGroups.Clear();
                        foreach (var group in groups)
                        {
                            sceneTagGroups.Add(group);
                        }

                        if (CurrentGroup != null)
                        {
                            // Groups are matched by SceneTagKey because every load builds new
                            // group objects, and comparing references would never find the open
                            // one.
                            var current = groups.FirstOrDefault(group => group.SceneTagKey == CurrentGroup.SceneTagKey);
                            if (current == null)
                            {
                                // The open tag no longer has photos, so the view returns to the
                                // stack view and clears the photo selection.
                                GoBack();
                            }
                            else
                            {
                                CurrentGroup = current;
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
