/*
 * Holds the cached frames of one image size, keyed by timeline position, and keeps a running total
 * of their data size based on CacheStorage.GetFrameSize. Adding a frame raises the total. Reading
 * a frame raises its reference count. Each ClearOutdatedFrames pass shortens every frame's
 * lifecycle, then drops the dead frames and subtracts their size.
 */
namespace DorleRex.Thumbnails
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    internal class SameSizeFrames
    {
        #region Private fields

        /// <summary>
        /// The size of frames.
        /// </summary>
        private Size _targetSize;

        /// <summary>
        /// The total data size that grabbed frames cost.
        /// </summary>
        private long _dataSize;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the size of these frames.
        /// </summary>
        public Size Size
        {
            get { return _targetSize; }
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
        public int Count
        {
            get { return _sameSizeFrames.Count; }
        }

        /// <summary>
        /// SortedList keeps positions in ascending order and allows only one frame per position.
        /// </summary>
        private SortedList<long, CachedFrame> _sameSizeFrames =
            new SortedList<long, CachedFrame>();

        #endregion

        #region Public methods

        public SameSizeFrames(Size targetSize)
        {
            // System.Drawing.Size is empty only when both width and height are zero, so a size
            // such as 0x90 is still accepted.
            if (targetSize.IsEmpty)
            {
                throw new ArgumentException("size");
            }

            _targetSize = targetSize;
        }

        public bool AddFrame(CachedFrame frame)
        {
            if (frame == null)
            {
                throw new ArgumentNullException("frame");
            }

            // A second frame at an existing position is ignored and returns false, and the data
            // size does not change.
            if (!_sameSizeFrames.ContainsKey(frame.Position))
            {
                _sameSizeFrames.Add(frame.Position, frame);
                _dataSize += CacheStorage.GetFrameSize(
                    (int)frame.Image.Width, (int)frame.Image.Height);

                return true;
            }

            return false;
        }

        public CachedFrame GetFrame(long position)
        {
            if (position < 0)
            {
                return null;
            }

            CachedFrame frame;

            if (_sameSizeFrames.TryGetValue(position, out frame))
            {
                // Each successful lookup counts as one more reference to the frame.
                frame.IncreaseReferenceCount();

                return frame;
            }

            return null;
        }

        /// <summary>
        /// Clear the outdated cache frames or decrease their lifecycle.
        /// </summary>
        public void ClearOutdatedFrames()
        {
            var deadFrames = new List<long>();

            foreach (var f in _sameSizeFrames)
            {
                var cacheFrame = f.Value;
                cacheFrame.DecreaseLifecycle();

                if (cacheFrame.IsDead)
                {
                    deadFrames.Add(f.Key);
                    _dataSize -= CacheStorage.GetFrameSize(
                        (int)cacheFrame.Image.Width, (int)cacheFrame.Image.Height);
                }
            }

            // Removal is deferred until enumeration ends, because removing from a SortedList while
            // enumerating it throws InvalidOperationException.
            foreach (var positionInTimeline in deadFrames)
            {
                _sameSizeFrames.Remove(positionInTimeline);
            }
        }

        #endregion
    }
}
