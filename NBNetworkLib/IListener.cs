using System.Collections.Generic;
using System.Net;

namespace NBNetworkLib
{
    public interface IListener
    {
        bool IsListening { get; }

        /// <summary>
        /// The addresses on which the listener can be reached.
        /// </summary>
        IEnumerable<IPAddress> LocalIPAddresses { get; }

        void Start();

        void Stop();

        void Close();
    }
}
