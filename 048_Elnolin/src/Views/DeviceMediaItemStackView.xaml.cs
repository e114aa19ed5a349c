/*
 * Connects the stack list (contentView) to the DeviceItemsBrowsingViewModel that it finds in
 * DataContext when the control loads. Selection flows one way, into the view model as a list of
 * CollectionViewGroup objects, after each selection change and again when IsQueryRunning turns
 * false. On load, groups already stored in the view model are restored into the list. A
 * double-click on an item, or the Return key, runs the view model's default action. The
 * query-state binding is created in Loaded and disposed in Unloaded, so each load gets a fresh
 * one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using Ellemex.Library.Diagnostics;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;

using Elnolin.Helper;
using Elnolin.Sdk.List;
using Elnolin.ViewModels;
using Ellemex.Library;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for DeviceMediaItemStackView.xaml
    /// </summary>
    public partial class DeviceMediaItemStackView : UserControl
    {
        #region fields
        // NON-STATIC
        PropertyBinding<bool> isQueryRunning;
        /// <summary>
        /// Set again on every Loaded; stays null when DataContext is some other type, which
        /// DefaultAction checks for.
        /// </summary>
        DeviceItemsBrowsingViewModel viewModel;
        #endregion

        #region ctor
        /// <summary>
        /// Runs once for the type, before the first instance is built, to record a trace mark and
        /// set up designer support.
        /// </summary>
        static DeviceMediaItemStackView()
        {
            Trace.SetMark(typeof(DeviceMediaItemStackView).FullName + " (.cctor)");

            DesignerSupport.Initialize();
        }

        public DeviceMediaItemStackView()
        {
            InitializeComponent();

            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
            GotFocus += self_GotFocus;
        }
        #endregion

        #region private methods
        void self_Loaded(object sender, RoutedEventArgs e)
        {
            viewModel = DataContext as DeviceItemsBrowsingViewModel;

            // When DataContext is not a DeviceItemsBrowsingViewModel, there is nothing to bind to.
            if (viewModel == null)
            {
                return;
            }

            var selectedGroups = viewModel.SelectedGroups;
            if (!selectedGroups.IsNullOrEmpty())
            {
                contentView.SetSelectedItemCollection(selectedGroups);
            }
            else
            {
                // With no stored groups, the view model is given an empty list rather than a null
                // one.
                viewModel.SetSelectedItems(new List<IUIMediaItem>());
            }

            // Watching IsQueryRunning lets the selection be sent again once a query finishes.
            isQueryRunning = new PropertyBinding<bool>(viewModel, nameof(viewModel.IsQueryRunning));
            isQueryRunning.ValueChanged += isQueryRunning_ValueChanged;
        }

        void self_Unloaded(object sender, RoutedEventArgs e)
        {
            if (isQueryRunning != null)
            {
                isQueryRunning.ValueChanged -= isQueryRunning_ValueChanged;
                isQueryRunning.Dispose();
                // Clearing the field lets the next Loaded build a new binding without a second
                // subscription on the old one.
                isQueryRunning = null;
            }
        }

        void self_GotFocus(object sender, RoutedEventArgs e)
        {
            // Keyboard focus is on CollectionView
            if (contentView == Keyboard.FocusedElement)
            {
                // A Media item is selected
                if (contentView.Items.Count > 0 && contentView.SelectedItem != null)
                {
                    // Moves focus from the list to the selected item's container; if no container
                    // is found, focus stays on the list.
                    Elnolin.Sdk.List.ListBoxItem container = contentView.ContainerFromItem(contentView.SelectedItem);
                    if (container != null)
                    {
                        Keyboard.Focus(container);
                    }
                }
            }
        }

        void isQueryRunning_ValueChanged(object sender, PropertyChangedEventArgs<bool> e)
        {
            // Acts only when the new value is false, that is, when a running query has ended.
            if (!e.NewValue)
            {
                SetSelectedItems();
            }
        }

        void contentView_SelectionChanged(object sender, EventArgs e)
        {
            SetSelectedItems();
        }

        void contentView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource is the innermost element hit, so its ancestors decide what kind of
            // click this was.
            FrameworkElement element = e.OriginalSource as FrameworkElement;

            // element is null or is the CheckBox
            if (element == null || element.TryFindAncestor<CheckBox>() != null)
            {
                return;
            }

            Elnolin.Sdk.List.ListBoxItem container = element.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>();
            // element is not a Media item
            if (container == null)
            {
                return;
            }

            DefaultAction();
        }

        void contentView_KeyDown(object sender, KeyEventArgs e)
        {
            // Other keys are ignored, and e.Handled is not set, so the key still travels on to
            // other handlers.
            if (e.Key == Key.Return)
            {
                DefaultAction();
            }
        }

        void DefaultAction()
        {
            if (viewModel != null)
            {
                viewModel.DefaultAction();
            }
        }

        void SetSelectedItems()
        {
            // Does nothing while the control is unloaded or has no DataContext.
            if (this.IsLoaded && this.DataContext != null)
            {
                // OfType keeps only groups: with two groups and one plain item selected, the view
                // model receives a list of two groups.
                viewModel.SetSelectedGroups(contentView.SelectedItems.OfType<CollectionViewGroup>().ToList());
            }
        }
        #endregion
    }
}
