using System;
using System.Runtime.InteropServices;

namespace DorleRex
{
    /// <summary>
    /// Loads a native library by path and hands out delegates for its exports. The library is freed
    /// on Dispose or by the finalizer.
    /// </summary>
    public class DynamicDllLoader : IDisposable
    {
        private IntPtr hLib;
        private bool _isDisposed;

        public DynamicDllLoader(string dllPath)
        {
            if (dllPath == null)
            {
                throw new ArgumentNullException("dllPath");
            }

            // A failed load is not reported here. hLib stays zero, and GetDelegate then returns
            // null for every name.
            hLib = NativeMethods.LoadLibrary(dllPath);
        }

        public Delegate GetDelegate(string apiName, Type type)
        {
            if (apiName == null)
            {
                throw new ArgumentNullException("apiName");
            }

            IntPtr pDestProc = NativeMethods.GetProcAddress(hLib, apiName);
            if (pDestProc == IntPtr.Zero)
            {
                return null;
            }

            // The given type must be a delegate type whose signature matches the export, otherwise
            // calls through it can corrupt the stack.
            return Marshal.GetDelegateForFunctionPointer(pDestProc, type);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="releaseManagedResources"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        private void Dispose(bool releaseManagedResources)
        {
            if (!_isDisposed)
            {
                // FreeLibrary runs on both the Dispose and finalizer paths because the module
                // handle is unmanaged. Delegates obtained earlier must not be called after this.
                NativeMethods.FreeLibrary(hLib);
                hLib = IntPtr.Zero;

                _isDisposed = true;
            }
        }

        /// <summary>
        /// Finalizes this instance. Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="DynamicDllLoader" /> is reclaimed by garbage collection.
        /// </summary>
        ~DynamicDllLoader()
        {
            Dispose(false);
        }
    }
}
