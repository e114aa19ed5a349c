namespace DorleRex.Thumbnails
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Encapsulate the methods to retrieve multiple frames in a special media file.
    /// </summary>
    internal class RetrievingTask : IDisposable
    {
        #region Private fields

        /// <summary>
        /// Id of this task.
        /// </summary>
        private int _taskId;

        /// <summary>
        /// Factory used to grap frames for this task.
        /// </summary>
        private FrameGrabber _frameGrabber;

        /// <summary>
        /// Collection of frames to retrieve in this task.
        /// </summary>
        private List<AssetFrame> _frames;

        /// <summary>
        /// Index of current frame.
        /// </summary>
        private int _index = -1;

        #endregion //Private fields

        #region Public propreties

        /// <summary>
        /// Gets the task id.
        /// </summary>
        public int Id
        {
            get { return _taskId; }
        }

        /// <summary>
        /// Gets the frame grapper.
        /// </summary>
        public FrameGrabber FrameGrabber
        {
            get { return _frameGrabber; }
        }

        /// <summary>
        /// Gets the frame at current index of frames to retrieve.
        /// </summary>
        public AssetFrame CurrentFrame
        {
            // Returns null before the first MoveToNextFrame, after a removal at index 0, and after
            // the end of the list.
            get
            {
                try
                {
                    return _frames[_index];
                }
                catch (ArgumentOutOfRangeException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the count of frames to retrieve in this task.
        /// </summary>
        public int FrameCount
        {
            get { return _frames.Count; }
        }

        /// <summary>
        /// Gets the grabbed frames.
        /// </summary>
        internal List<AssetFrame> Frames
        {
            get { return _frames; }
        }

        #endregion

        #region Construction
        public RetrievingTask(FrameGrabber frameGrabber, List<AssetFrame> frames)
        {
            if (frameGrabber == null)
            {
                throw new ArgumentNullException("frameGrabber");
            }
            if (frames == null)
            {
                throw new ArgumentNullException("frames");
            }
            if (frames.Count == 0)
            {
                throw new ArgumentException("Please specify the frame to retrieve.", "frames");
            }

            _frameGrabber = frameGrabber;
            _frames = frames;
            _taskId = GetNewTaskId();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Move to the next frame.
        /// </summary>
        /// <returns>If successful, true, else false.</returns>
        public bool MoveToNextFrame()
        {
            // The index moves from -1 up to Count - 1; once on the last frame, this returns false
            // and the index stays where it is.
            if (_index >= -1 && _index < _frames.Count - 1)
            {
                _index += 1;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Reset the index of current frame.
        /// </summary>
        public void ResetCurrentIndex()
        {
            _index = -1;
        }

        /// <summary>
        /// Remove the current frame.
        /// </summary>
        public bool RemoveCurrentFrame()
        {
            // Steps the index back after removing, so the next MoveToNextFrame lands on the item
            // that slid into the removed slot.
            if (_frames.Count > 0 && _index >= 0)
            {
                _frames.RemoveAt(_index);
                _index--;
                return true;
            }

            return false;
        }
        #endregion //Public methods

        #region Private methods

        /// <summary>
        /// The global sequence to generate the id for tasks.
        /// </summary>
        private static int _taskIdSequence = 0;

        /// <summary>
        /// Generate a new task id.
        /// </summary>
        /// <returns>A new task id.</returns>
        private static int GetNewTaskId()
        {
            // Ids wrap to 1 after int.MaxValue. They carry no lock, so they are unique only when
            // tasks are created from one thread.
            if (_taskIdSequence < 0 ||
                _taskIdSequence == int.MaxValue)
            {
                _taskIdSequence = 0;
            }

            return ++_taskIdSequence;
        }

        #endregion //Private methods

        #region Implement IDispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposing a task also disposes its grabber, so the task owns the grabber passed to it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_frameGrabber != null)
                {
                    _frameGrabber.Dispose();
                    _frameGrabber = null;
                }
            }
        }

        #endregion //Implement IDispose
    }
}
