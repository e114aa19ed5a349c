using System;
using BIUCore.Models;

namespace BackItUp.Modules.Backup.Event
{
    /// <summary>
    /// The online account a job targets: the service, and its e-mail or WebDAV host and user.
    /// </summary>
    public class OnlineAccountSelectedEventArgs : EventArgs
    {
        public OnlineTarget OnlineTarget { get; set; }

        public string Email { get; set; }

        public string Host { get; set; }

        public string UserName { get; set; }
    }
}
