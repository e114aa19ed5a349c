/*
 * Shows share items in a list and keeps a BIUShareViewModelBase data context in step with the
 * list's selection. On Loaded it caches the data context, copies the view model's SelectedGroups
 * into the list, subscribes to selection changes and pushes the current selection back. A
 * double-click on a list item, though not on a checkbox inside it, or the Return key pushes the
 * selection again and then runs the view model's default action.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Ellemex.Library.Diagnostics;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;

using Elnolin.Helper;
using Elnolin.ViewModels;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for BIUShareMediaItemOverThumbnailView.xaml
    /// </summary>
    public partial class BIUShareMediaItemOverThumbnailView
    {
        static BIUShareMediaItemOverThumbnailView()
        {
            Trace.SetMark(typeof(MediaItemMusicOverThumbnailView).FullName + " (.cctor)");
            DesignerSupport.Initialize();
        }
    
        public BIUShareMediaItemOverThumbnailView()
        {
            Trace.SetMark(this.GetType().FullName + " (.ctor)");

            this.InitializeComponent();

            this.Loaded += self_Loaded;
            this.Unloaded += self_Unloaded;
        }

        /// <summary>
        /// Set once, on Loaded. It stays null when the data context is not a BIUShareViewModelBase,
        /// and then selection reporting and the default action do nothing.
        /// </summary>
        private BIUShareViewModelBase viewModel;

        void self_Loaded(object sender, RoutedEventArgs e)
        {
            this.viewModel = (this.DataContext as BIUShareViewModelBase);
            if (this.viewModel != null && this.viewModel.SelectedGroups != null)
            {
                // The selection is restored before the handler below is attached, so selection
                // events raised during the restore are not reported back.
                this.contentView.SetSelectedItemCollection(this.viewModel.SelectedGroups);
            }

            this.contentView.SelectionChanged += contentView_SelectionChanged;

            this.ReportSelectionChanged();
        }

        void self_Unloaded(object sender, RoutedEventArgs e)
        {
            // Both handlers detach themselves, so loading this instance again neither restores the
            // selection nor resubscribes.
            this.Loaded -= self_Loaded;
            this.Unloaded -= self_Unloaded;
        }

        private void contentView_SelectionChanged(object sender, EventArgs e)
        {
            this.ReportSelectionChanged();
        }

        private void ContentView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var originalSource = e.OriginalSource as FrameworkElement;
            if (originalSource == null) return;

            // A double-click inside a checkbox only toggles that checkbox and does not trigger the
            // default action.
            var closestCheckBox = originalSource.TryFindAncestor<CheckBox>();
            if (closestCheckBox != null)
            {
                return;
            }

            var listItem = originalSource.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>();

            if (listItem == null)
            {
                return;
            }

            this.DefaultAction();
        }

        private void ContentView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.DefaultAction();
            }
        }

        private void DefaultAction()
        {
            // The selection is pushed first so the default action works on what the list currently
            // shows as selected.
            this.ReportSelectionChanged();
            if (this.viewModel != null)
            {
                this.viewModel.DefaultAction();
            }
        }

        private void ReportSelectionChanged()
        {
            // Skipped before Loaded has cached the view model and whenever the control is not in
            // the tree.
            if (this.IsLoaded && this.DataContext != null && this.viewModel != null)
            {
                // SelectedShare becomes null when the current item is not a ShareItemViewModel.
                // The Cast on the next line instead throws if any selected item is of another
                // type.
                this.viewModel.SelectedShare = this.contentView.SelectedItem as ShareItemViewModel;
                this.viewModel.SetSelectedGroups(this.contentView.SelectedItems.Cast<ShareItemViewModel>());
            }
        }
    }
}
