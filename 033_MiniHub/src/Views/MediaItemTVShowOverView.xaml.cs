/*
 * Keeps a TV-show or season list control and the data context's selection in step, and opens items
 * by double-click, Return, or Alt then Return. Handlers on the list and on the ISelectionProvider
 * are attached in Loaded and removed in Unloaded, so each load adds them once. The view model's
 * MediaItemViewMode string decides which selected collection is used. The selectionChanging flag
 * stops a selection pushed from the list into the view model from being copied straight back into
 * the list. Every opening path ends in the items view's DefaultAction.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Elnolin.Sdk.ViewModels;
using Ellemex.Library.Extensions;

namespace MiniHub.Views
{
	[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "OverView")]
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "UIElements should do this in the Loaded/Unloaded events.")]
	public partial class MediaItemTVShowOverView : UserControl
	{
		bool selectionChanging;

		/// <summary>
		/// https://social.msdn.microsoft.com/Forums/de-DE/e2fd00eb-0960-4a9d-bde4-8a4b22173ca0/wpf-listview-key-and-mouse-events-for-headers?forum=wpf
		/// 
		/// Due to wics limitation, we do not get some string based key events!
		/// </summary>
		private bool AltKeyPressed;

		public MediaItemTVShowOverView()
		{
			this.Loaded += this.self_Loaded;
			this.Unloaded += this.self_Unloaded;

			InitializeComponent();
		}

		private void self_Loaded(object sender, RoutedEventArgs e)
		{
			// Handlers are attached on every Loaded and removed again on Unloaded.
			this.contentView.SelectionChanged += this.contentView_SelectionChanged;
			this.contentView.MouseDoubleClick += this.contentView_MouseDoubleClick;
			this.contentView.PreviewKeyDown += this.ContentView_PreviewKeyDown;
			this.contentView.KeyDown += this.contentView_KeyDown;
			
			// Only the TV-show and season modes set an initial selection collection; for any other
			// mode the list gets none here.
			ITVShowBrowsing vm = this.DataContext as ITVShowBrowsing;
			if (vm != null)
			{
				// No databinding, to avoid uexpected crash of application
				if (vm.ItemsView.MediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.TVShowView")
				{
					this.contentView.SetSelectedItemCollection(vm.ItemsView.SelectedTVShows);
				}
				else if (vm.ItemsView.MediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.SeasonView")
				{
					this.contentView.SetSelectedItemCollection(vm.ItemsView.SelectedSeasons);
				}
			}

			// The context is cast separately for ISelectionProvider, so a context that is only
			// ITVShowBrowsing still gets its initial selection.
			var provider = this.DataContext as ISelectionProvider;
			if (provider != null)
			{
				provider.SelectionChanged += this.SelectionProvider_SelectionChanged;
			}
		}

		private void self_Unloaded(object sender, RoutedEventArgs e)
		{
			this.contentView.SelectionChanged -= this.contentView_SelectionChanged;
			this.contentView.MouseDoubleClick -= this.contentView_MouseDoubleClick;
			this.contentView.PreviewKeyDown -= this.ContentView_PreviewKeyDown;
			this.contentView.KeyDown -= this.contentView_KeyDown;

			// Unsubscribes from whatever object is the DataContext at unload time.
			var provider = this.DataContext as ISelectionProvider;
			if (provider != null)
			{
				provider.SelectionChanged -= this.SelectionProvider_SelectionChanged;
			}
		}

		private void contentView_SelectionChanged(object sender, EventArgs e)
		{
			// The flag stays true for the whole of SelectItems, so provider events raised while
			// the view model updates are ignored.
			this.selectionChanging = true;
			this.SelectItems();
			this.selectionChanging = false;
		}

		private void SelectionProvider_SelectionChanged(object sender, EventArgs e)
		{
			// We need to do this to prevent stack overflow error, because SelectionProvider.SetRange
			// will clear and then selects items which will lead to this method again.
			if (! this.selectionChanging)
			{
				var provider = this.DataContext as ISelectionProvider;
				if (provider != null)
				{
					this.contentView.SetSelectedItemCollection(provider.SelectedItems);
				}
			}  
		}

		private void SelectItems()
		{
			ITVShowBrowsing vm = this.DataContext as ITVShowBrowsing;
			if (vm != null)
			{
				if (vm.ItemsView.MediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.TVShowView")
				{
					// OfType drops any item that is not a TVShowItemViewModel, so a mismatched or
					// empty selection passes an empty list.
					vm.ItemsView.SetSelectedTVShows(this.contentView.SelectedItems.OfType<TVShowItemViewModel>().ToList());
				}
				else if (vm.ItemsView.MediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.SeasonView")
				{
					vm.ItemsView.SetSelectedSeasons(this.contentView.SelectedItems.OfType<SeasonItemViewModel>().ToList());
				}
			}
		}

		private void contentView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			var fe = e.OriginalSource as FrameworkElement;

			if (fe.TryFindAncestor<CheckBox>() != null)
			{
				// Do not execute default action if user just wants to mark an item.
				return;
			}

			// Clicks on empty list space have no ListBoxItem ancestor and open nothing.
			var lbi = fe.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>();
			if (lbi == null)
			{
				return;
			}

			DefaultAction();
		}

		private void ContentView_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Alt only sets the flag; the next preview key event clears it and opens the item if
			// that key is Return as a SystemKey.
			if (this.AltKeyPressed)
			{
				this.AltKeyPressed = false;
				if (e.SystemKey == Key.Return)
				{
					DefaultAction();
				}
			}

			if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
			{
				this.AltKeyPressed = true;
			}
		}

		private void contentView_KeyDown(object sender, KeyEventArgs e)
		{
			// Plain Return arrives here as Key, while Return after Alt is seen only through
			// SystemKey in the preview handler.
			if (e.Key == Key.Return)
			{
				DefaultAction();
			}
		}

		private void DefaultAction()
		{
			var vm = this.DataContext as ITVShowBrowsing;
			if (vm != null)
			{
				vm.ItemsView.DefaultAction();
			}
		}
	}
}
