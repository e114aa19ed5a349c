/*
 * Declares the two d3d9.dll entry points that create a Direct3D 9 object. The plain call returns
 * the interface directly. The Ex variant returns an HRESULT, negative on failure, and hands the
 * object back through an out parameter.
 */
using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// The Direct3D 9 entry points of d3d9.dll.
    /// </summary>
    public static class Direct3D
    {
        [DllImport("d3d9.dll", EntryPoint = "Direct3DCreate9", CallingConvention = CallingConvention.StdCall)]
        public static extern IDirect3D9 Direct3DCreate9(ushort SDKVersion);

        [DllImport("d3d9.dll", EntryPoint = "Direct3DCreate9Ex", CallingConvention = CallingConvention.StdCall)]
        public static extern int Direct3DCreate9Ex(ushort SDKVersion, [Out] out IDirect3D9Ex ex);
    }
}
