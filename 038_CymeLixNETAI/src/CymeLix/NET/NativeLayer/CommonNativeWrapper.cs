using System;
using System.Runtime.InteropServices;

namespace CymeLix.NET.NativeLayer
{
    /// <summary>
    /// Releases the unmanaged arrays that the native AI layer hands back.
    /// </summary>
    public static class CommonNativeWrapper
    {
        /// <summary>
        /// Frees one block of structs. The type name tells which layout it holds; the structs in
        /// use keep their strings inline, so the block is released whole.
        /// </summary>
        public static void EllemexAPI_Helper_FreeArray(IntPtr array, string typeName)
        {
            if (array == IntPtr.Zero)
            {
                return;
            }

            Marshal.FreeHGlobal(array);
        }

        /// <summary>
        /// Frees each UTF-16 string of the array, then the array of pointers.
        /// </summary>
        public static void EllemexAPI_Helper_FreeStringArray(IntPtr array, int size)
        {
            if (array == IntPtr.Zero)
            {
                return;
            }

            for (int i = 0; i < size; i++)
            {
                Marshal.FreeHGlobal(Marshal.ReadIntPtr(array, i * IntPtr.Size));
            }

            Marshal.FreeHGlobal(array);
        }
    }
}
