using System;
using System.Collections.Generic;
using System.Linq;
using SelleVan.Utilities.UndoRedo;
using SelleVan.Common;
using MotionTracker.MTResources;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// Base class for audio and video.
    /// </summary>
    public abstract class AVFile : FileAsset, IUndoableList<SubClip>
    {
        #region Undo&Redo
        /// <summary>
        /// These undo callbacks change the list directly, so no new undo units are recorded during
        /// undo or redo.
        /// </summary>
        void IUndoableList<SubClip>.Insert(int index, SubClip item)
        {
            _subClips.Insert(index, item);
        }

        void IUndoableList<SubClip>.Insert(IList<int> indexes, IList<SubClip> items)
        {
            for (int i = 0; i < indexes.Count; i++)
            {
                _subClips.Insert(indexes[i], items[i]);
            }
        }

        void IUndoableList<SubClip>.RemoveAt(int index)
        {
            _subClips.RemoveAt(index);
        }

        void IUndoableList<SubClip>.Clear()
        {
            _subClips.Clear();
        }

        /// <summary>
        /// Undo of multi-index removal, replace and move is not provided; any undo unit of those
        /// kinds throws here.
        /// </summary>
        void IUndoableList<SubClip>.RemoveAt(IList<int> indexes)
        {
            throw new NotSupportedException();
        }

        void IUndoableList<SubClip>.Replace(int index, SubClip item)
        {
            throw new NotSupportedException();
        }

        void IUndoableList<SubClip>.Replace(int startIndex, IList<SubClip> items)
        {
            throw new NotSupportedException();
        }

        void IUndoableList<SubClip>.Move(int newIndex, int oldIndex)
        {
            throw new NotSupportedException();
        }

        void IUndoableList<SubClip>.Move(IList<int> newIndexes, IList<int> oldIndexes)
        {
            throw new NotSupportedException();
        }
        #endregion
        /// <summary>
        /// Gets a number that indicate the media duration in milliseconds.
        /// Should be implemented by derivation.
        /// </summary>
        public abstract long MediaDuration { get; }

        #region SubClip
        protected System.Collections.ObjectModel.ReadOnlyObservableCollection<SubClip> _readonlySubClips;

        /// <summary>
        /// Gets a read-only collection of sub clips.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<SubClip> ReadOnlySubClips
        {
            // Created lazily over the same list, so it always reflects the current sub clips.
            get
            {
                if (_readonlySubClips == null)
                {
                    _readonlySubClips = new System.Collections.ObjectModel.ReadOnlyObservableCollection<SubClip>(_subClips);
                }
                return _readonlySubClips;
            }
        }
        #endregion

        #region Duration

        /// <summary>
        /// Gets the duration value of video. Override the getter for Audio and Video files.
        /// </summary>
        public override long Duration
        {
            // A zero or negative media duration (for example, before detection) falls back to the
            // stored base duration.
            get
            {
                long duration = MediaDuration;
                if (duration > 0)
                {
                    return duration;
                }
                else
                {
                    return base.Duration;
                }
            }

            // Writes only the base value, which the getter ignores once MediaDuration is positive.
            set
            {
                base.Duration = value;
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets whether this file is a favorite. Clearing it also clears the favorite state of its sub clips.
        /// </summary>
        public override bool IsFavorite
        {
            get { return _isFavorite; }
            set
            {
                if (_isFavorite != value)
                {
                    _isFavorite = value;
                    // Adding a favorite leaves sub clips as they are, while removing one also
                    // clears every favorite sub clip first.
                    if (_isFavorite)
                    {
                        FavoriteHelper.AddData(GetDataForSave(), false);
                    }
                    else
                    {
                        foreach (SubClip subClip in _subClips)
                        {
                            if (subClip.IsFavorite)
                            {
                                subClip.IsFavorite = false;
                            }
                        }
                        FavoriteHelper.RemoveData(GetDataForSave(), 0);
                    }
                    NotifyPropertyChanged("IsFavorite");
                }
            }
        }

        /// <summary>
        /// Gets the collection of sub clips of this media file.
        /// </summary>
        internal SubClipCollection SubClips
        {
            get { return _subClips; }
        }

        protected SubClipCollection _subClips = new SubClipCollection();

        /// <summary>
        /// The clip of whole file.
        /// </summary>
        protected SubClip _innerClip;

        #region Sub Clip
        /// <summary>
        /// Gets the clip of whole file.
        /// </summary>
        public SubClip InnerClip
        {
            // Created on first use; the undo history is reassigned on every read so it follows the
            // file's current history.
            get 
            {
                if (_innerClip == null)
                {
                    _innerClip = new SubClip(this, true);
                }
                _innerClip.UndoHistory = UndoHistory;
                return _innerClip; 
            }
        }

        /// <summary>
        /// Add a new SubClip covering the whole duration to collection.
        /// </summary>
        public void AddSubClip()
        {
            AddSubClip(0, Duration);
        }

        /// <summary>
        /// Add a new SubClip and initialize the start and stop value to collection.
        /// </summary>
        /// <param name="start">The start value of sub clip.</param>
        /// <param name="stop">The stop value of sub clip.</param>
        public void AddSubClip(long start, long stop)
        {
            // Clips are always appended, so the index recorded for undo is the old count.
            SubClip subClip = new SubClip(this, start, stop);

            int index = _subClips.Count;
            _subClips.Insert(index, subClip);

            // Records the undo step after the insert, with the same index used for the insert.
            ListUndoUnit<SubClip>.ListInsert(this, subClip, index);
            subClip.UndoHistory = UndoHistory;
        }

        /// <summary>
        /// Add a new SubClip to collection.
        /// </summary>
        public void AddSubClip(SubClip subClip)
        {
            int index = _subClips.Count;
            // Reparents a clip taken from another file, as MergeSubClips does, before it joins
            // this list.
            if (subClip.FileAsset != this)
            {
                subClip.FileAsset = this;
            }
            _subClips.Insert(index, subClip);

            SelleVan.Utilities.UndoRedo.ListUndoUnit<SubClip>.ListInsert(this, subClip, index);
            subClip.UndoHistory = UndoHistory;
        }

        /// <summary>
        /// Remove a SubClip from collection.
        /// </summary>
        /// <param name="subClip">The sub clip to be removed.</param>
        /// <exception cref="ArgumentNullException">
        /// The subClip is null.
        /// </exception>
        public void RemoveSubClip(SubClip subClip)
        {
            if (subClip == null)
            {
                throw new ArgumentNullException("subClip");
            }
            // A clip not in the list is ignored, and no undo unit is recorded.
            int index = _subClips.IndexOf(subClip);
            if (index >= 0)
            {
                _subClips.RemoveAt(index);
                ListUndoUnit<SubClip>.ListRemoveAt(this, subClip, index);
            }
        }

        /// <summary>
        /// Removes the sub clip at the specified index from collection.
        /// </summary>
        /// <param name="index">The index of sub clip to remove.</param>
        public void RemoveSubClipAt(int index)
        {
            // An out-of-range index throws from the indexer before the null check is reached.
            SubClip subClip = _subClips[index];
            if (subClip != null)
            {
                _subClips.RemoveAt(index);
                ListUndoUnit<SubClip>.ListRemoveAt(this, subClip, index);
            }
        }

        /// <summary>
        /// Remove all SubClips from collection.
        /// </summary>
        public void RemoveAllSubClips()
        {
            if (_subClips.Count > 0)
            {
                // The old clips are copied before clearing so undo can restore them.
                List<SubClip> oldClip = new List<SubClip>(_subClips);
                _subClips.Clear();
                ListUndoUnit<SubClip>.ListClear(this, oldClip);
            }
        }

        /// <summary>
        /// Merge the sub clip from given avFile to this instance.
        /// </summary>
        /// <param name="avFile">The media file want to be merged.</param>
        public void MergeSubClips(AVFile avFile)
        {
            // Clips are merged only between files with the same checksum; otherwise this call does
            // nothing.
            if (avFile.CheckSum != this.CheckSum)
            {
                return;
            }

            // Merge sub clips
            foreach (SubClip subClip in avFile.SubClips)
            {
                this.AddSubClip(subClip);
            }
        }
        #endregion

        /// <summary>
        ///Initializes a new instance of AVFile.
        /// </summary>
        /// <param name="type">The type of audio or video file.</param>
        /// <param name="fileName">The full name of audio or video file.</param>
        protected AVFile(MediaTypes type, string fileName)
            : base(type, fileName)
        { }

        /// <summary>
        /// Creates a new instance of AVFile, with the given file, except the children collection.
        /// </summary>
        protected AVFile(AVFile avFile)
            : base(avFile)
        {
            if (avFile == null)
            {
                throw new ArgumentNullException("avFile");
            }
        }

        internal override SelleVan.AssetsManager.Serialization.MediaFile CloneToXMLFile()
        {
            SelleVan.AssetsManager.Serialization.MediaFile file = new AssetsManager.Serialization.MediaFile();
            CloneToXMLFile(file);
            return file;
        }

        internal override void CloneToXMLFile(SelleVan.AssetsManager.Serialization.MediaFile xmlFile)
        {
            base.CloneToXMLFile(xmlFile);

            //Save SubClips
            if (this.SubClips != null && this.SubClips.Count > 0)
            {
                xmlFile.SubClips = new List<AssetsManager.Serialization.SubClip>();
                foreach (SubClip clip in this.SubClips)
                {
                    AssetsManager.Serialization.SubClip xmlClip = clip.CloneToXMLFile();
                    xmlFile.SubClips.Add(xmlClip);
                }
            }

            // Save InnerClip
            xmlFile.InnerClip = this.InnerClip.CloneToXMLFile();
        }

        internal override void CloneFromXMLFile(SelleVan.AssetsManager.Serialization.MediaFile xmlFile)
        {
            base.CloneFromXMLFile(xmlFile);

            //CloneToXMLFile SubClips
            if (xmlFile.SubClips != null && xmlFile.SubClips.Count > 0)
            {
                foreach (SelleVan.AssetsManager.Serialization.SubClip xmlClip in xmlFile.SubClips)
                {
                    // Each clip loads in its own try block, so one bad entry is logged and skipped
                    // instead of losing all of them.
                    try
                    {
                        SubClip clip = new SubClip(this, xmlClip.Start, xmlClip.Stop);
                        clip.CloneFromXMLFile(xmlClip);
                        AddSubClip(clip);
                    }
                    catch (Exception e)
                    {
                        NVTrace.ErrorOutput("Load sub clip failed(file name:{1}, start time:{2}, stop time:{3}), Exception:{0}", e.Message,this.Name,xmlClip.Start,xmlClip.Stop);
                        //If exception throw out, all sub clip will be discarded. This issue is from SC#9459.
                        continue;
                    }
                }
            }

            // Load InnerClip
            if (xmlFile.InnerClip != null)
            {
                // Loaded after the sub clips, into the inner clip created on demand.
                this.InnerClip.CloneFromXMLFile(xmlFile.InnerClip);
            }

        }
    }

    /// <summary>
    /// Every add, remove or move tells all clips to refresh, since one change can shift the
    /// position of many.
    /// </summary>
    public class SubClipCollection : System.Collections.ObjectModel.ObservableCollection<SubClip>
    {
        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    foreach (SubClip c in this)
                    {
                        c.NotifyIndexChanged();
                    }
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    break;
            }
        }
    }
}
