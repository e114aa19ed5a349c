/*
 * A WPF window base that opens centred on its owner and exposes lazily created commands for
 * dragging, maximising, restoring and closing, with Escape bound to the close command.
 * ShowOrHideWin hides the window by recording its native screen rectangle through user32 and
 * moving it far off-screen, and shows it again by moving it back to that rectangle, so a hide must
 * come before a show for the show to move anything. RunOnUIThread and RunOnUIThreadAsync marshal
 * actions onto the application dispatcher. The explicit BUI.IWindow members forward to Window's
 * own Close, Closed and ShowDialog.
 */
using BackItUp.NLogger;
using BackItUp.Theme.Commands;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace BackItUp.Theme.CustomControl
{
    /// <summary>
    /// Subclasses can override CanCloseWindow and OnCloseWindow to veto or replace closing, and
    /// both the close command and the Escape binding go through them.
    /// </summary>
    public class PopupWindow: Window, BUI.IWindow
    {
        #region attribute
        /// <summary>
        /// Defaults to true; this class only stores the value.
        /// </summary>
        public static readonly DependencyProperty CanMaximizedProperty =
            DependencyProperty.Register("CanMaximized", typeof(bool), typeof(PopupWindow),
                new PropertyMetadata(true));

        /// <summary>
        /// Defaults to true, like the two flags below; this class only stores them.
        /// </summary>
        public static readonly DependencyProperty IsShowCloseButtonProperty =
            DependencyProperty.Register("IsShowCloseButton", typeof(bool), typeof(PopupWindow),
                new UIPropertyMetadata(true));

        public static readonly DependencyProperty IsEnabledCloseButtonProperty =
            DependencyProperty.Register("IsEnabledCloseButton", typeof(bool), typeof(PopupWindow),
                new UIPropertyMetadata(true));

        public static readonly DependencyProperty IsCancelCloseButtonProperty =
            DependencyProperty.Register("IsCancelCloseButton", typeof(bool), typeof(PopupWindow),
                new UIPropertyMetadata(true));

        /// <summary>
        /// Each command field starts null and is filled on first getter access, so later reads
        /// return that same instance.
        /// </summary>
        private ICommand _closeWindowCommand;

        private ICommand _dragMoveCommand;

        private ICommand _maxWindowCommand;

        private ICommand _restoreWindowCommand;
        #endregion

        #region Dll import

        [DllImport("user32.dll")]
        public static extern bool MoveWindow(IntPtr handle, int X, int Y, int nWidth, int nHeight, bool bRepaint);

        /// <summary>
        /// Win32Rect's first four int fields line up with the Win32 RECT that this call fills.
        /// </summary>
        [DllImport("user32.dll")]
        static extern int GetWindowRect(IntPtr hwnd, out Win32Rect lpRect);

        [DllImport("user32.dll")]
        static extern int ShowWindow(IntPtr hwnd, int nCmdShow);
        #endregion

        #region command
        public ICommand DragMoveCommand
        {
            get
            {
                // The generic DelegateCommand expects an EventParameters argument, which
                // OnDragMove unwraps to reach the mouse event args.
                return _dragMoveCommand ?? (_dragMoveCommand = new DelegateCommand<EventParameters>(OnDragMove));
            }
        }

        public ICommand MaxWindowCommand
        {
            get
            {
                return _maxWindowCommand ?? (_maxWindowCommand = new DelegateCommand(OnMaxWindow));
            }
        }

        public ICommand RestoreWindowCommand
        {
            get
            {
                return _restoreWindowCommand ??
                       (_restoreWindowCommand = new DelegateCommand(OnRestoreWindow));
            }
        }

        public ICommand CloseWindowCommand
        {
            get
            {
                // CanCloseWindow is the can-execute predicate, so an override returning false
                // disables both this command and the Escape key binding.
                return _closeWindowCommand ??
                       (_closeWindowCommand =
                           new DelegateCommand(OnCloseWindow, CanCloseWindow));
            }
        }

        private void OnDragMove(EventParameters e)
        {
            var mouseEvent = e.EventArgs as MouseEventArgs;
            // Window.DragMove throws InvalidOperationException unless the left button is down, so
            // the check guards it and any remaining exception is logged rather than propagated.
            if (mouseEvent.LeftButton == MouseButtonState.Pressed)
            {
                try
                {
                    DragMove();
                }
                catch (InvalidOperationException exp)
                {
                    LogHelper.UILogger.Error("DragMove exception", exp);
                }
            }
        }

        private void OnMaxWindow()
        {
            WindowState = WindowState.Maximized;
        }

        private void OnRestoreWindow()
        {
            WindowState = WindowState.Normal;
        }

        /// <summary>
        /// Queried by the close command; the base class always allows closing.
        /// </summary>
        protected virtual bool CanCloseWindow()
        {
            return true;
        }

        protected virtual void OnCloseWindow()
        {
            Close();
        }
        #endregion

        /// <summary>
        ///     PopupWindow
        /// </summary>
        public PopupWindow()
        {
            Init();
        }

        public bool CanMaximized
        {
            get { return (bool)GetValue(CanMaximizedProperty); }
            set { SetValue(CanMaximizedProperty, value); }
        }

        public bool IsShowCloseButton
        {
            get { return (bool)GetValue(IsShowCloseButtonProperty); }
            set { SetValue(IsShowCloseButtonProperty, value); }
        }

        public bool IsEnabledCloseButton
        {
            get { return (bool)GetValue(IsEnabledCloseButtonProperty); }
            set { SetValue(IsEnabledCloseButtonProperty, value); }
        }

        public bool IsCancelCloseButton
        {
            get { return (bool)GetValue(IsCancelCloseButtonProperty); }
            set { SetValue(IsCancelCloseButtonProperty, value); }
        }

        private void Init()
        {
            // CenterOwner positions the window relative to its Owner when it is shown.
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            KeyGesture closeWinKeyGesture = new KeyGesture(Key.Escape);
            // Init runs from the constructor, so Escape fires the same CloseWindowCommand
            // instance, including its can-execute check.
            InputBinding closeWinInputBinding = new InputBinding(CloseWindowCommand, closeWinKeyGesture);
            this.InputBindings.Add(closeWinInputBinding);
        }

        /// <summary>
        /// 移出/恢复窗口
        /// </summary>
        /// <param name="bShow"></param>
        public void ShowOrHideWin(bool bShow)
        {
            // WindowInteropHelper.Handle is zero until the native window exists, so this is meant
            // for a window already shown.
            WindowInteropHelper H = new WindowInteropHelper(this);
            if (bShow)
            {
                //可以根据需求设置还原到以前的位置
                if (OrgPos.bValid)
                {
                    // Size comes from the saved edges, e.g. Left 100 and Right 900 give width 800;
                    // bValid stays true, so repeated shows return to the same spot.
                    MoveWindow(H.Handle, OrgPos.Left, OrgPos.Top, OrgPos.Right - OrgPos.Left, OrgPos.Bottom - OrgPos.Top, true);
                }
            }
            else
            {
                // Each hide overwrites the saved rectangle with wherever the window currently is.
                OrgPos = new Win32Rect();
                GetWindowRect(H.Handle, out OrgPos);
                OrgPos.bValid = true;
                // Keeps the size but places the window at -10000,-10000, so it stays open and
                // visible to WPF while off normal screen areas.
                MoveWindow(H.Handle, -10000, -10000, OrgPos.Right - OrgPos.Left, OrgPos.Bottom - OrgPos.Top, true);
            }
        }

        protected bool CanExcute(object parameter)
        {
            return true;
        }

        protected bool CanExcute()
        {
            return true;
        }

        /// <summary>
        /// Runs the action synchronously: inline when already on the dispatcher thread, otherwise
        /// via Dispatcher.Invoke, which blocks until it finishes. Nothing happens if action or
        /// Application.Current is null, and exceptions are logged at Debug with their message only.
        /// </summary>
        protected void RunOnUIThread(Action action)
        {
            if (action == null || Application.Current == null) { return; }

            try
            {
                Dispatcher dispatcher = Application.Current.Dispatcher;
                bool checkAccess = false;
                lock (syncRoot)
                {
                    checkAccess = dispatcher.CheckAccess();
                }
                if (checkAccess)
                {
                    action.Invoke();
                }
                else
                {
                    dispatcher.Invoke(action);
                }
            }
            catch (Exception exp)
            {
                LogHelper.UILogger.Debug(string.Format("RunOnUIThread error:{0}", exp.Message));
            }
        }

        /// <summary>
        /// Same checks as RunOnUIThread, but from another thread the action is posted with
        /// BeginInvoke at Normal priority and this returns at once, so exceptions the posted action
        /// throws later are not caught here.
        /// </summary>
        protected void RunOnUIThreadAsync(Action action)
        {
            if (action == null || Application.Current == null) { return; }
            try
            {
                Dispatcher dispatcher = Application.Current.Dispatcher;
                bool checkAccess = false;
                lock (syncRoot)
                {
                    checkAccess = dispatcher.CheckAccess();
                }
                if (checkAccess)
                {
                    action.Invoke();
                }
                else
                {
                    dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
                }
            }
            catch (Exception exp)
            {
                LogHelper.UILogger.Debug(string.Format("RunOnUIThreadAsync error:{0}", exp.Message));
            }
        }

        /// <summary>
        /// Lock object shared by both dispatcher helpers.
        /// </summary>
        object syncRoot = new object();

        /// <summary>
        /// 记录窗体原始坐标
        /// </summary>
        Win32Rect OrgPos;

        /// <summary>
        /// bValid defaults to false, so calling ShowOrHideWin(true) before any hide leaves the
        /// window where it is.
        /// </summary>
        public struct Win32Rect
        {
            public int Left;

            public int Top;

            public int Right;

            public int Bottom;

            public bool bValid;
        }

        #region IWindow

        /// <summary>
        /// Forwards to Window.Close, so closing through the interface raises the usual Closing and
        /// Closed events.
        /// </summary>
        void BUI.IWindow.Close()
        {
            this.Close();
        }

        /// <summary>
        /// Handlers added through the interface subscribe directly to Window.Closed.
        /// </summary>
        event EventHandler BUI.IWindow.Closed
        {
            add
            {
                this.Closed += value;
            }
            remove
            {
                this.Closed -= value;
            }
        }

        /// <summary>
        /// Returns Window.ShowDialog's result, blocking the caller until the window closes.
        /// </summary>
        bool? BUI.IWindow.ShowDialog()
        {
            return this.ShowDialog();
        }

        #endregion
    }
}
