/*
 * Shows builder video in a native child window hosted by a ControlHost, the element's only visual
 * child. Init creates a window-based builder for a file or a timeline, waits until the host has a
 * handle, and gives that handle to the builder. Paint and size messages from the host, and size
 * changes of the element, are passed to the builder on the builder's dispatcher.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using NEE;

using SelleVan.Common.Interop;


namespace SelleVan.Common
{
    public class HWndPlayer : BasePlayer
    {
        private ControlHost _host;


        private const int WM_PAINT = 0x000F;
        private const int WM_SIZE = 0x0005;
        private const int WM_SIZING = 0x0214;

        /// <summary>
        /// The declarations follow the Win32 signatures: PAINTSTRUCT ends in 32 reserved bytes, and
        /// RECT holds left, top, right and bottom as ints.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern bool GetWindowRect(IntPtr hwnd, [Out] DsRect rect);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr BeginPaint(IntPtr hwnd, out PAINTSTRUCT lpPaint);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool EndPaint(IntPtr hwnd, [In] ref PAINTSTRUCT lpPaint);

        private struct PAINTSTRUCT
        {
            public IntPtr hdc;
            public bool fErase;
            public RECT rcPaint;
            public bool fRestore;
            public bool fIncUpdate;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] rgbReserved;
        }

        private struct RECT
        {
            int _Left;
            int _Top;
            int _Right;
            int _Bottom;
        }


        public HWndPlayer():base()
        {
            _host = new ControlHost();

            _host.WndProcEvent += _host_WndProcEvent;
                        
            // Registering the host as a visual child works with VisualChildrenCount and
            // GetVisualChild, so WPF measures, arranges and creates it.
            AddVisualChild(_host);
        }

        /// <summary>
        /// Paint and size messages take the window's device context on the window's thread, and the
        /// builder's dispatcher draws with it before the paint ends.
        /// </summary>
        private void _host_WndProcEvent(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            if(msg==WM_PAINT || msg == WM_SIZE)
            {
                if (_builder != null)
                {
                    PAINTSTRUCT paintStruct = new PAINTSTRUCT();

                    // The device context from BeginPaint is used inside a synchronous Invoke, so
                    // EndPaint releases it only after the builder has finished repainting.
                    IntPtr hdc = BeginPaint(hwnd, out paintStruct);

                    _builder.Dispatcher.Invoke(
                 new Action(() =>
                 {
                     if (_builder != null)
                     {
                         _builder.RepaintVideo(hwnd, hdc);
                     }                    
                 }

                 ));

                    EndPaint(hwnd, ref paintStruct);
                }
            }
        }

        protected override void Init()
        {
            base.Init();            
            if (_builder == null && _source != null)
            {                
                if (_source.Type == PlayBackSourceType.VideoFile)
                {
                    _builder = DirectShowBuilder.CreateHandler<HWndMediaFileBuilder>(true);
                }
                else
                {
                    _builder = DirectShowBuilder.CreateHandler<HWndTimelineBuilder>(true);
                }
                // Layout is run repeatedly until the host window exists, because the builder needs
                // a real handle for HWndVideo.
                while (this._host.Handle == IntPtr.Zero)
                {
                    this.UpdateLayout();
                }               
                _builder.HWndVideo = this._host.Handle;
                _builder.MediaEventHappened += HandlePlaybackEvent;
            }
            // Set after base.Init, which clears it, so this player always takes its position from
            // the 100 ms timer.
            _isPositionTimer = true;
        }

        protected override void Uninit()
        {
            base.Uninit();
        }
        #region Layout


        protected override Size MeasureOverride(Size availableSize)
        {
            // The element takes the host's desired size, and in arrange gives the host the whole
            // final size.
            this._host.Measure(availableSize);
            return this._host.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            this._host.Arrange(new Rect(finalSize));
            return finalSize;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            if(_builder != null)
            {
                _builder.Dispatcher.Invoke(
                    new Action(() =>
                    {
                        // Sizes are truncated to whole pixels, so a width of 640.7 sets a
                        // 640-pixel video window.
                        _builder.UpdateHWndPosition(0, 0, (int)sizeInfo.NewSize.Width, (int)sizeInfo.NewSize.Height);
                    }                    
                    ));
            }
          
             
        }
        #endregion

        #region VisualTree

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            // Only index 0 is expected; a larger index throws.
            if (index > 0)
            {
                throw new IndexOutOfRangeException();
            }
            return this._host;
        }
        #endregion
    }


}
