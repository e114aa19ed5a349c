using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Data;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Attributes;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The music of a connected device ("Moveit.DeviceMusicBrowsing"): the device browsing of its audio items.
    /// The new-files and all-files lists keep a selection each; the music detail view saves it on unload
    /// and restores it on load.
    /// </summary>
    [Export]
    [ExportViewModel("Moveit.DeviceMusicBrowsing")]
    public class DeviceMusicBrowsingViewModel : DeviceItemsBrowsingViewModel, IMusicViewModel
    {
        private IList<IUIMediaItem> lastNewFilesSelectedItems = new List<IUIMediaItem>();

        private IList<IUIMediaItem> lastAllFilesSelectedItems = new List<IUIMediaItem>();

        protected override IEnumerable<string> SupportedMediaItemViewModes
        {
            get
            {
                yield return "MediaHub.MediaItemViewMode.DeviceStackView";
                yield return "MediaHub.MediaItemViewMode.DeviceMusicDetailView";
            }
        }

        protected override IEnumerable<MediaKind> MediaKinds
        {
            get
            {
                yield return MediaKind.Audio;
            }
        }

        protected override string ContentType => "ContentType.DeviceMusic";

        /// <summary>
        /// The selection last saved while the new files were shown.
        /// </summary>
        public IList<IUIMediaItem> LastNewFilesSelectedItems
        {
            get { return this.lastNewFilesSelectedItems; }
        }

        /// <summary>
        /// The selection last saved while all files were shown.
        /// </summary>
        public IList<IUIMediaItem> LastAllFilesSelectedItems
        {
            get { return this.lastAllFilesSelectedItems; }
        }

        /// <summary>
        /// Whether the device shown is a cloud storage: its music is not played by a double-click.
        /// </summary>
        public bool IsMusicExistInCloud
        {
            get
            {
                var deviceItem = this.ItemContext as DeviceItemViewModel;
                return deviceItem != null && deviceItem.Device != null && deviceItem.Device.IsCloudDevice;
            }
        }

        /// <summary>
        /// Saves the current selection as the one of the new-files list or of the all-files list.
        /// </summary>
        public void SetMusicFilesSelectedItems(bool isOnlyNewFiles)
        {
            var selection = (this.SelectedItems ?? Enumerable.Empty<IUIMediaItem>()).ToList();
            if (isOnlyNewFiles)
            {
                this.lastNewFilesSelectedItems = selection;
            }
            else
            {
                this.lastAllFilesSelectedItems = selection;
            }
        }

        /// <summary>
        /// Adds the album's group to the selected groups, or takes it out, and selects their items.
        /// </summary>
        public void SetAlbumCoverSelected(bool isSelected, CollectionViewGroup group)
        {
            var groups = this.SelectedGroups.Where(selected => selected != group).ToList();
            if (isSelected && group != null)
            {
                groups.Add(group);
            }

            this.SetSelectedGroups(groups);
        }
    }
}
