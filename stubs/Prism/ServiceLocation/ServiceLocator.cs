// Stand-in for Microsoft.Practices.ServiceLocation (CommonServiceLocator 1.x), which no registry serves under this namespace.
using System;

namespace Microsoft.Practices.ServiceLocation
{
    public delegate IServiceLocator ServiceLocatorProvider();

    /// <summary>
    /// The application's current locator, given by the provider that the bootstrapper sets.
    /// </summary>
    public static class ServiceLocator
    {
        private static ServiceLocatorProvider currentProvider;

        public static IServiceLocator Current
        {
            get
            {
                if (currentProvider == null)
                    throw new InvalidOperationException("ServiceLocationProvider must be set.");
                return currentProvider();
            }
        }

        public static void SetLocatorProvider(ServiceLocatorProvider newProvider)
        {
            currentProvider = newProvider;
        }
    }
}
