using System;

namespace BackItUp.OnlineService
{
    /// <summary>
    /// Raised when a request to an online storage goes through a proxy that asks for credentials:
    /// the proxy's name and address, shown to the user who gives them.
    /// </summary>
    public class ProxyAuthorizationRequiredEventArgs : EventArgs
    {
        public ProxyAuthorizationRequiredEventArgs(string proxyName, string proxyUri)
        {
            ProxyName = proxyName;
            ProxyUri = proxyUri;
        }

        public string ProxyName { get; private set; }

        public string ProxyUri { get; private set; }
    }
}
