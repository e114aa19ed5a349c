/*
 * Forwards user actions on groupContentView to the SceneTagBrowsingViewModel held in DataContext.
 * Handlers are attached on Loaded and detached on Unloaded, so they are connected only while the
 * control is loaded. Selection changes push the whole selection to the view model. A plain
 * double-click on an item, or the Return key, opens the detail view for the first selected item.
 */
using MiniHub.PropertyGridEditor;
using MiniHub.ViewModels;
using Ellemex.Library.Extensions;
using Elnolin.Core;
using Elnolin.Sdk;
using Elnolin.Sdk.Data;
using Elnolin.Sdk.List;
using Elnolin.Sdk.Selecting;
using Elnolin.Sdk.TypeHelpers;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiniHub.Views
{
    public partial class SceneTagStackView : UserControl
    {
        public SceneTagStackView()
        {
            InitializeComponent();

            // Wiring waits for Loaded, and each Unloaded removes the same three handlers, so
            // repeated load cycles do not stack duplicates.
            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            groupContentView.SelectionChanged -= groupContentView_SelectionChanged;
            groupContentView.MouseDoubleClick -= groupContentView_MouseDoubleClick;
            groupContentView.KeyDown -= groupContentView_KeyDown;
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            groupContentView.SelectionChanged += groupContentView_SelectionChanged;
            groupContentView.MouseDoubleClick += groupContentView_MouseDoubleClick;
            groupContentView.KeyDown += groupContentView_KeyDown;
        }

        private SceneTagBrowsingViewModel ViewModel
        {
            get
            {
                // This is null when DataContext holds another type or nothing. The selection
                // handler checks for that case.
                return DataContext as SceneTagBrowsingViewModel;
            }
        }

        private void groupContentView_SelectionChanged(object sender, EventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.SetSelectedGroups(groupContentView.SelectedItems.OfType<object>().ToList());
            }
        }

        private void groupContentView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement clickedElement = e.OriginalSource as FrameworkElement;
            // Double-clicks that did not land inside a ListBoxItem, such as on empty list area,
            // are ignored.
            if (clickedElement == null || clickedElement.TryFindAncestor<System.Windows.Controls.ListBoxItem>() == null)
            {
                return;
            }

            // When Ctrl or Shift is held, the click is left to selection handling. Otherwise it is
            // marked handled and the first selected item is opened.
            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && !Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
            {
                e.Handled = true;

                var changeRating = groupContentView.SelectedItems.OfType<object>().FirstOrDefault();
                ViewModel.GoToDetailView(changeRating);
            }
        }

        private void groupContentView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // FirstOrDefault gives null when nothing is selected, and that null is passed on.
                var change = groupContentView.SelectedItems.OfType<object>().FirstOrDefault();
                ViewModel.GoToDetailView(change);
            }
        }
    }
}
