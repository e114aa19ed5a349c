/*
 * Answers the browser redirect for an online-storage sign-in. Every GET request gets a processing
 * page for the configured storage type. When the request path equals the expected id, the query
 * string is stored in Query and passed to Callback subscribers.
 */
using System;
using System.Net.Sockets;
using BackItUp.Infrastructure.CommonUtility;
using BackItUp.Infrastructure.Events;
using BIUCore.Models;

namespace BackItUp.Infrastructure.Services
{
    public class OnlineStorageHttpServer : HttpServer
    {
        private string uriId;

        public OnlineTarget StorageType { get; set; }

        /// <summary>
        /// Have been raised inside processing thread，MUST BE COMPLATED QUICKLY!!
        /// </summary>
        public event HttpServerEventHander Callback;

        public OnlineStorageHttpServer(int port, string id, OnlineTarget onlineTarget)
            : base(port)
        {
            uriId = id;
            StorageType = onlineTarget;
        }

        public string Query { get; private set; }

        public override void handleGETRequest(HttpProcessor p)
        {
            var hostValue = p.httpHeaders["Host"];
            
            //processing HOST 
            Uri subUri = new Uri("http://" + (hostValue == null ? null : hostValue.ToString()) + p.http_url);

            //Er...then verify its route!
            if (subUri.AbsolutePath == uriId)
            {
                // On a path mismatch, Query keeps its earlier value, which is null before the
                // first match.
                Query = subUri.Query;
            }
            p.writeSuccess("text/html");
            p.outputStream.WriteLine(OnlineStorageUtility.GetProcessingHTML(StorageType));

            // Subscribers are called on the connection's processor thread, after the page has been
            // written and even when the path did not match.
            if (Callback != null)
            {
                Callback(this, new HttpServerEventArgs(this.Query, StorageType));
            }
        }
    }
}
