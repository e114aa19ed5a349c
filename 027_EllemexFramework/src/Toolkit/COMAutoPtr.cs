using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Ellemex.Framework.Toolkit
{
    //we are using COM classes and we want to make sure we call ReleaseComObject on each instance
    //in template method we use 'using(var ptr = new ComAutoPtr())

    /// <summary>
    /// Represents a smartpointer to COM object.
    /// The typical usage pattern is:
    /// <code>using (var ptr = new ComAutoPtr&lt;IAlchemyJobDescriptor&gt;())</code>
    /// </summary>
    /// <typeparam name="T">The type of the actual COM interface</typeparam>
    public sealed class ComAutoPtr<T>:IDisposable where T:class
    {

        /// <summary>
        /// Constructs new object that currently does not contain any pointer.
        /// </summary>
        public ComAutoPtr(){}

        /// <summary>
        /// Constructs new object using the specified COM object.
        /// This allows the pattern 
        /// using i = new ComAutoPtr&lt;IInterface&gt; ( new interface())
        /// </summary>
        /// <param name="pointer"> The COM pointer wrapped in the object.</param>
        public ComAutoPtr(T pointer)
        {
            this.pointer = pointer;
        }

        /// <summary>
        /// The COM pointer wrapped in this object.
        /// </summary>
        public T Pointer { get { return pointer; } }

        /// <summary>
        /// Returns the currently managed COM object and clears this pointer without releasing the COM object.
        /// The caller takes over the ownership of the returned object.
        /// </summary>
        public T Detach()
        {
            // The pointer is swapped atomically with null so the object is handed out once, and
            // the caller must then release it.
            return Interlocked.Exchange(ref pointer, null);
        }

        /// <summary>
        /// Replaces the currently managed COM object with the given one. A <see cref="Marshal.ReleaseComObject"/> is performed before - but the old
        /// COM pointer is ignored if it is <see langword="null"/>. This method is usefull to move the ownership of the COM object around 
        /// and to make sure the only one (the current) owner will release the resources correctly after it will go out of scope.
        /// </summary>
        public void Attach(T otherpointer)
        {
            otherpointer = Interlocked.Exchange(ref pointer, otherpointer);
            // Only the pointer that was replaced is released; the new one becomes owned. Passing
            // null therefore releases the current pointer and leaves the wrapper empty.
            if (otherpointer != null) Marshal.ReleaseComObject(otherpointer);
        }

        /// <summary>
        /// Implements the same functionality as <see cref="Attach(T)"/> but without the requirement of COM interface check.
        /// In this method the input must be of some COM type - but this is not checked in compile or runtime.
        /// </summary>
        /// <param name="otherpointer"></param>
        public void Attach(object otherpointer)
        {
            Attach((T)otherpointer);
        }

        /// <summary>
        /// Replaces the current pointer with the one that has interface type casted to the <typeparamref name="T"/>
        /// </summary>
        /// <param name="unknown"></param>
        public void Attach(IntPtr unknown)
        {
            // This assignment overwrites the pointer without releasing the previous one.
            pointer = (T)Marshal.GetTypedObjectForIUnknown(unknown, typeof(T));
        }

        /// <summary>
        /// Releases the contained COM object.
        /// </summary>
        public void Dispose()
        {
            // Attach with null releases the held object. Calling Dispose again finds null and does
            // nothing.
            Attach(null);
        }


        #region Instance Variables

        private T pointer;
        #endregion Instance Variables
    }
}
