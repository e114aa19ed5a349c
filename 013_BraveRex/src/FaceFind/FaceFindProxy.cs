/*
 * Declares the native face finder. Face_Create returns a handle, Face_FindFace takes that handle
 * and a UTF-16 image path and returns an int, and Face_Close releases the handle.
 */
namespace FaceFind
{
    using System;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class FaceFindProxy
    {
        [DllImport("FaceFind.dll")]
        internal static extern IntPtr Face_Create();

        [DllImport("FaceFind.dll")]
        internal static extern void Face_Close(IntPtr handle);

        [DllImport("FaceFind.dll", CharSet = CharSet.Unicode)]
        internal static extern int Face_FindFace(IntPtr handle, string imgeFilePath);
    }
}
