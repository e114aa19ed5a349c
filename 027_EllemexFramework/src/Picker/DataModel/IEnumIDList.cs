/*
 * COM import of the shell's IEnumIDList, which iterates PIDLs; PreserveSig returns HRESULTs as
 * ints instead of throwing.
 */
using System;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.Picker.DataModel
{
    [ComImport]
    [Guid("000214F2-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IEnumIDList
    {
        /// <summary>
        /// rgelt receives a single PIDL, so celt should be 1; 0 (S_OK) means one was fetched, and
        /// S_FALSE (1) means none remained.
        /// </summary>
        [PreserveSig]
        int Next(
        int celt,
        out IntPtr rgelt,
        out int pceltFetched);

        [PreserveSig]
        int Skip(int celt);

        [PreserveSig]
        int Reset();

        [PreserveSig]
        int Clone(out IEnumIDList ppenum);
    }
}
