/*
 * Turns a failing COM HRESULT into a thrown .NET exception and lets success codes pass unchanged.
 */
using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// Turns failed HRESULTs into exceptions.
    /// </summary>
    public static class DsError
    {
        public static void ThrowExceptionForHR(int hr)
        {
            // Only negative values have the failure bit set, so S_OK (0) and S_FALSE (1) return
            // without throwing.
            if (hr < 0)
            {
                Marshal.ThrowExceptionForHR(hr);
            }
        }
    }
}
