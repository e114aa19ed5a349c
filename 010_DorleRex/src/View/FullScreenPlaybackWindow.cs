/*
 * Presents a black, frameless view whose content Grid is handed to the playback view model as the
 * surface to render into. On loading it registers with MouseCursorFader, wires up its context menu
 * and any window assigned to TaskbarControl, and creates a full-screen BackWindow if none was
 * assigned. It also closes itself when the main window is minimized. The controls window is kept
 * centered along the bottom edge whenever either window resizes. It gets focus on activation and
 * on Tab, and it receives the key presses this window leaves unhandled. A double left click closes
 * the view, and unloading removes the handlers and clears the rendering container.
 */
using System.Windows.Automation;
using DorleRex.Helper;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using Screen = System.Windows.Forms.Screen;
using DrawingRectangle = System.Drawing.Rectangle;
using System.Windows.Controls.Primitives;
using GlueHelper = System.Windows.DependencyObject;
using SysForms = System.Windows.Forms;
using System.Windows.Interop;

namespace DorleRex.View
{
    /// <summary>
    /// This class is used to display full screen rendering,
    /// it shows screens on all monitors and supports media controls as well.
    /// </summary>
    public class FullScreenPlaybackWindow : FullScreenViewWindow, IDisposable
    {

        public Window TaskbarControl
        {
            get
            { return taskbarControl; }
            set
            {
                // OnTaskbarControlChanging runs before the field changes, so it can still unhook
                // the old window and, if this window is already loaded, wire up the new one.
                // Before loading, self_Loaded does that work instead.
                if (taskbarControl != value)
                {
                    OnTaskbarControlChanging(taskbarControl, value);
                    taskbarControl = value;
                }
            }
        }

        public Window BackWindow
        {
            get
            { return backWindow; }
            set
            {
                // Only the reference is stored. A window set here is neither owned nor shown by
                // this class, since self_Loaded only creates and shows one when none is set.
                if (backWindow != value)
                {
                    backWindow = value;
                }
            }
        }


        protected virtual System.Windows.Controls.Panel RenderingSurfaceContainer
        {
            get
            {
                // Relies on Content being a Panel. The constructor sets a Grid, and replacing
                // Content with anything else makes this cast throw.
                return (Panel)(Content);
            }
        }


        #region "Constructor/destructor"
        public FullScreenPlaybackWindow()
        {
            ShowInTaskbar = false;
            WindowStyle = System.Windows.WindowStyle.None;
            ResizeMode = System.Windows.ResizeMode.NoResize;
            Background = Brushes.Black;
            AutomationProperties.SetAutomationId(this, "FullScreenPlaybackWindow");
            // The Grid is focusable so the content can take keyboard focus.
            Content = new Grid() { Focusable = true };
            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
            this.SizeChanged += any_SizeChanged;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (shallShowPlayTo_binding != null)
                {
                    shallShowPlayTo_binding.Dispose();
                    shallShowPlayTo_binding = null;
                }
            }
        }
        #endregion

        #region Public properties
        public IPlaybackViewModel PlaybackViewModel
        {
            get
            {
                return (IPlaybackViewModel)(DataContext);
            }
        }
        #endregion

