// Stand-in for Microsoft.Practices.ServiceLocation (CommonServiceLocator 1.x), which no registry serves under this namespace.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.ServiceLocation
{
    /// <summary>
    /// Resolves instances by type and optional contract name.
    /// </summary>
    public interface IServiceLocator : IServiceProvider
    {
        object GetInstance(Type serviceType);

        object GetInstance(Type serviceType, string key);

        IEnumerable<object> GetAllInstances(Type serviceType);

        TService GetInstance<TService>();

        TService GetInstance<TService>(string key);

        IEnumerable<TService> GetAllInstances<TService>();
    }
}
