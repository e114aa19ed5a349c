/*
 * Holds the media kinds selected for scanning as a list of strings and exposes each kind as a bool
 * property for binding. Each property setter adds or removes its kind string and raises a property
 * change. MediaKindsString turns the list into one comma-separated lowercase value. The three
 * video kinds are also grouped under IsVideoFileScanned, whose setter rewrites all three and
 * raises VideoTypeChange.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ellemex.Framework.Picker.DataModel
{
    public class MediaTypeDataModel : DataModelBase
    {
        private const string mediaKindStringSplitter = ",";

        /// <summary>
        /// Copies the given kinds in their order, duplicates included; a null argument selects the
        /// defaults video, picture and music.
        /// </summary>
        public MediaTypeDataModel(IEnumerable<string> mediaKindsStrings)
        {
            if (mediaKindsStrings != null)
            {
                MediaKindsStrings = new List<string>();
                foreach( string value in mediaKindsStrings )
                {
                    MediaKindsStrings.Add( value );
                }
            }
            else
                MediaKindsStrings= new List<string>{"video" , "picture" , "music"};
        }

        public string MediaKindsString
        {
            // Lowercases every entry and joins them with commas, so ["Video", "picture"] gives
            // "video,picture". The bool properties compare case-sensitively, so that "Video" entry
            // still reads as IsMyVideoScanned false.
            get {
                var values = from k in MediaKindsStrings select k.ToString().ToLowerInvariant();
                string returnString = string.Join(mediaKindStringSplitter, values);
                return returnString;
            }
        }

        private List<string> MediaKindsStrings
        {
            get;
            set;
        }

        /// <summary>
        /// Adds a kind only when it is missing, so selecting it twice adds it once. Remove takes
        /// out only the first match, so a kind passed twice to the constructor stays listed after
        /// one deselection.
        /// </summary>
        private void SetScannedType(string mediaKind, Boolean isSelected)
        {
            if (isSelected && !MediaKindsStrings.Contains(mediaKind))
                MediaKindsStrings.Add(mediaKind);
            else if (!isSelected && MediaKindsStrings.Contains(mediaKind))
                MediaKindsStrings.Remove(mediaKind);
        }

        public Boolean IsMusicScanned
        {

            get 
            {
                return IsMediaKindScanned("music");
            }
            set
            {
                SetScannedType("music", value);
                DoRaisePropertyChanged("IsMusicScanned");
            }
        }

        public Boolean IsPictureScanned
        {
            get 
            {
                return IsMediaKindScanned("picture");
            }
            set
            {
                SetScannedType("picture", value);
                DoRaisePropertyChanged("IsPictureScanned");
            }
        }

        public Boolean IsTVShowScanned
        {
            get 
            {
                return IsMediaKindScanned("video/tvshow");
            }
            set
            {
                SetScannedType("video/tvshow", value);
                DoRaisePropertyChanged("IsTVShowScanned"); 
            }
        }

        public Boolean IsMovieScanned
        {
            get 
            {
                return IsMediaKindScanned("video/movie");
            }
            set
            {
                SetScannedType("video/movie", value);
                DoRaisePropertyChanged("IsMovieScanned"); 
            }
        }

        public Boolean IsMyVideoScanned
        {
            get
            {
                return IsMediaKindScanned("video");
            }
            set
            {
                SetScannedType("video", value);
                DoRaisePropertyChanged("IsMyVideoScanned"); 
            }
        }

        /// <summary>
        /// Exact, case-sensitive match against the list; returns false when the list is null.
        /// </summary>
        private Boolean IsMediaKindScanned(string mediaKind)
        {
            if (MediaKindsStrings != null)
                return MediaKindsStrings.Contains(mediaKind);

             return false;
        }

        public event EventHandler<EventArgs> VideoTypeChange;

        /// <summary>
        /// True when any of the tvshow, movie or generic video kinds is listed. Setting true leaves
        /// only the generic video kind selected, and setting false clears all three. Each inner
        /// setter raises its own property change first, then VideoTypeChange fires, then
        /// IsVideoFileScanned is announced.
        /// </summary>
        public Boolean IsVideoFileScanned
        {
            get 
            {
                return  IsTVShowScanned || IsMovieScanned || IsMyVideoScanned;
            }
            set 
            {
                if (value)
                {
                    IsTVShowScanned = false;
                    IsMovieScanned = false;
                    IsMyVideoScanned = true;

                    EventHandler<EventArgs> vtc = VideoTypeChange;
                    if (vtc != null)
                    {
                        vtc(this, new EventArgs());
                    }
                }
                else
                {
                    IsTVShowScanned = false;
                    IsMovieScanned = false;
                    IsMyVideoScanned = false;

                    EventHandler<EventArgs> vtc = VideoTypeChange;
                    if (vtc != null)
                    {
                        vtc(this, new EventArgs());
                    }
                }
                DoRaisePropertyChanged("IsVideoFileScanned");
            }
        }
    }
}
