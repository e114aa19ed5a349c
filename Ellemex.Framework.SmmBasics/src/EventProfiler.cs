using System;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Calls each handler of an event in turn and reports every one that is slow (see
    /// <see cref="DelegateProfilerArguments"/>).
    /// </summary>
    public class EventProfiler<TEventArgs> where TEventArgs : EventArgs
    {
        private readonly EventHandler<TEventArgs> handler;
        private readonly DelegateProfilerArguments arguments;

        public EventProfiler(EventHandler<TEventArgs> handler, DelegateProfilerArguments arguments)
        {
            this.handler = handler;
            this.arguments = arguments;
        }

        public void Call(object sender, TEventArgs e)
        {
            if (handler == null)
            {
                return;
            }
            foreach (EventHandler<TEventArgs> single in handler.GetInvocationList())
            {
                DelegateTimer.Run(single, arguments, () => single(sender, e));
            }
        }
    }
}
