/*
 * Header bar that offers backup and restore view-mode selectors and keeps the list's current item
 * in step with the two-way ViewMode property. It also disables the other selectors while the bound
 * view model reports IsOperating. ItemContext holds that view model: its PropertyChanged is hooked
 * on load and on context change, and unhooked on unload or when the context is replaced. Choosing
 * a list item writes ViewMode, and setting ViewMode moves the default collection view to the
 * matching selector. BRWViewModeSelector and its two subclasses supply each selector's title,
 * view-mode key and enabled flag.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

using Ellemex.Library.Extensions;
using System.ComponentModel;
using Elnolin.Sdk.Composition;
using BRWizard.ViewModels;

namespace BRWizard.Controls
{
    public partial class HeadBarControl : UserControl, INotifyPropertyChanged
    {
        public HeadBarControl()
        {
            this.InitializeComponent();
            Unloaded += new RoutedEventHandler(Self_Unloaded);
            Loaded += new RoutedEventHandler(Self_Loaded);
        }

        private void Self_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding leaves exactly one Unloaded handler, whether or not the
            // previous unload already detached it.
            Unloaded -= new RoutedEventHandler(Self_Unloaded);
            Unloaded += new RoutedEventHandler(Self_Unloaded);
            OnItemContextChanged();
        }

        private void Self_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches itself; Self_Loaded attaches it again on the next load.
            Unloaded -= new RoutedEventHandler(Self_Unloaded);
            BRViewModelBase viewModel = ItemContext as BRViewModelBase;
            if (viewModel != null)
            {
                viewModel.PropertyChanged -= viewModel_PropertyChanged;
            }
        }

        #region ViewMode

        /// <summary>
        /// Two-way by default, so a ViewMode chosen in the list flows back to the bound source.
        /// </summary>
        public static readonly DependencyProperty ViewModeProperty = DependencyProperty.Register("ViewMode", typeof(object), typeof(HeadBarControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            (sender, e) =>
            {
                var self = (HeadBarControl)sender;

                self.OnViewModeChanged();
            }));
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

        private void OnViewModeChanged()
        {
            // Checks the field rather than the property, so nothing happens before the selector
            // list has been created.
            if (viewModeSelectors.IsNullOrEmpty())
            {
                return;
            }

            // object.Equals compares the string keys by value.
            var selector = viewModeSelectors.FirstOrDefault(item => object.Equals(item.ViewMode, ViewMode));
            if (selector != null)
            {
                // The default view is shared by every user of this list instance, so this changes
                // the current item they see.
                CollectionViewSource.GetDefaultView(viewModeSelectors).MoveCurrentTo(selector);
            }
        }
        #endregion

        #region ItemContext
        public static readonly DependencyProperty ItemContextProperty = DependencyProperty.Register("ItemContext", typeof(object), typeof(HeadBarControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            (sender, e) =>
            {
                var self = (HeadBarControl)sender;

                // Unhooks the replaced view model so its events no longer reach this control.
                var oldViewModel = e.OldValue as BRViewModelBase;
                if (oldViewModel != null)
                {
                    oldViewModel.PropertyChanged -= self.viewModel_PropertyChanged;
                }

                self.OnItemContextChanged();
            }));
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

        private void OnItemContextChanged()
        {
            var viewModel = ItemContext as BRViewModelBase;
            if (viewModel != null)
            {
                // Remove-then-add prevents a double subscription, because this runs on both Loaded
                // and ItemContext changes.
                viewModel.PropertyChanged -= viewModel_PropertyChanged;
                viewModel.PropertyChanged += viewModel_PropertyChanged;
            }
        }

        void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsOperating")
            {
                var viewModel = sender as BRViewModelBase;
                if (viewModel != null)
                {

                    // Every selector other than the current one is set to the inverse of
                    // IsOperating. OfType skips selectors that are not BRWViewModeSelector.
                    // Reading ViewModeSelectors creates the default list if it does not exist yet.
                    ViewModeSelectors.Where(vm => vm.ViewMode != ViewMode)
                        .OfType<BRWViewModeSelector>()
                        .ForEach(vm => vm.SetEnabled(!viewModel.IsOperating));
                }

            }
        }
        #endregion

        #region ViewModeSelectors
        IList<IViewModeSelector> viewModeSelectors;
        public IList<IViewModeSelector> ViewModeSelectors
        {
            get
            {
                // On first read, creates the backup and restore selectors, in that order.
                if (viewModeSelectors == null)
                {
                    viewModeSelectors = new List<IViewModeSelector>();
                    viewModeSelectors.Add(new Controls.BackupViewModeSelector());
                    viewModeSelectors.Add(new Controls.RestoreViewModeSelector());                    
                }

                return viewModeSelectors;
            }
            private set
            {
                // A reference comparison, so assigning the same list instance again does nothing.
                // A new list keeps only its enabled selectors and passes the one matching both
                // ViewMode and ItemContext to MoveCurrentToItemOrFirst.
                if (viewModeSelectors != value)
                {
                    viewModeSelectors = value;
                    if (!viewModeSelectors.IsNullOrEmpty())
                    {
                        viewModeSelectors = viewModeSelectors.Where(item => item.IsEnabled).ToList();

                        var selector = viewModeSelectors.FirstOrDefault(item => object.Equals(item.ViewMode, ViewMode) && object.Equals(item.ItemContext, ItemContext));
                        CollectionViewSource.GetDefaultView(viewModeSelectors).MoveCurrentToItemOrFirst(selector);
                    }
                    ReportPropertyChanged("ViewModeSelectors");
                }
            }
        }

        private void selectorsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectorsListBox = (System.Windows.Controls.Primitives.Selector)sender;

            // A null selection means the item was deselected. The code then puts the removed item
            // back and, if that item is clickable, lets it handle the click. This relies on
            // RemovedItems holding at least one item.
            IViewModeSelector selector = (IViewModeSelector)selectorsListBox.SelectedItem;
            if (selector != null)
            {
                this.ViewMode = selector.ViewMode;
            }
            else
            {
                selectorsListBox.SelectedItem = e.RemovedItems[0];
                
                IClickableViewModeSelector clickableSelector = e.RemovedItems[0] as IClickableViewModeSelector;
                if (clickableSelector != null)
                {
                    clickableSelector.HandleSelectorClicked();
                }
            }

        }
        #endregion

        #region INotifyPropertyChanged Members 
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

    /// <summary>
    /// The base selector uses the backup title and the "BRW.BackupView" key. Its ItemContext is
    /// always null, so a context match in the ViewModeSelectors setter succeeds only when
    /// ItemContext is null.
    /// </summary>
    public class BRWViewModeSelector : IViewModeSelector,INotifyPropertyChanged
    {
        public virtual string Title
        {
            get
            {
                return Elnolin.Sdk.Resources.Strings.IDS_BRW_BACKUP;
            }
        }

        public virtual object ViewMode
        {
            get
            {
                return "BRW.BackupView";
            }
        }

        public object ItemContext
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Enabled by default. Only SetEnabled changes it, raising PropertyChanged so bound UI
        /// updates.
        /// </summary>
        private bool isEnabled = true;
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
        }

        #region INotifyPropertyChanged Members

        private void ReportPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region BRWViewModeSelector Members

        public void SetEnabled(bool isEnabled)
        {
            this.isEnabled = isEnabled;
            ReportPropertyChanged("IsEnabled");
        }
        #endregion
    }


    public class BackupViewModeSelector : Controls.BRWViewModeSelector
    {
        public override string Title
        {
            get
            {
                return Elnolin.Sdk.Resources.Strings.IDS_BRW_BACKUP;
            }
        }

        public override object ViewMode
        {
            get
            {
                return "BRW.BackupView";
            }
        }
    }

    /// <summary>
    /// The only selector with the "BRW.RestoreView" key; HeadBarControl adds it second.
    /// </summary>
    public class RestoreViewModeSelector : Controls.BRWViewModeSelector
    {
        public override string Title
        {
            get
            {
                return Elnolin.Sdk.Resources.Strings.IDS_BRW_RESTORE;
            }
        }

        public override object ViewMode
        {
            get
            {
                return "BRW.RestoreView";
            }
        }
    }
}
