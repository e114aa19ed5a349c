/*
 * Declares two IUnknown COM interfaces: one for a single target that supplies icon bytes and can
 * be browsed or released, and one that enumerates targets one at a time. Both are called by vtable
 * slot, so member order must match the native definition.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace D2DCOM
{
    [Guid("08BE15C9-240F-4072-A392-834BC54F35BA")]
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FNonExtensible)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ID2DTarget
    {
        /// <summary>
        /// SizeParamIndex ties the icon array's marshaled length to pByteCount, which is passed by
        /// reference in both directions.
        /// </summary>
        void GetIconData([In][Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] pIconData, [In][Out] ref uint pByteCount);
        bool Browse([In] [ComAliasName("D2DCOM.LONG_PTR")] int parent, [In][MarshalAs(UnmanagedType.Interface)] BrowseOptions options);
        bool ReleaseItem();
    }

    [Guid("6F74541E-4E4F-4E70-93B4-52F95308EF92")]
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FNonExtensible)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumD2DTarget
    {
        void Clone([MarshalAs(UnmanagedType.Interface)] out EnumD2DTarget ppenum);
        void NextOne([MarshalAs(UnmanagedType.Interface)] out D2DTarget rgelt);
        void Reset();
        void Skip([In] uint celt);
    }

}
