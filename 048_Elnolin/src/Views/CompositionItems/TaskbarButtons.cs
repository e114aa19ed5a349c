/*
 * Declares the taskbar items of the hub's view modes as static properties, each tagged with
 * ExportTaskbarItem attributes that name the view modes showing it. Every property builds a fresh
 * TaskbarItem through Button, MenuButton, MoreButton or the SDK's TaskbarItems builders, with a
 * priority and a factory for the control. Button and MoreButton bind the control's Command to a
 * path on its data context, so the command is looked up by name when the binding resolves, and a
 * path that does not exist leaves the button without a command. MenuButton instead gives a menu
 * button id.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Elnolin.Resources;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using SdkStrings = Elnolin.Sdk.Resources.Strings;

namespace Elnolin.Views.CompositionItems
{
    /// <summary>
    /// The buttons of the hub's taskbars: a taskbar (CompositionTaskbar2) shows the items exported for the view mode
    /// shown. A button runs a command of the taskbar's view model ("MainView." for those of the main view model, on
    /// the view's selection); a menu button (add-to, create-new, more) opens the menu containers exported for its id.
    /// </summary>
    internal static class TaskbarButtons
    {
        /// <summary>
        /// An expression-bodied property, so each read builds a new TaskbarItem; the several
        /// attributes export the same item to each listed mode.
        /// </summary>
        [ExportTaskbarItem("ImageVideoLibraryViewMode.ImageBrowsing")]
        [ExportTaskbarItem("ImageVideoLibraryViewMode.FolderImageBrowsing")]
        [ExportTaskbarItem("ImageVideoLibraryViewMode.ImageTags")]
        [ExportTaskbarItem("MainViewMode.ImageMarked")]
        [ExportTaskbarItem("MainViewMode.ImageSceneTagBrowsing")]
        [ExportTaskbarItem("MainViewMode.ImagePlacesBrowsing")]
        internal static ITaskbarItem EditImage => Button(10, Strings.IDS_EDIT_PHOTO, "MainView.EditImageCommand");

        [ExportTaskbarItem("ImageVideoLibraryViewMode.ImageBrowsing")]
        [ExportTaskbarItem("ImageVideoLibraryViewMode.FolderImageBrowsing")]
        [ExportTaskbarItem("MainViewMode.ImageMarked")]
        internal static ITaskbarItem CreateSlideshow => Button(20, Strings.IDS_CREATE_SLIDESHOW, "MainView.CreateSlideshowCommand");

        [ExportTaskbarItem("ImageVideoLibraryViewMode.ImageBrowsing")]
        [ExportTaskbarItem("ImageVideoLibraryViewMode.FolderImageBrowsing")]
        [ExportTaskbarItem("ImageVideoLibraryViewMode.VideoBrowsing")]
        [ExportTaskbarItem("ImageVideoLibraryViewMode.FolderVideoBrowsing")]
        [ExportTaskbarItem("MainViewMode.ImageMarked")]
        [ExportTaskbarItem("MainViewMode.VideoMarked")]
        [ExportTaskbarItem("MainViewMode.MusicBrowsing")]
        internal static ITaskbarItem Publish => Button(30, Strings.IDS_PUBLISH, "MainView.PublishCommand");

        [ExportTaskbarItem("ImageVideoLibraryViewMode.ImageBrowsing")]
        [ExportTaskbarItem("ImageVideoLibraryViewMode.FolderImageBrowsing")]
        [ExportTaskbarItem("ImageVideoLibraryViewMode.VideoBrowsing")]
        [ExportTaskbarItem("ImageVideoLibraryViewMode.FolderVideoBrowsing")]
        [ExportTaskbarItem("MainViewMode.ImageMarked")]
        [ExportTaskbarItem("MainViewMode.VideoMarked")]
        [ExportTaskbarItem("MainViewMode.MusicBrowsing")]
        internal static ITaskbarItem Upload => Button(40, SdkStrings.IDS_UPLOAD, "MainView.UploadCommand");

        /// <summary>
        /// Mark and ItemInfo bind without the MainView prefix, to commands of the taskbar's own
        /// data context.
        /// </summary>
        [ExportTaskbarItem("ImageVideoLibraryViewMode.ImageBrowsing")]
        [ExportTaskbarItem("ImageVideoLibraryViewMode.FolderImageBrowsing")]
        [ExportTaskbarItem("ImageVideoLibraryViewMode.VideoBrowsing")]
        [ExportTaskbarItem("ImageVideoLibraryViewMode.FolderVideoBrowsing")]
        internal static ITaskbarItem Mark => Button(50, SdkStrings.IDS_MARKED, "ToggleMarkedButtonCommand");

        [ExportTaskbarItem("ImageVideoLibraryViewMode.ImageBrowsing")]
        [ExportTaskbarItem("ImageVideoLibraryViewMode.FolderImageBrowsing")]
        [ExportTaskbarItem("ImageVideoLibraryViewMode.VideoBrowsing")]
        [ExportTaskbarItem("ImageVideoLibraryViewMode.FolderVideoBrowsing")]
        [ExportTaskbarItem("MainViewMode.MusicBrowsing")]
        internal static ITaskbarItem ItemInfo => Button(60, Strings.IDS_ITEM_INFO, "ShowItemInfoCommand");

        /// <summary>
        /// Image and video browsing use different menu ids at the same priority 70; each mode gets
        /// only one of them, as with the other add-to buttons below.
        /// </summary>
        [ExportTaskbarItem("ImageVideoLibraryViewMode.ImageBrowsing")]
        [ExportTaskbarItem("ImageVideoLibraryViewMode.FolderImageBrowsing")]
        internal static ITaskbarItem ImageAddTo => MenuButton(70, "MenuButtonImageVideo.AddToButton.Image");

        [ExportTaskbarItem("ImageVideoLibraryViewMode.VideoBrowsing")]
        [ExportTaskbarItem("ImageVideoLibraryViewMode.FolderVideoBrowsing")]
        internal static ITaskbarItem VideoAddTo => MenuButton(70, "MenuButtonImageVideo.AddToButton.Video");

        /// <summary>
        /// The More items of these modes all use priority 260, each with a menu id specific to its
        /// mode.
        /// </summary>
        [ExportTaskbarItem("ImageVideoLibraryViewMode.ImageBrowsing")]
        [ExportTaskbarItem("ImageVideoLibraryViewMode.FolderImageBrowsing")]
        internal static ITaskbarItem ImageMore => TaskbarItems.BuildCreateMoreTaskbarItem(260, "MenuButtonImageVideo.More.Image");

        [ExportTaskbarItem("MainViewMode.ImageMarked")]
        internal static ITaskbarItem ImageMarkedMore => TaskbarItems.BuildCreateMoreTaskbarItem(260, "MenuButtonImageVideo.Marked.More.Image");

        [ExportTaskbarItem("ImageVideoLibraryViewMode.ImageTags")]
        internal static ITaskbarItem ImageTagsMore => TaskbarItems.BuildCreateMoreTaskbarItem(260, "MenuButtonImageVideo.Image.Tags.More");

        [ExportTaskbarItem("MainViewMode.ImageAlbumBrowsing")]
        internal static ITaskbarItem ImageAlbumMore => TaskbarItems.BuildCreateMoreTaskbarItem(260, "MenuButtonImageVideo.Image.Album.More");

        [ExportTaskbarItem("MainViewMode.ImageSmartAlbumBrowsing")]
        internal static ITaskbarItem ImageSmartAlbumMore => TaskbarItems.BuildCreateMoreTaskbarItem(260, "MenuButtonImageVideo.Image.SmartAlbum.More");

        [ExportTaskbarItem("MainViewMode.ImageSceneTagBrowsing")]
        internal static ITaskbarItem SceneTagAddTo => MenuButton(70, "MenuButtonImageVideo.ImageSceneTag.AddToButton");

        [ExportTaskbarItem("MainViewMode.ImagePlacesBrowsing")]
        internal static ITaskbarItem ImagePlaceAddTo => MenuButton(70, "MenuButtonImageVideo.ImagePlace.AddToButton");

        [ExportTaskbarItem("MainViewMode.VideoPlacesBrowsing")]
        internal static ITaskbarItem VideoPlaceAddTo => MenuButton(70, "MenuButtonImageVideo.VideoPlace.AddToButton");

        [ExportTaskbarItem("MainViewMode.MovieBrowsing")]
        [ExportTaskbarItem("MainViewMode.MovieSmartAlbumBrowsing")]
        [ExportTaskbarItem("MainViewMode.MovieAlbumBrowsing")]
        internal static ITaskbarItem MovieAddTo => MenuButton(70, "MenuButtonImageVideo.MovieAlbum.AddTo");

        [ExportTaskbarItem("MainViewMode.TVShowBrowsing")]
        [ExportTaskbarItem("MainViewMode.TVShowSmartAlbumBrowsing")]
        [ExportTaskbarItem("MainViewMode.TVShowAlbumBrowsing")]
        internal static ITaskbarItem TVShowAddTo => MenuButton(70, "MenuButtonImageVideo.TVShowAlbum.AddTo");

        [ExportTaskbarItem("MainViewMode.MovieBrowsing")]
        internal static ITaskbarItem MovieCreateNew => TaskbarItems.BuildCreateNewTaskbarItem(80, "MenuButtonImageVideo.Movie.CreateNew");

        [ExportTaskbarItem("ImageVideoLibraryViewMode.ImageTags")]
        [ExportTaskbarItem("ImageVideoLibraryViewMode.VideoTags")]
        [ExportTaskbarItem("MainViewMode.ImageAlbumBrowsing")]
        [ExportTaskbarItem("MainViewMode.VideoAlbumBrowsing")]
        [ExportTaskbarItem("MainViewMode.ImageSmartAlbumBrowsing")]
        [ExportTaskbarItem("MainViewMode.VideoSmartAlbumBrowsing")]
        internal static ITaskbarItem CreateAlbum => Button(90, Strings.IDS_ALBUM_CREATE_ALBUM, "CreateVirtualAlbumCommand");

        /// <summary>
        /// Play binds DefaultActionCommand by the same name across library, album, place, device
        /// and music modes, so each of those view models has to expose it.
        /// </summary>
        [ExportTaskbarItem("ImageVideoLibraryViewMode.VideoBrowsing")]
        [ExportTaskbarItem("ImageVideoLibraryViewMode.FolderVideoBrowsing")]
        [ExportTaskbarItem("MainViewMode.VideoMarked")]
        [ExportTaskbarItem("MainViewMode.ImageSceneTagBrowsing")]
        [ExportTaskbarItem("MainViewMode.ImagePlaceGroupBrowsing")]
        [ExportTaskbarItem("MainViewMode.VideoPlaceGroupBrowsing")]
        [ExportTaskbarItem("MainViewMode.MovieBrowsing")]
        [ExportTaskbarItem("MainViewMode.MovieSmartAlbumBrowsing")]
        [ExportTaskbarItem("MainViewMode.MovieAlbumBrowsing")]
        [ExportTaskbarItem("MainViewMode.TVShowBrowsing")]
        [ExportTaskbarItem("MainViewMode.TVShowSmartAlbumBrowsing")]
        [ExportTaskbarItem("MainViewMode.TVShowAlbumBrowsing")]
        [ExportTaskbarItem("MainViewMode.MusicBrowsing")]
        [ExportTaskbarItem("Moveit.DeviceMusicBrowsing")]
        internal static ITaskbarItem Play => Button(100, SdkStrings.IDS_PLAY, "DefaultActionCommand");

        /// <summary>
        /// The path reaches the command through an ItemContext property of the data context.
        /// </summary>
        [ExportTaskbarItem("MainViewMode.MusicSmartPlaylist")]
        internal static ITaskbarItem DeleteSmartPlaylist => Button(110, Strings.IDS_DELETE_SMART_PLAYLIST, "ItemContext.DeleteSmartPlaylistCommand");

        [ExportTaskbarItem("MainViewMode.PlaylistEdit")]
        internal static ITaskbarItem AddToLibrary => Button(120, Strings.IDS_ADDTO_MEDIALIBRARY, "AddToLibraryCommand");

        [ExportTaskbarItem("MainViewMode.PlaylistEdit")]
        internal static ITaskbarItem SavePlaylistAs => Button(125, Strings.IDS_SAVE_PLAYLIST_AS, "SavePlaylistAsCommand");

        [ExportTaskbarItem("MainViewMode.ImageEdit")]
        [ExportTaskbarItem("Moveit.DeviceImageEdit")]
        [ExportTaskbarItem("Moveit.DeviceImageBrowsing")]
        internal static ITaskbarItem RotateLeft => Button(130, Strings.IDS_IMAGEEDIT_ROTATELEFT, "RotateLeftCommand");

        [ExportTaskbarItem("MainViewMode.ImageEdit")]
        [ExportTaskbarItem("Moveit.DeviceImageEdit")]
        [ExportTaskbarItem("Moveit.DeviceImageBrowsing")]
        internal static ITaskbarItem RotateRight => Button(140, Strings.IDS_IMAGEEDIT_ROTATERIGHT, "RotateRightCommand");

        [ExportTaskbarItem("MainViewMode.ImageEdit")]
        [ExportTaskbarItem("Moveit.DeviceImageEdit")]
        internal static ITaskbarItem FlipHorizontal => Button(150, Strings.IDS_FLIP_HORIZONTAL, "FlipHorizontalCommand");

        [ExportTaskbarItem("MainViewMode.ImageEdit")]
        [ExportTaskbarItem("Moveit.DeviceImageEdit")]
        internal static ITaskbarItem FlipVertical => Button(160, Strings.IDS_FLIP_VERTICAL, "FlipVerticalCommand");

        [ExportTaskbarItem("Moveit.DeviceImageBrowsing")]
        [ExportTaskbarItem("Moveit.DeviceVideoBrowsing")]
        [ExportTaskbarItem("Moveit.DeviceMusicBrowsing")]
        internal static ITaskbarItem Import => Button(170, Strings.IDS_IMPORT_MEDIA, "ImportItemsCommand");

        /// <summary>
        /// Shown in image and video device modes alike, with the same caption and command.
        /// </summary>
        [ExportTaskbarItem("Moveit.DeviceImageBrowsing")]
        [ExportTaskbarItem("Moveit.DeviceVideoBrowsing")]
        internal static ITaskbarItem DeviceSlideshowOrPlay => Button(180, Strings.IDS_PLAY_VIDEO, "SlideshowOrPlayVideoCommand");

        /// <summary>
        /// DeleteItemCommand is resolved by name on each mode's view model;
        /// VideoPlaybackViewModelBase, for one, exposes a property of that name that deletes the
        /// playing video and goes back.
        /// </summary>
        [ExportTaskbarItem("Moveit.DeviceImageBrowsing")]
        [ExportTaskbarItem("Moveit.DeviceVideoBrowsing")]
        [ExportTaskbarItem("Moveit.DeviceMusicBrowsing")]
        [ExportTaskbarItem("MainViewMode.BackItUpVideoPlayback")]
        internal static ITaskbarItem Delete => Button(190, Strings.IDS_DELETE, "DeleteItemCommand");

        // The device's items: their More menu (the item menu of the mode, for the selection), the advertisement's
        // information (shown while the hub can't browse videos) and the reload of a Wi-Fi device.
        [ExportTaskbarItem("Moveit.DeviceImageBrowsing")]
        internal static ITaskbarItem DeviceImageMoreOptions => MoreButton(195, "Moveit.DeviceImageBrowsing", "MoreOptionsCommand");

        /// <summary>
        /// Unlike the other More items, these take the mode name as the button id and get a command
        /// binding through MoreButton.
        /// </summary>
        [ExportTaskbarItem("Moveit.DeviceVideoBrowsing")]
        internal static ITaskbarItem DeviceVideoMoreOptions => MoreButton(195, "Moveit.DeviceVideoBrowsing", "MoreOptionsCommand");

        /// <summary>
        /// The only button created with isShownOnlyWhenEnabled, so it disappears while
        /// AdvertisingInfoButtonCommand cannot run.
        /// </summary>
        [ExportTaskbarItem("Moveit.DeviceImageBrowsing")]
        [ExportTaskbarItem("Moveit.DeviceVideoBrowsing")]
        internal static ITaskbarItem DeviceAdvertisingInfo => Button(196, Strings.IDS_ADVERTISEMENT_GENERAL_MORE, "AdvertisingInfoButtonCommand", true);

        [ExportTaskbarItem("Moveit.DeviceImageBrowsing")]
        [ExportTaskbarItem("Moveit.DeviceVideoBrowsing")]
        [ExportTaskbarItem("Moveit.DeviceMusicBrowsing")]
        internal static ITaskbarItem DeviceReload => Button(197, Strings.IDS_BIU_REFRESH, "ReloadCommand");

        /// <summary>
        /// The path goes through Controller, so the button follows the current playback controller
        /// as long as the view model announces changes of Controller, as VideoPlaybackViewModelBase
        /// does when its dual controller switches; the caption stays the Play text.
        /// </summary>
        [ExportTaskbarItem("MainViewMode.VideoPlayback")]
        [ExportTaskbarItem("Moveit.DeviceVideoPlayback")]
        internal static ITaskbarItem PlayPause => Button(200, SdkStrings.IDS_PLAY, "Controller.PlayPauseCommand");

        [ExportTaskbarItem("MainViewMode.VideoPlayback")]
        [ExportTaskbarItem("Moveit.DeviceVideoPlayback")]
        internal static ITaskbarItem Stop => Button(210, Strings.IDS_CD_BUTTON_STOP, "Controller.StopCommand");

        /// <summary>
        /// Download is also offered in the backup video playback mode, next to Delete there.
        /// </summary>
        [ExportTaskbarItem("MainViewMode.BackItUpBrowsing")]
        [ExportTaskbarItem("MainViewMode.BackItUpImageAndVideoBrowsing")]
        [ExportTaskbarItem("MainViewMode.BackItUpMusicBrowsing")]
        [ExportTaskbarItem("MainViewMode.BackItUpVideoPlayback")]
        internal static ITaskbarItem Download => Button(220, Strings.IDS_BIT_DOWNLOAD, "DownloadFilesCommand");

        [ExportTaskbarItem("MainViewMode.BackItUpBrowsing")]
        [ExportTaskbarItem("MainViewMode.BackItUpImageAndVideoBrowsing")]
        [ExportTaskbarItem("MainViewMode.BackItUpMusicBrowsing")]
        internal static ITaskbarItem PlayFiles => Button(230, SdkStrings.IDS_PLAY, "PlayFilesCommand");

        [ExportTaskbarItem("MainViewMode.BIUShareImageAndVideoBrowsing")]
        [ExportTaskbarItem("MainViewMode.BIUShareMusicBrowsing")]
        [ExportTaskbarItem("MainViewMode.BIUShareSlideshowBrowsing")]
        internal static ITaskbarItem OpenShare => Button(240, Strings.IDS_OPEN, "OpenCommand");

        [ExportTaskbarItem("MainViewMode.BIUShareImageAndVideoBrowsing")]
        [ExportTaskbarItem("MainViewMode.BIUShareMusicBrowsing")]
        [ExportTaskbarItem("MainViewMode.BIUShareSlideshowBrowsing")]
        internal static ITaskbarItem Resend => Button(250, Strings.IDS_RESEND, "ResendCommand");

        /// <summary>
        /// A button running the command; one shown only while its command can run is hidden otherwise.
        /// </summary>
        private static ITaskbarItem Button(int priority, string caption, string command, bool isShownOnlyWhenEnabled = false)
        {
            // Every button gets a Command binding on its data context; the dictionary pairs each
            // button property with its binding.
            var bindings = new Dictionary<DependencyProperty, BindingBase> { { ButtonBase.CommandProperty, new Binding(command) } };
            if (isShownOnlyWhenEnabled)
            {
                // Binds Visibility to the button's own IsEnabled, which WPF sets to false while
                // the bound command cannot execute; BooleanToVisibilityConverter maps false to
                // Collapsed, so the button's space is freed as well.
                bindings.Add(UIElement.VisibilityProperty, new Binding("IsEnabled") { RelativeSource = RelativeSource.Self, Converter = new BooleanToVisibilityConverter() });
            }

            // The description goes into Prio2, whereas the SDK's More item used by MoreButton
            // keeps its factory in Prio1.
            return new TaskbarItem
            {
                Prio2 = new TaskbarItemDescription
                {
                    Priority = priority,
                    Factory = new ButtonFactory
                    {
                        Caption = caption,
                        Bindings = bindings
                    }
                }
            };
        }

        private static ITaskbarItem MenuButton(int priority, string buttonId)
        {
            // Every menu button gets the Add To caption whatever its id. The style is looked up on
            // each call, so Application.Current has to exist by then, and a missing key or a
            // resource that is not a Style gives null.
            return new TaskbarItem
            {
                Prio2 = new TaskbarItemDescription
                {
                    Priority = priority,
                    Factory = new MenuButtonFactory
                    {
                        Caption = SdkStrings.IDS_ADD_TO,
                        ButtonId = buttonId,
                        ContextMenuStyle = Application.Current.Resources["TaskbarContextMenuStyle"] as Style
                    }
                }
            };
        }

        /// <summary>
        /// The SDK's More button for the id, open while the command can run.
        /// </summary>
        private static ITaskbarItem MoreButton(int priority, string buttonId, string command)
        {
            // The casts need the SDK builder to return a TaskbarItem whose Prio1 factory is a
            // ButtonFactory, or they throw InvalidCastException; any bindings the factory had are
            // replaced by the single Command binding.
            var item = (TaskbarItem)TaskbarItems.BuildCreateMoreTaskbarItem(priority, buttonId);
            ((ButtonFactory)item.Prio1.Factory).Bindings = new Dictionary<DependencyProperty, BindingBase> { { ButtonBase.CommandProperty, new Binding(command) } };
            return item;
        }
    }
}
