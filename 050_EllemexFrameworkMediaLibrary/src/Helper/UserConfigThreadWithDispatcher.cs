using System;
using System.Threading;

namespace Ellemex.Framework.MediaLibrary.Helper
{
    /// <summary>
    /// The one thread on which the settings classes of all parts read and write the user
    /// configuration, so that no two of them save the shared user.config file at the same time.
    /// It is a background thread: the application disposes it on exit.
    /// </summary>
    public sealed class UserConfigThreadWithDispatcher : ThreadWithDispatcher, IDisposable
    {
        private static readonly UserConfigThreadWithDispatcher instance = new UserConfigThreadWithDispatcher();

        private UserConfigThreadWithDispatcher()
            : base("UserConfigThread", ApartmentState.STA, ThreadPriority.Normal, true)
        {
        }

        /// <summary>
        /// The thread of the application.
        /// </summary>
        public static UserConfigThreadWithDispatcher Instance
        {
            get { return instance; }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
