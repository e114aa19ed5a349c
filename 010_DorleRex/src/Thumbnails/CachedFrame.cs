/*
 * Pairs a frame image with its media position and keeps a lifecycle score for cache eviction. The
 * score is the reference count plus freshness times 10. DecreaseLifecycle spends freshness first,
 * then cuts the reference count by 5 at a time down to 0. IsDead turns true once the score reaches
 * 0.
 */
using System;
using System.Windows.Media;

namespace DorleRex.Thumbnails
{
    /// <summary>
    /// 
    /// </summary>
    internal sealed class CachedFrame
    {
        #region Principle

        /// <summary>
        /// More frequently accessed but unused frames easy to dropped.
        /// </summary>
        private const int _freshnessStep = 10;
        /// <summary>
        /// 
        /// </summary>
        private const int _lifecycleStep = 5;

        /// <summary>
        /// Starts at 1, so a new frame scores 1 + 1 × 10 = 11.
        /// </summary>
        int _referenceCount = 1;

        int _freshness = 1;

        #endregion

        #region private fields

        long _position;

        ImageSource _image;

        #endregion

        #region public properties

        /// <summary>
        /// 
        /// </summary>
        public long Position
        {
            get { return this._position; }
        }

        /// <summary>
        /// 
        /// </summary>
        public ImageSource Image
        {
            get { return this._image; }
        }

        #endregion

        #region internal properties

        internal int LifecycleValue
        {
            get
            {
                // Example: after two IncreaseReferenceCount calls and no decreases, the score is 3
                // + 1 × 10 = 13.
                return this._referenceCount + this._freshness * CachedFrame._freshnessStep;
            }
        }

        internal bool IsDead
        {
            get
            {
                // Neither part ever goes below zero, so this holds only when both freshness and
                // the reference count are 0.
                return this.LifecycleValue <= 0;
            }
        }

        #endregion

        #region constructors

        /// <summary>
        /// 
        /// </summary>
        /// <param name="position"></param>
        /// <param name="image"></param>
        public CachedFrame(long position, ImageSource image)
        {
            // A negative position throws, and so does a null image, so Image is never null on a
            // constructed frame.
            if (position < 0)
                throw new ArgumentOutOfRangeException("position");
            if (image == null)
                throw new ArgumentNullException("image");

            this._position = position;
            this._image = image;
        }

        #endregion

        #region internal methods

        /// <summary>
        /// 
        /// </summary>
        public void IncreaseReferenceCount()
        {
            _referenceCount++;
        }

        /// <summary>
        /// 
        /// </summary>
        public void DecreaseLifecycle()
        {
            // Trace from the fresh 1/1 state: the first call drops freshness to 0 and the score to
            // 1, and the second drops the count to 0, so the frame is dead. With a count of 12,
            // three more calls are needed once freshness is gone (12 → 7 → 2 → 0).
            if (this._freshness > 0)
            {
                this._freshness--;
            }
            else
            {
                if (this._referenceCount >= CachedFrame._lifecycleStep)
                    this._referenceCount -= CachedFrame._lifecycleStep;
                else
                    this._referenceCount = 0;
            }
        }

        #endregion
    }
}
