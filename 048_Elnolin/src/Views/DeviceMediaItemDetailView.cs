namespace Elnolin.Views
{
	using System;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;

	using Ellemex.Library.Extensions;
	using Ellemex.Library.Diagnostics;
	using Ellemex.MediaHome.Wpf;
	using Ellemex.MediaLibrary;

	using Elnolin.Helper;
	using Elnolin.Sdk.List;
	using Elnolin.ViewModels;

	/// <summary>
	/// Interaction logic for DeviceMediaItemDetailView.xaml.
	/// </summary>
	public partial class DeviceMediaItemDetailView : UserControl
	{
		#region Static Constructors

		/// <summary>
		/// Initializes static members of the <see cref="DeviceMediaItemDetailView"/> class.
		/// </summary>
		static DeviceMediaItemDetailView()
		{
			Trace.SetMark(typeof(DeviceMediaItemDetailView).FullName + " (.cctor)");

			DesignerSupport.Initialize();
		}

		#endregion // Static Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceMediaItemDetailView"/> class.
		/// </summary>
		public DeviceMediaItemDetailView()
		{
			this.InitializeComponent();
			// Selection is restored on Loaded rather than here, because DataContext is not yet set
			// during construction.
			this.Loaded += this.self_Loaded;
			// Unloaded drops the select-all callback so the view model stops holding on to this
			// view.
			this.Unloaded += this.self_Unloaded;
		}

		/// <summary>
		/// Gets the view model.
		/// </summary>
		/// <value>
		/// The view model.
		/// </value>
		private DeviceItemsBrowsingViewModel? ViewModel => (DeviceItemsBrowsingViewModel?)this.DataContext;

		/// <summary>
		/// Handles the Loaded event of the self control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void self_Loaded(object sender, RoutedEventArgs e)
		{
			// The cast in ViewModel throws if DataContext is some other type; a null DataContext
			// skips the restore.
			if (this.ViewModel != null)
			{
				// update selected state of all items
				this.contentView.SetSelectedItemCollection(this.ViewModel.GetSelectedItems());

				if (this.ViewModel is IDeviceViewModel deviceviewmodel)
				{
					// Lets the view model ask this view to select all of its current items;
					// cleared again on Unloaded.
					deviceviewmodel.SelectItemsAction = this.SelectAllItems;
				}
			}
		}

		/// <summary>
		/// Handles the Unloaded event of the self control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void self_Unloaded(object sender, RoutedEventArgs e)
		{
			if (this.ViewModel is IDeviceViewModel deviceviewmodel)
			{
				deviceviewmodel.SelectItemsAction = null;
			}
		}

		/// <summary>
		/// Handles the MouseDoubleClick event of the contentView control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
		private void contentView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Only double-clicks that land inside a list item count; clicks on empty space or
			// headers go through unhandled.
			if (e.OriginalSource is FrameworkElement element && element.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>() != null)
			{
				// With Ctrl or Shift held the double-click is left to extend or toggle the
				// selection, not to run the action.
				if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) == false && Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) == false)
				{
					e.Handled = true;

					// Execute default action when double clicked on item.
					this.ViewModel!.DefaultAction();
				}
			}
		}

		/// <summary>
		/// Handles the KeyDown event of the contentView control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
		private void contentView_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				// Enter runs the same default action as a double-click, whatever modifiers are
				// held.
				this.ViewModel!.DefaultAction();
			}
		}

		/// <summary>
		/// Handles the SelectionChanged event of the contentView control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void contentView_SelectionChanged(object sender, EventArgs e)
		{
			// Skipped before Loaded, so the selection restored in self_Loaded does not echo back
			// into the view model halfway.
			if (this.DataContext != null && this.IsLoaded)
			{
				this.ViewModel!.SetSelectedItems(this.contentView.SelectedItems.OfType<IUIMediaItem>().ToArray());
			}
		}

		/// <summary>
		/// Selects all items.
		/// </summary>
		private void SelectAllItems()
		{
			if (this.ViewModel is IDeviceViewModel deviceViewModel)
			{
				this.contentView.SetSelectedItemCollection(deviceViewModel.CurrentItems);
			}
		}
	}
}
