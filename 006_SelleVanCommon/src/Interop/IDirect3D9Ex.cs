using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// IDirect3D9Ex (d3d9.h); IDirect3D9's methods come first.
    /// </summary>
    [ComImport, Guid("02177241-69fc-400c-8ff1-93a44df6861d"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDirect3D9Ex
    {
        [PreserveSig]
        int RegisterSoftwareDevice(IntPtr pInitializeFunction);

        [PreserveSig]
        uint GetAdapterCount();

        [PreserveSig]
        int GetAdapterIdentifier(uint Adapter, uint Flags, IntPtr pIdentifier);

        [PreserveSig]
        uint GetAdapterModeCount(uint Adapter, D3DFORMAT Format);

        [PreserveSig]
        int EnumAdapterModes(uint Adapter, D3DFORMAT Format, uint Mode, IntPtr pMode);

        [PreserveSig]
        int GetAdapterDisplayMode(uint Adapter, IntPtr pMode);

        [PreserveSig]
        int CheckDeviceType(uint Adapter, D3DDEVTYPE DevType, D3DFORMAT AdapterFormat, D3DFORMAT BackBufferFormat, int bWindowed);

        [PreserveSig]
        int CheckDeviceFormat(uint Adapter, D3DDEVTYPE DeviceType, D3DFORMAT AdapterFormat, uint Usage, int RType, D3DFORMAT CheckFormat);

        [PreserveSig]
        int CheckDeviceMultiSampleType(uint Adapter, D3DDEVTYPE DeviceType, D3DFORMAT SurfaceFormat, int Windowed, int MultiSampleType, IntPtr pQualityLevels);

        [PreserveSig]
        int CheckDepthStencilMatch(uint Adapter, D3DDEVTYPE DeviceType, D3DFORMAT AdapterFormat, D3DFORMAT RenderTargetFormat, D3DFORMAT DepthStencilFormat);

        [PreserveSig]
        int CheckDeviceFormatConversion(uint Adapter, D3DDEVTYPE DeviceType, D3DFORMAT SourceFormat, D3DFORMAT TargetFormat);

        [PreserveSig]
        int GetDeviceCaps(uint Adapter, D3DDEVTYPE DeviceType, IntPtr pCaps);

        [PreserveSig]
        IntPtr GetAdapterMonitor(uint Adapter);

        [PreserveSig]
        int CreateDevice(uint Adapter, D3DDEVTYPE DeviceType, IntPtr hFocusWindow, CreateFlags BehaviorFlags, ref D3DPRESENT_PARAMETERS pPresentationParameters, out IntPtr ppReturnedDeviceInterface);

        [PreserveSig]
        uint GetAdapterModeCountEx(uint Adapter, IntPtr pFilter);

        [PreserveSig]
        int EnumAdapterModesEx(uint Adapter, IntPtr pFilter, uint Mode, IntPtr pMode);

        [PreserveSig]
        int GetAdapterDisplayModeEx(uint Adapter, IntPtr pMode, IntPtr pRotation);

        [PreserveSig]
        int CreateDeviceEx(uint Adapter, D3DDEVTYPE DeviceType, IntPtr hFocusWindow, CreateFlags BehaviorFlags, ref D3DPRESENT_PARAMETERS pPresentationParameters, IntPtr pFullscreenDisplayMode, out IntPtr ppReturnedDeviceInterface);

        [PreserveSig]
        int GetAdapterLUID(uint Adapter, out long pLUID);
    }
}
