using System;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Binds an action to its argument; <see cref="Action"/> runs it and reports it when it is slow
    /// (see <see cref="DelegateProfilerArguments"/>). Used to time work queued on a dispatcher.
    /// </summary>
    public class DelegateProfiler<T>
    {
        private readonly Action<T> action;
        private readonly T argument;
        private readonly DelegateProfilerArguments arguments;

        public DelegateProfiler(Action<T> action, T argument, DelegateProfilerArguments arguments)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            this.action = action;
            this.argument = argument;
            this.arguments = arguments;
        }

        public Action Action
        {
            get { return Run; }
        }

        private void Run()
        {
            DelegateTimer.Run(action, arguments, () => action(argument));
        }
    }

    /// <summary>
    /// <see cref="DelegateProfiler{T}"/> for an action of two arguments.
    /// </summary>
    public class DelegateProfiler<T, TArgument>
    {
        private readonly Action<T, TArgument> action;
        private readonly T first;
        private readonly TArgument second;
        private readonly DelegateProfilerArguments arguments;

        public DelegateProfiler(Action<T, TArgument> action, T first, TArgument second, DelegateProfilerArguments arguments)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            this.action = action;
            this.first = first;
            this.second = second;
            this.arguments = arguments;
        }

        public Action Action
        {
            get { return Run; }
        }

        private void Run()
        {
            DelegateTimer.Run(action, arguments, () => action(first, second));
        }
    }
}
