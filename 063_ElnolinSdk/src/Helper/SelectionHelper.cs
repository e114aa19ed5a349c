/*
 * Decides which items a command acts on, using a selection provider. The result is the selected
 * items, or the whole list when nothing is selected and the selection came from the list.
 * CreateCollectionViewFromSelection wraps that result in a collection view and applies the
 * provider's sort description.
 */
using Elnolin.Sdk.ViewModels;
using Ellemex.Library.Extensions;
using System;
using System.Collections;
using System.Linq;
using System.ComponentModel;

namespace Elnolin.Sdk.Helper
{
	public static class SelectionHelper
	{
		public static ICollectionView CreateCollectionViewFromSelection(ISelectionProvider viewModel)
		{
			if (viewModel == null)
			{
				return null;
			}
			if (viewModel.SelectedItems == null)
			{
				throw new ArgumentException("SelectedItems must not be null", "viewModel");
			}
			ICollectionView view = null;
			// With no selection, a list-sourced provider gives a view of all items; otherwise the
			// view wraps the empty selection.
			if (viewModel.IsEmptySelection)
			{
				if (viewModel.SelectionSource == SelectionSource.List)
				{
					view = viewModel.Items.CreateView();
				}
				else
				{
					view = viewModel.SelectedItems.CreateView();
				}
			}
			else if (viewModel.IsSingleSelection)
			{
				// A single selection gives a view of the whole list with the selected item made
				// current; First throws if SelectedItems is empty at this point.
				var shellView = viewModel.Items.CreateView();
				shellView.MoveCurrentTo(viewModel.SelectedItems.OfType<object>().First());
				view = shellView;
			}
			else
			{
				view = viewModel.SelectedItems.CreateView();
			}
			if (view != null)
			{
				if (viewModel.SortDescription.HasValue) view.SortDescriptions.Add(viewModel.SortDescription.Value);
			}
			return view;
		}

		public static IEnumerable GetSelectedItems(this ISelectionProvider viewModel)
		{
			if (viewModel == null)
			{
				// Unlike CreateCollectionViewFromSelection, a null provider throws here instead of
				// returning null.
				throw new ArgumentNullException("viewModel");
			}
			if (viewModel.SelectedItems == null)
			{
				throw new ArgumentException("SelectedItems must not be null", "viewModel");
			}
			// The emptiness test here reads SelectedItems directly, while the view method uses
			// IsEmptySelection.
			if (viewModel.SelectedItems.IsNullOrEmpty())
			{
				if (viewModel.SelectionSource == SelectionSource.List)
				{
					return viewModel.Items;
				}
				else
				{
					return viewModel.SelectedItems;
				}
			}
			else
			{
				return viewModel.SelectedItems;
			}
		}

		public static bool IsSearchFocus { get; set; }
	}
}
