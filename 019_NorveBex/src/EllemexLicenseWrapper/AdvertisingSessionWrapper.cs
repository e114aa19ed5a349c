/*
 * Serializes access to an advertising session held by the WPF application object, which must
 * implement IAdvertisingSessionProvider and supply the shared lock. Create takes that lock, starts
 * the session and keeps the session and its mode; LockSession only takes the lock. Each wrapper
 * holds the lock until Dispose, which ends the session through the provider and then releases the
 * lock. Monitor runs a piece of work and then shows pending session messages. It repeats the work,
 * after the PrepareOnRetry action and a two-second pause, while the session asks for a retry or
 * the work throws, until dispatcher shutdown begins.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using NorveBex.Model;
using Utilities.Util;

namespace NorveBex.EllemexLicenseWrapper
{
    public class AdvertisingSessionWrapper : IDisposable
    {
        /// <summary>
        /// Both ways of taking the lock wait this long and then throw TimeoutException, so a
        /// wrapper held elsewhere can block a caller for up to three minutes.
        /// </summary>
        private static readonly TimeSpan SessionLockTimeout = TimeSpan.FromMinutes(3);

        private Ellemex.License.IAdvertisingSession session;
        private IAdvertisingSessionProvider provider;
        /// <summary>
        /// The provider's shared lock object, held from construction until Dispose. Dispose
        /// releases it with Monitor.Exit, which throws when the current thread does not own the
        /// lock, so a wrapper must be disposed on the thread that created it.
        /// </summary>
        private object sessionLock;

        private bool disposed;

        private Ellemex.License.EllemexAdverSessionMode mode =
            Ellemex.License.EllemexAdverSessionMode.NASM_AUTO_DISPLAY_MESSAGES;

        /// <summary>
        /// Static, so handlers hear the message passes of every wrapper. It is raised before each
        /// pass even when no limitation events turn out to be pending.
        /// </summary>
        public static event EventHandler<EventArgs> MessageDisplaying;

        public static event EventHandler<EventArgs> MessageDisplayed;

        private AdvertisingSessionWrapper()
        {
            // Starts as a no-op so Monitor can invoke it on every retry even when PrepareOnRetry
            // was never called.
            this.PrepareOnRetryAction = () => { };
        }

        private Action PrepareOnRetryAction { get; set; }

        /// <summary>
        /// A null Application.Current also fails the type test, so this throws
        /// NotImplementedException both without an application object and when that object lacks
        /// the interface.
        /// </summary>
        public static AdvertisingSessionWrapper Create()
        {
            if (System.Windows.Application.Current is IAdvertisingSessionProvider provider)
            {
                return AdvertisingSessionWrapper.Create(provider, provider.SessionLock);
            }

            throw new NotImplementedException("Application class must implement IAdvertisingSessionProvider.");
        }

        private static AdvertisingSessionWrapper Create(IAdvertisingSessionProvider sessionProvider, object locker)
        {
            AdvertisingSessionWrapper wrapper = new AdvertisingSessionWrapper();
            wrapper.BindToProvider(sessionProvider, locker);
            return wrapper;
        }

        /// <summary>
        /// Unlike Create, this returns null when there is no application object. The wrapper takes
        /// the lock but starts no session.
        /// </summary>
        public static AdvertisingSessionWrapper LockSession()
        {
            if (Application.Current == null)
            {
                return null;
            }

            if (Application.Current is IAdvertisingSessionProvider provider)
            {
                return AdvertisingSessionWrapper.LockSession(provider, provider.SessionLock);
            }

            throw new NotImplementedException("Application class must implement IAdvertisingSessionProvider.");
        }

        private static AdvertisingSessionWrapper LockSession(IAdvertisingSessionProvider sessionProvider, object locker)
        {
            AdvertisingSessionWrapper wrapper = new AdvertisingSessionWrapper();
            if (sessionProvider != null)
            {
                wrapper.provider = sessionProvider;
                wrapper.sessionLock = locker;
                if (!System.Threading.Monitor.TryEnter(wrapper.sessionLock, SessionLockTimeout))
                {
                    throw new TimeoutException("Locking of advertising session provider failed.");
                }
                // No session is started here, so session stays null and mode is marked invalid.
                // Dispose still calls EndAdvertisingSession on the provider.
                wrapper.session = null;
                wrapper.mode = Ellemex.License.EllemexAdverSessionMode.NASM_INVALID;
            }

            return wrapper;
        }

        /// <summary>
        /// Adapts the action to the generic overload; the true result only satisfies that
        /// overload's signature.
        /// </summary>
        public void Monitor(Action action)
        {
            Monitor<bool>(() =>
            {
                action();
                return true;
            });
        }

        /// <summary>
        /// Runs func at least once and blocks the calling thread. A pass returns func's result only
        /// when the message step reports anything other than Retry. If func or the message step
        /// throws, the exception message is logged and the pass counts as a retry. The loop ends
        /// once the WPF dispatcher has begun or finished shutdown, and then returns
        /// default(TResult), for example null or 0.
        /// </summary>
        public TResult Monitor<TResult>(Func<TResult> func)
        {
            if (func == null)
            {
                throw new ArgumentNullException(nameof(func));
            }

            do
            {
                // Reset on every pass. It keeps NoMessage when no limitation events are pending,
                // and that ends the loop.
                var messageResult = Ellemex.License.DisplayMessagesResult.DisplayMessagesResult_NoMessage;

                try
                {
                    var result = func();
                    DisplayMessagesEx(ref messageResult, null);
                    if (messageResult != Ellemex.License.DisplayMessagesResult.DisplayMessagesResult_Retry)
                    {
                        return result;
                    }
                }
                catch (Exception exc)
                {
                    App.Logger.WriteLine(exc.Message);
                }

                // Also runs after a thrown exception, so the action can restore state before func
                // is called again.
                this.PrepareOnRetryAction?.Invoke();

                Thread.Sleep(TimeSpan.FromSeconds(2));
            } while (!System.Windows.Application.Current.Dispatcher.HasShutdownStarted &&
                     !System.Windows.Application.Current.Dispatcher.HasShutdownFinished);

            return default(TResult);
        }

        /// <summary>
        /// Replaces any earlier action and returns this wrapper so the call can be chained after
        /// Create.
        /// </summary>
        public AdvertisingSessionWrapper PrepareOnRetry(Action action)
        {
            this.PrepareOnRetryAction = action;
            return this;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Shows messages only when the session's event list holds limitation ids, and parents them
        /// to the active window when its handle is found. It then reads the list again and reports
        /// to the provider, as activated, each id that has left the list. Example: ids [3, 5]
        /// before and [5] after report only 3.
        /// </summary>
        private void DisplayMessagesEx(ref Ellemex.License.DisplayMessagesResult messageResult,
            string replacementForPlaceHolder)
        {
            MessageDisplaying?.Invoke(this, new EventArgs());

            var activatedLimitationIds =
                this.session.GetEventList().Select(limitationEvent => limitationEvent.limId).ToList();
            if (activatedLimitationIds != null && activatedLimitationIds.Count() > 0)
            {
                IntPtr handle = IntPtr.Zero;
                // The active window is looked up on the UI thread. If that call times out after
                // 200 ms, handle stays zero and the session's parent window is left as it was.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        var window = System.Windows.Application.Current.FindActiveWindow();
                        handle = window.GetHandle();
                    }), TimeSpan.FromMilliseconds(200));

                if (handle != IntPtr.Zero)
                {
                    session.ParentWindow = handle;
                }

                session.DisplayMessagesEx(ref messageResult, replacementForPlaceHolder);
            }

            var limEvents = session.GetEventList();

            foreach (var currentLimitationId in activatedLimitationIds.Where(
                         id => !limEvents.Any(e => e.limId == id)))
            {
                this.provider.OnLimitationActivated(currentLimitationId);
            }

            MessageDisplayed?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// The finally releases the lock even when EndAdvertisingSession throws; without it the
        /// shared lock would stay held. After a normal return, the disposed flag makes any later
        /// Dispose do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (this.disposed) return;
            if (disposing)
            {
                try
                {
                    this.provider.EndAdvertisingSession();
                }
                finally
                {
                    System.Threading.Monitor.Exit(this.sessionLock);
                }
            }

            this.disposed = true;
        }

        /// <summary>
        /// Takes the lock before starting the session, so only one wrapper at a time drives it. If
        /// starting the session or reading it throws, the lock is released before the rethrow,
        /// because no wrapper is returned whose Dispose could release it.
        /// </summary>
        private void BindToProvider(IAdvertisingSessionProvider sessionProvider, object locker)
        {
            if (sessionProvider == null)
            {
                throw new ArgumentNullException(nameof(sessionProvider));
            }

            this.provider = sessionProvider;
            this.sessionLock = locker;
            if (!System.Threading.Monitor.TryEnter(this.sessionLock, SessionLockTimeout))
            {
                throw new TimeoutException("Wrapping of advertising session provider failed.");
            }

            try
            {
                this.provider.StartAdvertisingSession();
                this.session = this.provider.AdvertisingSession;
                this.mode = this.provider.AdvertisingSessionMode;
            }
            catch
            {
                System.Threading.Monitor.Exit(this.sessionLock);
                throw;
            }
        }
    }
}
