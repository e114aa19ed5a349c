// Stand-in for ManagedUPnP's Device: the root device that answered a search, read from its
// description document.
using System.Net;

namespace ManagedUPnP
{
    public class Device
    {
        public string UniqueDeviceName { get; internal set; }
        /// <summary>Address of the description document.</summary>
        public string DocumentURL { get; internal set; }
        public string FriendlyName { get; internal set; }
        public bool IsRootDevice { get; internal set; }
        /// <summary>Host name of the description location.</summary>
        public string RootHostName { get; internal set; }
        public IPAddress[] RootHostAddresses { get; internal set; } = new IPAddress[0];
    }
}
