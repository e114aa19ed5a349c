/*
 * Describes the swap chain that is passed by reference to IDirect3D9.CreateDevice. Sequential
 * layout keeps the native field order, so fields must not be reordered. Windowed and
 * EnableAutoDepthStencil are ints used as native booleans, where nonzero means true, and Flags
 * takes D3DPRESENTFLAG bits cast to uint.
 */
using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// D3DPRESENT_PARAMETERS (d3d9types.h).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct D3DPRESENT_PARAMETERS
    {
        public uint BackBufferWidth;
        public uint BackBufferHeight;
        public D3DFORMAT BackBufferFormat;
        public uint BackBufferCount;
        public int MultiSampleType;
        public uint MultiSampleQuality;
        public D3DSWAPEFFECT SwapEffect;
        public IntPtr hDeviceWindow;
        public int Windowed;
        public int EnableAutoDepthStencil;
        public D3DFORMAT AutoDepthStencilFormat;
        public uint Flags;
        public uint FullScreen_RefreshRateInHz;
        public uint PresentationInterval;
    }
}
