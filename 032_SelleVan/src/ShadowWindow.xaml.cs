using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Interop;
using SelleVan.Common;

namespace SelleVan
{
	/// <summary>
	/// Create a "Shadow Window" that always draws shadows over "Source".
	/// </summary>
	public partial class ShadowWindow
	{
		/// <summary>
		/// Stays null until Show(Window) is called; Loaded and the state handler both dereference
		/// it.
		/// </summary>
		Window targetWindow;
		public Thickness ShadowThickness { get; set; }

		public ShadowWindow()
		{
			// Default shadow margin in device-independent units, wider on the right and bottom so
			// the shadow appears offset down and right.
			ShadowThickness = new Thickness(9, 9, 11, 11);
			Loaded += self_Loaded;

			InitializeComponent();
		}

		/// <summary>
		/// The shadow window has nothing to follow without a target, so a parameterless Show is
		/// refused.
		/// </summary>
		public void Show()
		{
			if( targetWindow == null )
				throw new InvalidOperationException( "Please call Show with parameter (Window target)." );

			base.Show();
		}

		public void Show( Window target )
		{
			targetWindow = target;
			base.Show();
			// Runs the state handler once so the shadow starts hidden if the target is already
			// maximized or minimized.
			targetWindow_StateChanged(null, null);
		}

		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);
		}

		/// <summary>
		/// The shadow must never keep focus: activation goes straight back to the target, then the
		/// shadow is put back behind it.
		/// </summary>
		protected override void OnActivated(EventArgs e)
		{
			if( targetWindow != null )
				targetWindow.Activate();

			CorrectZOrder();
		}

		void self_Loaded(Object sender, RoutedEventArgs e)
		{
			IntPtr wHandle = this.GetHandle();
			Int32 wLong = NativeMethods.GetWindowLong( wHandle, NativeMethods.GWL_EXSTYLE );
			// 0x80 is WS_EX_TOOLWINDOW, which keeps the shadow out of the Alt+Tab list.
			NativeMethods.SetWindowLong( wHandle, NativeMethods.GWL_EXSTYLE, wLong | 0x80 );

			targetWindow.LocationChanged += target_LocationChanged;
			targetWindow.SizeChanged += target_SizeChanged;
			targetWindow.Closing += targetWindow_Closing;
			targetWindow.StateChanged += targetWindow_StateChanged;
			targetWindow.Activated += targetWindow_Activated;

			// Places and sizes the shadow once now, because the target may have moved or resized
			// before these handlers were attached.
			target_LocationChanged(null, null);
			target_SizeChanged(null, null);

			// LayoutRoot starts Hidden in XAML so nothing is drawn before the first placement.
			LayoutRoot.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Detaches from the target so a closed target does not keep the shadow alive.
		/// </summary>
		void self_Unloaded()
		{
			if( targetWindow != null )
			{
				targetWindow.LocationChanged -= target_LocationChanged;
				targetWindow.SizeChanged -= target_SizeChanged;
				targetWindow.Closing -= targetWindow_Closing;
				targetWindow.StateChanged -= targetWindow_StateChanged;
				targetWindow.Activated -= targetWindow_Activated;
			}
		}

		void target_LocationChanged(Object sender, EventArgs e)
		{
			NativeMethods.RECT rect;
			// Reads the native window rectangle in pixels and converts it to DIUs, because Left
			// and Top are in DIUs.
			NativeMethods.GetWindowRect(new WindowInteropHelper(targetWindow).Handle, out rect);

			double wLeft = NativeMethods.ConvertPixelToDIU(rect.Left);
			double wTop = NativeMethods.ConvertPixelToDIU(rect.Top);

			Left = wLeft - ShadowThickness.Left;
			Top = wTop - ShadowThickness.Top;
		}

		void target_SizeChanged(Object sender, SizeChangedEventArgs e)
		{
			// Worked example: a 1000x600 target with the default thickness gives a 1020x620 shadow
			// in DIUs, then converted to pixels.
			double wLogicalWidth = targetWindow.ActualWidth + ShadowThickness.Left + ShadowThickness.Right;
			double wLogicalHeight = targetWindow.ActualHeight + ShadowThickness.Top + ShadowThickness.Bottom;

			int wPhysicalWidth = NativeMethods.ConvertDIUToPixel(wLogicalWidth);
			int wPhysicalHeight = NativeMethods.ConvertDIUToPixel(wLogicalHeight);

			HwndSource wHwndSource = PresentationSource.FromDependencyObject(this) as HwndSource;

			if( wHwndSource != null )
			{
				// Only the size changes here; position and z-order are handled by the other
				// handlers.
				NativeMethods.SetWindowPos( wHwndSource.Handle, IntPtr.Zero, 0, 0, wPhysicalWidth, wPhysicalHeight, NativeMethods.SWP_NOMOVE | NativeMethods.SWP_NOZORDER | NativeMethods.SWP_NOACTIVATE | NativeMethods.SWP_NOOWNERZORDER );
			}
		}

		void targetWindow_Closing(Object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Acts only if nothing cancelled the close, so a cancelled close leaves the shadow in
			// place.
			if( e.Cancel == false )
			{
				Closing -= targetWindow_Closing;
				self_Unloaded();
				Close();
			}
		}

		// This app has no ability to move itself so I can handle move in the target_LocationChanged event. Maximize and restore are handled by showing/hiding the window itself.
		void targetWindow_StateChanged(Object sender, EventArgs e)
		{
			switch( targetWindow.WindowState )
			{
				case WindowState.Maximized:
					// Don't show the window. Our app thinks we're maximized, but functionally we're restored.
					this.ShowWindow( NativeMethods.SW_HIDE );
					Opacity = 0.0;

					// These two lines will result in a more seamless effect when restoring
					WindowState = WindowState.Normal;
					break;

				case WindowState.Minimized:
					// These two lines will result in a more seamless effect when restoring
					WindowState = WindowState.Minimized;
					Opacity = 0.0;
					break;

				case WindowState.Normal:
					// These two lines will result in a more seamless effect when restoring
					WindowState = WindowState.Normal;

					Opacity = 1.0;

					// We have to call Show here because this code doesn't run when we've restored from Maximize or Minimize
					this.ShowWindow( NativeMethods.SW_SHOW );

					break;

				default:
					Trace.Fail( "Unexpected window state" );
					break;
			}
		}

		/// <summary>
		/// Keeps the shadow directly below the target in z-order. GetWindow with 2 (GW_HWNDNEXT)
		/// returns the window just below the target; the shadow is moved only when it is not
		/// already there.
		/// </summary>
		public void CorrectZOrder()
		{
			if( targetWindow == null )
				return;

			HwndSource targetHwndSource = PresentationSource.FromDependencyObject( targetWindow ) as HwndSource;
			HwndSource shadowHwndSource = PresentationSource.FromDependencyObject( this ) as HwndSource;

			if( ( targetHwndSource != null ) && ( shadowHwndSource != null ) )
			{
				if( NativeMethods.GetWindow( targetHwndSource.Handle, 2 ) != shadowHwndSource.Handle )
				{
					NativeMethods.SetWindowPos( shadowHwndSource.Handle, targetHwndSource.Handle, 0, 0, 0, 0, NativeMethods.SWP_NOACTIVATE | NativeMethods.SWP_NOSIZE | NativeMethods.SWP_NOMOVE );
				}
			}
		}

		void targetWindow_Activated(Object sender, EventArgs e)
		{
			CorrectZOrder();
		}
	}
}
