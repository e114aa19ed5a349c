namespace Elnolin.Sdk.Helper
{
    using System;
    using System.Globalization;
    using Ellemex.Library;

    /// <summary>
    /// Name of a music group: the album it stands for and the artists of its items. Groups compare
    /// and match by their key (culture-aware, ignoring case); the flags tell whether all items of the
    /// group share one album artist or contributed artist and whether it collects several artists.
    /// </summary>
    public abstract class BaseArtistGroupName : NotifyPropertyChangedImplementation, IComparable
    {
        private string albumArtist;
        private string contributedArtist;
        private string originalAlbum;
        private bool isUnknownArtist;
        private bool isTheSameAlbumArtist = true;
        private bool isTheSameContributedArtist = true;
        private bool variousArtist;

        public string AlbumArtist
        {
            get { return albumArtist; }
            protected set { albumArtist = value; ReportPropertyChanged("AlbumArtist"); }
        }

        public string ContributedArtist
        {
            get { return contributedArtist; }
            protected set { contributedArtist = value; ReportPropertyChanged("ContributedArtist"); }
        }

        public string OriginalAlbum
        {
            get { return originalAlbum; }
            protected set { originalAlbum = value; ReportPropertyChanged("OriginalAlbum"); }
        }

        public bool IsUnknownArtist
        {
            get { return isUnknownArtist; }
            set { isUnknownArtist = value; ReportPropertyChanged("IsUnknownArtist"); }
        }

        public bool IsTheSameAlbumArtist
        {
            get { return isTheSameAlbumArtist; }
            set { isTheSameAlbumArtist = value; ReportPropertyChanged("IsTheSameAlbumArtist"); }
        }

        public bool IsTheSameContributedArtist
        {
            get { return isTheSameContributedArtist; }
            set { isTheSameContributedArtist = value; ReportPropertyChanged("IsTheSameContributedArtist"); }
        }

        public bool VariousArtist
        {
            get { return variousArtist; }
            set { variousArtist = value; ReportPropertyChanged("VariousArtist"); }
        }

        /// <summary>
        /// The text the group is matched and sorted by.
        /// </summary>
        protected abstract string Key { get; }

        /// <summary>
        /// Takes the names of <paramref name="other"/> and starts its flags afresh.
        /// </summary>
        public void UpdateGroupName(BaseArtistGroupName other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            AlbumArtist = other.AlbumArtist;
            ContributedArtist = other.ContributedArtist;
            OriginalAlbum = other.OriginalAlbum;
            IsUnknownArtist = string.IsNullOrEmpty(other.AlbumArtist) && string.IsNullOrEmpty(other.ContributedArtist);
            IsTheSameAlbumArtist = true;
            IsTheSameContributedArtist = true;
        }

        public int CompareTo(object obj)
        {
            var other = obj as BaseArtistGroupName;
            if (other == null)
            {
                return 1;
            }

            return string.Compare(Key ?? string.Empty, other.Key ?? string.Empty, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return obj is BaseArtistGroupName && obj.GetType() == GetType() && CompareTo(obj) == 0;
        }

        public override int GetHashCode()
        {
            return (Key ?? string.Empty).ToUpper(CultureInfo.CurrentCulture).GetHashCode();
        }

        public override string ToString()
        {
            return Key ?? string.Empty;
        }
    }
}
