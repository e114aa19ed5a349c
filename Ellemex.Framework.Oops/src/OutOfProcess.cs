using System;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Ellemex.Framework.Oops
{
    /// <summary>
    /// Runs calls that may fail in native components away from the caller's thread, and holds the
    /// settings (application id, policy parameters) that such calls need. The host process is not
    /// here, so a call runs on a worker thread of this process; its result or exception is handed
    /// back to the caller.
    /// </summary>
    public sealed class OutOfProcess
    {
        private static readonly OutOfProcess defaultInstance = new OutOfProcess();

        public static OutOfProcess Default
        {
            get { return defaultInstance; }
        }

        public static int EllemexApplicationIdAsInt { get; set; }

        public static int PolicyParameters { get; set; }

        public TResult Invoke<TResult>(Func<TResult> function)
        {
            if (function == null)
                throw new ArgumentNullException("function");

            TResult result = default(TResult);
            Run(() => result = function());
            return result;
        }

        public TResult Invoke<T, TResult>(Func<T, TResult> function, T argument)
        {
            if (function == null)
                throw new ArgumentNullException("function");

            return Invoke(() => function(argument));
        }

        public void Invoke(Action action)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            Run(action);
        }

        public void Invoke<T1, T2>(Action<T1, T2> action, T1 argument1, T2 argument2)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            Run(() => action(argument1, argument2));
        }

        private static void Run(Action action)
        {
            ExceptionDispatchInfo failure = null;
            var worker = new Thread(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    failure = ExceptionDispatchInfo.Capture(ex);
                }
            });
            // The native components are used from MTA threads.
            worker.SetApartmentState(ApartmentState.MTA);
            worker.IsBackground = true;
            worker.Start();
            worker.Join();

            if (failure != null)
                failure.Throw();
        }
    }
}
