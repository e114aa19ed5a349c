/*
 * Runs the import-settings step for copying media from a connected device into the local library,
 * with a base class and concrete variants for music and for photo albums. CanImport is the entry
 * point. It records whether the device can be written, then calls Initialize to build the
 * video-type view and the list of playlist-name choices, and loads the device's stored
 * ImportingSetting. It then returns at once for video-shuffle Wi-Fi devices or a saved
 * auto-import, or shows a modal dialog bound to this object. ImportCommand sets a shared result
 * flag and closes the dialog, after which CanImport writes the choices back through SaveSetting
 * and, if asked, creates the playlist or album and keeps its key in PlaylistKey.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Ellemex.DeviceManagerLibrary;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.License;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Dialogs;
using Elnolin.Helper;
using Elnolin.Resources;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk;
using static Elnolin.Resources.Strings;
using DescriptionAttribute = Elnolin.Sdk.Helper.LocalizableDescriptionAttribute;

namespace Elnolin.ViewModels
{
    #region DeviceImportViewModel
    /// <summary>
    /// Holds the bound state of one import session; subclasses decide which media kinds apply,
    /// which ImportingSetting slot is read and written, and what kind of collection CreatePlaylist
    /// makes.
    /// </summary>
    public abstract class DeviceImportViewModel : ViewModelBase
    {
        #region enum
        /// <summary>
        /// Initialize shows these members through their Description resource keys, and the chosen
        /// member's name is what is stored in ImportingSetting.VideoMediaTypeValue and parsed back
        /// later, so renaming a member makes saved settings fall back to the first item.
        /// </summary>
        public enum VideoMediaType
        {
            [Description("IDS_ITUNES_MY_VIDEOS")]
            MyVideos = 0,

            [Description("IDS_IMPORT_SETTINGS_MEDIATYPE_MOVIES")]
            Movies,

            [Description("IDS_IMPORT_SETTINGS_MEDIATYPE_TVSHOWS")]
            TVShows,
        }
        #endregion enum

        #region data
        /// <summary>
        /// Filled by Initialize, first with formatter entries and then with existing library
        /// playlists, and searched in order by the PlaylistName setter.
        /// </summary>
        private ObservableCollection<PlaylistNameItem> playlistNames = new ObservableCollection<PlaylistNameItem>();
        /// <summary>
        /// Set to true only by ImportCommand, just before it closes the dialog; CanImport reads it
        /// after ShowDialog returns to tell Import apart from any other way of closing.
        /// </summary>
        private bool result;
        /// <summary>
        /// Holds the dialog only while it is open; the Closed handler sets it back to null, which
        /// is why Import and Cancel close it through a null-conditional call.
        /// </summary>
        private Window dialog;
        #endregion data

        #region bind
        private DeviceItem device;
        protected bool addToPlaylist;
        private string videoMediaTypeValue;
        protected string playlistName;
        /// <summary>
        /// An explicit folder chosen by the user or restored from auto-import settings; while it is
        /// empty, DestinationFolder computes a path from TargetFolder and the playlist name
        /// instead.
        /// </summary>
        protected string destinationFolder;
        /// <summary>
        /// Set by CanImport from the main window's current content type; IsVideoType also applies a
        /// license check before exposing it.
        /// </summary>
        private bool isVideoType;
        /// <summary>
        /// Switches TrimmedDestinationFolder between the full path and its shortened
        /// root-plus-last-folder form.
        /// </summary>
        private bool isDestinationFolderTrimmed;
        #endregion bind

        #region properties
        #region abstract properties
        public abstract ICollection<Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind> MediaKinds { get; }
        public abstract string AddToPlaylistCheckBoxCaption { get; }
        public abstract PlaylistType PlaylistType { get; }
        /// <summary>
        /// Called once inside Initialize and again by CanImport; the base class reads
        /// VideoMediaTypeValue, AutoImport and the other flags from the returned object, so it has
        /// to be non-null.
        /// </summary>
        protected abstract ImportingSetting LoadSetting(DeviceItem deviceItem);
        protected abstract void SaveSetting(DeviceItem deviceItem, ImportingSetting setting);
        protected abstract string GeneratePlaylistName(string namePrefix);
        /// <summary>
        /// Called after a successful dialog or a saved auto-import when AddToPlaylist is on; it
        /// uses the current PlaylistName, and its result is stored in PlaylistKey.
        /// </summary>
        public abstract long CreatePlaylist();
        #endregion abstract properties

        protected DeviceItem Device
        {
            get { return device; }
        }

        protected Window Dialog
        {
            get { return dialog; }
        }

        protected bool Result
        {
            get { return result; }
            set { result = value; }
        }

        protected ObservableCollection<PlaylistNameItem> PlaylistNames
        {
            get { return playlistNames; }
        }

        /// <summary>
        /// GetDefaultView hands back the same default view for the same collection, so the
        /// current-item moves made here and in Initialize are the ones the bound list control
        /// shows.
        /// </summary>
        public ICollectionView PlaylistNamesCollectionView
        {
            get { return CollectionViewSource.GetDefaultView(playlistNames); }
        }

        public bool AddToPlaylist
        {
            get { return this.addToPlaylist; }
            set
            {
                if (this.addToPlaylist != value)
                {
                    this.addToPlaylist = value;
                    this.ReportPropertyChanged(nameof(AddToPlaylist));
                }
            }
        }

        /// <summary>
        /// Created once per instance by Initialize from the enum; changes to its current item reach
        /// videoMediaTypeValue through VideoMediaTypeView_CurrentChanged.
        /// </summary>
        public ICollectionView VideoMediaTypeView { get; private set; }

        public string VideoMediaTypeValue
        {
            get { return this.videoMediaTypeValue; }
            set
            {
                if (this.videoMediaTypeValue != value)
                {
                    this.videoMediaTypeValue = value;
                    this.ReportPropertyChanged("VideoMediaTypeValue");
                }
            }
        }

        public string PlaylistName
        {
            get { return this.playlistName; }
            set
            {
                if (this.playlistName != value)
                {
                    this.playlistName = value;
                    this.ReportPropertyChanged(nameof(PlaylistName));

                    // Selects the first list entry whose Value starts with the new name, ignoring
                    // case; for example "hol" matches a Value of "Holiday 2" but not "My Holiday".
                    // A null or empty name, or no match, leaves the current selection as it was.
                    PlaylistNameItem match = string.IsNullOrEmpty(this.playlistName)
                        ? null
                        : this.playlistNames
                            .Where(item => item.Value.IndexOf(this.playlistName, StringComparison.OrdinalIgnoreCase) == 0)
                            .FirstOrDefault();

                    if (match != null)
                    {
                        this.PlaylistNamesCollectionView.MoveCurrentTo(match);
                    }
                }
            }
        }

        public long PlaylistKey { get; set; }

        public bool AutoImport { get; set; }

        public bool ImportNewOrAll { get; private set; }

        public bool IsMoreOptionExpanded { get; set; }

        protected string TargetFolder { get; set; }

        [PropertyDependency(nameof(AddToPlaylist), nameof(PlaylistName), "VideoMediaTypeValue")]
        public virtual string DestinationFolder
        {
            get
            {
                // Resolution order: an explicit folder wins; otherwise TargetFolder when not
                // adding to a playlist or when no name is given; otherwise TargetFolder plus a
                // folder named after the playlist. Example: TargetFolder "C:\Music" with playlist
                // "Trip" gives "C:\Music\Trip". Once a non-empty folder has been set, later
                // playlist-name changes no longer affect the result.
                if (!string.IsNullOrEmpty(this.destinationFolder))
                {
                    return this.destinationFolder;
                }

                if (!this.addToPlaylist || string.IsNullOrEmpty(this.playlistName))
                {
                    return this.TargetFolder;
                }

                // GetValidFolderName turns the playlist name into a folder name before it is
                // appended.
                string path = Path.Combine(this.TargetFolder, MediaTransferHelper.GetValidFolderName(this.playlistName));
                // The 255-character cap counts the whole path, so a long name is cut wherever the
                // limit falls, possibly in the middle of the folder name.
                if (path.Length > 255)
                {
                    path = path.Substring(0, 255);
                }

                return path;
            }
            set
            {
                if (this.destinationFolder != value)
                {
                    this.destinationFolder = value;
                    this.ReportPropertyChanged(nameof(DestinationFolder));
                }
            }
        }

        public bool IsVideoType
        {
            get
            {
                // True only when the content-type flag is set and the license limitation check
                // also returns true.
                return this.isVideoType && LicenseHelper.GetLimitation(LicenseLimitationId.BURN_PRODUCT_CLASS, GetLimitation_Flag.AFS_MODE);
            }
        }

        public bool IsDestinationFolderTrimmed
        {
            get
            {
                return this.isDestinationFolderTrimmed;
            }
            set
            {
                if (this.isDestinationFolderTrimmed != value)
                {
                    this.isDestinationFolderTrimmed = value;
                    this.ReportPropertyChanged(nameof(IsDestinationFolderTrimmed));
                }
            }
        }

        [PropertyDependency(nameof(DestinationFolder), nameof(IsDestinationFolderTrimmed))]
        public string TrimmedDestinationFolder
        {
            get
            {
                string path = this.DestinationFolder;
                if (string.IsNullOrEmpty(path) || !this.isDestinationFolderTrimmed)
                {
                    return path;
                }

                // Keeps the root and the last folder name and replaces the middle with "...".
                // Example: "C:\A\B\C" has length 8 and root "C:\". The search starts at index 6
                // and scans back 5 characters, finding the separator at 6, so the result is
                // "C:\...\C". Starting at length-2 skips a trailing separator: "C:\A\B\" becomes
                // "C:\...\B\".
                string root = Path.GetPathRoot(path);
                int separatorStart = path.LastIndexOfAny(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, path.Length - 2, path.Length - root.Length);
                string trimmedName = separatorStart >= 0 ? path.Substring(separatorStart) : string.Empty;

                return root + "..." + trimmedName;
            }
        }
        #endregion properties

        /// <summary>
        /// False for Apple Wi-Fi devices even when the device itself reports that it can be
        /// written.
        /// </summary>
        public bool CanWrite { get; private set; }

        public bool DeleteSource { get; set; }

        #region methods
        #region AddPlaylistNameFormatter
        /// <summary>
        /// Add format label + function to generate playlistName
        /// For example just pass
        /// AddPlaylistNameFormatter("ImageImportDialog_playlistName_device_name", () => { return NameProvider.GetDeviceName(); });
        /// </summary>
        protected void AddPlaylistNameFormatter(string label, Func<string> formatter)
        {
            // Entries keep their insertion order; Initialize passes a null formatter for the
            // empty-label entry and for existing playlist names, which carry only their label.
            this.playlistNames.Add(new PlaylistNameItem(label, formatter));
        }
        #endregion AddPlaylistNameFormatter

        #region Initialize
        /// <summary>
        /// Initialize, We had default, Device_Name, Date, Device_Name and Date formatter and copy formatter from playlist name later.
        /// Call it in CanImport function to init view
        /// </summary>
        protected virtual void Initialize(DeviceItem deviceItem)
        {
            device = deviceItem;
            // Only the first media kind is used, so the photo-and-video variant resolves the Photo
            // target path.
            this.TargetFolder = MediaTransferHelper.GetImportTargetPath(this.MediaKinds.FirstOrDefault());
            var setting = this.LoadSetting(deviceItem);

            VideoMediaType videoMediaTypeTemp = VideoMediaType.MyVideos;
            // A saved member name that parses selects that member, or the first item if the view
            // lacks it; a missing or unparsable value selects the first item, MyVideos. The view
            // is built only once, so repeated calls reuse the same view object.
            if (Enum.TryParse(setting.VideoMediaTypeValue, out videoMediaTypeTemp))
            {
                if (this.VideoMediaTypeView == null)
                {
                    this.VideoMediaTypeView = typeof(VideoMediaType).CreateViewFromEnum();
                }

                this.VideoMediaTypeView?.MoveCurrentToItemOrFirst(videoMediaTypeTemp);
            }
            else
            {
                if (this.VideoMediaTypeView == null)
                {
                    this.VideoMediaTypeView = typeof(VideoMediaType).CreateViewFromEnum();
                }

                this.VideoMediaTypeView?.MoveCurrentToFirst();
            }

            // Raised unconditionally because the view may have just been created and the bindings
            // must pick up the new object.
            this.ReportPropertyChanged(nameof(this.VideoMediaTypeView));

            if (this.VideoMediaTypeView != null)
            {
                // Removing the handler before adding it keeps repeated Initialize calls on one
                // instance from attaching it twice.
                this.VideoMediaTypeView.CurrentChanged -= this.VideoMediaTypeView_CurrentChanged;
                this.VideoMediaTypeView.CurrentChanged += this.VideoMediaTypeView_CurrentChanged;
            }

            // Stores the enum member name, for example "Movies", which is the form saved back into
            // the settings.
            this.VideoMediaTypeValue = this.VideoMediaTypeView.CurrentItem.ToString();
            // The default name is generated once here and captured, whereas the date formatters
            // call DateTime.Now each time they run.
            var defaultName = this.GeneratePlaylistName(string.Empty);
            // These four formatter entries always come before the library playlists, so they win
            // the first-match search in the PlaylistName setter.
            this.AddPlaylistNameFormatter(IDS_OPTIONDLG_IMPORT_DEFAULT, () => { return defaultName; });
            this.AddPlaylistNameFormatter(IDS_OPTIONDLG_IMPORT_DEVICE_NAME, () => { return deviceItem.Name; });
            this.AddPlaylistNameFormatter(IDS_OPTIONDLG_IMPORT_DATE, () => { return DateTime.Now.ToShortDateString(); });
            this.AddPlaylistNameFormatter(IDS_OPTIONDLG_IMPORT_DEVICE_NAME_AND_DATE, () => { return deviceItem.Name + " " + DateTime.Now.ToShortDateString(); });

            // Runs the query through LocalLibrary.Invoke at Normal dispatcher priority, keeping
            // only playlists whose TypeAsNumber equals this subclass's PlaylistType, sorted by
            // name.
            var playlists = MediaLibraries.LocalLibrary.Invoke(mediaLibrary => mediaLibrary.Entities.Playlist.Where(item => item.TypeAsNumber == (int)this.PlaylistType).OrderBy(item => item.Name).ToList(), DispatcherPriority.Normal);
            if (!playlists.IsNullOrEmpty())
            {
                // The empty-label entry is added only when at least one playlist exists, and it
                // sits between the formatters and the playlist names.
                this.AddPlaylistNameFormatter(string.Empty, null);
                // This snapshot is taken before the loop, so only names exactly equal,
                // case-sensitively, to an earlier entry are skipped; library playlists that share
                // a name each get their own entry.
                IEnumerable<string> nameFormats = this.playlistNames.Select(item => item.Value).ToList();
                foreach (var playlist in playlists)
                {
                    if (!nameFormats.Any(name => name == playlist.Name))
                    {
                        this.AddPlaylistNameFormatter(playlist.Name, null);
                    }
                }
            }

            // Position -1 leaves nothing selected until a PlaylistName change moves the selection.
            this.PlaylistNamesCollectionView.MoveCurrentToPosition(-1);
        }

        public virtual void VideoMediaTypeView_CurrentChanged(object sender, EventArgs e)
        {
            // Writes the field directly, so no VideoMediaTypeValue notification is raised; only
            // DestinationFolder is re-announced so bindings re-read the folder.
            this.videoMediaTypeValue = this.VideoMediaTypeView.CurrentItem.ToString();
            this.ReportPropertyChanged(nameof(DestinationFolder));
        }
        #endregion Initialize

        #region CanImport
        /// <summary>
        /// Returns true when the import should go ahead and false when it should not. The outcome
        /// follows one of three paths: a video-shuffle Wi-Fi device, a stored auto-import, or the
        /// interactive dialog.
        /// </summary>
        public virtual bool CanImport(DeviceItem deviceItem, bool autoImport, bool importNewOrAll)
        {
            if (deviceItem == null)
            {
                throw new ArgumentNullException("deviceItem");
            }

            var wifiDevice = deviceItem as WifiDeviceItem;
            this.CanWrite = deviceItem.CanWrite && (wifiDevice == null || !wifiDevice.IsApple);
            // Initialize runs before this second LoadSetting call; the object loaded here is the
            // one changed and passed to SaveSetting.
            this.Initialize(deviceItem);

            var setting = this.LoadSetting(deviceItem);

            // Video-shuffle devices skip the dialog and get a generated name from the manager
            // matching the first media kind: Audio uses the playlist manager, Photo the image
            // album manager, and any other kind the video album manager. No playlist is created on
            // this path, so PlaylistKey keeps its current value.
            if (wifiDevice != null && wifiDevice.IsVideoShuffle)
            {
                Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind mediaKind = this.MediaKinds.FirstOrDefault();
                if (mediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Audio)
                {
                    this.PlaylistName = PlaylistManager.GeneratePlaylistName(null, IDS_ELLEMEX_VIDEOSHUFFLE, true);
                }
                else if (mediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Photo)
                {
                    var viewModel = CompositionHelper.Default.Container.GetExportedValue<ImageAlbumManagerViewModel>();
                    this.PlaylistName = viewModel.GenerateNewAlbumName(IDS_ELLEMEX_VIDEOSHUFFLE, true);
                }
                else
                {
                    var viewModel = CompositionHelper.Default.Container.GetExportedValue<VideoAlbumManagerViewModel>();
                    this.PlaylistName = viewModel.GenerateNewAlbumName(IDS_ELLEMEX_VIDEOSHUFFLE, true);
                }

                this.AddToPlaylist = true;
                this.DeleteSource = setting.DeleteSource;
                return true;
            }
            else if (setting.AutoImport)
            {
                // Restores the saved name and path; setting DestinationFolder makes that path the
                // explicit folder, so the playlist name no longer changes it.
                this.PlaylistName = setting.AutoImportPlaylistName;
                this.DestinationFolder = setting.AutoImportPath;
                this.AddToPlaylist = setting.AddToPlaylist;
                this.DeleteSource = setting.DeleteSource;
                if (this.AddToPlaylist)
                {
                    this.PlaylistKey = this.CreatePlaylist();
                }

                return true;
            }

            // When the caller asks for auto-import but none is saved, this block is skipped and
            // the method returns false without showing anything.
            if (!autoImport)
            {
                this.AddToPlaylist = setting.AddToPlaylist;
                this.IsMoreOptionExpanded = setting.IsMoreOptionExpanded;
                this.DeleteSource = setting.DeleteSource;
                this.videoMediaTypeValue = setting.VideoMediaTypeValue;
                this.ImportNewOrAll = importNewOrAll;
                // Seeds the name from the device name and first media kind through the setter,
                // which may also select a matching list entry.
                this.PlaylistName = MediaTransferHelper.GetImportCollectionName(deviceItem.Name, this.MediaKinds.FirstOrDefault());

                var mainViewModel = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();
                // The current content type must be exactly "ContentType.DeviceVideo"; any other
                // value, or a missing view model, clears the flag.
                if (mainViewModel != null && mainViewModel.CurrentContentViewModel != null && mainViewModel.CurrentContentViewModel.CurrentContentType == "ContentType.DeviceVideo")
                {
                    this.isVideoType = true;
                }
                else
                {
                    this.isVideoType = false;
                }

                IElementHost host = RegisterElementHelper.FindElement("MainWindow") as IElementHost;
                // A half-transparent black overlay is placed over the main window while the dialog
                // is open and removed in the Closed handler; if no host is found, no overlay is
                // shown.
                FrameworkElement mark = new Border() { Opacity = .5d, Background = Brushes.Black };
                host?.AddElement(mark);

                this.dialog = new DeviceImportSettingsDialog
                {
                    DataContext = this,
                    Owner = App.Current.MainWindow,
                };
                this.dialog.Closed += (sender, e) =>
                {
                    host?.RemoveElement(mark);
                    this.dialog = null;
                };
                // ShowDialog blocks until the dialog closes, so result already reflects Import or
                // Cancel on the next line.
                this.dialog.ShowDialog();

                if (result)
                {
                    setting.AddToPlaylist = this.AddToPlaylist;
                    setting.IsMoreOptionExpanded = this.IsMoreOptionExpanded;
                    setting.DeleteSource = this.DeleteSource;
                    setting.VideoMediaTypeValue = this.videoMediaTypeValue;
                    // The auto-import fields are written only when AutoImport is on; once saved,
                    // later calls take the setting.AutoImport branch above and skip the dialog.
                    if (this.AutoImport)
                    {
                        setting.AutoImport = this.AutoImport;
                        setting.AutoImportPlaylistName = this.PlaylistName;
                        setting.AutoImportPath = this.DestinationFolder;
                    }

                    // Settings are saved before the playlist is created, so a failing
                    // CreatePlaylist does not undo the saved choices.
                    this.SaveSetting(deviceItem, setting);

                    if (this.AddToPlaylist)
                    {
                        this.PlaylistKey = this.CreatePlaylist();
                    }

                    return true;
                }
            }

            return false;
        }
        #endregion CanImport

        #region ImportCommand
        public virtual ICommand ImportCommand
        {
            get
            {
                // A new command object is built on each get. Import is enabled when the
                // destination folder is non-empty and, if AddToPlaylist is on, the name is not
                // null or whitespace; for example, a name of "  " disables it.
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => !string.IsNullOrEmpty(this.DestinationFolder) && (!this.AddToPlaylist || (this.PlaylistName != null && !string.IsNullOrEmpty(this.PlaylistName.Trim()))),
                    ExecuteCallback = (a) =>
                    {
                        // result must be set before Close, because Close ends ShowDialog and
                        // CanImport reads the flag right after.
                        result = true;
                        this.dialog?.Close();
                    }
                };
            }
        }
        #endregion ImportCommand

        #region CancelCommand
        public ICommand CancelCommand
        {
            get
            {
                // Closing without Import leaves result as it was, so CanImport returns false after
                // a first dialog.
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => true,
                    ExecuteCallback = (a) => { this.dialog?.Close(); }
                };
            }
        }
        #endregion CancelCommand

        #region SelectFolderCommand
        public ICommand SelectFolderCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => true,
                    ExecuteCallback = (a) =>
                    {
                        // Starts the browser at the current destination if that folder exists on
                        // disk, otherwise at TargetFolder.
                        string customFolder = !string.IsNullOrEmpty(this.DestinationFolder) && Directory.Exists(this.DestinationFolder) ? this.DestinationFolder : this.TargetFolder;
                        FolderBrowserDialog dialog = new FolderBrowserDialog { SelectedPath = customFolder };
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            // The chosen path becomes the explicit destination, which from then on
                            // overrides the path derived from the playlist name.
                            this.DestinationFolder = dialog.SelectedPath;
                        }
                    }
                };
            }
        }
        #endregion SelectFolderCommand
        #endregion methods
    }
    #endregion DeviceImportViewModel

    #region DeviceImportMusicViewModel
    /// <summary>
    /// Exported under the default contract and two named contracts; NonShared gives each request a
    /// new instance, so the name list and result start empty.
    /// </summary>
    [Export(typeof(DeviceImportViewModel))]
    [Export("Moveit.DeviceMusicBrowsing", typeof(DeviceImportViewModel))]
    [Export("Moveit.DeviceMusicPlayback", typeof(DeviceImportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceImportMusicViewModel : DeviceImportViewModel
    {
        #region property
        public override ICollection<Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind> MediaKinds
        {
            get { return new[] { Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Audio }; }
        }

        public override string AddToPlaylistCheckBoxCaption
        {
            get { return IDS_IMPORT_SETTINGS_PLAYLIST_CHECK_BOX; }
        }

        public override PlaylistType PlaylistType
        {
            get { return PlaylistType.Playlist; }
        }
        #endregion property

        #region override
        protected override ImportingSetting LoadSetting(DeviceItem deviceItem)
        {
            return DeviceSettingsViewModel.LoadDeviceSettings(deviceItem).ImportingMusicSetting;
        }

        /// <summary>
        /// Reloads the full device settings and replaces only the music slot before saving, so the
        /// other slots keep their stored values.
        /// </summary>
        protected override void SaveSetting(DeviceItem deviceItem, ImportingSetting setting)
        {
            var allSettings = DeviceSettingsViewModel.LoadDeviceSettings(deviceItem);

            allSettings.ImportingMusicSetting = setting;

            DeviceSettingsViewModel.SaveDeviceSettings(allSettings);
        }

        protected override string GeneratePlaylistName(string namePrefix)
        {
            var isDefault = string.IsNullOrEmpty(namePrefix);
            var mainView = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>();
            // An empty prefix means the default name: its prefix is the sample-playlist string
            // while the demo wizard is shown, and the generic playlist prefix otherwise.
            // Initialize always passes string.Empty.
            return PlaylistManager.GeneratePlaylistName(null, isDefault ? (mainView != null && mainView.IsShowDemoWizard ? IDS_SAMPLE_PLAYLIST : IDS_GENERIC_PLAYLIST_PREFIX) : namePrefix, isDefault);
        }
        #endregion override

        #region method
        public override long CreatePlaylist()
        {
            var viewModel = CompositionHelper.Default.Container.GetExportedValue<PlaylistManager>();
            return viewModel.CreatePlaylistWithName(this.PlaylistName);
        }
        #endregion method
    }
    #endregion DeviceImportMusicViewModel

    #region DeviceImportPhotoAndVideoViewModel
    /// <summary>
    /// Not exported itself. MediaKinds lists Photo first, so every FirstOrDefault check here and in
    /// the base class resolves to Photo and to the image album manager.
    /// </summary>
    public class DeviceImportPhotoAndVideoViewModel : DeviceImportViewModel
    {
        #region property
        public override ICollection<Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind> MediaKinds
        {
            get { return new[] { Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Photo, Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Video }; }
        }

        public override string AddToPlaylistCheckBoxCaption
        {
            get
            {
                // The watch-list caption is used only when PlaylistType is WatchList or
                // WatchedList; with the Album type returned here, the album caption is used.
                if (this.PlaylistType == PlaylistType.WatchList || this.PlaylistType == PlaylistType.WatchedList)
                {
                    return IDS_IMPORT_SETTINGS_WATCHLIST_CHECK_BOX;
                }

                return IDS_IMPORT_SETTINGS_ALBUM_CHECK_BOX;
            }
        }

        public override PlaylistType PlaylistType
        {
            get { return PlaylistType.Album; }
        }
        #endregion property

        #region override
        protected override ImportingSetting LoadSetting(DeviceItem deviceItem)
        {
            return DeviceSettingsViewModel.LoadDeviceSettings(deviceItem).ImportingPhotoSetting;
        }

        protected override void SaveSetting(DeviceItem deviceItem, ImportingSetting setting)
        {
        }

        protected override string GeneratePlaylistName(string namePrefix)
        {
            var isDefault = string.IsNullOrEmpty(namePrefix);
            AlbumManagerViewModel viewModel;
            // Picks the manager by the first media kind: Photo uses the image album manager and
            // any other kind the video album manager.
            if (this.MediaKinds.FirstOrDefault() != Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Photo)
            {
                viewModel = CompositionHelper.Default.Container.GetExportedValue<VideoAlbumManagerViewModel>();
            }
            else
            {
                viewModel = CompositionHelper.Default.Container.GetExportedValue<ImageAlbumManagerViewModel>();
            }

            // The default album prefix is IDS_ALBUM; a non-empty prefix is passed through with
            // isDefault false.
            return viewModel.GenerateNewAlbumName(isDefault ? Elnolin.Sdk.Resources.Strings.IDS_ALBUM : namePrefix, isDefault);
        }
        #endregion override

        #region method
        public override long CreatePlaylist()
        {
            AlbumManagerViewModel viewModel;
            if (this.MediaKinds.FirstOrDefault() != Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Photo)
            {
                viewModel = CompositionHelper.Default.Container.GetExportedValue<VideoAlbumManagerViewModel>();
            }
            else
            {
                viewModel = CompositionHelper.Default.Container.GetExportedValue<ImageAlbumManagerViewModel>();
            }

            return viewModel.CreateAlbumWithName(this.PlaylistName);
        }

        public override void VideoMediaTypeView_CurrentChanged(object sender, EventArgs e)
        {
            base.VideoMediaTypeView_CurrentChanged(sender, e);
        }
        #endregion method
    }
    #endregion DeviceImportPhotoAndVideoViewModel

    #region DeviceImportPhotoViewModel
    /// <summary>
    /// Registered under the default contract and three named contracts, including the
    /// video-playback one, and narrows the media kinds to Photo only.
    /// </summary>
    [Export(typeof(DeviceImportViewModel))]
    [Export("Moveit.DeviceImageBrowsing", typeof(DeviceImportViewModel))]
    [Export("Moveit.DeviceVideoPlayback", typeof(DeviceImportViewModel))]
    [Export("Moveit.DeviceImageEdit", typeof(DeviceImportViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceImportPhotoViewModel : DeviceImportPhotoAndVideoViewModel
    {
        #region property
        public override ICollection<Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind> MediaKinds
        {
            get { return new[] { Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Photo }; }
        }
        #endregion property

        #region Command
        public override ICommand ImportCommand
        {
            get
            {
                return base.ImportCommand;
            }
        }
        #endregion Command

        #region override
        protected override ImportingSetting LoadSetting(DeviceItem deviceItem)
        {
            return DeviceSettingsViewModel.LoadDeviceSettings(deviceItem).ImportingPhotoSetting;
        }

        /// <summary>
        /// Same load, replace and save pattern as the music variant, but for the photo slot.
        /// </summary>
        protected override void SaveSetting(DeviceItem deviceItem, ImportingSetting setting)
        {
            var allSettings = DeviceSettingsViewModel.LoadDeviceSettings(deviceItem);

            allSettings.ImportingPhotoSetting = setting;

            DeviceSettingsViewModel.SaveDeviceSettings(allSettings);
        }

        public override PlaylistType PlaylistType
        {
            // Initialize lists only library playlists of this PictureAlbum type as name choices.
            get { return PlaylistType.PictureAlbum; }
        }

        public override long CreatePlaylist()
        {
            // Always uses the image album manager and returns the new album's key, which CanImport
            // stores in PlaylistKey.
            var viewModel = CompositionHelper.Default.Container.GetExportedValue<ImageAlbumManagerViewModel>();
            return viewModel.CreateAlbumWithName(this.PlaylistName);
        }
        #endregion override
    }
    #endregion DeviceImportPhotoViewModel
}
