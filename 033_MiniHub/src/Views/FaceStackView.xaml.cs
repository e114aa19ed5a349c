/*
 * Code-behind for the face group list. Each selection change is pushed to a FaceBrowsingViewModel
 * as groups. Enter with at least one selected group, or a left double-click on an item, narrows
 * the selection to the first selected group and switches the view model to its detail view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MiniHub.Helper;
using MiniHub.ViewModels;
using Ellemex.Library.Extensions;

namespace MiniHub.Views
{
	public partial class FaceStackView : UserControl
	{
		public FaceStackView()
		{
			InitializeComponent();

			Loaded += FaceBrowsingStackView_Loaded;
			Unloaded += FaceBrowsingStackView_Unloaded;
		}

		void FaceBrowsingStackView_Unloaded(object sender, RoutedEventArgs e)
		{
			contentView.SelectionChanged -= contentView_SelectionChanged;
			contentView.KeyDown -= contentView_KeyDown;
		}

		void FaceBrowsingStackView_Loaded(object sender, RoutedEventArgs e)
		{
			contentView.SelectionChanged += contentView_SelectionChanged;
			// Syncs the selection that already exists when the view loads.
			contentView_SelectionChanged(this, null);

			contentView.KeyDown += contentView_KeyDown;
		}

		void contentView_SelectionChanged(object sender, EventArgs e)
		{
			if (this.IsLoaded)
			{
				var browsingViewModel = contentView.DataContext as FaceBrowsingViewModel;
				if (browsingViewModel != null)
				{
					// Cast, unlike OfType, throws if any selected item is not a
					// CollectionViewGroupWrapper.
					browsingViewModel.SetSelectedGroups(contentView.SelectedItems.Cast<CollectionViewGroupWrapper>());
				}
			}
		}

		private void contentView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}

			var d = e.OriginalSource as FrameworkElement;
			if (d == null)
			{
				return;
			}

			// A double-click outside any list item leaves the view unchanged.
			var listBoxItem = d.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>();
			if (listBoxItem == null)
			{
				return;
			}

			SwitchToDetailedView();
		}

		private void contentView_KeyDown(object sender, KeyEventArgs e)
		{
			// With no selection, FirstOrDefault in SwitchToDetailedView would yield null, so Enter
			// is ignored in that case.
			if (e.Key == Key.Return && contentView.SelectedItems.Count > 0)
			{
				SwitchToDetailedView();
			}
		}

		private void SwitchToDetailedView()
		{
			if (IsLoaded && contentView.DataContext != null)
			{
				var viewMode = contentView.DataContext as FaceBrowsingViewModel;
				// Only the first selected group is kept, e.g. three selected groups become one
				// before the switch.
				var first = new List<CollectionViewGroupWrapper>(){contentView.SelectedItems.Cast<CollectionViewGroupWrapper>().FirstOrDefault()};
				viewMode.SetSelectedGroups(first);
				viewMode.SwitchToDetailView();
			}
		}
	}
}
