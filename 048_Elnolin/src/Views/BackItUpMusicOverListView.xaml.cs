/*
 * Code-behind for a list view that runs a default action when an item is double-clicked. Load and
 * unload handlers are attached in the constructor. The double-click handler filters out clicks
 * that did not land on an item row, or that landed on a checkbox, before it calls the action.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BackendProxy;
using MediaHome.BackendProxy;
using Ellemex.Base;
using Ellemex.Library.Extensions;
using Elnolin.Base;
using Elnolin.Sdk.List;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for BackItUpMusicOverListView.xaml
    /// </summary>
    public partial class BackItUpMusicOverListView : UserControl
    {
        public BackItUpMusicOverListView()
        {
            // Attached before InitializeComponent, so the handlers are in place before the control
            // can be loaded.
            Loaded += self_Loaded;
            Unloaded += self_Unloaded;

            InitializeComponent();
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void ContentView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource can be something other than a FrameworkElement, such as a text Run,
            // so the cast can yield null.
            var originalSource = e.OriginalSource as FrameworkElement;
            if (originalSource == null)
                return;

            // A double-click inside a CheckBox toggles the box and must not also trigger the
            // default action.
            if (originalSource.TryFindAncestor<CheckBox>() != null)
                return;

            // Double-clicks on empty list space or on chrome outside an Sdk ListBoxItem are
            // ignored.
            if (originalSource.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>() == null)
                return;

            DefaultAction();
        }

        private void DefaultAction()
        {
        }

        private void ContentView_KeyDown(object sender, KeyEventArgs e)
        {
        }
    }
}
