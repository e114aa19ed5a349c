using System;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// One worker of a <see cref="MulticoreWorkerSet{T}"/>: the set calls <see cref="Process"/> on
    /// a thread of its own until it returns false, the stop callback answers true or the set is
    /// cleared, then calls <see cref="OnCompleted"/> once.
    /// </summary>
    public abstract class MulticoreWorkerBase
    {
        private readonly Func<bool> stopCallback;

        protected MulticoreWorkerBase(Func<bool> stopCallback)
        {
            this.stopCallback = stopCallback;
        }

        /// <summary>
        /// Asks whether the work is to stop (the callback handed to the constructor).
        /// </summary>
        protected Func<bool> StopCallback
        {
            get { return stopCallback; }
        }

        /// <summary>
        /// True once the worker ended.
        /// </summary>
        public bool IsCompleted { get; private set; }

        /// <summary>
        /// Does the next piece of work. Returns false when nothing is left.
        /// </summary>
        protected abstract bool Process();

        protected virtual void OnCompleted()
        {
        }

        internal bool MustStop
        {
            get { return stopCallback != null && stopCallback(); }
        }

        internal bool ProcessNext()
        {
            return Process();
        }

        internal void Complete()
        {
            if (IsCompleted)
            {
                return;
            }
            IsCompleted = true;
            OnCompleted();
        }
    }
}
