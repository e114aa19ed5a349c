using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Ellemex.Duplicate
{
    /// <summary>
    /// Owns one native library handle. Dispose or the finalizer frees it exactly once.
    /// </summary>
    public class DynamicDllLoader : IDisposable
    {
        private IntPtr hLib;
        private bool _isDisposed = false;
        public DynamicDllLoader(string dllPath)
        {
            if (dllPath == null)
            {
                throw new ArgumentNullException("dllPath");
            }
            // A failed load leaves hLib at IntPtr.Zero; the constructor does not throw.
            this.hLib = NativeMethods.LoadLibrary(dllPath);
        }


        /// <summary>
        /// Returns null when the export is not found. The type must be a delegate type matching the
        /// native signature. The delegate is usable only until Dispose frees the library.
        /// </summary>
        public Delegate GetDelegate(string apiName, Type type)
        {
            if (apiName == null)
            {
                throw new ArgumentNullException("apiName");
            }
            IntPtr lpFunName = NativeMethods.GetProcAddress(this.hLib, apiName);
            if (lpFunName == IntPtr.Zero)
            {
                return null;
            }
            return Marshal.GetDelegateForFunctionPointer(lpFunName, type);
        }

        // Implement IDisposable.
        // Do not make this method virtual.
        // A derived class should not be able to override this method.
        public void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue 
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the 
        // runtime from inside the finalizer and you should not reference 
        // other objects. Only unmanaged resources can be disposed.
        private void Dispose(bool releaseManagedResources)
        {
            // Check to see if Dispose has already been called.
            if (!this._isDisposed)
            {
                // The handle is unmanaged, so it is released whether called from Dispose or from
                // the finalizer.
                NativeMethods.FreeLibrary(hLib);
                hLib = IntPtr.Zero;

                // Note disposing has been done.
                _isDisposed = true;
            }
        }

        // Use C# destructor syntax for finalization code.
        // This destructor will run only if the Dispose method 
        // does not get called.
        // It gives your base class the opportunity to finalize.
        // Do not provide destructors in types derived from this class.
        ~DynamicDllLoader()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }
    }
}
