// Stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: only the members the backup program calls.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Microsoft.Practices.ServiceLocation;

namespace Microsoft.Practices.Prism.MefExtensions
{
    /// <summary>
    /// A service locator over a MEF container: the contract is the key, else the type's contract name.
    /// </summary>
    public class MefServiceLocatorAdapter : IServiceLocator
    {
        private readonly CompositionContainer container;

        public MefServiceLocatorAdapter(CompositionContainer container)
        {
            this.container = container;
        }

        public object GetService(Type serviceType)
        {
            return GetInstance(serviceType, null);
        }

        public object GetInstance(Type serviceType)
        {
            return GetInstance(serviceType, null);
        }

        public object GetInstance(Type serviceType, string key)
        {
            try
            {
                var exports = container.GetExports(serviceType, null, key ?? AttributedModelServices.GetContractName(serviceType)).ToList();
                if (exports.Count == 0)
                    throw new ActivationException(string.Format("No export of {0} under '{1}'.", serviceType, key), null);
                // With several exports this stub returns the first. Prism's adapter expects
                // exactly one.
                return exports[0].Value;
            }
            catch (ActivationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ActivationException(string.Format("Could not get {0} under '{1}'.", serviceType, key), ex);
            }
        }

        public IEnumerable<object> GetAllInstances(Type serviceType)
        {
            return container.GetExports(serviceType, null, AttributedModelServices.GetContractName(serviceType)).Select(e => e.Value).ToList();
        }

        public TService GetInstance<TService>()
        {
            return (TService)GetInstance(typeof(TService), null);
        }

        public TService GetInstance<TService>(string key)
        {
            return (TService)GetInstance(typeof(TService), key);
        }

        public IEnumerable<TService> GetAllInstances<TService>()
        {
            return GetAllInstances(typeof(TService)).Cast<TService>().ToList();
        }
    }
}
