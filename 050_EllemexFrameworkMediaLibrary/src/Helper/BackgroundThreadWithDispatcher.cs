using System.Threading;

namespace Ellemex.Framework.MediaLibrary.Helper
{
    /// <summary>
    /// A subclass of <see cref="ThreadWithDispatcher"/> for background threads: it does not keep
    /// the process alive.
    /// </summary>
    public class BackgroundThreadWithDispatcher : ThreadWithDispatcher
    {
        public BackgroundThreadWithDispatcher(string name, ApartmentState state)
            : base(name, state, ThreadPriority.Normal, true)
        {
        }

        public BackgroundThreadWithDispatcher(string name, ApartmentState state, ThreadPriority priority)
            : base(name, state, priority, true)
        {
        }
    }
}
