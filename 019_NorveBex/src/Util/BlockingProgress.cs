/*
 * Delivers progress reports synchronously on the SynchronizationContext that is current when the
 * instance is built, or on a shared default context that runs the handler on the reporting thread.
 */
using System;
using System.Threading;

namespace NorveBex.Util
{
    /// <summary>The progress invocates callback on the thread which it constructed. </summary>
    public class BlockingProgress<T> : IProgress<T>
    {
        static readonly SynchronizationContext _default = new SynchronizationContext();
        readonly SynchronizationContext _syncContext;
        readonly Action<T> _handler;
        readonly SendOrPostCallback _callback;

        public BlockingProgress()
        {
            _syncContext = SynchronizationContext.Current ?? _default;
        }

        public BlockingProgress(Action<T> handler) : this()
        {
            _handler = handler ?? throw new ArgumentNullException(nameof(handler));
            _callback = (_) => _handler((T)_);
        }

        /// <summary>
        /// Send blocks the reporting thread until the handler returns, so the worker cannot run
        /// ahead of the updates it triggers.
        /// </summary>
        public void Report(T value) => _syncContext.Send(_callback, value);
    }
}
