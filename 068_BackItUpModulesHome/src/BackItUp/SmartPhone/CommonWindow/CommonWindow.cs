/*
 * A popup window that shows one of three cached pages, or an HTML address, inside the `framePages`
 * frame, chosen by the view model's `DisplayMode`. The caller must set `DataContext` before the
 * window loads. That view model must implement `INotifyPropertyChanged` and
 * `ICommonWindowViewModel`, plus the page interface for each mode it uses. `Window_Loaded` checks
 * these, subscribes to property changes and shows the first page. Later `DisplayMode`
 * notifications re-navigate, and the view model's `CanClose` decides whether the window may close.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

using BackItUp.Theme.Common.ResManager;
using BackItUp.Theme.CustomControl;

namespace BackItUp.SmartPhone.CommonWindow
{
    // CommonWindow
    public partial class CommonWindow : PopupWindow, INotifyPropertyChanged
    {
        #region privates
        /// <summary>
        /// Each page is created lazily by `NavigateTo` on the first visit to its mode and reused
        /// afterwards. A page gets the window's `DataContext` at creation, so a later change of
        /// `DataContext` does not reach pages that already exist.
        /// </summary>
        private WaitingPage _waitingPage;
        private MessagePage _messagePage;
        private ResultPage _resultPage;
        #endregion

        #region events
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises `PropertyChanged` only when there is at least one subscriber.
        /// </summary>
        protected virtual void OnPropertyChanged(string name)
        {
            if (null != PropertyChanged)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion

        #region constructor

        public CommonWindow()
        {
            // Set before `InitializeComponent`, so a value given in the XAML replaces it.
            this.ShowInTaskbar = false;
            this.InitializeComponent();
        }

        /// <summary>
        /// Clears `DataContext` in the finalizer. Any exception is written to `Trace` and swallowed
        /// so that nothing escapes the finalizer.
        /// </summary>
        ~CommonWindow()
        {
            try
            {
                this.DataContext = null;                
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message);
            }
        }

        /// <summary>
        /// Lets the view model veto closing. If `DataContext` is not an `ICommonWindowViewModel`,
        /// closing goes ahead unchecked. `Cancel` is set before calling the base, so the base and
        /// any `Closing` handlers see the decision.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            ICommonWindowViewModel viewModel = this.DataContext as ICommonWindowViewModel;
            if ((viewModel != null) && !viewModel.CanClose())
            {
                e.Cancel = true;
            }
            base.OnClosing(e);
        }
        #endregion

        #region window event handlers
        /// <summary>
        /// Checks run in order: a missing `DataContext` throws first, then a view model without
        /// `INotifyPropertyChanged`. The handler is attached before the `ICommonWindowViewModel`
        /// check, and the first page follows the current `DisplayMode`.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (null == this.DataContext)
            {
                throw new ArgumentNullException("Please set  CommonWindow's view model.");
            }

            INotifyPropertyChanged this_INotifyPropertyChanged = this.DataContext as INotifyPropertyChanged;
            if(null == this_INotifyPropertyChanged)
            {
                throw new ArgumentNullException("Please implement ICommonWindowViewModel for your CommonWindow's view model.");
            }

            this_INotifyPropertyChanged.PropertyChanged += new PropertyChangedEventHandler(CommonWindow_PropertyChangedEventHandler);

            ICommonWindowViewModel this_ICommonWindowViewModel = this.DataContext as ICommonWindowViewModel;
            if (null == this_ICommonWindowViewModel)
            {
                throw new ArgumentNullException("Please implement ICommonWindowViewModel for your CommonWindow's view model.");
            }

            NavigateTo(this_ICommonWindowViewModel.DisplayMode);
        }

        /// <summary>
        /// Removing a newly built delegate works because delegates compare by target and method, so
        /// this detaches the one attached in `Window_Loaded`.
        /// </summary>
        private void Window_UnLoaded(object sender, RoutedEventArgs e)
        {
            INotifyPropertyChanged this_INotifyPropertyChanged = this.DataContext as INotifyPropertyChanged;
            if (null != this_INotifyPropertyChanged)
            {
                this_INotifyPropertyChanged.PropertyChanged -= new PropertyChangedEventHandler(CommonWindow_PropertyChangedEventHandler);
            }
        }

        /// <summary>
        /// Casts without a null check and relies on `DataContext` being an
        /// `ICommonWindowViewModel`, as `Window_Loaded` requires.
        /// </summary>
        protected override bool CanCloseWindow()
        {
            ICommonWindowViewModel viewmodel = this.DataContext as ICommonWindowViewModel;

            return viewmodel.CanClose();
        }

        /// <summary>
        /// Checks `CanClose` before calling `Close`. `Close` then runs `OnClosing`, which asks the
        /// view model a second time.
        /// </summary>
        protected override void OnCloseWindow()
        {
            if (CanCloseWindow())
            {
                this.Close();
            }
        }
        #endregion

        #region private functions
        /// <summary>
        /// Only a change to `DisplayMode` re-navigates; other property names are ignored.
        /// </summary>
        private void CommonWindow_PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DisplayMode")
            {
                ICommonWindowViewModel this_ICommonWindowViewModel = this.DataContext as ICommonWindowViewModel;
                NavigateTo(this_ICommonWindowViewModel.DisplayMode);
            }
        }

        /// <summary>
        /// The close button is shown by default and hidden only in waiting mode. For the three page
        /// modes, the view model's interface is checked only when the page is first created. HTML
        /// mode navigates straight to `SourceUrl` on every visit and leaves `page` null. Any other
        /// mode throws `NotSupportedException`.
        /// </summary>
        private void NavigateTo(DisplayMode mode)
        {
            this.IsShowCloseButton = true;
            object page = null;
            switch (mode)
            {
                case DisplayMode.DisplayMessage:
                    {
                        if (null == _messagePage)
                        {
                            if (!(this.DataContext is IMessagePageViewModel))
                                throw new ArgumentNullException("Please implement IMessagePageViewModel for your CommonWindow's view model.");

                            _messagePage = new MessagePage();
                            _messagePage.DataContext = this.DataContext;
                        }
                        page = _messagePage;
                    }
                    break;
                case DisplayMode.DisplayWaiting:
                    {
                        if (null == _waitingPage)
                        {
                            if (!(this.DataContext is IWaitingPageViewModel))
                                throw new ArgumentNullException("Please implement IWaitingPageViewModel for your CommonWindow's view model.");

                            _waitingPage = new WaitingPage();
                            _waitingPage.DataContext = this.DataContext;
                        }
                        this.IsShowCloseButton = false;
                        page = _waitingPage;
                    }
                    break;
                case DisplayMode.DisplayResult:
                    {
                        if (null == _resultPage)
                        {
                            if (!(this.DataContext is IResultPageViewModel))
                                throw new ArgumentNullException("Please implement IResultPageViewModel for your CommonWindow's view model.");

                            _resultPage = new ResultPage();
                            _resultPage.DataContext = this.DataContext;
                        }
                        page = _resultPage;
                    }
                    break;
                case DisplayMode.DisplayHtml:
                    {
                        IHtmlPageViewModel vm = this.DataContext as IHtmlPageViewModel;
                        if (null == vm )
                        {
                            throw new ArgumentNullException("Please implement IResultPageViewModel for your CommonWindow's view model.");
                        }

                        // `new Uri(string)` throws for a null, relative or malformed address.
                        this.framePages.Navigate(new Uri(vm.SourceUrl));
                    }
                    break;
                default:
                    throw new NotSupportedException("this mode not supported!");
            }

            // Skipped for HTML mode, which has already navigated by address.
            if (null != page)
            {
                this.framePages.Navigate(page);
            }
        }
        #endregion

        #region incapsulation
        /// <summary>
        /// Each value selects one branch of `NavigateTo`: a cached page for the first three, a URL
        /// for `DisplayHtml`.
        /// </summary>
        public enum DisplayMode
        {
            DisplayMessage,
            DisplayWaiting,
            DisplayResult,
            DisplayHtml
        }
        #endregion
    }

}
