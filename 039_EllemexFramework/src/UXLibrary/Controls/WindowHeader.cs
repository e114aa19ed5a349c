/*
 * Templated title bar for a WPF window. It drags the window on a left-button press, toggles
 * maximize on a left double-click, and acts on clicks of its Minimize, Maximize, Close and home
 * buttons. The static constructor registers class handlers once, so these events reach static
 * methods from any header, including events that bubble up from its template buttons. Those
 * methods receive the header as sender and find its window with Window.GetWindow. OnApplyTemplate
 * wires HomeButtonCommand to the home button part and listens to the window's StateChanged so that
 * IsMaximized stays current.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ellemex.Framework.UXLibrary.Controls
{
    [TemplatePart(Name = "PART_HomeButton", Type = typeof(Button))]
    public class WindowHeader : Control
    {
        /// <summary>
        /// Defaults to true. When false, a press on the header is left unhandled and the window is
        /// not dragged.
        /// </summary>
        public static readonly DependencyProperty HandleDragWindowProperty = DependencyProperty.Register("HandleDragWindow", typeof(bool), typeof(WindowHeader), new UIPropertyMetadata(true));

        /// <summary>
        /// Defaults to true. When false, ButtonMaximize_Click returns early, so both the maximize
        /// button and a double-click stop toggling; minimize and close are not affected.
        /// </summary>
        public static readonly DependencyProperty ShowWindowControlButtonsProperty = DependencyProperty.Register("ShowWindowControlButtons", typeof(bool), typeof(WindowHeader), new UIPropertyMetadata(true));

        /// <summary>
        /// The header writes this value from the window's state; setting it does not change the
        /// window.
        /// </summary>
        public static readonly DependencyProperty IsMaximizedProperty = DependencyProperty.Register("IsMaximized", typeof(bool), typeof(WindowHeader), new UIPropertyMetadata(false));

        public static readonly DependencyProperty MenuProperty = DependencyProperty.Register("Menu", typeof(Menu), typeof(WindowHeader));

        /// <summary>
        /// Starting with an empty delegate lets ButtonHome_Click invoke the event without a null
        /// check, even when nobody has subscribed.
        /// </summary>
        public event RoutedEventHandler HomeButtonClick = delegate { };

        /// <summary>
        /// Stays null until OnApplyTemplate finds a part of that name that is a Button.
        /// </summary>
        private Button homeButton;

        public static readonly DependencyProperty HomeButtonCommandProperty = DependencyProperty.Register("HomeButtonCommand", typeof(ICommand), typeof(WindowHeader), new PropertyMetadata(HomeButtonCommand_PropertyChanged));
        /// <summary>
        /// A command set before the template is applied is not lost, because OnApplyTemplate copies
        /// the current value to the button once it exists.
        /// </summary>
        private static void HomeButtonCommand_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var header = (WindowHeader)d;
            if (header.homeButton != null)
            {
                header.homeButton.Command = header.HomeButtonCommand;
            }
        }

        /// <summary>
        /// These class handlers are registered without handledEventsToo, so they skip events
        /// already marked handled. For example, a press that a button inside the header consumes
        /// does not start a drag.
        /// </summary>
        static WindowHeader()
        {
            EventManager.RegisterClassHandler(typeof(WindowHeader), Button.ClickEvent, new RoutedEventHandler(OnButtonClick));
            EventManager.RegisterClassHandler(typeof(WindowHeader), Button.MouseDoubleClickEvent, new MouseButtonEventHandler(OnControlMouseDoubleClick));
            EventManager.RegisterClassHandler(typeof(WindowHeader), UIElement.MouseLeftButtonDownEvent, new RoutedEventHandler(OnUIElementMouseLeftButtonDown));
        }

        public bool HandleDragWindow
        {
            get { return (bool)GetValue(HandleDragWindowProperty); }
            set { SetValue(HandleDragWindowProperty, value); }
        }

        public bool ShowWindowControlButtons
        {
            get { return (bool)GetValue(ShowWindowControlButtonsProperty); }
            set { SetValue(ShowWindowControlButtonsProperty, value); }
        }

        public bool IsMaximized
        {
            get { return (bool)GetValue(IsMaximizedProperty); }
            set { SetValue(IsMaximizedProperty, value); }
        }

        public Menu Menu
        {
            get { return (Menu)GetValue(MenuProperty); }
            set { SetValue(MenuProperty, value); }
        }

        [Localizability(LocalizationCategory.NeverLocalize)]
        public ICommand HomeButtonCommand
        {
            get { return (ICommand)GetValue(HomeButtonCommandProperty); }
            set { SetValue(HomeButtonCommandProperty, value); }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // If the part is missing or is not a Button, the cast gives null and the command is
            // simply not wired.
            this.homeButton = this.GetTemplateChild("PART_HomeButton") as Button;
            if (this.homeButton != null)
            {
                if (this.HomeButtonCommand != null)
                {
                    this.homeButton.Command = this.HomeButtonCommand;
                }
            }

            // GetWindow returns null while the header is not yet inside a window. In that case
            // IsMaximized is not seeded and StateChanged is not followed.
            Window w = Window.GetWindow(this);
            if (w == null) return;

            IsMaximized = (w.WindowState == WindowState.Maximized);
            w.StateChanged += window_StateChanged;
        }

        private void window_StateChanged(object sender, EventArgs e)
        {
            // The window is looked up again rather than taken from sender, using the same rule as
            // everywhere else in the class.
            Window w = Window.GetWindow(this);
            if (w == null) return;
            IsMaximized = (w.WindowState == WindowState.Maximized);
        }

        // dragging the window around when clicking and moving the mouse
        private static void OnUIElementMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            WindowHeader header = sender as WindowHeader;
            if (header == null) return;

            if (!header.HandleDragWindow) return;

            Window w = Window.GetWindow(header);
            if (w == null) return;

            // DragMove needs the left button to be down, which is the case inside this handler.
            // Marking the event handled stops further routing.
            w.DragMove();
            e.Handled = true;
        }

        // maximizing or restoring the window when double clicking with the left mouse button
        private static void OnControlMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Reusing the maximize handler means the ShowWindowControlButtons gate applies to
            // double-clicks too.
            if (e.ChangedButton == MouseButton.Left)
                ButtonMaximize_Click(sender, e);
        }

        private static void OnButtonClick(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the button that raised Click, so dispatch depends on the names
            // used in the template. A button named "HelpButton", for example, only produces a
            // trace warning.
            FrameworkElement clickedButton = e.OriginalSource as FrameworkElement;
            if (clickedButton == null) return;

            switch (clickedButton.Name)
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
                    // Unknown buttons are not marked handled, so their click keeps bubbling.
                    Trace.TraceWarning($"UX Library WindowHeader: button with name: {clickedButton.Name} is unknown.");
                    break;
            }
        }

        private static void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            // as every distinct header can have have Close / Maximize / Minimize buttons, we need to account for it
            // the base approach is to take the TemplateSourceButton which is the very header--just use it instead of Window

            DependencyObject dependencyObject = sender as DependencyObject;
            if (dependencyObject == null) return;

            Window w = Window.GetWindow(dependencyObject);
            if (w == null) return;

            // sender is the header, because this runs from a class handler, so its own window is
            // the one closed.
            w.Close();

            e.Handled = true;
        }

        private static void ButtonMinimize_Click(object sender, RoutedEventArgs e)
        {
            DependencyObject b = sender as DependencyObject;
            if (b == null) return;

            Window w = Window.GetWindow(b);
            if (w == null) return;

            w.WindowState = WindowState.Minimized;

            e.Handled = true;
        }

        private static void ButtonMaximize_Click(object sender, RoutedEventArgs e)
        {
            WindowHeader header = sender as WindowHeader;
            if (header == null) return;

            if (!header.ShowWindowControlButtons) return;

            Window w = Window.GetWindow(header);
            if (w == null) return;

            // A Normal window becomes Maximized. A Maximized or Minimized window returns to
            // Normal.
            w.WindowState = (w.WindowState == WindowState.Normal)
                ? WindowState.Maximized
                : WindowState.Normal;

            e.Handled = true;
        }

        private static void ButtonHome_Click(object sender, RoutedEventArgs e)
        {
            WindowHeader header = sender as WindowHeader;
            if (header == null) return;

            // The event is not marked handled. A command bound to the home button still runs
            // through the Button itself.
            header.HomeButtonClick(header, e);
        }
    }
}
