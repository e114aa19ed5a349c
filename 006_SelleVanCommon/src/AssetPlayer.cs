/*
 * Embeds a native child window in the WPF tree by creating an HwndSource whose parent is the
 * host's window. The window is 160 by 120 device-independent units, converted to device pixels. A
 * clip rectangle given through RGNRect, also in device-independent units, is scaled the same way
 * and set as the native window's region. If the rectangle arrives before the window exists,
 * BuildWindowCore applies it once the HwndSource is built. When the host turns visible it asks
 * HwndHost to reposition the window, and the opacity helpers make it a layered window that is
 * fully opaque or fully transparent.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace SelleVan.Common
{
    public sealed class AssetPlayer : HwndHost
    {
        /// <summary>
        /// The hosted native window. It is null before BuildWindowCore and after DestroyWindowCore,
        /// and SetSize and TryMakeOpacity use its Handle directly, so they need the window to
        /// exist.
        /// </summary>
        private HwndSource _source;

        /// <summary>
        /// Player size in device-independent units. BuildWindowCore multiplies it by the DPI scale,
        /// so at 144 DPI (scale 1.5) the window is created at 240 by 180 pixels.
        /// </summary>
        private const int PlayerWidth = 160;
        private const int PlayerHeight = 120;

        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            var param = new HwndSourceParameters("Asset player");
            param.ParentWindow = hwndParent.Handle;
            // WS_CHILD is what lets the window live inside the host's parent window; unchecked
            // lets the combined flag value be cast to int without an overflow check.
            param.WindowStyle = unchecked((int)(NativeMethods.WS.WS_VISIBLE | NativeMethods.WS.WS_CHILD));

            double playerWidth = PlayerWidth;
            double playerHeight = PlayerHeight;

            // TransformToDevice maps device-independent units to pixels; M11 and M22 are the
            // horizontal and vertical scale factors.
            System.Windows.Media.Matrix m = PresentationSource.FromVisual(this).CompositionTarget.TransformToDevice;
            double DpiWidthFactor = m.M11;
            double DpiHeightFactor = m.M22;

            // A zero factor would collapse the window, so in that case the unscaled size is kept.
            if (DpiWidthFactor != 0 && DpiHeightFactor != 0)
            {
                playerWidth = playerWidth * DpiWidthFactor;
                playerHeight = playerHeight * DpiHeightFactor;
            }

            // The casts truncate, so a scaled width of 160.8 becomes 160.
            param.SetSize((int)playerWidth, (int)playerHeight);

            _source = new HwndSource(param);
            // A clip rectangle set before the window existed is applied to it now.
            if (_rect.Right > _rect.Left && _rect.Bottom > _rect.Top)
            {
                // Reached only for a rectangle with positive width and height; the all-zero
                // default leaves the window unclipped.
                UpdateRgn();
            }
            this.IsVisibleChanged += AssetPlayer_IsVisibleChanged;

            return new HandleRef(null, _source.Handle);
        }

        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            // Disposing the HwndSource destroys the native window. Setting the field to null makes
            // any later UpdateRgn return early.
            _source.Dispose();
            _source = null;
        }

        /// <summary>
        /// Clip rectangle in device-independent units; all zeros means no clip has been set.
        /// </summary>
        private NativeMethods.RECT _rect = new NativeMethods.RECT { Left = 0, Bottom = 0, Right = 0, Top = 0 };
        public NativeMethods.RECT RGNRect
        {
            get { return _rect; }

            set
            {
                // Only an actual change rebuilds the region, so setting the same rectangle again
                // does no native work.
                if (value.Left != _rect.Left || value.Right != _rect.Right ||
                    value.Top != _rect.Top || value.Bottom != _rect.Bottom)
                {
                    _rect = value;
                    UpdateRgn();
                }
            }
        }

        private void UpdateRgn()
        {
            // Create a custom region.
            int x1 = _rect.Left;
            int y1 = _rect.Top;
            int x2 = _rect.Right;
            int y2 = _rect.Bottom;

            // Returns early while the window or presentation source is missing; the stored _rect
            // is then applied later by BuildWindowCore.
            PresentationSource presentationSource = PresentationSource.FromVisual(this);
            if (_source == null || presentationSource == null || presentationSource.CompositionTarget == null)
            {
                return;
            }

            System.Windows.Media.Matrix m = presentationSource.CompositionTarget.TransformToDevice;
            double DpiWidthFactor = m.M11;
            double DpiHeightFactor = m.M22;

            if (DpiWidthFactor != 0 && DpiHeightFactor != 0)
            {
                // Example at scale 1.25: the rectangle 0,0,100,80 becomes 0,0,125,100 pixels.
                x1 = (int)(x1 * DpiWidthFactor);
                x2 = (int)(x2 * DpiWidthFactor);
                y1 = (int)(y1 * DpiHeightFactor);
                y2 = (int)(y2 * DpiHeightFactor);
            }

            // Region coordinates are relative to the window's top-left corner. Once SetWindowRgn
            // succeeds, the system owns the region handle, so it is not deleted here. The final 1
            // requests a redraw.
            IntPtr rgn = NativeMethods.CreateRectRgn(x1, y1, x2, y2);
            NativeMethods.SetWindowRgn(_source.Handle, rgn, 1);
        }

        internal void SetSize(int width, int height)
        {
            // SWP_NOMOVE and SWP_NOZORDER make the zero position and insert-after arguments
            // ignored, so only the size changes. The same numbers then become the WPF Width and
            // Height, so layout reserves matching space.
            NativeMethods.SetWindowPos(_source.Handle, IntPtr.Zero, 0, 0, width, height,
                (uint)(NativeMethods.SWP.SWP_NOMOVE | NativeMethods.SWP.SWP_NOZORDER));

            this.Width = (double)width;
            this.Height = (double)height;
        }

        private void AssetPlayer_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool oldValue = (bool)e.OldValue;
            bool newValue = (bool)e.NewValue;

            // Only a change from hidden to visible triggers the position update.
            if (newValue == true && oldValue == false)
            {
                UpdateWindowPos();
            }
        }

        private bool TryMakeOpacity(double value)
        {
            // ORs the layered and no-activate styles into the existing extended style, keeping its
            // other bits. WS_EX_LAYERED must be set before SetLayeredWindowAttributes can apply an
            // alpha value.
            NativeMethods.SetWindowLong(_source.Handle, (int)NativeMethods.GWL.GWL_EXSTYLE,
                NativeMethods.GetWindowLong(_source.Handle, (int)NativeMethods.GWL.GWL_EXSTYLE) |
                (int)NativeMethods.WS_EX.WS_EX_LAYERED | (int)NativeMethods.WS_EX.WS_EX_NOACTIVATE);

            // Alpha is 255 times value, truncated: 1.0 gives 255 (opaque), 0.5 gives 127 and 0.0
            // gives 0 (fully transparent). Returns whether the native call succeeded.
            return NativeMethods.SetLayeredWindowAttributes(_source.Handle, 0, (byte)(255 * value),
                (uint)NativeMethods.LWA.LWA_ALPHA);
        }

        /// <summary>
        /// Property-changed callback for a bool visibility property. Becoming true makes the window
        /// fully opaque and becoming false makes it fully transparent. Other senders and unchanged
        /// values are ignored.
        /// </summary>
        private static void OnIsVisibleValueChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            var asset = sender as AssetPlayer;

            if (asset != null)
            {
                bool oldVal = (bool)e.OldValue;
                bool newVal = (bool)e.NewValue;

                if (newVal && !oldVal)
                {
                    asset.TryMakeOpacity(1.0);
                }
                else if (!newVal && oldVal)
                {
                    asset.TryMakeOpacity(0.0);
                }
            }
        }
    }
}
