/*
 * Abstract base for list views: a subclass supplies the ListBox, and this class attaches its
 * handlers on Loaded and detaches them on Unloaded. Selection changes are pushed to the data
 * context's browsing view model as media items. A left double-click on an item, Enter, or
 * Alt+Enter runs the main view model's default command when it can execute.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MiniHub.ViewModels;
using Elnolin.Sdk;
using Elnolin.Sdk.ViewModels;
using Ellemex.Library.Extensions;

namespace MiniHub.Views
{
	public abstract class CommonBrowsingView : UserControl
	{
		/// <summary>
		/// Set when the previous preview key was Alt, so that the next key can be read as
		/// Alt+Enter.
		/// </summary>
		private bool AltKeyPressed;
		/// <summary>
		/// Resolved once, when the instance is created, from the shared composition container, so
		/// MainViewModel must already be exported by then.
		/// </summary>
		private readonly ICommand defaultCommand = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>().DefaultCommand;

		protected abstract ListBox ContentView { get; }

		protected CommonBrowsingView()
		{
			Loaded += self_Loaded;
			Unloaded += self_Unloaded;
		}

		void self_Loaded(object sender, RoutedEventArgs e)
		{
			ContentView.SelectionChanged += contentView_SelectionChanged;
			ContentView.MouseDoubleClick += contentView_MouseDoubleClick;
			ContentView.KeyDown += contentView_KeyDown;
			ContentView.PreviewKeyDown += contentView_PreviewKeyDown;

			// Pushes the selection that already exists at load time; the handler never reads its
			// event args, so null is passed.
			contentView_SelectionChanged(this, null);
		}

		void self_Unloaded(object sender, RoutedEventArgs e)
		{
			ContentView.SelectionChanged -= contentView_SelectionChanged;
			ContentView.MouseDoubleClick -= contentView_MouseDoubleClick;
			ContentView.KeyDown -= contentView_KeyDown;
			ContentView.PreviewKeyDown -= contentView_PreviewKeyDown;
		}

		void contentView_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Skips updates that arrive while the view is not loaded.
			if (this.IsLoaded)
			{
				var browsingViewModel = ContentView.DataContext as IBrowsingViewModel;
				if (browsingViewModel != null)
				{
					browsingViewModel.SetSelectedItems(ContentView.SelectedItems.OfType<Ellemex.MediaLibrary.IUIMediaItem>().ToList());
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
				// The command runs only when an enclosing ListBoxItem is found, so a double-click
				// on empty list space does nothing.
				var listBoxItem = d.TryFindAncestor<ListBoxItem>(ContentView, x => true);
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
			// While Alt is held, WPF reports Enter as Key.System with SystemKey Return; the flag
			// is cleared on the very next key, so only a key right after Alt counts.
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
