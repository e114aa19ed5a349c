/*
 * Models a time range of an AVFile as an asset. The MarkIn and MarkOut setters record undo steps
 * and raise change notices for the mark and for Duration. A clip points to its FileAsset and finds
 * its Index by its position in that file's SubClips. Setting IsFavorite adds or removes the clip's
 * GetDataForSave entry in FavoriteHelper, while SetFavoriteInternal and CloneFromXMLFile change
 * only the flag. CloneToXMLFile and CloneFromXMLFile move the marks and the favorite state to and
 * from the serialization SubClip.
 */
using System;
using SelleVan.Assets.Interface;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// A marked range (mark in to mark out) of an audio or video file. The file's inner clip is
    /// the range the user marked on the whole file.
    /// </summary>
    public class SubClip : Asset, IFavorite, IUndoableObject
    {
        private long _markIn;
        private long _markOut;

        internal SubClip(AVFile file, bool isInnerClip)
            : this(file, 0, file == null ? 0 : file.Duration)
        {
            IsInnerClip = isInnerClip;
        }

        internal SubClip(AVFile file, long start, long stop)
            : base(file == null ? null : file.Name, file == null ? MediaTypes.None : file.MediaType)
        {
            // Rejects a negative start or a stop before the start. A stop equal to the start is
            // allowed and gives a Duration of 0.
            if (start < 0 || stop < start)
            {
                throw new ArgumentOutOfRangeException("stop");
            }
            FileAsset = file;
            _markIn = start;
            _markOut = stop;
        }

        /// <summary>
        /// Copies the marks and the inner-clip flag from subClip but attaches the copy to file, so
        /// a copied AVFile gets clips that point at the copy.
        /// </summary>
        internal SubClip(AVFile file, SubClip subClip)
            : base(subClip)
        {
            FileAsset = file;
            _markIn = subClip._markIn;
            _markOut = subClip._markOut;
            IsInnerClip = subClip.IsInnerClip;
        }

        public AVFile FileAsset { get; internal set; }

        public bool IsInnerClip { get; private set; }

        public History UndoHistory { get; set; }

        public int Index
        {
            // Returns -1 when there is no file, or when the file's SubClips does not hold this
            // clip.
            get { return FileAsset == null ? -1 : FileAsset.SubClips.IndexOf(this); }
        }

        public long MarkIn
        {
            get { return _markIn; }
            set
            {
                if (_markIn != value)
                {
                    // Recorded before the assignment so the undo unit keeps the old value.
                    // Duration is notified as well because it is derived from both marks.
                    ObjectUndoUnit.SetProperty(this, "MarkIn", _markIn, value);
                    _markIn = value;
                    NotifyPropertyChanged("MarkIn");
                    NotifyPropertyChanged("Duration");
                }
            }
        }

        public long MarkOut
        {
            get { return _markOut; }
            set
            {
                if (_markOut != value)
                {
                    ObjectUndoUnit.SetProperty(this, "MarkOut", _markOut, value);
                    _markOut = value;
                    NotifyPropertyChanged("MarkOut");
                    NotifyPropertyChanged("Duration");
                }
            }
        }

        public long Duration
        {
            // For example, MarkIn 100 and MarkOut 400 give 300.
            get { return _markOut - _markIn; }
        }

        public override bool IsFavorite
        {
            // _isFavorite is inherited from the Asset hierarchy and is shared with
            // SetFavoriteInternal.
            get { return _isFavorite; }
            set
            {
                if (_isFavorite != value)
                {
                    _isFavorite = value;
                    if (_isFavorite)
                    {
                        // Turning the flag on adds this range to the favorites; turning it off
                        // removes the entry, passing Index along with the data.
                        FavoriteHelper.AddData(GetDataForSave(), false);
                    }
                    else
                    {
                        FavoriteHelper.RemoveData(GetDataForSave(), Index);
                    }
                    NotifyPropertyChanged("IsFavorite");
                }
            }
        }

        /// <summary>
        /// Changes only the flag and its notice and never calls FavoriteHelper; CloneFromXMLFile
        /// uses it so that loading stored state does not touch the favorites store.
        /// </summary>
        public void SetFavoriteInternal(bool isFavorite)
        {
            if (_isFavorite != isFavorite)
            {
                _isFavorite = isFavorite;
                NotifyPropertyChanged("IsFavorite");
            }
        }

        internal void NotifyIndexChanged()
        {
            NotifyPropertyChanged("Index");
        }

        public override FavoriteData GetDataForSave()
        {
            FavoriteData data = new FavoriteData();
            // Anything other than a video file, including a missing file, is saved as audio.
            data.Type = FileAsset != null && FileAsset.MediaType == MediaTypes.Video ? FavoriteType.Video : FavoriteType.Audio;
            data.ID = FileAsset == null ? null : FileAsset.FullName;
            // The inner clip is saved as the file's own entry (IsSubClip false); every other range
            // is saved as a sub-clip.
            data.IsSubClip = !IsInnerClip;
            data.MarkIn = _markIn;
            data.MarkOut = _markOut;
            return data;
        }

        public override object Clone()
        {
            return new SubClip(FileAsset, this);
        }

        internal Serialization.SubClip CloneToXMLFile()
        {
            Serialization.SubClip clip = new Serialization.SubClip();
            clip.Start = _markIn;
            clip.Stop = _markOut;
            clip.IsFavorite = _isFavorite;
            return clip;
        }

        internal void CloneFromXMLFile(Serialization.SubClip xmlClip)
        {
            // Sets the fields directly rather than through the setters, so loading records no undo
            // steps and raises no MarkIn, MarkOut or Duration notices.
            _markIn = xmlClip.Start;
            _markOut = xmlClip.Stop;
            SetFavoriteInternal(xmlClip.IsFavorite);
        }
    }
}
