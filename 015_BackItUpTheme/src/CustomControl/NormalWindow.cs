/*
 * A WPF window base class that applies a shared style from application resources, exposes
 * dependency properties for title and border appearance and for showing or enabling the minimize
 * and close buttons, and wires window commands. The constructor builds four commands and applies
 * the style. Event wiring waits for Loaded, when the templated parts can be looked up.
 * InitializeEvent finds the "topborder" part for dragging and adds Escape and Alt+F4 key bindings.
 * Escape flows through EscKeyCommand, OnKeyPressed and CloseWindowCommand to OnClose, while Alt+F4
 * calls OnClose directly, and both are gated by CanClose and IsCloseEnabled.
 */
using Microsoft.Practices.Prism.Commands;
using BackItUp.NLogger;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace BackItUp.Theme.CustomControl
{
    public class NormalWindow : Window
    {

        #region Public属性

        /// <summary>
        /// Registered with a default of Visible, so the title shows unless a caller sets it
        /// otherwise.
        /// </summary>
        public static readonly DependencyProperty TitleVisibilityProperty = DependencyProperty.Register("TitleVisibility",
               typeof(Visibility), typeof(NormalWindow), new UIPropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Gets or sets the title visibility.
        /// </summary>
        /// <value>The title visibility.</value>
        public Visibility TitleVisibility
        {
            get { return (Visibility)GetValue(TitleVisibilityProperty); }
            set { SetValue(TitleVisibilityProperty, value); }
        }

        /// <summary>
        /// Typed as Visibility rather than bool, with a default of Visible; it is separate from
        /// IsMinimizeEnabled, which is a bool.
        /// </summary>
        public static readonly DependencyProperty CanMinimizeProperty = DependencyProperty.Register("CanMinimize",
         typeof(Visibility), typeof(NormalWindow), new UIPropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Gets or sets the can minimize.
        /// </summary>
        /// <value>The can minimize.</value>
        public Visibility CanMinimize
        {
            get { return (Visibility)GetValue(CanMinimizeProperty); }
            set { SetValue(CanMinimizeProperty, value); }
        }

        /// <summary>
        /// Besides its Visibility role, this value gates closing from the keyboard: Escape and
        /// Alt+F4 only close the window while it equals Visible.
        /// </summary>
        public static readonly DependencyProperty CanCloseProperty = DependencyProperty.Register("CanClose",
         typeof(Visibility), typeof(NormalWindow), new UIPropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Gets or sets the can close.
        /// </summary>
        /// <value>The can close.</value>
        public Visibility CanClose
        {
            get { return (Visibility)GetValue(CanCloseProperty); }
            set { SetValue(CanCloseProperty, value); }
        }

        public static readonly DependencyProperty IsMinimizeEnabledProperty = DependencyProperty.Register("IsMinimizeEnabled",
    typeof(bool), typeof(NormalWindow), new UIPropertyMetadata(true));

        /// <summary>
        /// 最小化按钮是否可用
        /// </summary>
        public bool IsMinimizeEnabled
        {
            get { return (bool)GetValue(IsMinimizeEnabledProperty); }
            set { SetValue(IsMinimizeEnabledProperty, value); }
        }

        /// <summary>
        /// When false, Escape and Alt+F4 no longer close the window, but CloseWindowCommand itself
        /// does not consult this flag.
        /// </summary>
        public static readonly DependencyProperty IsCloseEnabledProperty = DependencyProperty.Register("IsCloseEnabled",
                typeof(bool), typeof(NormalWindow), new UIPropertyMetadata(true));

        /// <summary>
        /// 关闭按钮是否可用
        /// </summary>
        public bool IsCloseEnabled
        {
            get { return (bool)GetValue(IsCloseEnabledProperty); }
            set { SetValue(IsCloseEnabledProperty, value); }
        }

        public static readonly DependencyProperty TitleHorizontalAlignmentProperty = DependencyProperty.Register("TitleHorizontalAlignment",
              typeof(HorizontalAlignment), typeof(NormalWindow), new UIPropertyMetadata(HorizontalAlignment.Left));
        /// <summary>
        /// Title 位置
        /// </summary>
        public HorizontalAlignment TitleHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(TitleHorizontalAlignmentProperty); }
            set { SetValue(TitleHorizontalAlignmentProperty, value); }
        }


        /// <summary>
        /// Defaults to a transparent brush and, with the zero thickness below, means no title bar
        /// border unless a caller sets both.
        /// </summary>
        public static readonly DependencyProperty TitlebarBorderBrushProperty = DependencyProperty.Register("TitlebarBorderBrush",
              typeof(Brush), typeof(NormalWindow), new UIPropertyMetadata(Brushes.Transparent));

        /// <summary>
        /// Gets or sets the border brush.
        /// </summary>
        /// <value>The border brush.</value>
        public Brush TitlebarBorderBrush
        {
            get { return (Brush)GetValue(TitlebarBorderBrushProperty); }
            set { SetValue(TitlebarBorderBrushProperty, value); }
        }

        /// <summary>
        /// The Thickness arguments are left, top, right and bottom, all zero by default.
        /// </summary>
        public static readonly DependencyProperty TitlebarBorderThicknessProperty = DependencyProperty.Register("TitlebarBorderThickness",
                  typeof(Thickness), typeof(NormalWindow), new UIPropertyMetadata(new Thickness(0.0, 0.0, 0.0, 0.0)));
        /// <summary>
        /// Gets or sets the border thickness.
        /// </summary>
        /// <value>The border thickness.</value>
        public Thickness TitlebarBorderThickness
        {
            get { return (Thickness)GetValue(TitlebarBorderThicknessProperty); }
            set { SetValue(TitlebarBorderThicknessProperty, value); }
        }

        public static readonly DependencyProperty ContentBorderBrushProperty = DependencyProperty.Register("ContentBorderBrush",
              typeof(Brush), typeof(NormalWindow), new UIPropertyMetadata(Brushes.Transparent));

        /// <summary>
        /// Gets or sets the border brush.
        /// </summary>
        /// <value>The border brush.</value>
        public Brush ContentBorderBrush
        {
            get { return (Brush)GetValue(ContentBorderBrushProperty); }
            set { SetValue(ContentBorderBrushProperty, value); }
        }

        public static readonly DependencyProperty ContentBorderThicknessProperty = DependencyProperty.Register("ContentBorderThickness",
                  typeof(Thickness), typeof(NormalWindow), new UIPropertyMetadata(new Thickness(0.0, 0.0, 0.0, 0.0)));
        /// <summary>
        /// Gets or sets the border thickness.
        /// </summary>
        /// <value>The border thickness.</value>
        public Thickness ContentBorderThickness
        {
            get { return (Thickness)GetValue(ContentBorderThicknessProperty); }
            set { SetValue(ContentBorderThicknessProperty, value); }
        }

        /// <summary>
        /// Its can-execute check always returns true. The setter is public, and OnKeyPressed reads
        /// this property at the time of each Escape press, so a replacement command is what Escape
        /// triggers.
        /// </summary>
        public ICommand CloseWindowCommand { get; set; } //关闭窗口命令

        public ICommand MinimizeWindowCommand { get; set; }//最小化

        public ICommand EscKeyCommand { get; set; }

        /// <summary>
        /// Bound to Alt+F4 in InitializeEvent; its can-execute check re-reads CanClose and
        /// IsCloseEnabled each time it is queried.
        /// </summary>
        public ICommand AltF4KeyCommand { get; set; }

        /// <summary>
        /// Runs on UI thread as an asynchronous operation.
        /// </summary>
        /// <param name="action">输入参数.</param>
        protected void RunOnUIThreadAsync(Action action)
        {
            // Returns without doing anything when there is no action or no running Application, so
            // callers get no signal that nothing ran.
            if (action == null || Application.Current == null)
            {
                return;
            }

            try
            {
                Dispatcher dispatcher = Application.Current.Dispatcher;
                bool access = false;
                // The lock uses the per-instance syncRoot shared with RunOnUIThread, so it only
                // serializes these checks within one window.
                lock (syncRoot)
                {
                    access = dispatcher.CheckAccess();
                }
                // On the UI thread the action runs synchronously here, so despite the name the
                // caller waits for it to finish.
                if (access)
                {
                    action();
                }
                else
                {
                    // BeginInvoke queues the action at Normal priority and returns at once, so
                    // exceptions thrown later by the action are raised on the dispatcher, not
                    // caught below.
                    dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
                }
            }
            catch (Exception e)
            {
                // Only the message is logged at Debug level; the exception is swallowed and the
                // caller sees no failure.
                LogHelper.UILogger.Debug(string.Format("RunOnUIThreadAsync error:{0}", e.Message));
            }
        }

        /// <summary>
        /// Declared after its first use but shared by both dispatcher helpers.
        /// </summary>
        object syncRoot = new object();
        /// <summary>
        /// Runs on UI thread.
        /// </summary>
        /// <param name="action">输入参数.</param>
        protected void RunOnUIThread(Action action)
        {
            if (action == null || Application.Current == null)
            {
                return;
            }

            try
            {
                Dispatcher dispatcher = Application.Current.Dispatcher;
                bool access = false;
                lock (syncRoot)
                {
                    access = dispatcher.CheckAccess();
                }
                if (access)
                {
                    action();
                }
                else
                {
                    // Invoke blocks the calling thread until the UI thread has run the action, so
                    // exceptions from the action come back here and are logged below.
                    dispatcher.Invoke(action);
                }
            }
            catch (Exception e)
            {
                LogHelper.UILogger.Debug(string.Format("RunOnUIThread error:{0}", e.Message));
            }
        }

        #endregion

        #region Private方法
        public NormalWindow()
        {
            // Both commands share the parameterless CanExcute, so they are always executable.
            this.CloseWindowCommand = new DelegateCommand(() => OnClose(), () => CanExcute());
            this.MinimizeWindowCommand = new DelegateCommand(() => OnMinimize(), () => CanExcute());
            this.EscKeyCommand = new DelegateCommand<object>((parameters) => OnKeyPressed(parameters), (parameters) => CanExcute(parameters));
            this.AltF4KeyCommand = new DelegateCommand(() => OnClose(), () => CanClose == Visibility.Visible && IsCloseEnabled);

            // The style is applied in the constructor, before Loaded, so its template is in place
            // by the time InitializeEvent searches it.
            this.InitializeStyle();
            // Template parts only exist after the template is applied, which is why the drag
            // handler and key bindings wait for Loaded.
            this.Loaded += (d, e) =>
            {
                this.InitializeEvent();
            };
        }

        /// <summary>
        /// Initializes the style.
        /// </summary>
        private void InitializeStyle()
        {
            if (Application.Current == null)
            {
                return;
            }

            // A missing style key leaves the default window appearance with no error.
            if (!Application.Current.Resources.Contains("NormalWindowStyle"))
            {
                return;
            }

            this.Style = (Style)Application.Current.Resources["NormalWindowStyle"];
        }

        /// <summary>
        /// Initializes the event.
        /// </summary>
        private void InitializeEvent()
        {
            try
            {
                // If this resource is missing, has another type, or Application.Current is null,
                // the resulting exception is caught below. The window then gets neither dragging
                // nor key bindings.
                ControlTemplate controlTemplate = (ControlTemplate)Application.Current.Resources["CustomWindowControlTemplate"];

                // FindName with this window as templated parent only succeeds if this template is
                // the one actually applied to the window.
                Border border = (Border)controlTemplate.FindName("topborder", this);

                if (border == null)
                {
                    // Returning here also skips both key bindings, not only the drag handler.
                    return;
                }
                border.MouseLeftButtonDown += (d, e) =>
                {
                    try
                    {
                        // DragMove throws InvalidOperationException when the left mouse button is
                        // not down; that case is logged instead of crashing the window.
                        this.DragMove();

                    }
                    catch (InvalidOperationException ex)
                    {
                        LogHelper.UILogger.Error("DragMove exception", ex);
                    }
                };

                // Passing Key.Escape as the parameter lets CanExcute(object) and OnKeyPressed
                // recognise the key.
                this.InputBindings.Add(new KeyBinding
                {
                    Command = this.EscKeyCommand,
                    CommandParameter = Key.Escape,
                    CommandTarget = this,
                    Key = Key.Escape
                });

                // The string parameter is ignored, because AltF4KeyCommand is a parameterless
                // DelegateCommand.
                this.InputBindings.Add(new KeyBinding
                {
                    Command = this.AltF4KeyCommand,
                    CommandParameter = "Alt+F4",
                    CommandTarget = this,
                    Key = Key.F4,
                    Modifiers = ModifierKeys.Alt
                });
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Error("InitializeEvent", ex);
            }
        }

        /// <summary>
        /// Called when [close].
        /// </summary>
        protected virtual void OnClose()
        {
            // Both the close command and Alt+F4 end here, so a derived override changes what every
            // close path does.
            this.Close();
        }

        /// <summary>
        /// Called when [minimize].
        /// </summary>
        protected virtual void OnMinimize()
        {
            // Sets the window state directly; the command that calls it is always executable.
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Called when [key pressed].
        /// </summary>
        /// <param name="obj">The object.</param>
        protected virtual void OnKeyPressed(object obj)
        {
            if (obj == null)
            {
                return;
            }
            // The cast unboxes the parameter, so a non-null argument that is not a Key throws
            // InvalidCastException; the Escape binding always passes Key.Escape.
            Key key = (Key)obj;

            if (key == Key.Escape)
            {
                // Going through the property rather than calling OnClose means a replaced
                // CloseWindowCommand or an overridden OnClose is honoured.
                this.CloseWindowCommand.Execute(null);
            }
        }

        /// <summary>
        /// Determines whether this instance can execute this instance.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can execute this instance; otherwise, <c>false</c>.
        /// </returns>
        protected bool CanExcute()
        {
            // Always true, so the close and minimize commands never become disabled on their own.
            return true;
        }

        /// <summary>
        /// Determines whether this instance can execute the specified obj.
        /// </summary>
        /// <param name="parameter">输入参数.</param>
        /// <returns>
        ///   <c>true</c> if this instance can execute the specified obj; otherwise, <c>false</c>.
        /// </returns>
        protected bool CanExcute(object parameter)
        {
            // Only Escape can be refused. For example, Key.Escape with CanClose Collapsed, or with
            // IsCloseEnabled false, returns false. Key.Escape with CanClose Visible and
            // IsCloseEnabled true returns true, as do null and every other key.
            if (parameter != null)
            {
                if (parameter is Key)
                {
                    Key key = (Key)parameter;

                    if (key == Key.Escape)
                    {
                        if (this.CanClose != Visibility.Visible || !this.IsCloseEnabled)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        #endregion
    }
}
