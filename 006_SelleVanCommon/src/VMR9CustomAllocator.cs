/*
 * Acts as a custom surface allocator and presenter for the VMR-9 renderer. It owns a Direct3D 9
 * device created for a given window, using the Ex variant on OS major version 6 or later, and lets
 * the renderer allocate its surfaces on that device. The renderer calls AdviseNotify first and
 * hands over the notify interface. InitializeDevice later uses that interface to allocate the
 * renderer's surfaces and a second set for the PresentHelper. PresentImage copies each frame into
 * a PresentHelper surface, stamps it with its start time and posts OnPresentImage to the
 * allocator's dispatcher. Surfaces are released on TerminateDevice, on device recreation and on
 * Dispose.
 */
using System;
using System.Runtime.InteropServices;
using SelleVan.Common.Interop;
using System.Windows.Threading;

namespace SelleVan.Common
{
    public class VMR9CustomAllocator : DispatcherObject, IVMRSurfaceAllocator9, IVMRImagePresenter9, IDisposable
    {
        /// <summary>
        /// Only one of _d3d and _d3dEx is set, chosen by IsVistaOrBetter. GetAdapterMonitor and
        /// CreateDevice branch on the same test.
        /// </summary>
        private IDirect3D9 _d3d;
        private IDirect3D9Ex _d3dEx;
        private bool _disposed;

        private const int E_FAIL = unchecked((int)0x80004005);

        private const ushort D3D_SDK_VERSION = 32;

        /// <summary>
        /// The renderer's own surfaces from InitializeDevice, handed out by GetSurface. They are
        /// replaced and cleared under lock(this).
        /// </summary>
        private nint[] DxSurfaces { get; set; }

        /// <summary>
        /// Raised on the dispatcher of the thread that created the allocator, not on the renderer's
        /// calling thread.
        /// </summary>
        public event EventHandler<PresentImageArgs> OnPresentImage;

        private IVMRSurfaceAllocatorNotify9 _allocatorNotify;
        private readonly nint _hWnd;
        private IDirect3DDevice9 _device;

        /// <summary>
        /// InitializeDevice and PresentImage both use it without checking for null, so it has to be
        /// assigned before the renderer starts calling them.
        /// </summary>
        public PresentHelper PresentHelper { get; set; }

        /// <summary>
        /// The device is created immediately, so it already exists when the renderer calls
        /// AdviseNotify.
        /// </summary>
        public VMR9CustomAllocator(nint hWnd)
        {
            if (IsVistaOrBetter)
            {
                Direct3D.Direct3DCreate9Ex(D3D_SDK_VERSION, out _d3dEx);
            }
            else
            {
                _d3d = Direct3D.Direct3DCreate9(D3D_SDK_VERSION);
            }
            _hWnd = hWnd;
            CreateDevice();
        }

