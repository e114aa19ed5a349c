/*
 * Loads a native library by path and turns its exports into managed delegates through
 * GetProcAddress and Marshal.GetDelegateForFunctionPointer. Dispose or the finalizer frees the
 * library once.
 */
using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common
{
    public class DynamicDllLoader : IDisposable
    {
        private IntPtr hLib;
        private bool _isDisposed = false;

        public DynamicDllLoader(string dllPath)
        {
            if (dllPath == null)
                throw new ArgumentNullException("dllPath");

            hLib = NativeMethods.LoadLibrary(dllPath);
        }

        /// <summary>
        /// Returns null when the export is absent. The type has to be a delegate type matching the
        /// export's signature.
        /// </summary>
        public Delegate GetDelegate(string apiName, Type type)
        {
            if (apiName == null)
                throw new ArgumentNullException("apiName");

            IntPtr funcaddr = NativeMethods.GetProcAddress(hLib, apiName);
            if (funcaddr == IntPtr.Zero)
                return null;

            return Marshal.GetDelegateForFunctionPointer(funcaddr, type);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool releaseManagedResources)
        {
            // check if already disposed
            if (_isDisposed == false)
            {
                // The _isDisposed flag makes a second Dispose, or the later finalizer, do nothing.
                NativeMethods.FreeLibrary(hLib);
                hLib = IntPtr.Zero;
                _isDisposed = true;
            }
        }

        ~DynamicDllLoader()
        {
            Dispose(false);
        }
    }
}
