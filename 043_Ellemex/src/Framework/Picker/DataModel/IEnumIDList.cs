using System;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.Picker.DataModel
{
    /// <summary>
    /// COM IEnumIDList, as the framework's picker declares it (internal there): the recycle-bin
    /// helper walks the shell folder's items with it. The method order is the native vtable's.
    /// </summary>
    [ComImport]
    [Guid("000214F2-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IEnumIDList
    {
        [PreserveSig]
        int Next(int celt, out IntPtr rgelt, out int pceltFetched);

        [PreserveSig]
        int Skip(int celt);

        [PreserveSig]
        int Reset();

        [PreserveSig]
        int Clone(out IEnumIDList ppenum);
    }
}
