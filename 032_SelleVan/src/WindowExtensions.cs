/*
 * Extension helpers that find a WPF object's native window handle through its HwndSource and show
 * or hide that window. ShowWindow gets its handle from GetHandle, so an object without a
 * presentation source gets a zero handle plus a trace warning, and a show request for an
 * already-visible window is skipped.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Interop;
using SelleVan.Common;

namespace SelleVan
{
	public static class WindowExtensions
	{
		public static void ShowWindow(this DependencyObject window, int cmdShow)
		{
			var windowHandle = GetHandle(window);
			if (cmdShow == NativeMethods.SW_SHOW && NativeMethods.IsWindowVisible(windowHandle))
			{
				// no need to call ShowWindow, the window is already visible.
				return;
			}
			NativeMethods.ShowWindow(windowHandle, cmdShow);
		}

		public static IntPtr GetHandle(this DependencyObject window)
		{
			var source = PresentationSource.FromDependencyObject(window) as HwndSource;
			if ( source != null )
				return source.Handle;

			Trace.TraceWarning("unable to get window handle");
			return IntPtr.Zero;
		}
	}
}
