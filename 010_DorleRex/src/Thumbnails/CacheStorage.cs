using System;
using System.Collections.Generic;
using System.Drawing;

namespace DorleRex.Thumbnails
{
    /// <summary>
    /// 
    /// </summary>
    internal sealed class CacheStorage
    {
        #region constant

        /// <summary>
        /// 20MB
        /// </summary>
        const int maxCacheSize = 20 * 1024 * 1024;

        /// <summary>
        /// Limits are exclusive: a width of 320 or a height of 240 is already refused.
        /// </summary>
        const int maxFrameWidth = 320;
        const int maxFrameHeight = 240;

        #endregion

        #region fields
        /// <summary>
        /// sourceID -> cached list.
        /// </summary>
        SortedList<string, SameSourceFrames> _sourceList = new SortedList<string, SameSourceFrames>();

        /// <summary>
        /// 
        /// </summary>
        long _dataSize;
        #endregion

        #region public properties

        /// <summary>
        /// memory used by the storage.
        /// </summary>
        public long DataSize
        {
            // Estimated bytes of cached pixels at four bytes per pixel, as counted by
            // GetFrameSize.
            get
            {
                return this._dataSize;
            }
        }

        #endregion

        #region public method

        /// <summary>
        /// Add frame to cache
        /// </summary>
        /// <param name="sourceId">Id of clip.</param>
        /// <param name="frame">Frame object.</param>
        /// <param name="targetSize">Frame Size</param>
        /// <returns>
        /// Is frame added to cache successfully.
        /// </returns>
        public bool AddFrame(string sourceId,
            CachedFrame frame, Size targetSize)
        {
            if (String.IsNullOrEmpty(sourceId))
            {
                throw new ArgumentException("Id of source must be specified.", "sourceId");
            }

            if (frame == null || frame.Image == null)
            {
                throw new ArgumentException("Frame must be specified.", "frame");
            }

            if (targetSize.IsEmpty)
            {
                throw new ArgumentException("Target size should be specified.", "targetSize");
            }

            //Cannot cache images that have big size height/width.
            if (targetSize.Width >= CacheStorage.maxFrameWidth ||
                targetSize.Height >= CacheStorage.maxFrameHeight)
            {
                return false;
            }

            //Check whether the frame is added successfully.
            SameSourceFrames cachedFrames;
            // The source entry is created before SameSourceFrames decides, so it stays even if
            // this frame is refused.
            _sourceList.TryGetValue(sourceId, out cachedFrames);

            if (cachedFrames == null)
            {
                cachedFrames = new SameSourceFrames(sourceId);
                _sourceList.Add(sourceId, cachedFrames);
            }

            if (cachedFrames.AddFrame(frame, targetSize))
            {
                // Counted from the image's own Width and Height, truncated, not from targetSize.
                // Example: 160x90 adds 160*90*4 = 57,600 bytes.
                _dataSize += GetFrameSize((int)frame.Image.Width, (int)frame.Image.Height);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Get Frame with specified size and position.
        /// </summary>
        /// <param name="sourceId">Id of clip.</param>
        /// <param name="width">Width of Frame.</param>
        /// <param name="position"></param>
        /// <returns></returns>
        public CachedFrame GetFrame(string sourceId, int width, long position)
        {
            if (String.IsNullOrEmpty(sourceId))
            {
                throw new ArgumentException(
                    "Id of source must be specified", "sourceId");
            }

            if (width <= 0)
            {
                throw new ArgumentOutOfRangeException(
                    "position", "Width must be bigger than 0.");
            }

            if (position < 0)
            {
                throw new ArgumentOutOfRangeException(
                    "position", "Position must be bigger than or equal to 0.");
            }

            //Cannot cache images that have big size height/width.
            if (width >= CacheStorage.maxFrameWidth)
            {
                return null;
            }

            //Get thumbnails with the same source id.
            SameSourceFrames frames;
            // Only width is known at lookup, so only the width limit is applied above.
            _sourceList.TryGetValue(sourceId, out frames);

            if (frames != null)
            {
                return frames.GetFrame(width, position);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void Clear()
        {
            _sourceList.Clear();
            _dataSize = 0;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sourceId"></param>
        public void RemoveSource(string sourceId)
        {
            if (String.IsNullOrEmpty(sourceId))
            {
                throw new ArgumentException(
                    "Id of source must be specified.", "sourceId");
            }

            SameSourceFrames sameSourceList;
            _sourceList.TryGetValue(sourceId, out sameSourceList);
            if (sameSourceList != null)
            {
                // Subtracted only after removal succeeds, so DataSize stays the sum over the
                // remaining sources.
                if (_sourceList.Remove(sourceId))
                {
                    _dataSize -= sameSourceList.DataSize;
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static long GetFrameSize(int width, int height)
        {
            // Computed in int before widening; the largest frame accepted, 319x239, gives 304,964.
            return width * height * sizeof(int);
        }
        #endregion

        #region private method

        /// <summary>
        /// 
        /// </summary>
        private void ClearOutdatedFrames()
        {
            //check and clear size not in count and
            //source not contained any frame.
            List<String> removedSources = new List<String>();
            // Empty sources are collected first and removed in a second loop, because a SortedList
            // cannot change while it is enumerated.
            foreach (KeyValuePair<String, SameSourceFrames> pair in _sourceList)
            {
                SameSourceFrames cachedFrames = pair.Value;
                cachedFrames.ClearOutdatedFrames();
                if (cachedFrames.SizeCount == 0)
                {
                    removedSources.Add(pair.Key);
                }
            }
            foreach (String removedSource in removedSources)
            {
                _sourceList.Remove(removedSource);
            }

            //re-calculate the DataSize.
            RecalculateDataSize();
        }

        /// <summary>
        /// 
        /// </summary>
        private void RecalculateDataSize()
        {
            // Rebuilds the total from every source, so frames dropped inside SameSourceFrames are
            // reflected.
            this._dataSize = 0;
            foreach (KeyValuePair<String, SameSourceFrames> pair in _sourceList)
            {
                this._dataSize += pair.Value.DataSize;
            }
        }
        #endregion
    }
}
