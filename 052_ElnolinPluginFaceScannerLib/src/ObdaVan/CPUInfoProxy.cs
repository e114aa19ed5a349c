/*
 * Exposes one native check, imported from CPUInfo.dll, that reports whether the processor supports
 * SSE4.
 */
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace ObdaVan
{
      [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
      [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors")]
      public class CPUInfoProxy
      {
            /// <summary>
            /// The native return value is marshalled as a four-byte Win32 BOOL, and internal access
            /// limits calls to this assembly.
            /// </summary>
            [DllImport("CPUInfo.dll", EntryPoint = "IsSupportSSE4", CharSet = CharSet.Unicode)]
            [return: MarshalAs(UnmanagedType.Bool)]
            [SuppressMessage("Microsoft.Design", "CA1060:MovePInvokesToNativeMethodsClass")]
            [SuppressMessage("Microsoft.Interoperability", "CA1414:MarkBooleanPInvokeArgumentsWithMarshalAs")]
            internal static extern bool IsSupportSSE4();
      }
}
