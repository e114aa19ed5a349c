using System;
using System.Diagnostics;

namespace Ellemex.Library.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Reports, from a finalizer, that an object was not disposed before it was collected.
        /// </summary>
        public static void ObjectNotDisposedError(this object instance)
        {
            Trace.TraceError("Object of type {0} was not disposed.", instance.GetType().FullName);
        }

        /// <summary>
        /// Runs the action on the instance unless it is null.
        /// </summary>
        public static void IfNotNullDo<T>(this T instance, Action<T> action) where T : class
        {
            if (instance != null)
            {
                action(instance);
            }
        }
    }
}
