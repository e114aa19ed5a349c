// Stand-in for Microsoft.Practices.ServiceLocation (CommonServiceLocator 1.x), which no registry serves under this namespace.
using System;

namespace Microsoft.Practices.ServiceLocation
{
    /// <summary>
    /// Thrown when a locator cannot give an instance.
    /// </summary>
    [Serializable]
    public class ActivationException : Exception
    {
        public ActivationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
