using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.Views
{
	public partial class MediaItemTVShowDetailView : UserControl
	{
		/// <summary>
		/// True only while this view pushes its own selection into the view model, so the change
		/// notification coming back is ignored.
		/// </summary>
		bool selectionChanging;

		/// <summary>
		/// https://social.msdn.microsoft.com/Forums/de-DE/e2fd00eb-0960-4a9d-bde4-8a4b22173ca0/wpf-listview-key-and-mouse-events-for-headers?forum=wpf
		/// 
		/// Due to wics limitation, we do not get some string based key events!
		/// </summary>
		private bool AltKeyPressed;

		public MediaItemTVShowDetailView()
		{
			// Handlers are attached on Loaded rather than here because DataContext is normally not
			// set yet during construction.
			this.Loaded += this.self_Loaded;
			this.Unloaded += this.self_Unloaded;

			InitializeComponent();
		}

		private void self_Loaded(object sender, RoutedEventArgs e)
		{
			this.contentView.SelectionChanged += this.contentView_SelectionChanged;
			this.contentView.MouseDoubleClick += this.contentView_MouseDoubleClick;
			this.contentView.PreviewKeyDown += this.ContentView_PreviewKeyDown;
			this.contentView.KeyDown += this.contentView_KeyDown;
			
			// The list handlers and the provider subscription are detached on Unloaded and
			// added again on every Loaded.
			ITVShowBrowsing vm = this.DataContext as ITVShowBrowsing;
			if (vm != null)
			{
				// No databinding, to avoid unespected crash of application
				this.contentView.SetSelectedItemCollection(vm.ItemsView.SelectedEpisodes);
			}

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

			var provider = this.DataContext as ISelectionProvider;
			if (provider != null)
			{
				provider.SelectionChanged -= this.SelectionProvider_SelectionChanged;
			}
		}

		private void contentView_SelectionChanged(object sender, EventArgs e)
		{
			// The flag must be reset after SelectItems; if SelectItems throws, it stays true and
			// later provider changes are ignored.
			this.selectionChanging = true;
			this.SelectItems();
			this.selectionChanging = false;
		}

		private void SelectionProvider_SelectionChanged(object sender, EventArgs e)
		{
			// We need to do this to prevent stack overflow error, because SelectionProvider.SetRange
			// will clear and then selects items which will lead to this method again.
			if (!this.selectionChanging)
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
				// Only episode items are passed on; any other item type in the selection is
				// dropped.
				var list = this.contentView.SelectedItems.OfType<EpisodeItemViewModel>().ToList();
				vm.ItemsView.SetSelectedEpisodes(list);
			}
		}

		private void contentView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			var fe = e.OriginalSource as FrameworkElement;

			// fe is null when the original source is not a FrameworkElement, for example a text
			// run.
			if (fe.TryFindAncestor<CheckBox>() != null)
			{
				// Do not execute default action if user just wants to mark an item.
				return;
			}

			var lbi = fe.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>();
			if (lbi == null)
			{
				return;
			}

			// Reached only for double-clicks inside a list item outside any CheckBox.
			DefaultAction();
		}

		private void ContentView_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (this.AltKeyPressed)
			{
				// Cleared first, so only the key directly after Alt is checked for Return.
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