        /// <summary>
        /// Posts the event so that handlers run on the dispatcher instead of the renderer's thread.
        /// The arguments come from the shared PresentImageArgs ring, and Position is always -1
        /// here.
        /// </summary>
        private void InvokePresentImage(long pts)
        {
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    EventHandler<PresentImageArgs> handler = OnPresentImage;
                    if (handler != null)
                        handler(this, PresentImageArgs.Create(pts, -1));
                }));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// On explicit Dispose, it frees the surfaces and then releases the device, the Direct3D
        /// object and the notify interface. The finalizer path only sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                TerminateDevice(IntPtr.Zero);

                if (_device != null)
                {
                    Marshal.ReleaseComObject(_device);
                }
                _device = null;

                if (_d3d != null)
                {
                    Marshal.ReleaseComObject(_d3d);
                }
                _d3d = null;
                if (_d3dEx != null)
                {
                    Marshal.ReleaseComObject(_d3dEx);
                }
                _d3dEx = null;

                if (_allocatorNotify != null)
                {
                    Marshal.ReleaseComObject(_allocatorNotify);
                }
            }

            _disposed = true;
        }

        /// <summary>
        /// Returns 0 only when a device exists, and E_FAIL otherwise.
        /// </summary>
        public int StartPresenting(nint dwUserID)
        {
            if (_device != null)
                return 0;
            else
                return E_FAIL;
        }

        public int StopPresenting(nint dwUserID)
        {
            return 0;
        }

        /// <summary>
        /// Under lock(this), takes a free presentation surface from PresentHelper and copies the
        /// renderer's frame into it with StretchRect and no filtering. It records the frame's start
        /// time and hands the surface back for display. When no surface is free, the frame is
        /// dropped, no event is raised, and 0 is still returned.
        /// </summary>
        public int PresentImage(nint dwUserID, ref VMR9PresentationInfo lpPresInfo)
        {
            lock (this)
            {
                // Lock the surface we are going to present
                int hr = 0;
                nint pSurfaceSource = lpPresInfo.lpSurf;
                long ptsStart = lpPresInfo.rtStart;

                SurfaceInfo surfaceInfo = PresentHelper.LockPresent();
                if (surfaceInfo == null)
                {
                    return hr;
                }

                if (pSurfaceSource != IntPtr.Zero && surfaceInfo.Surface != IntPtr.Zero)
                {
                    _device.StretchRect(pSurfaceSource, IntPtr.Zero, surfaceInfo.Surface, IntPtr.Zero, D3DTEXTUREFILTERTYPE.D3DTEXF_NONE);
                }

                surfaceInfo.Pts = ptsStart;
                PresentHelper.UnLockPresent(surfaceInfo);

                InvokePresentImage(ptsStart);

                return hr;
            }
        }

        /// <summary>
        /// If TestCooperativeLevel returns anything but 0, waits 1.5 s and rebuilds the device,
        /// which also frees all surfaces. It then gives the renderer the new device through
        /// ChangeD3DDevice.
        /// </summary>
        private void TestRestoreLostDevice()
        {
            if (_device == null) return;

            int result = _device.TestCooperativeLevel();
            if (result == 0) return;

            System.Threading.Thread.Sleep(1500);
            CreateDevice();
            nint pDev = GetCOMPointer(_device);
            nint hMonitor = this.GetAdapterMonitor(0);
            _allocatorNotify.ChangeD3DDevice(pDev, hMonitor);
        }

        private nint GetAdapterMonitor(uint AdapterOrdinal)
        {
            if (!IsVistaOrBetter)
            {
                return _d3d.GetAdapterMonitor(AdapterOrdinal);
            }
            else
            {
                return _d3dEx.GetAdapterMonitor(AdapterOrdinal);
            }
        }

        /// <summary>
        /// Requires AdviseNotify to have run. Registers the device and adds the texture-surface
        /// flag. It replaces the renderer's surfaces with lpNumBuffers new ones, then allocates
        /// SurfaceNum more with the same allocation info for the PresentHelper. The HRESULT of that
        /// second allocation is what is returned.
        /// </summary>
        public int InitializeDevice(nint dwUserID, ref VMR9AllocationInfo lpAllocInfo, ref int lpNumBuffers)
        {
            if (_allocatorNotify == null)
            {
                return E_FAIL;
            }
            try
            {
                int hr;
                lock (this)
                {
                    nint pDev = GetCOMPointer(_device);
                    nint hMonitor = this.GetAdapterMonitor(0);
                    hr = _allocatorNotify.SetD3DDevice(pDev, hMonitor);

                    DsError.ThrowExceptionForHR(hr);

                    lpAllocInfo.dwFlags |= VMR9SurfaceAllocationFlags.TextureSurface;
                    lpAllocInfo.Format = 22; //D3DFORMAT_X8R8G8B8;

                    this.FreeSurfaces();
                    this.DxSurfaces = new nint[lpNumBuffers];
                    hr = _allocatorNotify.AllocateSurfaceHelper(ref lpAllocInfo, ref lpNumBuffers, this.DxSurfaces);
                    DsError.ThrowExceptionForHR(hr);
                    int count = this.PresentHelper.SurfaceNum;
                    nint[] surfaces = new nint[count];
                    hr = _allocatorNotify.AllocateSurfaceHelper(ref lpAllocInfo, ref count, surfaces);
                    this.PresentHelper.Initialize(surfaces);
                }
                return hr;
            }
            catch (Exception)
            {
                return E_FAIL;
            }
        }

        public int TerminateDevice(nint dwID)
        {
            FreeSurfaces();
            return 0;// S_OK;
        }

        /// <summary>
        /// Hands out a renderer surface with an extra reference added by Marshal.AddRef, which the
        /// caller then owns. No surfaces, or an index at or beyond the array length, gives E_FAIL.
        /// The null check is repeated under the lock because FreeSurfaces can clear the array in
        /// between.
        /// </summary>
        public int GetSurface(nint dwUserID, int surfaceIndex, int surfaceFlags, out nint lplpSurface)
        {
            lplpSurface = IntPtr.Zero;
            if (this.DxSurfaces == null)
                return E_FAIL;
            if (surfaceIndex >= this.DxSurfaces.Length)
                return E_FAIL;
            lock (this)
            {
                if (this.DxSurfaces == null)
                    return E_FAIL;
                lplpSurface = this.DxSurfaces[surfaceIndex];
                Marshal.AddRef(lplpSurface);
                return 0;// S_OK;
            }
        }

        /// <summary>
        /// Stores the renderer's notify interface and registers the device and adapter 0's monitor
        /// with it straight away, returning that call's HRESULT.
        /// </summary>
        public int AdviseNotify(IVMRSurfaceAllocatorNotify9 lpIVMRSurfAllocNotify)
        {
            lock (this)
            {
                _allocatorNotify = lpIVMRSurfAllocNotify;

                nint hMonitor = this.GetAdapterMonitor(0);
                nint pDev = GetCOMPointer(_device);

                return _allocatorNotify.SetD3DDevice(pDev, hMonitor);
            }
        }

        /// <summary>
        /// Returns the object's IUnknown pointer after dropping the reference that
        /// GetIUnknownForObject added. The pointer therefore stays valid only while the managed
        /// wrapper holds the object.
        /// </summary>
        private static nint GetCOMPointer(object COMObj)
        {
            if (!Marshal.IsComObject(COMObj))
            {
                throw new ArgumentException("The argument is not a COM object", "COMObj");
            }

            // the returned pointer must be release after usage, otherwise memory will leak!
            nint p = Marshal.GetIUnknownForObject(COMObj);
            Marshal.Release(p);
            return p;
        }

        ~VMR9CustomAllocator()
        {
            Dispose(false);
        }

        private static bool IsVistaOrBetter
        {
            get { return System.Environment.OSVersion.Version.Major >= 6; }
        }

        /// <summary>
        /// Frees all surfaces and fully releases the old device. It then creates a windowed,
        /// multithreaded HAL device on adapter 0 with a discarded X8R8G8B8 back buffer.
        /// </summary>
        private void CreateDevice()
        {
            FreeSurfaces();
            if (_device != null)
                Marshal.FinalReleaseComObject(_device);
            _device = null;

            D3DPRESENT_PARAMETERS presentParameters = new D3DPRESENT_PARAMETERS();
            presentParameters.Windowed = 1; // true
            presentParameters.Flags = (uint)D3DPRESENTFLAG.D3DPRESENTFLAG_VIDEO;
            presentParameters.BackBufferFormat = D3DFORMAT.D3DFMT_X8R8G8B8;
            presentParameters.SwapEffect = D3DSWAPEFFECT.D3DSWAPEFFECT_DISCARD;
            nint pIUnknown;

            if (IsVistaOrBetter)
            {
                _d3dEx.CreateDeviceEx(
                    0, D3DDEVTYPE.D3DDEVTYPE_HAL, _hWnd,
                    CreateFlags.D3DCREATE_FPU_PRESERVE | CreateFlags.D3DCREATE_MULTITHREADED | CreateFlags.D3DCREATE_SOFTWARE_VERTEXPROCESSING,
                    ref presentParameters, IntPtr.Zero, out pIUnknown);
            }
            else
            {
                _d3d.CreateDevice(
                    0, D3DDEVTYPE.D3DDEVTYPE_HAL, _hWnd,
                    CreateFlags.D3DCREATE_FPU_PRESERVE | CreateFlags.D3DCREATE_MULTITHREADED | CreateFlags.D3DCREATE_SOFTWARE_VERTEXPROCESSING,
                    ref presentParameters, out pIUnknown);
            }
            // The wrapper takes its own reference, so the raw out-pointer's reference is released
            // and the wrapper becomes the device's only holder here.
            _device = (IDirect3DDevice9)Marshal.GetObjectForIUnknown(pIUnknown);
            Marshal.Release(pIUnknown);
        }

        /// <summary>
        /// The PresentHelper's surfaces are released first, outside the lock. Then every non-null
        /// renderer surface loses one reference and the array is dropped, so GetSurface returns
        /// E_FAIL until InitializeDevice runs again.
        /// </summary>
        private void FreeSurfaces()
        {
            if (PresentHelper != null)
                PresentHelper.Release();

            lock (this)
            {
                if (this.DxSurfaces != null)
                {
                    foreach (nint pSurface in this.DxSurfaces)
                    {
                        if (pSurface != IntPtr.Zero)
                            Marshal.Release(pSurface);
                    }
                }
                this.DxSurfaces = null;
            }
        }
    }
}
