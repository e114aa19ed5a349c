using System.ComponentModel.Composition;
using Ellemex.Framework.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Properties;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The hub's page of the library options (MediaHomeOptionTab): the SDK's watched-folder page, marked as
    /// the hub's (MH_FOLDER), with the small-file limits of the scanner (in KB; 0 leaves no file out) that the
    /// page edits. They are read from the library when the page opens or is reset and written on Apply; the hub's
    /// setting that an imported playlist's folder is watched is read when the page opens and written on Apply.
    /// </summary>
    [Export]
    public class MediaHomeOptionsViewModel : LibraryOptionsViewModelBase
    {
        private int smallImageSize;

        private int smallVideoSize;

        private int smallMusicSize;

        public override bool IsMiniHub
        {
            get { return false; }
        }

        public int SmallImageSize
        {
            get { return this.smallImageSize; }
            set { this.SetSize(ref this.smallImageSize, value, nameof(this.SmallImageSize)); }
        }

        public int SmallVideoSize
        {
            get { return this.smallVideoSize; }
            set { this.SetSize(ref this.smallVideoSize, value, nameof(this.SmallVideoSize)); }
        }

        public int SmallMusicSize
        {
            get { return this.smallMusicSize; }
            set { this.SetSize(ref this.smallMusicSize, value, nameof(this.SmallMusicSize)); }
        }

        /// <summary>
        /// The page's check box (which shows the setting each time the page loads).
        /// </summary>
        public bool IsAutoAddImportedPlaylistFolder { get; set; }

        public override void OnActive()
        {
            base.OnActive();
            this.ResetIgnoreSmallFiles();
            this.IsAutoAddImportedPlaylistFolder = Settings.Default.IsAutoAddImportedPlaylistFolder;
        }

        /// <summary>
        /// Puts the small-file limits back to the ones the library holds (the page left an empty size box).
        /// </summary>
        public void ResetIgnoreSmallFiles()
        {
            var library = MediaLibraries.LocalLibrary;
            if (library == null)
            {
                return;
            }

            var settings = library.Invoke(mediaLibrary => mediaLibrary.FileScannerSettings);
            this.SmallImageSize = settings.SmallImageSize;
            this.SmallVideoSize = settings.SmallVideoSize;
            this.SmallMusicSize = settings.SmallMusicSize;
        }

        /// <summary>
        /// Writes changed small-file limits to the library before the watched folders are saved.
        /// </summary>
        protected override void PreferentialSaveSettings()
        {
            Settings.Default.IsAutoAddImportedPlaylistFolder = this.IsAutoAddImportedPlaylistFolder;
            Settings.Default.Save();
            var library = MediaLibraries.LocalLibrary;
            if (library == null)
            {
                return;
            }

            library.Invoke(mediaLibrary =>
            {
                var current = mediaLibrary.FileScannerSettings;
                if (current.SmallImageSize != this.smallImageSize || current.SmallMusicSize != this.smallMusicSize || current.SmallVideoSize != this.smallVideoSize)
                {
                    mediaLibrary.FileScannerSettings = new FileScannerSettings(this.smallImageSize, this.smallMusicSize, this.smallVideoSize, current.IncludeWindowsLibrary);
                }
            });
        }

        private void SetSize(ref int field, int value, string propertyName)
        {
            if (field != value)
            {
                field = value < 0 ? 0 : value;
                this.ReportPropertyChanged(propertyName);
            }
        }
    }
}
