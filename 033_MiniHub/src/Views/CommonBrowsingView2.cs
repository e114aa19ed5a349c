/*
 * Base for list views built on the SDK ListBox. It wires selection, double-click and
 * Enter/Alt+Enter to the main view model's default command, in the same way as the standard
 * ListBox variant. A static RefreshItems call reaches every loaded instance through a shared
 * static event. Each instance then reselects the given items and, after a 500 ms timer delay,
 * scrolls the given index into view. Instances subscribe to the event on Loaded and unsubscribe on
 * Unloaded, so views that are not loaded ignore refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using MiniHub.ViewModels;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.Views
{
	/// <summary>
	/// Carries the items to reselect and the list index to scroll to after a refresh.
	/// </summary>
	public class ItemsRefreshedEventArgs : EventArgs
	{
		public ItemsRefreshedEventArgs(IList<IUIMediaItem> selectedItems)
		{
			SelectedItems = selectedItems;
		}

		public IList<IUIMediaItem> SelectedItems { get; private set; }

		public int Index { get; set; }
	}

	public abstract class CommonBrowsingView2 : UserControl
	{
		private bool AltKeyPressed;
		private readonly ICommand defaultCommand = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>().DefaultCommand;
		/// <summary>
		/// One-shot delay timer: each Tick stops it, so the scroll runs once per refresh.
		/// </summary>
		private DispatcherTimer delayTimer = new DispatcherTimer();

		protected abstract Elnolin.Sdk.List.ListBox ContentView { get; }

		protected CommonBrowsingView2()
		{
			Loaded += self_Loaded;
			Unloaded += self_Unloaded;
			// 500 ms gives the list time to update its layout after reselection before it scrolls.
			delayTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
		}

		void self_Loaded(object sender, RoutedEventArgs e)
		{
			ContentView.SelectionChanged += contentView_SelectionChanged;
			ContentView.MouseDoubleClick += contentView_MouseDoubleClick;
			ContentView.KeyDown += contentView_KeyDown;
			ContentView.PreviewKeyDown += contentView_PreviewKeyDown;
			// The event is static, so this subscribes this instance to refreshes raised for all
			// instances.
			ItemsRefreshed += self_ItemsRefreshed;

			contentView_SelectionChanged(this, null);
		}

		void self_Unloaded(object sender, RoutedEventArgs e)
		{
			ContentView.SelectionChanged -= contentView_SelectionChanged;
			ContentView.MouseDoubleClick -= contentView_MouseDoubleClick;
			ContentView.KeyDown -= contentView_KeyDown;
			ContentView.PreviewKeyDown -= contentView_PreviewKeyDown;
			ItemsRefreshed -= self_ItemsRefreshed;
		}

		private void self_ItemsRefreshed(object sender, ItemsRefreshedEventArgs e)
		{
			// An empty selection leaves both the selection and the scroll position unchanged.
			if (e.SelectedItems.Count > 0)
			{
				ContentView.SetSelectedItemCollection(e.SelectedItems);
				// Stopping before Start restarts the full 500 ms delay when refreshes come in
				// quick succession.
				delayTimer.Stop();
				delayTimer.Tick += (sender2, e2) =>
				{
					// The lambda captures e, so it scrolls to the index from this refresh, e.g.
					// Index 42 scrolls row 42 into view.
					ContentView.ScrollIndexIntoView(e.Index);
					delayTimer.Stop();
				};

				delayTimer.Start();
			}
		}

		/// <summary>
		/// Static, so one raise reaches every instance that is currently subscribed.
		/// </summary>
		private static event EventHandler<ItemsRefreshedEventArgs> ItemsRefreshed;
		public static void RefreshItems(object sender, IList<IUIMediaItem> selectedItems, int index)
		{
			// The null-conditional invoke makes this a no-op when no instance is loaded.
			ItemsRefreshed?.Invoke(sender, new ItemsRefreshedEventArgs(selectedItems) { Index = index });
		}

		void contentView_SelectionChanged(object sender, EventArgs e)
		{
			if (this.IsLoaded)
			{
				var browsingViewModel = ContentView.DataContext as IBrowsingViewModel;
				if (browsingViewModel != null)
				{
					browsingViewModel.SetSelectedItems(ContentView.SelectedItems.OfType<IUIMediaItem>().ToList());
				}
			}
		}

		private void contentView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}

			var d = e.OriginalSource as DependencyObject;
			if (d != null)
			{
				var listBoxItem = d.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>(ContentView, x => true);
				if (listBoxItem != null)
				{
					if (defaultCommand.CanExecute(null))
					{
						defaultCommand.Execute(null);
					}
				}
			}
		}

		private void contentView_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return && defaultCommand.CanExecute(null))
			{
				defaultCommand.Execute(null);
			}
		}

		private void contentView_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (AltKeyPressed)
			{
				AltKeyPressed = false;
				if (e.SystemKey == Key.Return)
				{
					if (defaultCommand.CanExecute(null))
					{
						defaultCommand.Execute(null);
					}
				}
			}

			if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
			{
				AltKeyPressed = true;
			}
		}
	}
}
