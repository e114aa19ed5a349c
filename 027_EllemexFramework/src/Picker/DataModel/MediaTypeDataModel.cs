using System;
using System.Collections.Generic;
using System.Linq;

namespace Ellemex.Framework.Picker.DataModel
{
    public class MediaTypeDataModel : DataModelBase
    {
        /// <summary>
        /// Comma-separated, lower-case list of the selected media kinds.
        /// </summary>
        public string MediaKindsString
        {
            // Lower-cases the kinds and joins them in list order, e.g. ["Video", "music"] gives
            // "video,music". Duplicates are kept, and an empty list gives an empty string.
            get
            {
                IEnumerable<string> keywords = MediaKindsStrings.Select((k) => k.ToString().ToLowerInvariant());

                return string.Join(mediaKindStringSplitter, keywords);
            }
        }

        const string mediaKindStringSplitter = ",";

        /// <summary>
        /// Initializes a new instance of the MediaTypeDataModel.
        /// </summary>
        /// <param name="mediaKindsStrings">A list of media kinds that is already selected.</param>
        public MediaTypeDataModel(IEnumerable<string> mediaKindsStrings)
        {
            // Null means no saved choice and selects every kind, while an empty list selects none.
            // Entries are copied verbatim, so their casing must match the lower-case keys the
            // properties compare against case-sensitively.
            if (mediaKindsStrings != null)
            {
                MediaKindsStrings = new List<string>();
                foreach (string keyword in mediaKindsStrings)
                {
                    MediaKindsStrings.Add(keyword);
                }
            }
            else
            {
                MediaKindsStrings = new List<string> { "video", "picture", "music" };
            }
        }

        /// <summary>
        /// Logical MediaKindsStrings, could be reset when the item checked status changed. used to composite the MediaKindsString when returning value.
        /// </summary>
        List<string> MediaKindsStrings { get; set; }

        /// <summary>
        /// Adds at most one entry per kind, but Remove drops only the first match, so a duplicate
        /// passed to the constructor keeps the kind selected.
        /// </summary>
        void SetScannedType(string mediaKind, bool isSelected)
        {
            if (isSelected && !MediaKindsStrings.Contains(mediaKind))
            {
                MediaKindsStrings.Add(mediaKind);
            }
            else if (!isSelected && MediaKindsStrings.Contains(mediaKind))
            {
                MediaKindsStrings.Remove(mediaKind);
            }
        }

        #region selections

        /// <summary>
        /// Determines whether music file types are scanned (selected).
        /// </summary>
        public bool IsMusicScanned
        {
            get { return IsMediaKindScanned("music"); }
            // PropertyChanged is raised on every set, even when the selection did not change; the
            // other selection setters behave the same way.
            set
            {
                SetScannedType("music", value);
                DoRaisePropertyChanged("IsMusicScanned");
            }
        }

        /// <summary>
        /// Determines whether picture file types are scanned (selected).
        /// </summary>
        public bool IsPictureScanned
        {
            get { return IsMediaKindScanned("picture"); }
            set
            {
                SetScannedType("picture", value);
                DoRaisePropertyChanged("IsPictureScanned");
            }
        }

        /// <summary>
        /// Determines whether TVShow file types are scanned (selected).
        /// </summary>
        public bool IsTVShowScanned
        {
            get { return IsMediaKindScanned("video/tvshow"); }
			set
			{
				SetScannedType("video/tvshow", value);
                DoRaisePropertyChanged("IsTVShowScanned");
			}
        }

        /// <summary>
        /// Determines whether Movie file types are scanned (selected).
        /// </summary>
        public bool IsMovieScanned
        {
            get { return IsMediaKindScanned("video/movie"); }
			set
			{
				SetScannedType("video/movie", value);
                DoRaisePropertyChanged("IsMovieScanned");
			}
        }

        /// <summary>
        /// Determines whether MyVideo file types are scanned (selected).
        /// </summary>
        public bool IsMyVideoScanned
        {
            get { return IsMediaKindScanned("video"); }
			set
			{
				SetScannedType("video", value);
                DoRaisePropertyChanged("IsMyVideoScanned");
			}
        }

        /// <summary>
        /// This is an exact, case-sensitive match, so "video" and "video/movie" are counted
        /// independently.
        /// </summary>
        bool IsMediaKindScanned(string scannedMediaKind)
        {
            return MediaKindsStrings != null && MediaKindsStrings.Contains(scannedMediaKind);
        }

        #endregion

        #region expanded
        /// <summary>
        /// Event raised when one of the video type changed
        /// </summary>
        public event EventHandler<EventArgs> VideoTypeChange;

        /// <summary>
        /// Determines whether any video file type is scanned (selected).
        /// </summary>
        public bool IsVideoFileScanned
        {
            get
            {
                return IsTVShowScanned || IsMovieScanned || IsMyVideoScanned;
            }
            // Setting true always narrows video to the generic "video" kind: with TV shows and
            // movies both on, the list ends up holding only "video". Each inner setter raises its
            // own PropertyChanged, then VideoTypeChange fires, and IsVideoFileScanned is raised
            // last.
            set
            {
                if (value)
                {
                    IsTVShowScanned = false;
                    IsMovieScanned = false;
                    IsMyVideoScanned = true;
                    //To inform children that, its status has changed.
                    if (VideoTypeChange != null)
                    {
                        VideoTypeChange(this, new EventArgs());
                    }
                }
                else
                {
                    IsTVShowScanned = false;
                    IsMovieScanned = false;
                    IsMyVideoScanned = false;
                    if (VideoTypeChange != null)
                    {
                        VideoTypeChange(this, new EventArgs());
                    }
                }
                DoRaisePropertyChanged("IsVideoFileScanned");
            }
        }
        #endregion
    }
}
