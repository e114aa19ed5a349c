using System;

namespace SelleVan.Common
{
    /// <summary>
    /// A named trace that hands its messages to a listener.
    /// </summary>
    public interface ITrace
    {
        void TraceInformation(string message);

        void TraceInformation(string format, params Object[] args);

        void TraceWarning(string message);

        void TraceWarning(string format, params Object[] args);

        void TraceError(string message);

        void TraceError(string format, params Object[] args);

        void Close();
    }
}
