/*
 * Groups the cached frames of one source into SameSizeFrames buckets keyed by width, and tracks
 * their combined data size. In practice a source holds at most one bucket: adding and reading both
 * go to the first bucket, and a new bucket is made only when none exists. Clearing outdated frames
 * runs each bucket's lifecycle pass, drops buckets that become empty, and recomputes the total
 * from the remaining buckets.
 */
namespace DorleRex.Thumbnails
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    internal class SameSourceFrames
    {
        #region Private fields

        /// <summary>
        /// The Id of source that contains these frames.
        /// </summary>
        private string _sourceId;

        /// <summary>
        /// The total data size that grabbed frames cost.
        /// </summary>
        private long _dataSize;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the Id of source that contains these frames.
        /// </summary>
        public string SourceId
        {
            get { return _sourceId; }
        }

        /// <summary>
        /// Gets the data size.
        /// </summary>
        public long DataSize
        {
            get { return _dataSize; }
        }

        /// <summary>
        /// Gets count of frames.
        /// </summary>
        public int SizeCount
        {
            get { return _sameSourceFrames.Count; }
        }

        private SortedList<int, SameSizeFrames> _sameSourceFrames =
            new SortedList<int, SameSizeFrames>();

        #endregion

        #region Public methods

        public SameSourceFrames(string sourceId)
        {
            if (string.IsNullOrEmpty(sourceId))
            {
                throw new ArgumentException("Id of source must be specified.", "sourceId");
            }

            _sourceId = sourceId;
        }

        public bool AddFrame(CachedFrame frame, Size targetSize)
        {
            if (frame == null)
            {
                throw new ArgumentNullException("frame");
            }
            if (targetSize.IsEmpty)
            {
                throw new ArgumentException(
                    "The size of frame should be specified.", "targetSize");
            }

            SameSizeFrames frames = null;
            // The lowest-width bucket is reused whatever targetSize is. targetSize only decides
            // the bucket's size and key when the source has no bucket yet. For example, after a
            // first frame at 160x90, a frame added at 320x180 still goes into the 160-wide bucket.
            if (_sameSourceFrames.Count > 0)
            {
                var width = _sameSourceFrames.Keys[0];
                _sameSourceFrames.TryGetValue(width, out frames);
            }

            if (frames == null)
            {
                frames = new SameSizeFrames(targetSize);
                _sameSourceFrames.Add(targetSize.Width, frames);
            }

            if (frames.AddFrame(frame))
            {
                _dataSize += CacheStorage.GetFrameSize(
                    (int)frame.Image.Width, (int)frame.Image.Height);

                return true;
            }

            return false;
        }

        public CachedFrame GetFrame(int width, long position)
        {
            // width must be positive to pass this check, but it is not used to choose the bucket
            // below.
            if (width <= 0 || position < 0)
            {
                return null;
            }

            SameSizeFrames frames = null;
            // Looks only in the first bucket, matching where AddFrame stores frames.
            if (_sameSourceFrames.Count > 0)
            {
                var firstItemWidth = _sameSourceFrames.Keys[0];
                _sameSourceFrames.TryGetValue(firstItemWidth, out frames);
            }

            if (frames != null)
            {
                return frames.GetFrame(position);
            }

            return null;
        }
        /// <summary>
        /// Clear the outdated cache frames or decrease their lifecycle.
        /// </summary>
        public void ClearOutdatedFrames()
        {
            var emptyList = new List<int>();

            foreach (var s in _sameSourceFrames)
            {
                var sizeCache = s.Value;
                sizeCache.ClearOutdatedFrames();
                if (sizeCache.Count == 0)
                {
                    emptyList.Add(s.Key);
                }
            }

            foreach (var width in emptyList)
            {
                _sameSourceFrames.Remove(width);
            }

            // The running total built in AddFrame is not reduced when frames die, so it is rebuilt
            // here from the buckets' own totals, which do subtract dead frames.
            RecalculateDataSize();
        }

        private void RecalculateDataSize()
        {
            // Starts from zero, so a source with no buckets left reports a size of 0.
            _dataSize = 0;

            foreach(var size in _sameSourceFrames)
            {
                _dataSize += size.Value.DataSize;
            }
        }
        #endregion //PublicMethods
    }
}
