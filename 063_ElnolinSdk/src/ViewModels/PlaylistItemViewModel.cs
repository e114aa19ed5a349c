/*
 * Pairs a library item view model with the PlaylistFile record that holds its place in a playlist,
 * so Position reads from and writes through that record. Writes go through SetPosition, which
 * hands the record update to LibraryAdapter.Invoke at normal dispatcher priority and raises a
 * change notice. Equality and hashing use the record's PKPlaylistFile key, falling back to
 * reference identity while that key is 0.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using System;
using System.Windows.Threading;

namespace Elnolin.Sdk.ViewModels
{
    public class PlaylistItemViewModel : LibraryItemViewModel, IPlaylistItemWithSetPosition
    {
        # region Members

        private PlaylistFile playlistFile;

        # endregion

        # region Constructors

        /// <summary>
        /// Leaves playlistFile null, so reading Position or PlaylistFile, or calling GetHashCode,
        /// throws until the PlaylistFile setter supplies a record.
        /// </summary>
        public PlaylistItemViewModel()
            : base()
        {
        }

        public PlaylistItemViewModel(PlaylistFile playlistFile, LibraryItemViewModel source)
            : base(source)
        {
            if (playlistFile == null)
            {
                throw new ArgumentNullException("playlistFile");
            }

            this.playlistFile = playlistFile;
        }

        public PlaylistItemViewModel(PlaylistFile playlistFile, File source)
            : base(source)
        {
            if (playlistFile == null)
            {
                throw new ArgumentNullException("playlistFile");
            }

            this.playlistFile = playlistFile;
        }

        # endregion

        # region Public Properties

        public int Position
        {
            get
            {
                return this.PlaylistFile.Position;
            }
            set
            {
                this.SetPosition(value);
            }
        }

        # endregion

        # region Public Methods

        public void SetPosition(int newPosition)
        {
            // Skips equal values, so assigning the current position neither updates the record nor
            // raises a notice.
            if (this.PlaylistFile.Position != newPosition)
            {
                LibraryAdapter.Invoke(() =>
                {
                    this.PlaylistFile.SetPosition(newPosition, true);
                }, DispatcherPriority.Normal);

                this.ReportPropertyChanged("Position");
            }
        }

        # endregion

        # region Public Properties with Report Notification

        public virtual PlaylistFile PlaylistFile
        {
            get
            {
                if (this.playlistFile == null)
                {
                    throw new InvalidOperationException("Need valid mapping");
                }

                return this.playlistFile;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException("Need valid mapping");
                }

                this.playlistFile = value;
                // Position is announced too, because its value is read from the newly assigned
                // record.
                this.ReportPropertyChanged("PlaylistFile", "Position");
            }
        }

		# endregion

		# region IEquatable

		public override bool Equals(object obj)
		{
			return Equals(obj as PlaylistItemViewModel);
		}

		public bool Equals(PlaylistItemViewModel other)
		{
			if (other == null)
			{
				return false;
			}

			// Key 0 means no key is assigned yet, so the item then equals only itself. For
			// example, two distinct items whose keys are both 0 are unequal, while two items whose
			// keys are both 7 are equal.
			if (this.playlistFile.PKPlaylistFile == 0 || other.playlistFile.PKPlaylistFile == 0)
			{
				// At least one of them is a preview
				return ReferenceEquals(this, other);
			}

			return this.playlistFile.PKPlaylistFile == other.playlistFile.PKPlaylistFile;
		}

		public override int GetHashCode()
		{
			// Mirrors Equals: keyed items hash by their key, so items with equal keys get equal
			// hashes.
			if (this.playlistFile.PKPlaylistFile == 0)
			{
				// The PKPlaylistFile is not yet assigned -> take the base implementation
				return base.GetHashCode();
			}
			
			return this.playlistFile.PKPlaylistFile.GetHashCode();
		}
		# endregion
	}
}
