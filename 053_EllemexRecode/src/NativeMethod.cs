/*
 * P/Invoke binding to RecodeSetUnhandledException in DumpWriter.dll; a missing DLL throws
 * DllNotFoundException on the first call.
 */
using System.Runtime.InteropServices;

namespace Ellemex.Recode
{
    internal static class NativeMethod
    {
        [DllImport("DumpWriter.dll", EntryPoint = "RecodeSetUnhandledException")]
        public static extern void RecodeSetUnhandledException();
    }
}
