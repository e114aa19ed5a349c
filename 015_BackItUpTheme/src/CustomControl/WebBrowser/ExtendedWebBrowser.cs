/*
 * A WinForms browser control that connects its own event sink to the underlying ActiveX browser.
 * Each new-window request then reaches BeforeNewWindow with its URL, and the handler's Cancel
 * choice goes back to the control. CreateSink and DetachSink tie this connection to the lifetime
 * of the control's own sink.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BackItUp.Theme.CustomControl.WebBrowser
{
    /// <summary>
    /// A WebBrowser that tells, before a new window opens, which URL it would show; a handler
    /// cancels the window through WebBrowserExtendedNavigatingEventArgs.Cancel.
    /// </summary>
    public class ExtendedWebBrowser : System.Windows.Forms.WebBrowser
    {
        private AxHost.ConnectionPointCookie cookie;
        private BrowserEventSink sink;

        /// <summary>
        /// Declared as EventHandler, so handlers receive EventArgs and must cast them to
        /// WebBrowserExtendedNavigatingEventArgs to reach the URL and Cancel.
        /// </summary>
        public event EventHandler BeforeNewWindow;

        protected override void CreateSink()
        {
            base.CreateSink();
            sink = new BrowserEventSink(this);
            cookie = new AxHost.ConnectionPointCookie(ActiveXInstance, sink, typeof(DWebBrowserEvents2));
        }

        protected override void DetachSink()
        {
            if (cookie != null)
            {
                // Disconnected before the base sink is detached, and set to null so a second
                // detach does nothing.
                cookie.Disconnect();
                cookie = null;
            }
            base.DetachSink();
        }

        private void OnBeforeNewWindow(string url, out bool cancel)
        {
            var args = new WebBrowserExtendedNavigatingEventArgs(url, null);
            if (BeforeNewWindow != null)
            {
                BeforeNewWindow(this, args);
            }
            // With no handler, cancel takes whatever Cancel holds on freshly created arguments.
            cancel = args.Cancel;
        }

        [ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden)]
        private interface DWebBrowserEvents2
        {
            /// <summary>
            /// The interface GUID and this dispatch id must match the ones the browser fires, or
            /// NewWindow3 is never called.
            /// </summary>
            [DispId(273)]
            void NewWindow3([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object ppDisp, [In, Out] ref bool cancel, [In] uint dwFlags, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrlContext, [In, MarshalAs(UnmanagedType.BStr)] string bstrUrl);
        }

        [ClassInterface(ClassInterfaceType.None)]
        private class BrowserEventSink : StandardOleMarshalObject, DWebBrowserEvents2
        {
            private readonly ExtendedWebBrowser browser;

            public BrowserEventSink(ExtendedWebBrowser browser)
            {
                this.browser = browser;
            }

            public void NewWindow3(ref object ppDisp, ref bool cancel, uint dwFlags, string bstrUrlContext, string bstrUrl)
            {
                // Only the target URL is passed on; the new window object, the flags and the
                // referring URL are ignored.
                browser.OnBeforeNewWindow(bstrUrl, out cancel);
            }
        }
    }
}
