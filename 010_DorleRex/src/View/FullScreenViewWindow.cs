/*
 * Base window that covers the monitor showing the main window and then maximizes once loaded.
 * While it is open its owner is disabled; on closing the owner is re-enabled, activated and
 * raised. A static helper asks Windows whether a screensaver is running.
 */
using System.Windows;
using System.Windows.Interop;
using DorleRex.Helper;
using System.ComponentModel;
using Forms = System.Windows.Forms;

namespace DorleRex.View
{
	public class FullScreenViewWindow : Window
	{
		public FullScreenViewWindow()
		{
			WindowStartupLocation = WindowStartupLocation.CenterOwner;
			PseudoMaximize();
			Loaded += Window_Loaded;
		}

		void Window_Loaded(object sender, RoutedEventArgs args)
		{
			if (WindowState == WindowState.Normal)
			{
				WindowState = WindowState.Maximized;
			}
			Activate();
			Owner.EnableWindow(false);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (Owner != null)
			{
				Owner.EnableWindow(true);
				Owner.Activate();
				var source = (HwndSource)PresentationSource.FromDependencyObject(Owner);
				if (source != null)
				{
					NativeMethods.BringWindowToTop(source.Handle);
				}
			}
		}

		public static bool IsScreensaverRunning()
		{
			bool isRunning = false;
			NativeMethods.SystemParametersInfo(NativeMethods.SPI_GETSCREENSAVERRUNNING, 0, ref isRunning, 0);

			return isRunning;
		}

		private void PseudoMaximize()
		{
			var bounds = Forms.Screen.FromHandle(Application.Current.MainWindow.GetHandle()).Bounds;

			// Screen bounds are in physical pixels, while WPF positions windows in
			// device-independent units, so each value is converted.
			Left = DpiHelpers.ConvertPixelToDIU(bounds.Left);
			Top = DpiHelpers.ConvertPixelToDIU(bounds.Top);
			Width = DpiHelpers.ConvertPixelToDIU(bounds.Width);
			Height = DpiHelpers.ConvertPixelToDIU(bounds.Height);
		}
	}
}
