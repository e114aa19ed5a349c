/*
 * Title-bar control that drives its host Window: it drags it, toggles maximized, minimizes, closes
 * and forwards a home action. The static constructor registers class handlers, so clicks bubbling
 * from any button in the template and mouse presses on the header reach one static dispatcher,
 * which picks the action by the button's Name. OnApplyTemplate takes PART_HomeButton, hands it
 * HomeButtonCommand, and keeps IsMaximized in step with the window through its StateChanged event.
 * HandleDragWindow and ShowWindowControlButtons switch off dragging and maximizing.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Ellemex.Framework.UXLibrary.Controls
{
    /// <summary>
    /// Declares the one named part this code looks for; other buttons only need the names that
    /// OnButtonClick checks.
    /// </summary>
    [TemplatePart(Name = "PART_HomeButton", Type = typeof(Button))]
    public class WindowHeader : Control
    {
        #region Constructors
        /// <summary>
        /// Class handlers run for every WindowHeader and receive routed events bubbling up from any
        /// element of its template, so buttons need no wiring in code.
        /// </summary>
        static WindowHeader()
        {
            EventManager.RegisterClassHandler(typeof(WindowHeader), ButtonBase.ClickEvent,
                new RoutedEventHandler(OnButtonClick));
            EventManager.RegisterClassHandler(typeof(WindowHeader), MouseDoubleClickEvent,
                new MouseButtonEventHandler(OnControlMouseDoubleClick));
            EventManager.RegisterClassHandler(typeof(WindowHeader), MouseLeftButtonDownEvent,
                new RoutedEventHandler(OnUIElementMouseLeftButtonDown));
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        #endregion Constructors

        #region Dependency Properties
        /// <summary>
        /// Defaults to true, so pressing the left button on the header drags the window unless this
        /// is turned off.
        /// </summary>
        public static readonly DependencyProperty HandleDragWindowProperty = DependencyProperty.Register
            ("HandleDragWindow", typeof (bool), typeof (WindowHeader), new UIPropertyMetadata(true));

        public bool HandleDragWindow
        {
            get { return (bool) GetValue(HandleDragWindowProperty); }
            set { SetValue(HandleDragWindowProperty, value); }
        }

        /// <summary>
        /// Besides any use in the template, this gates maximizing, both from the maximize button
        /// and from a double-click.
        /// </summary>
        public static readonly DependencyProperty ShowWindowControlButtonsProperty = DependencyProperty.Register
            ("ShowWindowControlButtons", typeof(bool), typeof(WindowHeader), new UIPropertyMetadata(true));
        
        public bool ShowWindowControlButtons
        {
            get { return (bool)GetValue(ShowWindowControlButtonsProperty); }
            set { SetValue(ShowWindowControlButtonsProperty, value); }
        }

        /// <summary>
        /// Mirrors the window's state for the template; setting it does not change the window.
        /// </summary>
        public static readonly DependencyProperty IsMaximizedProperty = DependencyProperty.Register
            ("IsMaximized", typeof(bool), typeof(WindowHeader), new UIPropertyMetadata(false));
        public bool IsMaximized
        {
            get { return (bool)GetValue(IsMaximizedProperty); }
            set { SetValue(IsMaximizedProperty, value); }
        }

        public static readonly DependencyProperty MenuProperty =
            DependencyProperty.Register("Menu", typeof (Menu), typeof (WindowHeader));

        public Menu Menu
        {
            get { return (Menu) GetValue(MenuProperty); }
            set { SetValue(MenuProperty, value); }
        }

        [Localizability(LocalizationCategory.NeverLocalize)]
        public ICommand HomeButtonCommand
        {
            get { return (ICommand)GetValue(HomeButtonCommandProperty); }
            set { SetValue(HomeButtonCommandProperty, value); }
        }
        public static readonly DependencyProperty HomeButtonCommandProperty =
            DependencyProperty.Register("HomeButtonCommand", typeof(ICommand), typeof(WindowHeader),
            new PropertyMetadata(HomeButtonCommand_PropertyChanged));
        /// <summary>
        /// The command can be set before or after the template is applied: here it reaches the
        /// button only if the button already exists, otherwise OnApplyTemplate copies it.
        /// </summary>
        private static void HomeButtonCommand_PropertyChanged(DependencyObject d,DependencyPropertyChangedEventArgs e)
        {
            var windowHeader = (WindowHeader)d;
            if (windowHeader.homeButton != null)
                windowHeader.homeButton.Command = windowHeader.HomeButtonCommand;
        }

        #endregion Dependency Properties

        #region Event Management

        //raised when the home button is clicked
        public event RoutedEventHandler HomeButtonClick = delegate { };

        #endregion Event Management

        #region Template related methods

        private Button homeButton; //this button must be here, new buttons can be added by control's template without necessity to change C# code
        /// <summary>
        /// Runs whenever a template is applied, so the home button reference and the command are
        /// picked up again for the new template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            homeButton = GetTemplateChild("PART_HomeButton") as Button;
            
            //from that moment on the homeButton.Command can react to commandbinding
            if(homeButton != null && HomeButtonCommand != null)
                homeButton.Command = HomeButtonCommand;

            // Outside a window there is nothing to mirror or subscribe to, and IsMaximized keeps
            // its value.
            var window = Window.GetWindow(this);
            if (window == null) return;
            IsMaximized = window.WindowState == WindowState.Maximized;
            window.StateChanged += window_StateChanged;
        }

        /// <summary>
        /// Re-reads the state on each change, so IsMaximized follows maximizing done by any means,
        /// not only by this header.
        /// </summary>
        void window_StateChanged(object sender, EventArgs e)
        {
            var window = Window.GetWindow(this);
            if (window == null) return;
            IsMaximized = window.WindowState == WindowState.Maximized;
        }

        #endregion Template related methods

        #region Event Handlers

        /// <summary>
        /// Runs on a left-button press anywhere in the header that reaches it; DragMove moves the
        /// window while the button stays down, and the event is marked handled.
        /// </summary>
        private static void OnUIElementMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            var wnd = sender as WindowHeader;
            if (wnd == null) return;

            if (!wnd.HandleDragWindow) return;

            var window = Window.GetWindow(wnd);
            if (window == null) return;

            window.DragMove();
            e.Handled = true;
        }

        /// <summary>
        /// A left double-click takes the same path as the maximize button, so it is subject to
        /// ShowWindowControlButtons too.
        /// </summary>
        private static void OnControlMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (MouseButton.Left == e.ChangedButton)
                ButtonMaximize_Click(sender, e);
        }

        /// <summary>
        /// Dispatches on the Name of the element that raised Click, so template buttons must use
        /// these names; any other name only writes a trace warning and leaves the event unhandled.
        /// </summary>
        private static void OnButtonClick(object sender, RoutedEventArgs e)
        {
            var fe = e.OriginalSource as FrameworkElement;
            if (fe == null) return;

            switch (fe.Name)
            {
                case "MinimizeButton":
                    ButtonMinimize_Click(sender, e);
                    break;
                case "MaximizeButton":
                    ButtonMaximize_Click(sender, e);
                    break;
                case "CloseButton":
                    ButtonClose_Click(sender, e);
                    break;
                case "PART_HomeButton":
                    ButtonHome_Click(sender, e);
                    break;
                default:
                    Trace.TraceWarning(
                        string.Format("UX Library WindowHeader: button with name: {0} is unknown.", fe.Name));
                    break;
            }
        }

        /// <summary>
        /// Finds the window from the header itself, which is the sender of a class handler.
        /// </summary>
        private static void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            var dp = sender as DependencyObject;
            if (dp == null) return;

            var window = Window.GetWindow(dp);
            if (window == null) return;

            window.Close();
            e.Handled = true;
        }

        /// <summary>
        /// Unlike maximize, this does not check ShowWindowControlButtons.
        /// </summary>
        private static void ButtonMinimize_Click(object sender, RoutedEventArgs e)
        {
            var dp = sender as DependencyObject;
            if (dp == null) return;

            var window = Window.GetWindow(dp);
            if (window == null) return;

            window.WindowState = WindowState.Minimized;
            e.Handled = true;
        }

        /// <summary>
        /// Toggles Normal to Maximized and anything else back to Normal, so a double-click on a
        /// minimized window's header would restore it.
        /// </summary>
        private static void ButtonMaximize_Click(object sender, RoutedEventArgs e)
        {
            var wnd = sender as WindowHeader;
            if (wnd == null) return;
            if (!wnd.ShowWindowControlButtons) return;

            var window = Window.GetWindow(wnd);
            if (window == null) return;

            window.WindowState = window.WindowState == WindowState.Normal ?
                WindowState.Maximized : WindowState.Normal;
            e.Handled = true;
        }

        /// <summary>
        /// Forwards to HomeButtonClick subscribers without marking the event handled, so Click
        /// keeps bubbling; any HomeButtonCommand is run by the button itself.
        /// </summary>
        private static void ButtonHome_Click(object sender, RoutedEventArgs e)
        {
            var wnd = sender as WindowHeader;
            if (wnd == null) return;

            //pass the home button click on to the HomeButtonClick subscribers
            wnd.HomeButtonClick(sender, e);
        }

        #endregion Event Handlers
    }
}
