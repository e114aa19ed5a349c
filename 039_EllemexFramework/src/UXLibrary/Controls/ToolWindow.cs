using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;

namespace Ellemex.Framework.UXLibrary.Controls
{
	/// <summary>
	/// Defines a window with small caption which perform close and maximize buttons. It is typically used in dialog and tool windows.
	/// </summary>
	[TemplatePart(Name = "PART_TitleBar", Type = typeof(System.Windows.Controls.Grid))]
	[TemplatePart(Name = "PART_Caption", Type = typeof(System.Windows.Controls.Grid))]
	public class ToolWindow : WindowWithButtons
	{
		/// <summary>
		/// Gets or sets the close reason.
		/// </summary>
		/// <value>The close reason.</value>
		public ToolWindowCloseReason CloseReason { get; protected set; }

		/// <summary>
		/// Overriding the default style key makes the theme look up the style keyed by ToolWindow
		/// rather than the base window style. The close command is created once here and shared by
		/// all instances.
		/// </summary>
		static ToolWindow()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolWindow), new FrameworkPropertyMetadata(typeof(ToolWindow)));
			ToolWindowClose = new RoutedUICommand("ToolWindowClose", "Ellemex.Framework.UXLibrary.ToolWindow.CloseCommand", typeof(ToolWindow));

			// Click bubbles here from every button in the template, registered once for the class.
			// OnButtonClick tells the buttons apart by element name only.
			EventManager.RegisterClassHandler(typeof(ToolWindow), ButtonBase.ClickEvent, new RoutedEventHandler(OnButtonClick));
		}

		/// <summary>
		/// see IsShowIcon property for details
		/// </summary>
		public static readonly DependencyProperty IsShowIconProperty = DependencyProperty.Register("IsShowIcon",
				typeof(bool), typeof(ToolWindow), new PropertyMetadata(false)
			);

		/// <summary>
		/// see CaptionToolTip property for details
		/// </summary>
		public static readonly DependencyProperty CaptionToolTipProperty = DependencyProperty.Register("CaptionToolTip",
				typeof(string), typeof(ToolWindow)
			);

		/// <summary>
		/// see ShadowPosition property for details
		/// </summary>
		public static readonly DependencyProperty ShadowPositionProperty = DependencyProperty.Register("ShadowPosition",
				typeof(ShadowPosition), typeof(ToolWindow), new PropertyMetadata(ShadowPosition.Around)
			);

		/// <summary>
		/// see CustomButtonsContent property for details
		/// </summary>
		public static readonly DependencyProperty CustomButtonsContentProperty = DependencyProperty.Register("CustomButtonsContent", typeof(FrameworkElement), typeof(ToolWindow),
				new PropertyMetadata(null)
			);

		/// <summary>
		/// see IsCloseButtonHidden property for details
		/// </summary>
		public static readonly DependencyProperty IsCloseButtonHiddenProperty = DependencyProperty.Register("IsCloseButtonHidden",
				typeof(bool), typeof(ToolWindow)
			);

		/// <summary>
		/// see IsMinimizeButtonHidden property for details
		/// </summary>
		public static readonly DependencyProperty IsMinimizeButtonHiddenProperty = DependencyProperty.Register("IsMinimizeButtonHidden",
				typeof(bool), typeof(ToolWindow), new PropertyMetadata(true)
			);

		/// <summary>
		/// see IsMaximizedButtonHidden property for details
		/// </summary>
		public static readonly DependencyProperty IsMaximizedButtonHiddenProperty = DependencyProperty.Register("IsMaximizedButtonHidden",
				typeof(bool), typeof(ToolWindow), new UIPropertyMetadata(true)
			);

		/// <summary>
		/// see IsMaximized property for details
		/// </summary>
		public static readonly DependencyProperty IsMaximizedProperty = DependencyProperty.Register("IsMaximized",
				typeof(bool), typeof(ToolWindow), new UIPropertyMetadata(false)
			);

		/// <summary>
		/// see IsNormalized property for details
		/// </summary>
		public static readonly DependencyProperty IsNormalizedProperty = DependencyProperty.Register("IsNormalized",
				typeof(bool), typeof(ToolWindow), new UIPropertyMetadata(false)
			);

		/// <summary>
		/// see HasResizeBorder property for details
		/// </summary>
		public static readonly DependencyProperty HasResizeBorderProperty = DependencyProperty.Register("HasResizeBorder",
				typeof(bool), typeof(ToolWindow)
			);

		/// <summary>
		/// see CornerRadius property for details
		/// </summary>
		public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius",
				typeof(CornerRadius), typeof(ToolWindow)
			);

		/// <summary>
		/// Defines the close command.
		/// </summary>
		/// <value>The close command.</value>
		public static RoutedUICommand ToolWindowClose { get; protected set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="ToolWindow"/> class.
		/// </summary>
		public ToolWindow()
		{
			// This is the reason kept when the window is closed from code. The command, button and
			// system menu paths below overwrite it.
			CloseReason = ToolWindowCloseReason.ByExplicitClose;

			// WPF accepts AllowsTransparency = true only together with WindowStyle.None. Both must
			// be set before the window is shown, or it throws.
			WindowStyle = WindowStyle.None;
			AllowsTransparency = true;

			// A click on any predefined button marks the close as an accept, even if the window
			// stays open.
			PredefinedButtonClick += delegate { CloseReason = ToolWindowCloseReason.ByPredefinedButtonAccept; };
			Loaded += self_Loaded;
			// The message hook is removed and the source released on Unloaded, so each
			// Loaded/Unloaded pair adds and removes exactly one hook.
			Unloaded += self_Unloaded;
		}

		private void self_Unloaded(object sender, RoutedEventArgs e)
		{
			if (hwndSource != null)
			{
				hwndSource.RemoveHook(ToolWindowProc);
				hwndSource.Dispose();
				hwndSource = null;
			}
		}

		/// <summary>
		/// The hook is attached on Loaded because the HwndSource exists only once the window handle
		/// has been created. It stays null for a window that is not hosted in an HwndSource.
		/// </summary>
		private void self_Loaded(object sender, RoutedEventArgs e)
		{
			// Get this window's handle
			hwndSource = PresentationSource.FromDependencyObject(this) as HwndSource;

			// if not null, then hook up a callback for the message pump
			if (hwndSource != null)
				hwndSource.AddHook(ToolWindowProc);
		}

		/// <summary>
		/// Gets or sets a flag which shows whether image is shown in window caption or not.
		/// </summary>
		/// <value><c>true</c> if is show icon; otherwise, <c>false</c>.</value>
		public bool IsShowIcon
		{
			get { return (bool)GetValue(IsShowIconProperty); }
			set { SetValue(IsShowIconProperty, value); }
		}
		/// <summary>
		/// Gets or sets a value with tool tip text which shown on hover on window caption.
		/// </summary>
		/// <value>The caption tool tip.</value>
		public string CaptionToolTip
		{
			get { return (string)GetValue(CaptionToolTipProperty); }
			set { SetValue(CaptionToolTipProperty, value); }
		}
		/// <summary>
		/// Gets or sets the position of window shadow
		/// </summary>
		public ShadowPosition ShadowPosition
		{
			get { return (ShadowPosition)GetValue(ShadowPositionProperty); }
			set { SetValue(ShadowPositionProperty, value); }
		}
		/// <summary>
		/// Gets or sets the customer buttons content.
		/// </summary>
		/// <value>The customer buttons content.</value>
		public FrameworkElement CustomButtonsContent
		{
			get { return (FrameworkElement)GetValue(CustomButtonsContentProperty); }
			set { SetValue(CustomButtonsContentProperty, value); }
		}
		/// <summary>
		/// See IsCloseButtonHidden property description for details
		/// </summary>
		public bool IsCloseButtonHidden
		{
			get { return (bool)GetValue(IsCloseButtonHiddenProperty); }
			set { SetValue(IsCloseButtonHiddenProperty, value); }
		}
		/// <summary>
		/// See IsMinimizeButtonHidden property description for details
		/// </summary>
		public bool IsMinimizeButtonHidden
		{
			get { return (bool)GetValue(IsMinimizeButtonHiddenProperty); }
			set { SetValue(IsMinimizeButtonHiddenProperty, value); }
		}
		/// <summary>
		/// See IsMaximizedButtonHidden property description for details
		/// </summary>
		public bool IsMaximizedButtonHidden
		{
			get { return (bool)GetValue(IsMaximizedButtonHiddenProperty); }
			set { SetValue(IsMaximizedButtonHiddenProperty, value); }
		}
		/// <summary>
		/// See IsMaximized property description for details
		/// </summary>
		public bool IsMaximized
		{
			get { return (bool)GetValue(IsMaximizedProperty); }
			set { SetValue(IsMaximizedProperty, value); }
		}
		/// <summary>
		/// See IsNormalized property description for details
		/// </summary>
		public bool IsNormalized
		{
			get { return (bool)GetValue(IsNormalizedProperty); }
			set { SetValue(IsNormalizedProperty, value); }
		}
		/// <summary>
		/// See HasResizeBorder property description for details
		/// </summary>
		public bool HasResizeBorder
		{
			get { return (bool)GetValue(HasResizeBorderProperty); }
			set { SetValue(HasResizeBorderProperty, value); }
		}
		/// <summary>
		/// See CornerRadius property description for details
		/// </summary>
		public CornerRadius CornerRadius
		{
			get { return (CornerRadius)GetValue(CornerRadiusProperty); }
			set { SetValue(CornerRadiusProperty, value); }
		}
		/// <summary>
		/// Handles <see cref="E:System.Windows.Window.Initialized"/> event by creating standard command bindings.
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			// Both close commands are always executable, see CanClose. ApplicationCommands.Close
			// is recorded as a system-menu close.
			CommandBindings.Add(new CommandBinding(ToolWindowClose, DoClose, CanClose));
			CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, DoCloseByMenu, CanClose));

			// Escape runs the same command as the close button, but passes ByEsc as the parameter
			// so DoClose can record it.
			InputBindings.Add(new KeyBinding
				{
					Command = ToolWindowClose,
					CommandTarget = this,
					CommandParameter = ToolWindowCloseReason.ByEsc,
					Key = Key.Escape
				});
		}
		/// <summary>
		/// Adding or removing the manipulation event handler to title bar.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// removing the manipulation event handler if exists
			if (titleBar != null)
			{
				// The handler is detached from the old part before the template is queried again.
				// Reapplying the template would otherwise leave stale subscriptions on discarded
				// elements.
				titleBar.MouseLeftButtonDown -= _TitleBar_MouseLeftButtonDown;
			}

			// querying the template for the named title bar
			titleBar = GetTemplateChild("PART_TitleBar") as FrameworkElement;

			// adding the manipulation event handler if exists
			if (titleBar != null)
			{
				titleBar.MouseLeftButtonDown += _TitleBar_MouseLeftButtonDown;
			}

			// removing the manipulation event handler if exists
			if (windowCaption != null)
			{
				windowCaption.MouseLeftButtonDown -= _WindowCaption_MouseLeftButtonDown;
			}

			// querying the template for the named title bar
			windowCaption = GetTemplateChild("PART_Caption") as FrameworkElement;

			// adding the manipulation event handler if exists
			if (windowCaption != null)
			{
				windowCaption.MouseLeftButtonDown += _WindowCaption_MouseLeftButtonDown;
			}
			
			// ensure that button state will be updated according to current window state
			Window window = Window.GetWindow(this);
			// Without an owning window there is no state to reflect, so the maximize/restore flags
			// are left unchanged.
			if (window == null) return;

			// The flags are synced immediately, because StateChanged fires only on later
			// transitions.
			IsMaximized = window.WindowState == WindowState.Maximized;
			window.StateChanged += window_StateChanged;
			ShowMaximizeButton();
		}
		private void window_StateChanged(object sender, EventArgs e)
		{
			ShowMaximizeButton();
		}
		private void _TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// pass thru manipulation event to the window
			DragMove();
		}
		private void _WindowCaption_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// pass thru manipulation event to the window
			if (OnCaptionMouseLeftButtonDown())
			{
				// The event is marked handled only when a derived class consumed the click.
				// Otherwise it keeps bubbling, for example to the title bar drag handler.
				e.Handled = true;
			}
		}
		/// <summary>
		/// This method is supposed to be overridden in derived classes to process left clicks on caption.
		/// </summary>
		protected virtual bool OnCaptionMouseLeftButtonDown()
		{
			return false;
		}
		private static void OnButtonClick(object sender, RoutedEventArgs e)
		{
			// Only the element that raised Click matters. Any name other than the three known ones
			// is only traced and left unhandled.
			FrameworkElement button = e.OriginalSource as FrameworkElement;
			if (button == null) return;
			switch (button.Name)
			{
				case "MinimizeButton":
					ButtonMinimize_Click(sender, e);
					break;
				case "MaximizeButton":
				case "RestoreButton":
					ButtonMaximize_Click(sender, e);
					break;
				default:
					Trace.TraceWarning("UX Library WindowHeader: button with name: " + button.Name + " is unknown.");
					break;
			}
		}
		private static void ButtonMinimize_Click(object sender, RoutedEventArgs e)
		{
			// The sender is the ToolWindow that owns the class handler, so its hosting window is
			// the one resized.
			DependencyObject d = sender as DependencyObject;
			if (d == null) return;
			Window window = Window.GetWindow(d);
			if (window == null) return;

			// perform minimize
			window.WindowState = WindowState.Minimized;

			e.Handled = true;
		}
		private static void ButtonMaximize_Click(object sender, RoutedEventArgs e)
		{
			DependencyObject d = sender as DependencyObject;
			if (d == null) return;
			Window window = Window.GetWindow(d);
			if (window == null) return;

			// perform maximize
			window.WindowState = window.WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal;

			e.Handled = true;
		}
		private void ShowMaximizeButton()
		{
			// With the maximize button hidden, both flags are forced false so the template shows
			// neither the maximize nor the restore glyph.
			if (IsMaximizedButtonHidden)
			{
				IsMaximized = IsNormalized = false;
				return;
			}
			Window window = Window.GetWindow(this);
			if (window == null) return;
			IsMaximized = window.WindowState == WindowState.Maximized;
			IsNormalized = window.WindowState == WindowState.Normal;
		}

