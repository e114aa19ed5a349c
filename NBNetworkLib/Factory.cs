using System;
using System.Configuration;

namespace NBNetworkLib
{
    public class Factory : IFactory
    {
        /// <summary>
        /// The host the listener binds comes from the appSettings key "NBNetworkLib.ListenerHost"
        /// ("localhost" when unset; "+" serves every interface).
        /// </summary>
        public IListener CreateListener(int port, Type contractType, Type serviceType)
        {
            string host = ConfigurationManager.AppSettings["NBNetworkLib.ListenerHost"];
            if (string.IsNullOrEmpty(host))
            {
                host = "localhost";
            }
            return new RestListener(host, port, contractType, serviceType);
        }
    }
}
