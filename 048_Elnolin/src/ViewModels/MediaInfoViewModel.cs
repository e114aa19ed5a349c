using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The item information of the right sidebar and of the item info dialog: the general information rows of the
    /// selected items (from the item info inspector of their kind), their tags, the release date of a movie, the
    /// library's tags for the tag manager, and the edits made there (adding tags, quick tags, renaming a file).
    /// The items are the ones handed in by <see cref="SetSelectedItems"/> until the current view's selection changes,
    /// else that selection.
    /// </summary>
    [Export]
    [Export(typeof(IMediaInfoViewModel))]
    public sealed class MediaInfoViewModel : ViewModelBase, IMediaInfoViewModel, IImageVideoTags
    {
        private readonly ObservableCollection<KeyValuePair<string, string>> itemsInfo = new ObservableCollection<KeyValuePair<string, string>>();
        private readonly ObservableCollection<string> tags = new ObservableCollection<string>();
        private readonly ObservableCollection<TagItemViewModel> managedTags = new ObservableCollection<TagItemViewModel>();
        private readonly TagsInfoInspector tagsInspector = new TagsInfoInspector();

        private IEnumerable selectedItems;
        private ISelectionProvider observedSelection;
        private Action<object> callback;
        private Action pendingAction;
        private bool isItemChanging;
        private bool isControlPanelVisible;
        private MediaItemInfo dateReleased;
        private MediaItemInfo fileName;

        /// <summary>
        /// True once the information of a new selection (or a tag change) has been laid out; the panel scrolls to the
        /// tag it added then.
        /// </summary>
        public bool IsItemChanging
        {
            get
            {
                return isItemChanging;
            }

            set
            {
                if (isItemChanging != value)
                {
                    isItemChanging = value;
                    ReportPropertyChanged(nameof(IsItemChanging));
                }
            }
        }

        /// <summary>
        /// The general information rows (label, value) of the items.
        /// </summary>
        public ObservableCollection<KeyValuePair<string, string>> ItemsInfo
        {
            get { return itemsInfo; }
        }

        /// <summary>
        /// The tags any of the items carries.
        /// </summary>
        public ObservableCollection<string> Tags
        {
            get { return tags; }
        }

        /// <summary>
        /// The library's tags with the number of files carrying each (the tag manager).
        /// </summary>
        public ObservableCollection<TagItemViewModel> ManagedTags
        {
            get { return managedTags; }
        }

        /// <summary>
        /// The release date of the one movie selected (null otherwise); the calendar edits it.
        /// </summary>
        public MediaItemInfo DateReleased
        {
            get { return dateReleased; }
        }

        /// <summary>
        /// The file name of the one file selected (null otherwise); renaming edits it.
        /// </summary>
        public MediaItemInfo FileName
        {
            get { return fileName; }
        }

        #region IMediaInfoViewModel

        public bool IsForceUpdate { get; set; }

        public bool IsKeepMatchList { get; set; }

        public Action OnPanelClosingCallback { get; set; }

        public bool IsControlPanelVisible
        {
            get
            {
                return isControlPanelVisible;
            }

            set
            {
                if (isControlPanelVisible != value)
                {
                    isControlPanelVisible = value;
                    ReportPropertyChanged(nameof(IsControlPanelVisible));
                }
            }
        }

        /// <summary>
        /// Renames the file of one online item: its file name is put in edit mode; the new name is applied when it is
        /// confirmed.
        /// </summary>
        public ICommand RenameItemCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter =>
                    {
                        var item = parameter as IUIMediaItem;
                        return item != null && !item.IsFileOffline && item.Uri != null && item.Uri.IsFile;
                    },
                    ExecuteCallback = parameter =>
                    {
                        SetSelectedItems(new[] { parameter });
                        if (fileName != null)
                        {
                            fileName.IsEditingFileName = true;
                        }
                    }
                };
            }
        }

        public void SetSelectedItems(IEnumerable items)
        {
            selectedItems = items;
            UpdateMediaItemInformation();
        }

        public void SetCallback(Action<object> callback)
        {
            this.callback = callback;
        }

        /// <summary>
        /// Shows the items' information on the right sidebar's media info tab and puts the focus into the tag box
        /// (the panel gets it through its callback once the information is shown).
        /// </summary>
        public void StartEditingTagName(IEnumerable items)
        {
            selectedItems = items;
            pendingAction = () => callback?.Invoke(true);
            CompositionHelper.Default.Container.GetExportedValue<IRightSidebarViewModel>().OpenSelectedTab(TabType.MediaInfo);
        }

        /// <summary>
        /// Adds the tag to every library item shown. False when the name is no valid tag name or no library item is
        /// shown.
        /// </summary>
        public bool AddFileTag(string tag)
        {
            if (string.IsNullOrEmpty(tag))
            {
                return false;
            }

            var name = Ellemex.Framework.MediaLibrary.Tag.CorrectTagName(tag);
            if (!Ellemex.Framework.MediaLibrary.Tag.IsTagNameValid(name))
            {
                return false;
            }

            return AddTags(CurrentItems(), new[] { name });
        }

        public int GetTagIndex(string tag)
        {
            return tags.IndexOf(tag);
        }

        /// <summary>
        /// Adds quick tags ("A;B;") to the items, or to the items shown when none are given.
        /// </summary>
        public void ApplyQuickTag(string tagName, IEnumerable items)
        {
            if (string.IsNullOrEmpty(tagName))
            {
                return;
            }

            var names = tagName.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(Ellemex.Framework.MediaLibrary.Tag.CorrectTagName)
                .Where(Ellemex.Framework.MediaLibrary.Tag.IsTagNameValid)
                .ToList();
            if (names.Count > 0)
            {
                AddTags(items ?? CurrentItems(), names);
            }
        }

        /// <summary>
        /// Naming the faces of the items is the face plug-in's job; without it no face is named.
        /// </summary>
        public bool NameFaces(string name)
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Reads the information of the items anew (general rows, tags, release date, file name).
        /// </summary>
        public void UpdateMediaItemInformation()
        {
            IsItemChanging = false;
            IsForceUpdate = false;
            var items = CurrentItems().Cast<object>().ToList();

            itemsInfo.Clear();
            var first = items.OfType<IMediaItemBase>().FirstOrDefault();
            if (first != null)
            {
                var inspector = MediaInfoHelper.GetItemInfoInspector("GeneralInfo", first.MediaKind);
                if (inspector != null)
                {
                    inspector.Reset();
                    if (inspector.Inspect(items))
                    {
                        foreach (var row in inspector.ItemsInfo)
                        {
                            itemsInfo.Add(row);
                        }
                    }
                }
            }

            UpdateTags(items);

            var movie = items.Count == 1 ? items[0] as MovieItemViewModel : null;
            dateReleased = movie == null ? null : new MediaItemInfo
            {
                Value = movie.DateReleased,
                IsShowCalendar = true,
                CanEdit = true,
                NameChangedCommand = new GenericCommand { ExecuteCallback = info => movie.EditingDateReleased = ((MediaItemInfo)info).Value }
            };

            var file = items.Count == 1 ? items[0] as IUIMediaItem : null;
            fileName = file == null || file.Uri == null || !file.Uri.IsFile ? null : new MediaItemInfo
            {
                Value = Path.GetFileNameWithoutExtension(file.Uri.LocalPath),
                IsFileName = true,
                CanEdit = true,
                NameChangedCommand = new GenericCommand
                {
                    CanExecuteCallback = info => IsValidFileName(file, ((MediaItemInfo)info).NewFileName),
                    ExecuteCallback = info => RenameFile(file, ((MediaItemInfo)info).NewFileName)
                }
            };

            ReportPropertyChanged(nameof(DateReleased), nameof(FileName));
            IsItemChanging = true;
            RunAction();
        }

        /// <summary>
        /// Lists the library's tags for the tag manager.
        /// </summary>
        public void LoadManagedTags()
        {
            var library = MediaLibraries.LocalLibrary;
            if (library == null)
            {
                return;
            }

            var all = library.Invoke(mediaLibrary => Ellemex.Framework.MediaLibrary.Tag.GetAllTags(mediaLibrary)
                .Select(tag => new KeyValuePair<string, long>(tag.TagName, tag.TagOccurrence)).ToList());
            managedTags.Clear();
            foreach (var tag in all.OrderBy(pair => pair.Key, StringComparer.CurrentCultureIgnoreCase))
            {
                managedTags.Add(new TagItemViewModel { Title = tag.Key, Occurrence = tag.Value });
            }
        }

        /// <summary>
        /// The tag manager's new tags ("A;B;") for the items shown.
        /// </summary>
        public void ApplyNewTags(string tagNames)
        {
            ApplyQuickTag(tagNames, null);
            LoadManagedTags();
        }

        /// <summary>
        /// The tag manager renames a library tag: its files carry the new name instead.
        /// </summary>
        public void RenameTagItem(string oldValue, string newValue)
        {
            var name = Ellemex.Framework.MediaLibrary.Tag.CorrectTagName(newValue ?? string.Empty);
            var library = MediaLibraries.LocalLibrary;
            if (library == null || name == oldValue || !Ellemex.Framework.MediaLibrary.Tag.IsTagNameValid(name))
            {
                return;
            }

            library.Invoke(mediaLibrary =>
            {
                var oldTags = mediaLibrary.Entities.Tag.Where(tag => tag.TagName == oldValue).ToList();
                foreach (var tag in oldTags)
                {
                    var files = Ellemex.Framework.MediaLibrary.Tag.GetFilesWithTag(mediaLibrary, tag.PKTag).ToList();
                    Ellemex.Framework.MediaLibrary.Tag.AddTagsToFiles(mediaLibrary, files, new[] { name }, tag.TagTypeValue);
                    Ellemex.Framework.MediaLibrary.Tag.DeleteTagsFromFiles(mediaLibrary, files, new[] { tag });
                }

                Ellemex.Framework.MediaLibrary.Tag.DeleteTags(mediaLibrary, oldTags);
            });

            LoadManagedTags();
            UpdateTags(CurrentItems());
        }

        /// <summary>
        /// Runs what was asked of the panel while it was not shown (e.g. editing a tag name).
        /// </summary>
        public void RunAction()
        {
            var action = pendingAction;
            pendingAction = null;
            action?.Invoke();
        }

        private IEnumerable CurrentItems()
        {
            if (selectedItems != null)
            {
                return selectedItems;
            }

            var provider = MainView?.CurrentContentViewModel as ISelectionProvider;
            if (!ReferenceEquals(provider, observedSelection))
            {
                if (observedSelection != null)
                {
                    observedSelection.SelectionChanged -= ObservedSelection_SelectionChanged;
                }

                observedSelection = provider;
                if (observedSelection != null)
                {
                    observedSelection.SelectionChanged += ObservedSelection_SelectionChanged;
                }
            }

            return provider != null ? provider.GetSelectedItems() ?? Enumerable.Empty<object>() : Enumerable.Empty<object>();
        }

        /// <summary>
        /// The selection of the view changed: the information follows it (items handed in are shown until then).
        /// </summary>
        private void ObservedSelection_SelectionChanged(object sender, EventArgs e)
        {
            selectedItems = null;
            UpdateMediaItemInformation();
        }

        private void UpdateTags(IEnumerable items)
        {
            var names = new List<string>();
            tagsInspector.InspectItem(items, (item, itemTags) => names.AddRange(itemTags));
            tags.Clear();
            foreach (var name in names.Distinct().OrderBy(name => name, StringComparer.CurrentCultureIgnoreCase))
            {
                tags.Add(name);
            }
        }

        private bool AddTags(IEnumerable items, IList<string> names)
        {
            var fileKeys = (items ?? Enumerable.Empty<object>()).OfType<LibraryItemViewModel>().Select(item => item.FileKey).Distinct().ToList();
            var library = MediaLibraries.LocalLibrary;
            if (fileKeys.Count == 0 || library == null)
            {
                return false;
            }

            library.Invoke(mediaLibrary =>
            {
                var files = mediaLibrary.Entities.File.Where(file => fileKeys.Contains(file.PKFile)).ToList();
                Ellemex.Framework.MediaLibrary.Tag.AddTagsToFiles(mediaLibrary, files, names, TagTypeValue.UserTag);
            });

            UpdateTags(CurrentItems());
            IsItemChanging = false;
            IsItemChanging = true;
            return true;
        }

        private static bool IsValidFileName(IUIMediaItem item, string newName)
        {
            if (string.IsNullOrEmpty(newName) || newName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return false;
            }

            var path = item.Uri.LocalPath;
            var target = Path.Combine(Path.GetDirectoryName(path), newName + Path.GetExtension(path));
            return !System.IO.File.Exists(target) || string.Equals(target, path, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Renames the file in its folder, keeping its extension; the library follows the file through its watcher.
        /// </summary>
        private static void RenameFile(IUIMediaItem item, string newName)
        {
            var path = item.Uri.LocalPath;
            var target = Path.Combine(Path.GetDirectoryName(path), newName + Path.GetExtension(path));
            try
            {
                System.IO.File.Move(path, target);
            }
            catch (IOException ex)
            {
                System.Diagnostics.Trace.TraceWarning("Renaming {0} failed: {1}", path, ex.Message);
            }
            catch (UnauthorizedAccessException ex)
            {
                System.Diagnostics.Trace.TraceWarning("Renaming {0} failed: {1}", path, ex.Message);
            }
        }
    }
}
