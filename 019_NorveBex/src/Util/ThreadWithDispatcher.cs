/*
 * Two thin subclasses of ThreadWithDispatcher that pass name, apartment state and priority (Normal
 * by default) through. They differ only in the final base argument, false for the foreground type
 * and true for the background type. The foreground type adds IDisposable, whose Dispose calls the
 * inherited Close.
 */
using System.Threading;
using System.Windows.Threading;

namespace NorveBex.Util
{
    public sealed class ForegroundThreadWithDispatcher : ThreadWithDispatcher, System.IDisposable
    {
        public ForegroundThreadWithDispatcher(string name, ApartmentState state) :
            base(name, state, ThreadPriority.Normal, false)
        { }

        public ForegroundThreadWithDispatcher(string name, ApartmentState state, ThreadPriority priority) :
            base(name, state, priority, false)
        { }

        public void Dispose() => Close();
    }

    public class BackgroundThreadWithDispatcher : ThreadWithDispatcher
    {
        public BackgroundThreadWithDispatcher(string name, ApartmentState state) :
            base(name, state, ThreadPriority.Normal, true)
        { }

        public BackgroundThreadWithDispatcher(string name, ApartmentState state, ThreadPriority priority) :
            base(name, state, priority, true)
        { }
    }
}
