/*
 * Simpler header bar whose selector collection starts empty and is filled from outside, with
 * Update resetting the selection to the first entry. Choosing a selector writes its ViewMode back
 * through the two-way ViewMode property, and a ViewMode change moves the collection's default view
 * to the matching selector. IsLoading mirrors whether MetaDataManager has finished gathering
 * metadata: it is set on load and refreshed when the finish event fires. IsOperating changes on a
 * SimilarViewModelBase ItemContext enable or disable the selectors other than the current one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Ellemex.Duplicate.Helper;
using System.ComponentModel;
using Ellemex.Duplicate.Models;
using Ellemex.Duplicate.Resources;
using Ellemex.MediaLibrary;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// Interaction logic for HeadBarSimpleControl.xaml
    /// </summary>
    public partial class HeadBarSimpleControl : UserControl, INotifyPropertyChanged
    {
        public HeadBarSimpleControl()
        {
            InitializeComponent();

            Loaded += HeadBarSimpleControl_Loaded;
            Unloaded += Self_Unloaded;
        }

        /// <summary>
        /// Reads the state before subscribing, so a control loaded after metadata has finished
        /// shows as not loading without waiting for the event.
        /// </summary>
        private void HeadBarSimpleControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.IsLoading = !MetaDataManager.IsGetMetaDataFinished;

            MetaDataManager.GetMetaDataFinished += SimilarView_GetMetaDataFinished;
        }

        /// <summary>
        /// IsLoading is a dependency property and may only be set on the thread that owns the
        /// control, so the update is queued on the application dispatcher.
        /// </summary>
        private void SimilarView_GetMetaDataFinished(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.IsLoading = !MetaDataManager.IsGetMetaDataFinished;
            }));
        }


        /// <summary>
        /// Drops the static MetaDataManager subscription, which would otherwise keep this control
        /// reachable through the static event after it leaves the tree.
        /// </summary>
        private void Self_Unloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= Self_Unloaded;

            var viewModel = ItemContext as SimilarViewModelBase;
            if (viewModel != null)
            {
                viewModel.PropertyChanged -= viewModel_PropertyChanged;
            }
            MetaDataManager.GetMetaDataFinished -= SimilarView_GetMetaDataFinished;
        }

        #region ViewMode, ItemContext and IsLoading property

        public static readonly DependencyProperty ViewModeProperty = DependencyProperty.Register(
         "ViewMode", typeof(object), typeof(HeadBarSimpleControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (sender, e) => ((HeadBarSimpleControl)sender).OnViewModeChanged()));
        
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
        /// Matches with Equals on ViewMode; before the collection exists, or with no matching
        /// selector, the current item stays as it was.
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

        public static readonly DependencyProperty ItemContextProperty = DependencyProperty.Register(
           "ItemContext", typeof(object), typeof(HeadBarSimpleControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (sender, e) => ((HeadBarSimpleControl)sender).OnItemContextChanged()));
  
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
        /// Defaults to false and is set only by the load and metadata handlers in this class.
        /// </summary>
        public static readonly DependencyProperty IsLoadingProperty = DependencyProperty.Register(
            "IsLoading", typeof(bool), typeof(HeadBarSimpleControl), new UIPropertyMetadata(false));

        public bool IsLoading
        {
            get
            {
                return (bool)GetValue(IsLoadingProperty);
            }
            set
            {
                SetValue(IsLoadingProperty, value);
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
        /// Each SimilarViewModeSelector whose ViewMode is not the current one (by reference,
        /// through !=) gets SetEnabled with the inverse of IsOperating, so it is disabled while the
        /// view model operates.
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

        private ObservableCollection<IViewModeSelector> viewModeSelectors;
        
        /// <summary>
        /// Created empty on first read and never replaced, so bindings and its default view always
        /// see the same instance; entries are added from outside this class.
        /// </summary>
        public ObservableCollection<IViewModeSelector> ViewModeSelectors
        {
            get
            {
                if (viewModeSelectors == null)
                {
                    viewModeSelectors = new ObservableCollection<IViewModeSelector>();
                }
                
                return viewModeSelectors;
            }
        }
        #endregion

        /// <summary>
        /// Uses the field that the getter creates, so the collection must have been read before; it
        /// moves the default view to the first selector and re-raises ViewModeSelectors so bindings
        /// refresh.
        /// </summary>
        public void Update()
        {
            CollectionViewSource.GetDefaultView(viewModeSelectors).MoveCurrentToFirst();
            ReportPropertyChanged("ViewModeSelectors");
        }

        #region Event Handle
          
        /// <summary>
        ///     Handles the SelectionChanged event of the Selector control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs" /> instance containing the event data.</param>
        private void selectorsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection is undone by restoring the removed item, which raises
            // SelectionChanged again with a selector and so sets ViewMode; a clickable removed
            // item also gets HandleSelectorClicked. This needs RemovedItems to hold at least one
            // item.
            Selector s = (Selector)sender;
            IViewModeSelector vm = (IViewModeSelector)s.SelectedItem;
            if (vm != null)
            {
                ViewMode = vm.ViewMode;
            }
            else
            {
                s.SelectedItem = e.RemovedItems[0];

                var removedItem = e.RemovedItems[0] as IClickableViewModeSelector;
                if (removedItem != null)
                {
                    removedItem.HandleSelectorClicked();
                }
            }
        }
                   
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// The handler is copied first, so the null check and the call use the same delegate.
        /// </summary>
        private void ReportPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