        #region Events
        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            // Register to hide cursor
            MouseCursorFader.AddOwner(this);
            // Subscribed to the main window on load and removed on unload, so minimizing the main
            // window closes this view.
            Application.Current.MainWindow.StateChanged += MainWindow_StateChanged;
            if (ContextMenu != null)
            {
                ContextMenu.DataContext = DataContext;
                ContextMenu.Unloaded += ContextMenu_Unloaded;
            }
            if (TaskbarControl != null)
            {
                // DataContext and Owner are set before Show so both are in place when the controls
                // window loads.
                TaskbarControl.DataContext = DataContext;
                TaskbarControl.SizeChanged += any_SizeChanged;
                TaskbarControl.Owner = this;
                TaskbarControl.Show();
            }
            if (BackWindow == null)
            {
                // Passing true puts the back window in full-screen mode, so it spans the main
                // window's screen instead of tracking this window's rectangle.
                BackWindow = new BackWindow(true, DataContext);
                BackWindow.Owner = this;
                BackWindow.Show();
            }
            SetRenderingSurfaceContainer();
        }

        private void SetRenderingSurfaceContainer()
        {
            var renderingSurfaceContainer = RenderingSurfaceContainer;
            PlaybackViewModel.SetRenderingSurfaceContainer(renderingSurfaceContainer);
        }

        void shallShowPlayTo_PropertyChanged(object sender, PropertyChangedEventArgs<bool> e)
        {
            SetRenderingSurfaceContainer();
        }

        private void ContextMenu_Unloaded(object sender, RoutedEventArgs e)
        {
            // Reactivates the view once its context menu closes, unless the native window is
            // disabled.
            if (NativeMethods.IsWindowEnabled(this.GetHandle()))
            {
                Activate();
            }
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            if (shallShowPlayTo_binding != null)
            {
                shallShowPlayTo_binding.Dispose();
                shallShowPlayTo_binding = null;
            }
            if (ContextMenu != null)
            {
                ContextMenu.Unloaded -= ContextMenu_Unloaded;
            }
            if (TaskbarControl != null)
            {
                TaskbarControl.SizeChanged -= any_SizeChanged;
            }
            // Clears whatever the view model placed in the rendering container during loading.
            RenderingSurfaceContainer.Children.Clear();
            // Application.Current and its MainWindow are checked for null before the handler is
            // removed.
            if (Application.Current != null)
            {
                if (Application.Current.MainWindow != null)
                {
                    (Application.Current.MainWindow).StateChanged -= MainWindow_StateChanged;
                }
            }
        }

        void MainWindow_StateChanged(object sender, EventArgs e)
        {
            if (Application.Current.MainWindow.WindowState == WindowState.Minimized)
            {
                Close();
            }
        }

        void any_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (TaskbarControl != null)
            {
                var screen = System.Windows.Forms.Screen.FromHandle(this.GetHandle());

                DrawingRectangle screenBounds = screen.Bounds;

                // Centers horizontally and aligns to the bottom edge. For example, on a screen at
                // 0,0 with this window at 1920 by 1080 DIUs and an 800 by 120 controls window,
                // Left is (1920 - 800) / 2 = 560 and Top is 1080 - 120 = 960.
                TaskbarControl.Left = NativeMethods.ConvertPixelToDIU(screenBounds.Left,screen)+ (this.ActualWidth - TaskbarControl.ActualWidth) / 2;
                TaskbarControl.Top = NativeMethods.ConvertPixelToDIU(screenBounds.Top, screen) + this.ActualHeight - TaskbarControl.ActualHeight;

                // Activating after each move brings the controls window to the front.
                TaskbarControl.Activate();

            }
        }
        #endregion

        #region Event raising
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            if (ContextMenu != null)
            {
                // This override does not call base. It opens the context menu at the pointer when
                // the right button is released.
                ContextMenu.IsOpen = true;
                ContextMenu.Placement = PlacementMode.MousePoint;
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // lastClickTime starts at DateTime.MinValue, so the first click never closes the
            // window. Two presses closer together than the system double-click time close it, for
            // example presses 300 ms apart with a 500 ms setting.
            if ((DateTime.Now - lastClickTime).TotalMilliseconds < NativeMethods.GetDoubleClickTime())
            {
                Close();
            }
            lastClickTime = DateTime.Now;
        }


        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            if (TaskbarControl != null)
            {
                // Keyboard focus moves to the controls window whenever this view is activated.
                TaskbarControl.Focus();
            }

        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            if ((e.Key == Key.Tab)
                && TaskbarControl != null)
            {
                TaskbarControl.Focus();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            // Unhandled key presses are raised again on the controls window with the same
            // arguments, so its key handlers also act on keys pressed here.
            if ((!e.Handled)
                && TaskbarControl != null)
            {
                TaskbarControl.RaiseEvent(e);
            }
        }
        #endregion
        #region "Protected members"

        protected virtual void OnTaskbarControlChanging(System.Windows.Window oldValue, System.Windows.Window newValue)
        {
            if (oldValue != null)
            {
                oldValue.SizeChanged -= any_SizeChanged;
            }
            // A new window is wired up and shown only if this window is already loaded; otherwise
            // self_Loaded does it.
            if (IsLoaded && newValue != null)
            {
                // NOTE: This isn't done in the OnChanged handler, because the unit tests found
                // an issue with the sequence of transactions
                newValue.DataContext = DataContext;
                newValue.SizeChanged += any_SizeChanged;
                newValue.Owner = this;
                newValue.Show();
            }
        }
        /// <summary>
        /// Works like OnTaskbarControlChanging, but tracks no size changes and unhooks nothing from
        /// the old window.
        /// </summary>
        protected virtual void OnOSDChanging(System.Windows.Window oldValue, System.Windows.Window newValue)
        {
            if (IsLoaded && newValue != null)
            {
                // NOTE: This isn't done in the OnChanged handler, because the unit tests found
                // an issue with the sequence of transactions
                newValue.DataContext = DataContext;
                newValue.Owner = this;
                newValue.Show();
            }
        }
        #endregion

        private DateTime lastClickTime;

        private Window taskbarControl;
        private Window backWindow;
        private PropertyBinding<bool> shallShowPlayTo_binding;


    }
}
