/*
 * Hosts a web page in a browser overlay and shows it only on the home views. A background thread
 * started in the constructor has the dispatcher resize the overlay once a second. After ten ticks
 * with no view update, it parks on a manual-reset event until CurrentViewUpdated zeroes the
 * counter and sets the event again. Loaded creates the overlay and subscribes to shell and view
 * events on the UI thread. Unloaded clears the loop flag and unsubscribes. Every visibility change
 * goes through SetWboBrowserVisiblity, which does nothing until the overlay exists.
 */
using BackItUp.Infrastructure.Events;
using BackItUp.Infrastructure.Interface;
using BackItUp.Theme;
using BackItUp.Theme.CustomControl.WebBrowser;
using BackItUp.Theme.Events;
using BackItUp.Theme.Models;
using Microsoft.Practices.Prism.Events;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace BackItUp.Modules.Home
{
    /// <summary>
    /// Interaction logic for ShowcaseView.xaml
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class ShowcaseView : UserControl
    {
        /// <summary>
        /// Filled by MEF import; Loaded and Unloaded skip the event wiring when it is null.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// Null until Loaded runs, so the refresh loop and the visibility handlers skip their work
        /// before the first load.
        /// </summary>
        private WebBrowserOverlay wbo;
        private Visibility latestVisibility;
        private System.Threading.Thread refreshThread;
        /// <summary>
        /// Starts unset: while wbo is still null the loop goes straight to WaitOne and blocks until
        /// the first CurrentViewUpdated sets it.
        /// </summary>
        private System.Threading.ManualResetEvent refreshWaitEvent = new System.Threading.ManualResetEvent(false);
        /// <summary>
        /// Read by the refresh thread without a lock; the loop only notices it is cleared after
        /// finishing its current tick or wait.
        /// </summary>
        private bool isNeedRefresh = true;
        private bool isFirstLoad = true;
        /// <summary>
        /// Ticks of about one second each, so the overlay keeps resizing for roughly ten seconds
        /// after the last view update.
        /// </summary>
        private const uint COUNT_REFRESH = 10;
        /// <summary>
        /// Shared by the refresh thread and the UI thread, so both touch it only inside lock(this).
        /// </summary>
        private uint refreshCount = 0;
        public ShowcaseView()
        {
            InitializeComponent();

            this.refreshThread = new System.Threading.Thread(Refresh);
            this.refreshThread.Name = "Showcase Refresh thread";
            // As a background thread it does not keep the process alive once the application
            // exits.
            this.refreshThread.IsBackground = true;
            this.refreshThread.Start();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (EventAggregator != null)
            {
                // ThreadOption.UIThread runs both handlers on the dispatcher, so they can change
                // the overlay directly.
                EventAggregator.GetEvent<ShellContentChangedEvent>().Subscribe(OnShellContentChanged, ThreadOption.UIThread);
                EventAggregator.GetEvent<CurrentViewUpdatedEvent>().Subscribe(CurrentViewUpdated, ThreadOption.UIThread);
            }

            // The refresh thread reads this field from its own thread and starts resizing as soon
            // as it is non-null.
            this.wbo = new WebBrowserOverlay(this.BdBrowserShowcaseView);
            this.wbo.WebBrowser.IsWebBrowserContextMenuEnabled = false;
            this.wbo.WebBrowser.Navigate("https://my.showcase.example/r/iam-pc-homescreen/");
            // Only the first load forces the overlay visible; afterwards visibility follows the
            // shell and view events.
            if (this.isFirstLoad)
            {
                SetWboBrowserVisiblity(Visibility.Visible);
                this.isFirstLoad = false;
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Lets the refresh loop end after its current tick or wait completes.
            this.isNeedRefresh = false;
            // The CacheViewLoader is not support to release the view
            // it means UserControl_Unloaded will be only called when application is unloading
            if (EventAggregator != null)
            {
                EventAggregator.GetEvent<ShellContentChangedEvent>().Unsubscribe(OnShellContentChanged);
                EventAggregator.GetEvent<CurrentViewUpdatedEvent>().Unsubscribe(CurrentViewUpdated);
            }
        }
        /// <summary>
        /// Refresh show case cache
        /// Refresh the background thread per second
        /// </summary>
        public void Refresh()
        {
            while (this.isNeedRefresh)
            {                
                // refresh show case cache
                if (this.wbo!= null)
                {
                    // Invoke blocks this thread until the dispatcher has run the resize at
                    // Background priority, so resizes cannot queue up faster than one per tick.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate
                    {
                        this.wbo.AutoReSize();                        
                        BackItUp.NLogger.LogHelper.UILogger.Debug("ShowcaseView wbo.AutoReSize()");
                    }));
                    BackItUp.NLogger.LogHelper.UILogger.Debug("Thread.Sleep(1000)");
                    System.Threading.Thread.Sleep(1000);

                    // To save CPU resource, if no view request showcase in 10 seconds, will not refresh the cache
                    lock (this)
                    {
                        ++this.refreshCount;
                        // Exact equality: the counter reaches 10 on the tenth tick after a reset,
                        // the event is cleared, and the WaitOne below then blocks.
                        if (COUNT_REFRESH == this.refreshCount)
                        {
                            BackItUp.NLogger.LogHelper.UILogger.DebugFormat("refreshCount is {0}, refreshWaitEvent.Reset()", COUNT_REFRESH);
                            this.refreshWaitEvent.Reset();
                        }
                    }
                }
                // Waiting to trigger by CurrentViewUpdated
                this.refreshWaitEvent.WaitOne();
            }
        }

        /// <summary>
        /// ShowCase view will be shown only on Home screen
        /// </summary>
        /// <param name="obj"></param>
        private void OnShellContentChanged(ShellContent obj)
        {
            try
            {
                if (wbo != null)
                {
                    // HomeView is default view. When hamburger menu still OPENED, the content changed to default view.
                    // need to set Visiblity = Visible
                    // To avoid popup the ShowCase view on other screen
                    Visibility showCaseVisibility = Visibility.Visible;
                    // Case-insensitive match on the two home view names; the overlay also follows
                    // the shell content's own visibility, and any other view collapses it.
                    if ((string.Compare(obj.CurrentViewName, "HomeView", true) == 0)
                        || (string.Compare(obj.CurrentViewName, "NoneJobHomeView", true) == 0))
                    {
                        showCaseVisibility = (obj.Visibility == System.Windows.Visibility.Visible) ?
                                             Visibility.Visible : Visibility.Collapsed;
                    }
                    else
                    {
                        showCaseVisibility = Visibility.Collapsed;
                    }

                    SetWboBrowserVisiblity(showCaseVisibility);
                }
            }
            catch (Exception ex)
            {
                BackItUp.NLogger.LogHelper.UILogger.Error("OnShellContentChanged Exception", ex);
            }
        }

        /// <summary>
        /// Refresh showcase content after User change current view
        /// </summary>
        /// <param name="view"></param>
        public void CurrentViewUpdated(object view)
        {
            IViewInfo viewInfo = view as IViewInfo;
            // Objects that are not IViewInfo are ignored entirely: no visibility change, counter
            // reset or wake-up.
            if (viewInfo == null)
            {
                return;
            }
            string currentViewName = viewInfo.ViewName;
            // Unlike OnShellContentChanged, this match is case-sensitive and ignores the shell
            // content's visibility.
            if (currentViewName == "HomeView"
                || currentViewName == "NoneJobHomeView")
            {
                SetWboBrowserVisiblity(Visibility.Visible);
            }
            else
            {
                SetWboBrowserVisiblity(Visibility.Collapsed);
            }

            lock (this)
            {
                // Reset before Set, so the woken loop starts a fresh window: ticks 1 to 10 run
                // again before the next pause.
                this.refreshCount = 0;
                BackItUp.NLogger.LogHelper.UILogger.Error("Reset refreshCount to 0");
            }
            this.refreshWaitEvent.Set();
        }

        /// <summary>
        /// Set Browser Overlay Visiblity
        /// </summary>
        /// <param name="visibility"></param>
        private void SetWboBrowserVisiblity(Visibility visibility)
        {
            if (wbo != null)
            {
                wbo.Visibility = visibility;
                latestVisibility = wbo.Visibility;
                // Resizes right away so the overlay matches its new visibility without waiting for
                // the next refresh tick.
                wbo.AutoReSize();
            }
        }
    }
}
