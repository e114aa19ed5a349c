using System;
using System.Linq;
using System.Threading;
using System.Windows;
using Ellemex.Library.Extensions;
using Ellemex.License;

namespace Ellemex.Library
{
    /// <summary>
    /// Runs licence checks inside the application's advertising session: the session is started
    /// when the wrapper is created and ended when it is disposed, and the provider's lock is held in
    /// between (so Dispose must run on the creating thread). After each check the engine shows the
    /// messages that the check raised; when it asks to retry, the check runs again.
    /// </summary>
    public class AdvertisingSessionWrapper : IDisposable
    {
        /// <summary>
        /// Creation throws TimeoutException if another holder keeps the lock longer than this.
        /// </summary>
        private static readonly TimeSpan SessionLockTimeout = TimeSpan.FromMinutes(3);

        private IAdvertisingSession session;
        private IAdvertisingSessionProvider provider;
        private object sessionLock;
        private bool disposed;
        private bool isMessageSuppressed;

        private AdvertisingSessionWrapper()
        {
        }

        private Action PrepareOnRetryAction { get; set; }

        /// <summary>
        /// Starts a session of the application, which must implement
        /// <see cref="IAdvertisingSessionProvider"/>.
        /// </summary>
        public static AdvertisingSessionWrapper Create()
        {
            var sessionProvider = Application.Current as IAdvertisingSessionProvider;
            if (sessionProvider == null)
            {
                throw new NotImplementedException("Application class must implement IAdvertisingSessionProvider.");
            }

            var wrapper = new AdvertisingSessionWrapper();
            wrapper.provider = sessionProvider;
            wrapper.sessionLock = sessionProvider.SessionLock;
            if (!System.Threading.Monitor.TryEnter(wrapper.sessionLock, SessionLockTimeout))
            {
                throw new TimeoutException("Wrapping of advertising session provider failed.");
            }

            try
            {
                sessionProvider.StartAdvertisingSession();
            }
            catch
            {
                System.Threading.Monitor.Exit(wrapper.sessionLock);
                throw;
            }
            wrapper.session = sessionProvider.AdvertisingSession;
            return wrapper;
        }

        /// <summary>
        /// The action that runs before a check is repeated (null: nothing).
        /// </summary>
        public AdvertisingSessionWrapper PrepareOnRetry(Action action)
        {
            this.PrepareOnRetryAction = action;
            return this;
        }

        /// <summary>
        /// Called by the monitored check when the messages it raises are shown by its own later
        /// monitoring (e.g. while playing): this Monitor then shows none and doesn't retry.
        /// </summary>
        public void SuppressMessageForMonitor()
        {
            this.isMessageSuppressed = true;
        }

        public void Monitor(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            Monitor(() =>
            {
                action();
                return true;
            });
        }

        /// <summary>
        /// Runs the check, then shows the messages it raised; repeats it while the engine asks for a
        /// retry (the check must tolerate that) or the check throws, until the application shuts
        /// down. With <paramref name="isCheckIds"/>, the limitations whose messages were answered
        /// are reported to the application as activated.
        /// </summary>
        public TResult Monitor<TResult>(Func<TResult> func, bool isCheckIds = false)
        {
            if (func == null)
            {
                throw new ArgumentNullException("func");
            }

            do
            {
                var messageResult = DisplayMessagesResult.DisplayMessagesResult_NoMessage;
                try
                {
                    var result = func();
                    if (this.isMessageSuppressed)
                    {
                        return result;
                    }

                    DisplayMessages(ref messageResult, isCheckIds);
                    if (messageResult != DisplayMessagesResult.DisplayMessagesResult_Retry)
                    {
                        return result;
                    }
                }
                catch (Exception exception)
                {
                    System.Diagnostics.Trace.TraceWarning("AdvertisingSessionWrapper: {0}", exception);
                }

                if (this.PrepareOnRetryAction != null)
                {
                    this.PrepareOnRetryAction();
                }

                // Two seconds between attempts keeps a failing check from spinning.
                Thread.Sleep(TimeSpan.FromSeconds(2));
            }
            while (Application.Current != null &&
                   !Application.Current.Dispatcher.HasShutdownStarted &&
                   !Application.Current.Dispatcher.HasShutdownFinished);

            return default(TResult);
        }

        private void DisplayMessages(ref DisplayMessagesResult messageResult, bool isCheckIds)
        {
            var raisedIds = this.session.GetEventList().Select(limitationEvent => limitationEvent.limId).ToList();
            if (raisedIds.Count == 0)
            {
                return;
            }

            IntPtr handle = IntPtr.Zero;
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.Invoke(new Action(() => handle = Application.Current.FindActiveWindowHandle()), TimeSpan.FromMilliseconds(200));
            }
            if (handle != IntPtr.Zero)
            {
                this.session.ParentWindow = handle;
            }

            this.session.DisplayMessagesEx(ref messageResult, null);

            if (isCheckIds)
            {
                var remaining = this.session.GetEventList();
                foreach (var id in raisedIds.Where(id => !remaining.Any(e => e.limId == id)))
                {
                    this.provider.OnLimitationActivated(id);
                }
            }
        }

        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }
            this.disposed = true;
            try
            {
                // The session ends before the lock is released, so the next holder starts a new one.
                this.provider.EndAdvertisingSession();
            }
            finally
            {
                System.Threading.Monitor.Exit(this.sessionLock);
            }
        }
    }
}
