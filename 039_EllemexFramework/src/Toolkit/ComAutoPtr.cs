using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Ellemex.Framework.Toolkit
{
    /// <summary>
    /// COM smart pointer, mainly for scoped automated COM pointer ref counting.
    /// </summary>
    /// <typeparam name="T">Type of pointer</typeparam>
    public sealed class ComAutoPtr<T> : IDisposable
        where T : class
    {
        T pointer;

        public ComAutoPtr()
        {
        }

        public ComAutoPtr(T pointer)
        {
            this.pointer = pointer;
        }

        /// <summary>
        /// The managed pointer.
        /// </summary>
        public T Pointer { get { return this.pointer; } }

        /// <summary>
        /// Detach pointer without decreasing ref count.
        /// </summary>
        /// <returns></returns>
        public T Detach()
        {
            // The exchange returns the pointer and leaves null, so a later Dispose releases
            // nothing.
            return Interlocked.Exchange(ref pointer, null);
        }

        /// <summary>
        /// Attach self to (pointer, NULL), decreasing count of current pointer.
        /// </summary>
        /// <remarks>
        /// Remember pointer is already ref counted at TPM to
        /// common APIs return COM object in S_OK, E_??? format.
        /// So, there's no need to increase pointer count.
        /// </remarks>
        /// <param name="otherpointer">Pointer to manage</param>
        public void Attach(T otherpointer)
        {
            // The swap takes ownership without adding a reference; the previous object is released
            // once, so Attach on the same instance twice would release the object now being held.
            otherpointer = Interlocked.Exchange(ref pointer, otherpointer);
            if (otherpointer != null)
                Marshal.ReleaseComObject(otherpointer);
        }

        public void Attach(object otherpointer)
        {
            Attach((T)otherpointer);
        }

        public void Attach(System.IntPtr unknown)
        {
            // This overload sets the field directly, so a pointer already held is overwritten
            // without being released.
            pointer = (T)Marshal.GetTypedObjectForIUnknown(unknown, typeof(T));
        }

        public void Dispose()
        {
            // Releases the held object, if any, and leaves the field null, so disposing twice is
            // harmless.
            Attach(null);
        }
    }
}
