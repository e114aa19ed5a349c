/*
 * Declares the native text engine calls. AIText_Create returns a handle that every other call
 * takes, and AIText_Close releases it. Detection and recognition are each set up from a model XML
 * path and a BIN path. Results are read through a count and an index into a TEXTRESULT.
 */
namespace BraveRex
{
    using System;
    using System.Runtime.InteropServices;

    public class AITextEngineProxy
    {
        [DllImport("BraveRexEngine.dll")]
        internal static extern IntPtr AIText_Create();

        [DllImport("BraveRexEngine.dll", CharSet = CharSet.Unicode)]
        internal static extern bool AIText_InitDetection(IntPtr handle, string xmlFilePath, string binFilePath, int nType, int nWidth, int nHeight);

        [DllImport("BraveRexEngine.dll", CharSet = CharSet.Unicode)]
        internal static extern bool AIText_InitRecognition(IntPtr handle, string xmlFilePath, string binFilePath, int nType);

        [DllImport("BraveRexEngine.dll", CharSet = CharSet.Unicode)]
        internal static extern int AIText_Detect(IntPtr handle, string imageFilePath);

        [DllImport("BraveRexEngine.dll")]
        internal static extern void AIText_Close(IntPtr handle);

        [DllImport("BraveRexEngine.dll", CharSet = CharSet.Unicode)]
        internal static extern int AIText_GetResultCount(IntPtr handle);

        /// <summary>
        /// The struct is passed by ref so the native side can write into the caller's variable.
        /// </summary>
        [DllImport("BraveRexEngine.dll", CharSet = CharSet.Unicode)]
        internal static extern bool AIText_GetResultByIndex(IntPtr handle, int nIndex, ref TEXTRESULT textResult);

        [DllImport("BraveRexEngine.dll", CharSet = CharSet.Unicode)]
        internal static extern bool AIText_DetectEx(IntPtr handle, IntPtr file);

    }
}
