using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// IDirect3DDevice9 (d3d9.h), declared up to StretchRect, the last method the program calls (later methods of the
    /// vtable are not declared).
    /// </summary>
    [ComImport, Guid("d0223b96-bf7a-43fd-92bd-a43b0d82b9eb"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDirect3DDevice9
    {
        [PreserveSig]
        int TestCooperativeLevel();

        [PreserveSig]
        uint GetAvailableTextureMem();

        [PreserveSig]
        int EvictManagedResources();

        [PreserveSig]
        int GetDirect3D(out IntPtr ppD3D9);

        [PreserveSig]
        int GetDeviceCaps(IntPtr pCaps);

        [PreserveSig]
        int GetDisplayMode(uint iSwapChain, IntPtr pMode);

        [PreserveSig]
        int GetCreationParameters(IntPtr pParameters);

        [PreserveSig]
        int SetCursorProperties(uint XHotSpot, uint YHotSpot, IntPtr pCursorBitmap);

        [PreserveSig]
        void SetCursorPosition(int X, int Y, uint Flags);

        [PreserveSig]
        int ShowCursor(int bShow);

        [PreserveSig]
        int CreateAdditionalSwapChain(ref D3DPRESENT_PARAMETERS pPresentationParameters, out IntPtr pSwapChain);

        [PreserveSig]
        int GetSwapChain(uint iSwapChain, out IntPtr pSwapChain);

        [PreserveSig]
        uint GetNumberOfSwapChains();

        [PreserveSig]
        int Reset(ref D3DPRESENT_PARAMETERS pPresentationParameters);

        [PreserveSig]
        int Present(IntPtr pSourceRect, IntPtr pDestRect, IntPtr hDestWindowOverride, IntPtr pDirtyRegion);

        [PreserveSig]
        int GetBackBuffer(uint iSwapChain, uint iBackBuffer, int Type, out IntPtr ppBackBuffer);

        [PreserveSig]
        int GetRasterStatus(uint iSwapChain, IntPtr pRasterStatus);

        [PreserveSig]
        int SetDialogBoxMode(int bEnableDialogs);

        [PreserveSig]
        void SetGammaRamp(uint iSwapChain, uint Flags, IntPtr pRamp);

        [PreserveSig]
        void GetGammaRamp(uint iSwapChain, IntPtr pRamp);

        [PreserveSig]
        int CreateTexture(uint Width, uint Height, uint Levels, uint Usage, D3DFORMAT Format, int Pool, out IntPtr ppTexture, IntPtr pSharedHandle);

        [PreserveSig]
        int CreateVolumeTexture(uint Width, uint Height, uint Depth, uint Levels, uint Usage, D3DFORMAT Format, int Pool, out IntPtr ppVolumeTexture, IntPtr pSharedHandle);

        [PreserveSig]
        int CreateCubeTexture(uint EdgeLength, uint Levels, uint Usage, D3DFORMAT Format, int Pool, out IntPtr ppCubeTexture, IntPtr pSharedHandle);

        [PreserveSig]
        int CreateVertexBuffer(uint Length, uint Usage, uint FVF, int Pool, out IntPtr ppVertexBuffer, IntPtr pSharedHandle);

        [PreserveSig]
        int CreateIndexBuffer(uint Length, uint Usage, D3DFORMAT Format, int Pool, out IntPtr ppIndexBuffer, IntPtr pSharedHandle);

        [PreserveSig]
        int CreateRenderTarget(uint Width, uint Height, D3DFORMAT Format, int MultiSample, uint MultisampleQuality, int Lockable, out IntPtr ppSurface, IntPtr pSharedHandle);

        [PreserveSig]
        int CreateDepthStencilSurface(uint Width, uint Height, D3DFORMAT Format, int MultiSample, uint MultisampleQuality, int Discard, out IntPtr ppSurface, IntPtr pSharedHandle);

        [PreserveSig]
        int UpdateSurface(IntPtr pSourceSurface, IntPtr pSourceRect, IntPtr pDestinationSurface, IntPtr pDestPoint);

        [PreserveSig]
        int UpdateTexture(IntPtr pSourceTexture, IntPtr pDestinationTexture);

        [PreserveSig]
        int GetRenderTargetData(IntPtr pRenderTarget, IntPtr pDestSurface);

        [PreserveSig]
        int GetFrontBufferData(uint iSwapChain, IntPtr pDestSurface);

        [PreserveSig]
        int StretchRect(IntPtr pSourceSurface, IntPtr pSourceRect, IntPtr pDestSurface, IntPtr pDestRect, D3DTEXTUREFILTERTYPE Filter);
    }
}
