using System;
using System.Runtime.InteropServices;

namespace ABServer
{
    /// <summary>
    /// Coclass interface of ABServerClass: IABServer with its events. `new ABServer()` creates an
    /// ABServerClass.
    /// </summary>
    [ComImport]
    [Guid("ED537959-8837-4A25-99D2-DDE1D566931D")]
    [CoClass(typeof(ABServerClass))]
    public interface ABServer : IABServer, IABServerEvents_Event
    {
    }
}
