using System.Diagnostics;

namespace Ellemex.Framework.SmmBasics.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Reports, from a finalizer, that an object was not disposed before it was collected.
        /// </summary>
        public static void NotDisposedError(this object instance)
        {
            Trace.TraceError("Object of type {0} was not disposed.", instance.GetType().FullName);
        }
    }
}
