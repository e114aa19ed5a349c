/*
 * Two exported view models give the image and video libraries a tags view, each narrowing a shared
 * tags base to one media kind and storing its display mode and sort order under its own key
 * through KwikViewHelper.Value. Each shares its current folder with its library's main view model
 * from the composition container. On activation it pulls the folder from that view model, and on a
 * folder change it pushes the folder back, switches folder browsing mode on or off and reloads
 * tags if MediaTagsHelper has loaded. Two selector classes add a tags entry to each library's view
 * modes, naming the export strings of the two view models. TagGroupViewModel holds one group of
 * tag items and picks its icon from the group type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.Attributes;
using System.Globalization;
using Elnolin.Sdk.Resources;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Lib.Medialib;
using Elnolin.Sdk.Helper;
using System.Collections;
using System.Windows.Threading;
using Elnolin.Helper;
using System.ComponentModel;
using System.Windows;
using System.Collections.ObjectModel;
using EllemexLib.OutputWindow;
using Elnolin.Sdk.Composition;
using MediaHub.Sdk.Helper;
using Ellemex.Lib.DataModel;
using MediaHub.Sdk.Adapter;
using MediaHub.Sdk.Views;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using MediaHub.UI.Helpers;
using Elnolin.Sdk.Features.LastView;

namespace Elnolin.ViewModels
{
    #region Image

    /// <summary>
    /// Exported as "ImageVideoLibraryViewMode.ImageTags", the same string ImageTagsViewModeSelector
    /// returns as ViewMode, so renaming one without the other leaves the selector pointing at
    /// nothing.
    /// </summary>
    [Export]
    [ExportViewModel("ImageVideoLibraryViewMode.ImageTags")]
    public class ImageTagsViewModel : ImageVideoTagsViewModel, ILastViewSupport
    {
        #region ILastViewSupport Members

        /// <summary>
        /// Explicit interface member that resolves the "Image.Find" export from the shared
        /// container on every read; nothing is cached here.
        /// </summary>
        ILastView ILastViewSupport.LastView
        {
            get
            {
                return CompositionHelper.Default.Container.GetExportedValue<ILastView>("Image.Find");
            }
        }

        #endregion

        #region ImageVideoTagsViewModel

        /// <summary>
        /// The iterator yields a single value, so the base always gets a one-element sequence
        /// containing only images.
        /// </summary>
        public override IEnumerable<MediaKind> MediaKinds
        {
            get
            {
                yield return MediaKind.Image;
            }
        }

        public override ICommand CreateVirtualAlbumCommand
        {
            get
            {
                return MainView.CreateImageAlbumCommand;
            }
        }

        protected override string ContentType
        {
            get
            {
                return "ContentType.Image";
            }
        }

        public override string Title
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, Strings.IDS_BROWSING_TITLE, Strings.IDS_PHOTOS);
            }
        }

        public override bool IsFaceSupported
        {
            get
            {
                return true;
            }
        }

        public override bool IsSceneTagSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// No backing field: the getter reads the stored setting each time. The setter compares
        /// against the stored value first, so PropertyChanged is raised only when the mode really
        /// changes.
        /// </summary>
        public override MediaItemDisplayMode MediaItemDisplayMode
        {
            get
            {
                return KwikViewHelper.Value.GetMediaItemDisplayMode("Main.ImageTagsView");
            }
            set
            {
                if (value != KwikViewHelper.Value.GetMediaItemDisplayMode("Main.ImageTagsView"))
                {
                    KwikViewHelper.Value.SetMediaItemDisplayMode("Main.ImageTagsView", value);
                    ReportPropertyChanged("MediaItemDisplayMode");
                }
            }
        }

        /// <summary>
        /// Falls back to NameAscending when nothing is saved under "Main.ImageTagsView"; the setter
        /// only saves and raises no change notification.
        /// </summary>
        protected override ItemSortMode ItemSortMode
        {
            get
            {
                return SortingHelper.GetDefaultSortMode(KwikViewHelper.Value, "Main.ImageTagsView", ItemSortMode.NameAscending);
            }
            set
            {
                SortingHelper.SaveDefaultSortMode(value, KwikViewHelper.Value, "Main.ImageTagsView");
            }
        }

        /// <summary>
        /// If a load is still running, it is flagged as canceled before the folder state below
        /// changes and tags are reloaded.
        /// </summary>
        protected override void OnCurrentFolderChanged(object oldValue, object newValue)
        {
            if (IsLoading)
            {
                IsInitializeCanceled = true;
            }

            // The main view model is looked up again on each call and gets the same folder state
            // as this view, so the two stay in step.
            var imageLibraryMainViewModel = CompositionHelper.Default.Container.GetExportedValue<ViewModelBase>("MainViewMode.ImageLibrary") as MainViewModelBase;
            var folderViewModel = CurrentFolder as FolderViewModel;
            // Only a FolderViewModel counts as folder browsing. Any other value, null included,
            // clears the path, sets DriveId to -1 and clears the main view model's folder.
            if(folderViewModel != null)
            {
                IsFolderBrowsingMode = true;
                CurrentFolderPath = folderViewModel.Path;
                DriveId = folderViewModel.DriveId;
                imageLibraryMainViewModel.CurrentFolder = folderViewModel;
            }
            else
            {
                IsFolderBrowsingMode = false;
                CurrentFolderPath = null;
                DriveId = -1;
                imageLibraryMainViewModel.CurrentFolder = null;
            }

            // Tags are reloaded only once MediaTagsHelper has loaded. Selected tags are cleared
            // first so choices made under the old folder do not filter the new one.
            if(MediaTagsHelper.Default.IsLoaded)
            {
                ClearAllSelectedTags();
                LoadTags(false, true);
            }
        }

        /// <summary>
        /// Raises PropertyChanged only on a real change. Closing the balloon (true) also clears
        /// IsShowBalloonForImage, so the next OnActivated will not show the export balloon tip
        /// again.
        /// </summary>
        public override bool IsBalloonWindowClosed
        {
            get
            {
                return base.IsBalloonWindowClosed;
            }

            set
            {
                if(base.IsBalloonWindowClosed != value)
                {
                    base.IsBalloonWindowClosed = value;
                    ReportPropertyChanged(nameof(IsBalloonWindowClosed));

                    if(value)
                    {
                        IsShowBalloonForImage = false;
                    }
                }
            }
        }
      
        /// <summary>
        /// The library's current folder is copied in before base.OnActivated runs, so the folder is
        /// already in place during base activation. If the main view model cannot be resolved, the
        /// current folder is left as it was.
        /// </summary>
        protected override void OnActivated()
        {
            var imageLibraryMainViewModel = CompositionHelper.Default.Container.GetExportedValue<ViewModelBase>("MainViewMode.ImageLibrary") as MainViewModelBase;
            if(imageLibraryMainViewModel != null)
            {
                CurrentFolder = imageLibraryMainViewModel.CurrentFolder;
            }

            base.OnActivated();

            // The export balloon tip is shown only while IsShowBalloonForImage is still set.
            // OnDeactivated clears both flags.
            if(IsShowBalloonForImage)
            {
                IsExportImageBalloonTipVisible = true;
            }
        }
        
        /// <summary>
        /// Both balloon flags are reset after the base deactivates, so a pending tip never carries
        /// over to the next activation.
        /// </summary>
        protected override void OnDeactivated()
        {
            base.OnDeactivated();

            IsShowBalloonForImage = false;
            IsExportImageBalloonTipVisible = false;
        }
        #endregion
    }
    
    #endregion

    #region Video

    /// <summary>
    /// Video counterpart of ImageTagsViewModel with the same flow. It uses the "Video.Find",
    /// "Main.VideoTagsView" and "MainViewMode.VideoLibrary" keys, turns off face and scene tag
    /// support and has no balloon handling.
    /// </summary>
    [Export]
    [ExportViewModel("ImageVideoLibraryViewMode.VideoTags")]
    public class VideoTagsViewModel : ImageVideoTagsViewModel, ILastViewSupport
    {
        #region ILastViewSupport Members

        ILastView ILastViewSupport.LastView
        {
            get
            {
                return CompositionHelper.Default.Container.GetExportedValue<ILastView>("Video.Find");
            }
        }

        #endregion

        #region ImageVideoTagsViewModel

        public override IEnumerable<MediaKind> MediaKinds
        {
            get
            {
                yield return MediaKind.Video;
            }
        }

        public override ICommand CreateVirtualAlbumCommand
        {
            get
            {
                return MainView.CreateVideoAlbumCommand;
            }
        }

        protected override string ContentType
        {
            get
            {
                return "ContentType.Video";
            }
        }

        public override string Title
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, Strings.IDS_BROWSING_TITLE, Strings.IDS_VIDEOS);
            }
        }

        /// <summary>
        /// Returns false, unlike the image view, so the base is told faces are not offered for
        /// videos.
        /// </summary>
        public override bool IsFaceSupported
        {
            get
            {
                return false;
            }
        }

        public override bool IsSceneTagSupported
        {
            get
            {
                return false;
            }
        }

        public override MediaItemDisplayMode MediaItemDisplayMode
        {
            get
            {
                return KwikViewHelper.Value.GetMediaItemDisplayMode("Main.VideoTagsView");
            }
            set
            {
                if (value != KwikViewHelper.Value.GetMediaItemDisplayMode("Main.VideoTagsView"))
                {
                    KwikViewHelper.Value.SetMediaItemDisplayMode("Main.VideoTagsView", value);
                    ReportPropertyChanged("MediaItemDisplayMode");
                }
            }
        }

        protected override ItemSortMode ItemSortMode
        {
            get
            {
                return SortingHelper.GetDefaultSortMode(KwikViewHelper.Value, "Main.VideoTagsView", ItemSortMode.NameAscending);
            }
            set
            {
                SortingHelper.SaveDefaultSortMode(value, KwikViewHelper.Value, "Main.VideoTagsView");
            }
        }

        /// <summary>
        /// Same steps as the image version: cancel a running load, mirror the folder into the video
        /// library main view model, then clear selections and reload tags once MediaTagsHelper has
        /// loaded.
        /// </summary>
        protected override void OnCurrentFolderChanged(object oldValue, object newValue)
        {
            if (IsLoading)
            {
                IsInitializeCanceled = true;
            }

            var movieLibraryMainViewModel = CompositionHelper.Default.Container.GetExportedValue<ViewModelBase>("MainViewMode.VideoLibrary") as MainViewModelBase;
            var folderViewModel = CurrentFolder as FolderViewModel;
            if (folderViewModel != null)
            {
                IsFolderBrowsingMode = true;
                CurrentFolderPath = folderViewModel.Path;
                DriveId = folderViewModel.DriveId;
                movieLibraryMainViewModel.CurrentFolder = folderViewModel;
            }
            else
            {
                IsFolderBrowsingMode = false;
                CurrentFolderPath = null;
                DriveId = -1;
                movieLibraryMainViewModel.CurrentFolder = null;
            }

            if (MediaTagsHelper.Default.IsLoaded)
            {
                ClearAllSelectedTags();
                LoadTags(false, true);
            }
        }

        /// <summary>
        /// Pulls the video library's folder before base activation. Unlike the image view, nothing
        /// follows base.OnActivated.
        /// </summary>
        protected override void OnActivated()
        {
            var movieLibraryMainViewModel = CompositionHelper.Default.Container.GetExportedValue<ViewModelBase>("MainViewMode.VideoLibrary") as MainViewModelBase;
            if (movieLibraryMainViewModel != null)
            {
                CurrentFolder = movieLibraryMainViewModel.CurrentFolder;
            }

            base.OnActivated();
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// One named, typed group of tag items. Name and Type are plain auto properties that raise no
    /// change notification, so a bound Icon, which is derived from Type, is not refreshed when Type
    /// changes after binding.
    /// </summary>
    public class TagGroupViewModel : INotifyPropertyChanged
    {
        private ObservableCollection<TagItemViewModel> items;
        /// <summary>
        /// Lazily creates an empty collection on first read, so bindings never get null. The setter
        /// replaces the whole collection and notifies, and it accepts null, which the next read
        /// turns into a fresh empty collection.
        /// </summary>
        public ObservableCollection<TagItemViewModel> Items
        {
            get
            {
                if (items == null)
                {
                    items = new ObservableCollection<TagItemViewModel>();
                }
                return items;
            }
            set
            {
                items = value;
                ReportPropertyChanged(nameof(Items));
            }
        }
        
        public string Name { get; set; }

        public TagGroupType Type { get; set; }

        public string Icon
        {
            get
            {
                return GetIconByType();
            }
        }

        /// <summary>
        /// Maps the group type to a pack URI inside the MediaHub.Sdk assembly. UserTag and any
        /// value not listed share the same tags icon.
        /// </summary>
        private string GetIconByType()
        {
            switch (Type)
            {
                case TagGroupType.Face:
                    return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/mini_icon_faces_9x9.png";
                case TagGroupType.SceneTag:
                    return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/mini_icon_scene_tag_9x9_normal.png";
                case TagGroupType.Place:
                    return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/places_icon_9.png";
                case TagGroupType.Folder:
                    return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/mini_icon_folders_9x9.png";
                case TagGroupType.Album:
                    return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/mini_icon_albums_9x9.png";
                case TagGroupType.UserTag:
                    return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/mini_icon_tags_9x9.png";
                default:
                    return "pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/mini_icon_tags_9x9.png";
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. Within this class only the Items
        /// setter calls it.
        /// </summary>
        public void ReportPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    #region Image selector

    /// <summary>
    /// Adds a tags entry to the "MainViewMode.ImageLibrary" view modes. ViewMode must equal the
    /// ExportViewModel name of ImageTagsViewModel for the entry to open that view. The entry has no
    /// item context and is always enabled.
    /// </summary>
    [ExportViewModeSelector("MainViewMode.ImageLibrary", 3.0)]
    public class ImageTagsViewModeSelector : IViewModeSelector
    {
        public string Title
        {
            get { return Strings.IDS_TAGS_ALTERNATIVE; }
        }

        public object ViewMode
        {
            get { return "ImageVideoLibraryViewMode.ImageTags"; }
        }

        public object ItemContext
        {
            get { return null; }
        }

        public bool IsEnabled
        {
            get
            {
                return true;
            }
        }
    }

    #endregion

    #region Video selector

    /// <summary>
    /// Video twin of ImageTagsViewModeSelector: same title, registered for
    /// "MainViewMode.VideoLibrary", and its ViewMode matches the export name of VideoTagsViewModel.
    /// </summary>
    [ExportViewModeSelector("MainViewMode.VideoLibrary", 3.0)]
    public class VideoTagsViewModeSelector : IViewModeSelector
    {
        public string Title
        {
            get { return Strings.IDS_TAGS_ALTERNATIVE; }
        }

        public object ViewMode
        {
            get { return "ImageVideoLibraryViewMode.VideoTags"; }
        }

        public object ItemContext
        {
            get { return null; }
        }
        public bool IsEnabled
        {
            get
            {
                return true;
            }
        }
    }

    #endregion
}
