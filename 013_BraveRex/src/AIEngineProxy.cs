/*
 * Declares the native image engine's entry points. AI_OpenFile turns a UTF-16 path into a handle,
 * which the info, stream, draw and close calls take, and AI_CloseFile releases that handle.
 */
namespace BraveRex
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    public class AIEngineProxy
    {
        [DllImport("BraveRexEngine.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr AI_OpenFile(string lpszFileName);
        [DllImport("BraveRexEngine.dll", CharSet = CharSet.Unicode)]
        internal static extern bool AI_GetPhotoInfo(IntPtr file,ref PHOTOINFO mat);
        [DllImport("BraveRexEngine.dll", CharSet = CharSet.Unicode)]
        internal static extern bool AI_CloseFile(IntPtr file);
        /// <summary>
        /// AI_Resize takes a path rather than a handle and writes its output into the caller's COM
        /// IStream.
        /// </summary>
        [DllImport("BraveRexEngine.dll", CharSet = CharSet.Unicode)]
        internal static extern int AI_Resize(string lpszFileName, int width,IStream pStream);
        [DllImport("BraveRexEngine.dll", CharSet = CharSet.Unicode)]
        internal static extern int AI_GetStream(IntPtr file, IStream pStream);
        [DllImport("BraveRexEngine.dll", CharSet = CharSet.Unicode)]
        internal static extern int AI_DrawImage(IntPtr file, IntPtr window);
    }

}
