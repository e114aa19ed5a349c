/*
 * Event arguments pairing a query string with an online target, exposed as StorageType; both are
 * assigned only in the constructor.
 */
namespace BackItUp.Infrastructure.Events
{
    using BIUCore.Models;
    using System;

    public class HttpServerEventArgs : EventArgs
    {
        public string Query { get; private set; }
        public OnlineTarget StorageType { get; private set; }

        public HttpServerEventArgs(string query, OnlineTarget onlineTarget)
        {
            this.Query = query;
            this.StorageType = onlineTarget;
        }
    }
}
