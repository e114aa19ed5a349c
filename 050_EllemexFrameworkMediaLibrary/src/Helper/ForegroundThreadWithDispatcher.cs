using System;
using System.Threading;

namespace Ellemex.Framework.MediaLibrary.Helper
{
    /// <summary>
    /// A subclass of <see cref="ThreadWithDispatcher"/> for foreground threads: it keeps the
    /// process alive until it is disposed.
    /// </summary>
    public sealed class ForegroundThreadWithDispatcher : ThreadWithDispatcher, IDisposable
    {
        public ForegroundThreadWithDispatcher(String name, ApartmentState state)
            : base(name, state, ThreadPriority.Normal, false)
        {
        }

        public ForegroundThreadWithDispatcher(String name, ApartmentState state, ThreadPriority priority)
            : base(name, state, priority, false)
        {
        }

        public void Dispose()
        {
            Close();
        }
    }
}
