namespace DrateBex
{
    using System;
    using System.Text;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Handle-based wrapper over DrateBex.dll: create the handle, set the data path, language and
    /// image, then read the result, and close the handle at the end.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class DrateBexProxy
    {
        [DllImport("DrateBex.dll")]
        internal static extern IntPtr OCR_Create();

        [DllImport("DrateBex.dll")]
        internal static extern void OCR_Close(IntPtr handle);

        [DllImport("DrateBex.dll", CharSet = CharSet.Unicode)]
        internal static extern bool OCR_SetImage(IntPtr handle, string strImageFileName);

        [DllImport("DrateBex.dll", CharSet = CharSet.Unicode)]
        internal static extern void OCR_SetLanguage(IntPtr handle, string strImageFileName);

        [DllImport("DrateBex.dll", CharSet = CharSet.Unicode)]
        internal static extern void OCR_SetDataPath(IntPtr handle, string strImageFileName);

        /// <summary>
        /// strResult must have a capacity of at least nSize characters; a false return means no
        /// text was written.
        /// </summary>
        [DllImport("DrateBex.dll", CharSet = CharSet.Unicode)]
        internal static extern bool OCR_GetResultText(IntPtr handle, StringBuilder strResult, int nSize);   
    }
}
