/*
 * A wizard-style bottom bar that exposes back and forward commands, their parameters, labels,
 * visibility and enabled flags as dependency properties for a shared style and template to bind
 * to. When the control loads, it looks up the back and next buttons in the application-level
 * template and subscribes to their clicks. Each click is turned into a bubbling GoBackClick or
 * GoForwardClick routed event that ancestors can handle. On unload it disposes itself and removes
 * those click subscriptions, so a later load subscribes again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Utilities.Common;

namespace BackItUp.Theme.CustomControl
{
    public class NavigationBottomBar : UserControl, IDisposable
    {
        /// <summary>
        /// Set by the first Dispose(bool) call so later calls return early; nothing else in this
        /// class reads it, and re-loading still wires the buttons.
        /// </summary>
        private bool _alreadyDisposed;

        /// <summary>
        /// This class only stores the command; nothing here executes it, and the click path raises
        /// routed events instead.
        /// </summary>
        public static readonly DependencyProperty GoBackCommandProperty =
            DependencyProperty.Register("GoBackCommand", typeof(ICommand), typeof(NavigationBottomBar), new UIPropertyMetadata(null));

        public ICommand GoBackCommand
        {
            get { return (ICommand)GetValue(GoBackCommandProperty); }
            set { SetValue(GoBackCommandProperty, value); }
        }

        public static readonly DependencyProperty GoForwardCommandProperty =
            DependencyProperty.Register("GoForwardCommand", typeof(ICommand), typeof(NavigationBottomBar), new UIPropertyMetadata(null));

        public ICommand GoForwardCommand
        {
            get { return (ICommand)GetValue(GoForwardCommandProperty); }
            set { SetValue(GoForwardCommandProperty, value); }
        }

        /// <summary>
        /// The field name differs from the registered name "BackCommandParameter", but bindings use
        /// the registered name, so XAML refers to BackCommandParameter.
        /// </summary>
        public static readonly DependencyProperty BackCommandParameterParameterProperty =
            DependencyProperty.Register("BackCommandParameter", typeof(object), typeof(NavigationBottomBar), new UIPropertyMetadata(null));

        public object BackCommandParameter
        {
            get { return GetValue(BackCommandParameterParameterProperty); }
            set { SetValue(BackCommandParameterParameterProperty, value); }
        }

        public static readonly DependencyProperty ForwardCommandParameterProperty =
            DependencyProperty.Register("ForwardCommandParameter", typeof(object), typeof(NavigationBottomBar), new UIPropertyMetadata(null));

        public object ForwardCommandParameter
        {
            get { return GetValue(ForwardCommandParameterProperty); }
            set { SetValue(ForwardCommandParameterProperty, value); }
        }

        public static readonly DependencyProperty BackVisibilityProperty =
            DependencyProperty.Register("BackVisibility", typeof(Visibility), typeof(NavigationBottomBar), new UIPropertyMetadata(Visibility.Visible));

        public Visibility BackVisibility
        {
            get { return (Visibility)GetValue(BackVisibilityProperty); }
            set { SetValue(BackVisibilityProperty, value); }
        }

        public static readonly DependencyProperty ForwardVisibilityProperty =
            DependencyProperty.Register("ForwardVisibility", typeof(Visibility), typeof(NavigationBottomBar), new UIPropertyMetadata(Visibility.Visible));

        public Visibility ForwardVisibility
        {
            get { return (Visibility)GetValue(ForwardVisibilityProperty); }
            set { SetValue(ForwardVisibilityProperty, value); }
        }

        /// <summary>
        /// Bubbling lets any ancestor subscribe through the GoBackClick event or AddHandler without
        /// a reference to this control.
        /// </summary>
        public static readonly RoutedEvent GoBackClickEvent = EventManager.RegisterRoutedEvent("GoBackClick", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(NavigationBottomBar));

        public static readonly RoutedEvent GoForwardClickEvent = EventManager.RegisterRoutedEvent("GoForwardClick", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(NavigationBottomBar));

        public event RoutedEventHandler GoBackClick
        {
            add { AddHandler(GoBackClickEvent, value); }
            remove { RemoveHandler(GoBackClickEvent, value); }
        }

        public event RoutedEventHandler GoForwardClick
        {
            add { AddHandler(GoForwardClickEvent, value); }
            remove { RemoveHandler(GoForwardClickEvent, value); }
        }

        /// <summary>
        /// Defaults to false; this class only stores the value.
        /// </summary>
        public static readonly DependencyProperty IsLoadingStatusBarDataProperty =
            DependencyProperty.Register("IsLoadingStatusBarData", typeof(bool), typeof(NavigationBottomBar), new UIPropertyMetadata(false));

        public bool IsLoadingStatusBarData
        {
            get { return (bool)GetValue(IsLoadingStatusBarDataProperty); }
            set { SetValue(IsLoadingStatusBarDataProperty, value); }
        }

        public static readonly DependencyProperty MainContentProperty =
            DependencyProperty.Register("MainContent", typeof(string), typeof(NavigationBottomBar), new UIPropertyMetadata(string.Empty));

        public string MainContent
        {
            get { return (string)GetValue(MainContentProperty); }
            set { SetValue(MainContentProperty, value); }
        }

        /// <summary>
        /// The default label is loaded once when the type's static fields initialize, so every
        /// instance shares that string until BackContent is set locally.
        /// </summary>
        public static readonly DependencyProperty BackContentProperty =
            DependencyProperty.Register("BackContent", typeof(string), typeof(NavigationBottomBar), new UIPropertyMetadata(ResourceProvider.LoadString("IDS_BACK")));

        public string BackContent
        {
            get { return (string)GetValue(BackContentProperty); }
            set { SetValue(BackContentProperty, value); }
        }

        /// <summary>
        /// The default is read from resources once for the type, as with BackContent, so later
        /// changes to the loaded strings do not reach this default.
        /// </summary>
        public static readonly DependencyProperty ForwardContentProperty =
            DependencyProperty.Register("ForwardContent", typeof(string), typeof(NavigationBottomBar), new UIPropertyMetadata(ResourceProvider.LoadString("IDS_WIZARD_BUTTON_TYPE_NEXT")));

        public string ForwardContent
        {
            get { return (string)GetValue(ForwardContentProperty); }
            set { SetValue(ForwardContentProperty, value); }
        }

        /// <summary>
        /// Both navigation flags default to true; this class only stores them and does not disable
        /// the buttons itself.
        /// </summary>
        public static readonly DependencyProperty CanGoBackProperty =
            DependencyProperty.Register("CanGoBack", typeof(bool), typeof(NavigationBottomBar), new UIPropertyMetadata(true));

        public bool CanGoBack
        {
            get { return (bool)GetValue(CanGoBackProperty); }
            set { SetValue(CanGoBackProperty, value); }
        }

        public static readonly DependencyProperty CanGoForwardProperty =
            DependencyProperty.Register("CanGoForward", typeof(bool), typeof(NavigationBottomBar), new UIPropertyMetadata(true));

        public bool CanGoForward
        {
            get { return (bool)GetValue(CanGoForwardProperty); }
            set { SetValue(CanGoForwardProperty, value); }
        }

        public NavigationBottomBar()
        {
            // The style is taken from application resources by key, so Application.Current must
            // exist and hold that style before the control is constructed.
            Style = (Style)Application.Current.Resources["NavigationBottomBarStyle"];

            // Button wiring waits for Loaded because the named template parts do not exist before
            // the template is applied.
            Loaded += NavigationBottomBar_Loaded;
            Unloaded += NavigationBottomBar_Unloaded;
        }

        private void NavigationBottomBar_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeEvent();
        }

        /// <summary>
        /// Loaded and Unloaded can fire more than once as the control leaves and re-enters the
        /// visual tree, so this handler undoes what the Loaded handler added.
        /// </summary>
        private void NavigationBottomBar_Unloaded(object sender, RoutedEventArgs e)
        {
            // Dispose only marks the flag here, so calling it before UninitEvent does not stop the
            // unsubscription.
            Dispose();
            UninitEvent();
        }

        private void InitializeEvent()
        {
            // The template is fetched from application resources and searched with this control as
            // the templated parent, so the lookup depends on that template being the one applied
            // to the control.
            ControlTemplate template = (ControlTemplate)Application.Current.Resources["NavigationBottomBarTemplate"];
            if (template == null)
                return;

            // A missing part is skipped, so a template without a back button leaves only the
            // forward path wired.
            Button backButton = (Button)template.FindName("wizardButtonBack", this);
            if (backButton != null)
                backButton.Click += backBtn_Click;

            Button nextButton = (Button)template.FindName("wizardButtonNext", this);
            if (nextButton != null)
                nextButton.Click += forwardBtn_Click;
        }

        /// <summary>
        /// It performs the same lookups as InitializeEvent so it removes exactly the handlers that
        /// were added; skipping this step could leave two handlers on a button after a re-load,
        /// raising each event twice per click.
        /// </summary>
        private void UninitEvent()
        {
            ControlTemplate template = (ControlTemplate)Application.Current.Resources["NavigationBottomBarTemplate"];
            if (template == null)
                return;

            Button backButton = (Button)template.FindName("wizardButtonBack", this);
            if (backButton != null)
                backButton.Click -= backBtn_Click;

            Button nextButton = (Button)template.FindName("wizardButtonNext", this);
            if (nextButton != null)
                nextButton.Click -= forwardBtn_Click;
        }

        private void backBtn_Click(object sender, RoutedEventArgs e) => OnGoBack();

        private void forwardBtn_Click(object sender, RoutedEventArgs e) => OnGoForward();

        /// <summary>
        /// Subclasses can override this to change or suppress the event; the args carry the routed
        /// event and this control as the source.
        /// </summary>
        protected virtual void OnGoBack()
        {
            GoBackClickEventArgs arg = new GoBackClickEventArgs(NavigationBottomBar.GoBackClickEvent, this);
            this.RaiseEvent(arg);
        }

        /// <summary>
        /// Mirrors OnGoBack for the next button: it raises GoForwardClick with this control as the
        /// source.
        /// </summary>
        protected virtual void OnGoForward()
        {
            GoForwardClickEventArgs arg = new GoForwardClickEventArgs(NavigationBottomBar.GoForwardClickEvent, this);
            this.RaiseEvent(arg);
        }

        /// <summary>
        /// It always returns true and is not called anywhere in this class.
        /// </summary>
        protected bool CanExcute() => true;

        #region IDisposable Members

        /// <summary>
        /// Perform cleanup necessary to make this object unusable.
        /// DO NOT MAKE THIS METHOD VIRTUAL.
        /// A derived class should not be able to override this method.
        /// </summary>
        public void Dispose()
        {
            // The flag is set by the call above, and suppressing finalization then stops the
            // finalizer from running Dispose(false) later.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Allows the derived classes of this object to be notified when
        /// this object is being disposed of.
        /// </summary>
        /// <param name="isDisposing">If true, the object is being disposed of.</param>
        protected virtual void Dispose(bool isDisposing)
        {
            // This guard makes repeated calls harmless, which matters because every Unloaded event
            // calls Dispose.
            if (_alreadyDisposed)
                return;

            _alreadyDisposed = true;
        }

        /// <summary>
        /// Destructor called by the CLR when this object is being garbage collected.
        /// </summary>
        ~NavigationBottomBar()
        {
            // This runs only when Dispose was never called, because Dispose suppresses
            // finalization; passing false tells overrides that managed objects may already be
            // finalized.
            Dispose(false);
        }

        #endregion // IDisposable Members
    }
}
