/*
 * Declares two functions imported from the native AutoUpdate.dll, which callers reach as internal
 * static members.
 */
using System.Runtime.InteropServices;

using Ellemex.Duplicate.Helper;

namespace BraveRex
{
    public class License
    {
        [DllImport("AutoUpdate.dll", CharSet = CharSet.Unicode)]
        internal static extern bool License_Check(int appId = -1, int limitationId = -1);

        /// <summary>
        /// Unlike License_Check, both arguments are required.
        /// </summary>
        [DllImport("AutoUpdate.dll", CharSet = CharSet.Unicode)]
        internal static extern bool License_CheckUpdate(int appId, bool bForceUpdate);
    }   
}