// gets or sets title bar of window
		private FrameworkElement titleBar;
		private FrameworkElement windowCaption;
		private HwndSource hwndSource;
		private bool SystemMenuCloseInitiated;
		private bool SystemMenuClosePending;

		/// <summary>
		/// This hook only observes messages. It never sets handled and returns zero, so WPF still
		/// processes every message itself.
		/// </summary>
		private IntPtr ToolWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			const int WM_SYSCOMMAND = 0x0112;
			const int SC_CLOSE = 0xF060;

			switch (msg)
			{
				case WM_SYSCOMMAND:
					// The low four bits of the WM_SYSCOMMAND parameter are used by the system, so
					// they must be masked off before comparing with SC_CLOSE.
					int command = (int)wParam & 0xFFF0;
					if (command == SC_CLOSE)
						SystemMenuCloseInitiated = true;
					break;
			}

			return IntPtr.Zero;
		}

		/// <summary>
		/// Called when the <see cref="E:System.Windows.Window.Closing"/> event occurs.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			// A system-menu close is tracked in two stages. The hook sets the "initiated" flag,
			// and Closing turns it into "pending". If Closing handlers cancel and a later close
			// comes from elsewhere, that next Closing sees no "initiated" flag and clears
			// "pending".
			if (SystemMenuCloseInitiated)
			{
				SystemMenuCloseInitiated = false;
				SystemMenuClosePending = true;
			}
			// Cancelling close
			else if (SystemMenuClosePending)
			{
				SystemMenuClosePending = false;
			}
		}

		/// <summary>
		/// Called when the <see cref="E:System.Windows.Window.Closed"/> event occurs.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);

			// The reason is committed only in Closed, so a system-menu close that was cancelled in
			// Closing never changes CloseReason.
			if (SystemMenuClosePending)
			{
				CloseReason = ToolWindowCloseReason.BySystemMenu;
				SystemMenuClosePending = false;
			}
		}

		private void DoCloseByMenu(object sender, ExecutedRoutedEventArgs e)
		{
			CloseReason = ToolWindowCloseReason.BySystemMenu;
			Close();

			e.Handled = true;
		}

		private void DoClose(object sender, ExecutedRoutedEventArgs e)
		{
			// Only a ToolWindowCloseReason parameter changes the reason. A null or other parameter
			// keeps whatever was recorded before.
			if (e.Parameter is ToolWindowCloseReason)
				CloseReason = (ToolWindowCloseReason)e.Parameter;

			CloseToolWindow(e);
		}

		private void CanClose(object sender, CanExecuteRoutedEventArgs e)
		{
			// Marking the query handled stops it from routing further, so an outer binding cannot
			// disable closing.
			e.CanExecute = true;
			e.Handled = true;
		}

		/// <summary>
		/// Perform close action. Called generally by <see cref="ToolWindowClose"/> command.
		/// </summary>
		protected virtual void CloseToolWindow(ExecutedRoutedEventArgs e)
		{
			// Overrides that skip this base call must set e.Handled themselves, or the command
			// keeps routing.
			Close();
			e.Handled = true;
		}
	}
}
