/*
 * Header bar that lists view-mode selectors and keeps the bound ViewMode and the selected selector
 * in step: picking a selector writes its ViewMode, and a new ViewMode moves the default view of
 * the selector list to the matching entry. While a similar scan reported by ESScannerManager is
 * running, a timer shifts three offsets and raises change notifications for each. When ItemContext
 * is a SimilarViewModelBase, its IsOperating changes enable or disable the selectors other than
 * the current one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Ellemex.Duplicate.Helper;
using System.ComponentModel;
using Ellemex.Duplicate.Models;
using Ellemex.Duplicate.Resources;
using Ellemex.MediaLibrary;
using Ellemex.Duplicate;
using System.Windows.Threading;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// Interaction logic for HeadBarControl.xaml
    /// </summary>
    public partial class HeadBarControl : UserControl, INotifyPropertyChanged
    {
        #region ViewMode and ItemContext property
        
        /// <summary>
        /// Both dependency properties bind two-way by default and send every change to an instance
        /// handler through the static callback.
        /// </summary>
        public static readonly DependencyProperty ViewModeProperty = DependencyProperty.Register(
         "ViewMode", typeof(object), typeof(HeadBarControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (sender, e) => ((HeadBarControl)sender).OnViewModeChanged()));

        
        public static readonly DependencyProperty ItemContextProperty = DependencyProperty.Register(
           "ItemContext", typeof(object), typeof(HeadBarControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (sender, e) => ((HeadBarControl)sender).OnItemContextChanged()));

        #endregion

        /// <summary>
        /// Created disabled in the constructor; it is started only when a scan is already running,
        /// and is stopped and set to null once the scan finishes.
        /// </summary>
        private DispatcherTimer moveTimer;

        public HeadBarControl()
        {
            InitializeComponent();

            Unloaded += Self_Unloaded;

            // Starting offsets spaced 0.5 apart; MoveTimer_Tick restores these same values each
            // time it wraps.
            Offset1 = -1;
            Offset2 = -0.5;
            Offset3 = 0;

            // Ticks every 20 ms at Background priority on the dispatcher of the thread running the
            // constructor.
            moveTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(20), DispatcherPriority.Background, MoveTimer_Tick, Dispatcher.CurrentDispatcher) { IsEnabled = false };
            ESScannerManager.Instance.SimilarScanFinished += Instance_SimilarScanFinished;
            // A scan already running at construction starts the animation at once; otherwise
            // IsSimilarScanningInProgress stays false until the finish handler reads it back.
            if (ESScannerManager.Instance.IsSimilarRunning)
            {
                moveTimer.Start();
                this.IsSimilarScanningInProgress = true;
                this.ReportPropertyChanged("IsSimilarScanningInProgress");
            }
        }

        /// <summary>
        /// Unsubscribes itself first, so it runs at most once per control; the flag is taken from
        /// the manager rather than set to false.
        /// </summary>
        void Instance_SimilarScanFinished(object sender, EventArgs e)
        {
            ESScannerManager.Instance.SimilarScanFinished -= Instance_SimilarScanFinished;
            IsSimilarScanningInProgress = ESScannerManager.Instance.IsSimilarRunning;
            ReportPropertyChanged("IsSimilarScanningInProgress");
            moveTimer.Stop();
            moveTimer = null;
        }


        /// <summary>
        /// Detaches from the view model so its IsOperating changes stop reaching this control; this
        /// handler also removes itself, so it runs once.
        /// </summary>
        private void Self_Unloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= Self_Unloaded;
            
            var viewModel = ItemContext as SimilarViewModelBase;
            if (viewModel != null)
            {
                viewModel.PropertyChanged -= viewModel_PropertyChanged;
            }
        }

        public object ViewMode
        {
            get
            {
                return GetValue(ViewModeProperty);
            }
            set
            {
                SetValue(ViewModeProperty, value);
            }
        }

        /// <summary>
        /// Plain auto-properties: bindings see new values only through the ReportPropertyChanged
        /// calls in MoveTimer_Tick.
        /// </summary>
        public double Offset1 { get; set; }

        public double Offset2 { get; set; }

        public double Offset3 { get; set; }

        public bool IsSimilarScanningInProgress { get; set; }

        /// <summary>
        /// Each tick adds 0.03 to every offset, keeping their 0.5 spacing. Offset1 climbs from -1
        /// past 1 after 67 ticks (2 / 0.03 ≈ 66.7), about 1.34 s at 20 ms, and then all three
        /// reset.
        /// </summary>
        private void MoveTimer_Tick(object sender, EventArgs e)
        {
            int steps = 1;

            Offset1 = Offset1 + 0.03;
            Offset2 = Offset2 + 0.03;
            Offset3 = Offset3 + 0.03;

            if (Offset1 > steps)
            {
                Offset1 = -1;
                Offset2 = -0.5;
                Offset3 = 0;
            }
            ReportPropertyChanged("Offset1");
            ReportPropertyChanged("Offset2");
            ReportPropertyChanged("Offset3");
        }

        /// <summary>
        /// Works on the lazily built field, so before the ViewModeSelectors getter has run nothing
        /// moves; a ViewMode that matches no selector leaves the current item as it was.
        /// </summary>
        private void OnViewModeChanged()
        {
            if (viewModeSelectors.IsNullOrEmpty())
            {
                return;
            }

            var selects = viewModeSelectors.FirstOrDefault(item => Equals(item.ViewMode, this.ViewMode));
            if (selects != null)
            {
                CollectionViewSource.GetDefaultView(viewModeSelectors).MoveCurrentTo(selects);
            }
        }


        public object ItemContext
        {
            get
            {
                return GetValue(ItemContextProperty);
            }
            set
            {
                SetValue(ItemContextProperty, value);
            }
        }

        /// <summary>
        /// Removing before adding keeps a single subscription when the same view model is assigned
        /// again.
        /// </summary>
        private void OnItemContextChanged()
        {
            var viewModel = ItemContext as SimilarViewModelBase;
            if (viewModel != null)
            {
                viewModel.PropertyChanged -= viewModel_PropertyChanged;
                viewModel.PropertyChanged += viewModel_PropertyChanged;
            }
        }

        /// <summary>
        /// On IsOperating changes, calls SetEnabled on each SimilarViewModeSelector whose ViewMode
        /// differs from the current one; the Exact selectors derive from it and are included. The
        /// != compares object references. Selectors are re-enabled when IsOperating turns false.
        /// </summary>
        private void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsOperating")
            {
                var viewModel = sender as SimilarViewModelBase;
                if (viewModel != null)
                {
                    this.ViewModeSelectors.Where(vm => vm.ViewMode != this.ViewMode).OfType<SimilarViewModeSelector>().ForEach(vm => vm.SetEnabled(!viewModel.IsOperating));
                }
            }            
        }

        /// <summary>
        /// Built on first read: the exact-images selector, then on a 64-bit OS the audio and video
        /// selectors, then the similar-images selector, giving 2 or 4 entries.
        /// </summary>
        private IList<IViewModeSelector> viewModeSelectors;
        public IList<IViewModeSelector> ViewModeSelectors
        {
            get
            {
                if (viewModeSelectors == null)
                {
                    viewModeSelectors = new List<IViewModeSelector>();
                    viewModeSelectors.Add(new ExactViewModeSelector());
                    if (Environment.Is64BitOperatingSystem)
                    {
                        viewModeSelectors.Add(new ExactAudioViewModeSelector());
                        viewModeSelectors.Add(new ExactVideoViewModeSelector());
                    }
                    viewModeSelectors.Add(new SimilarViewModeSelector());
                }

                return viewModeSelectors;
            }
            // Keeps only enabled selectors and moves the default view to the one matching both
            // ViewMode and ItemContext, or to the first when none match; nothing is raised if the
            // same list is assigned.
            private set
            {
                if (viewModeSelectors != value)
                {
                    viewModeSelectors = value;
                    if (!viewModeSelectors.IsNullOrEmpty())
                    {
                        viewModeSelectors = viewModeSelectors.Where(item => item.IsEnabled).ToList();
                        var selects = viewModeSelectors.FirstOrDefault(item => Equals(item.ViewMode, this.ViewMode) && Equals(item.ItemContext, this.ItemContext));
                        CollectionViewSource.GetDefaultView(this.ViewModeSelectors).MoveCurrentToItemOrFirst(selects);
                    }

                    ReportPropertyChanged("ViewModeSelectors");
                }
            }
        }

        /// <summary>
        ///     Handles the SelectionChanged event of the Selector control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs" /> instance containing the event data.</param>
        private void selectorsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null SelectedItem means the selection was cleared; the else branch restores the
            // removed item, so the list never stays without a selection. It assumes RemovedItems
            // holds at least one item.
            Selector s = (Selector)sender;
            IViewModeSelector vm = (IViewModeSelector)s.SelectedItem;
            if (vm != null)
            {
                ViewMode = vm.ViewMode;

                // change tab text of similar items
                if (Environment.Is64BitOperatingSystem)
                {
                    // On a 64-bit OS, each SimilarViewModeSelector item other than the "Similar"
                    // one hides its text while "Similar" is selected and shows it otherwise; the
                    // casts rely on every ViewMode being a string.
                    foreach (var item in s.Items)
                    {
                        var selector = item as SimilarViewModeSelector;
                        if (selector != null && (string)selector.ViewMode != "Similar")
                        {
                            selector.IsShowText = !((string)vm.ViewMode == "Similar");
                        }
                    }
                }
            }
            else
            {
                // Setting SelectedItem raises SelectionChanged again, now with a selector, which
                // writes ViewMode through the first branch.
                s.SelectedItem = e.RemovedItems[0];

                var removedItem = e.RemovedItems[0] as IClickableViewModeSelector;
                if (removedItem != null)
                {
                    removedItem.HandleSelectorClicked();
                }
            }
        }

        /// <summary>
        /// Copying the handler first means the null check and the call use the same delegate even
        /// if a subscriber leaves in between.
        /// </summary>
        private void ReportPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
