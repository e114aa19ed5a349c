using System;
using Ellemex.Framework.SmmContracts;

namespace Ellemex.MediaLibrary
{
    /// <summary>
    /// Tells the views that another process changed the media library: raised for the library
    /// messages (updated, refreshed, tags changed) that other participants broadcast on the
    /// library's IPC channel; this process's own broadcasts are ignored.
    /// </summary>
    public sealed class SmmNotificationHandler
    {
        private static readonly Lazy<SmmNotificationHandler> instance = new Lazy<SmmNotificationHandler>(() => new SmmNotificationHandler(SmmComponents.SimpleIpc));

        private readonly ISimpleIpc ipc;

        public SmmNotificationHandler(ISimpleIpc ipc)
        {
            this.ipc = ipc;
            if (ipc != null)
            {
                ipc.MessageReceived += this.OnMessageReceived;
            }
        }

        public static SmmNotificationHandler Instance
        {
            get { return instance.Value; }
        }

        public event EventHandler ExternalMediaLibraryUpdate;

        private void OnMessageReceived(object sender, ISimpleIpcEventArgs e)
        {
            if (e == null || e.SenderId == this.ipc.SenderId)
            {
                return;
            }

            switch (e.Message)
            {
                case SimpleIpcMessage.MediaLibraryUpdated:
                case SimpleIpcMessage.RefreshedByOtherProcess:
                case SimpleIpcMessage.OnLibraryTagChanged:
                    var handler = this.ExternalMediaLibraryUpdate;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }

                    break;
            }
        }
    }
}
