using System;

namespace NBNetworkLib
{
    /// <summary>
    /// Builds listeners that serve one REST service contract on a port.
    /// </summary>
    public interface IFactory
    {
        IListener CreateListener(int port, Type contractType, Type serviceType);
    }
}
