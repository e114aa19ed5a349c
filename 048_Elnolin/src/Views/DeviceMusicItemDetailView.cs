namespace Elnolin.Views
{
	using System;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Input;

	using Ellemex.Library.Extensions;
	using Ellemex.Library.Diagnostics;
	using Ellemex.Library.Logging;
	using Ellemex.MediaHome.Wpf;

	using Elnolin.Helper;
	using Elnolin.Sdk.Converters;
	using Elnolin.Sdk.List;
	using Elnolin.Sdk.ViewModels;
	using Elnolin.ViewModels;
    using Ellemex.MediaLibrary;
	using Elnolin.Sdk;

	/// <summary>
	/// Interaction logic for DeviceMusicItemDetailView.xaml.
	/// </summary>
	public partial class DeviceMusicItemDetailView : MediaItemMusicViewBase2
	{
		/// <summary>
		/// Whether only new files were shown when the view was loaded.
		/// </summary>
		private bool isOnlyNewFiles;

		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceMusicItemDetailView"/> class.
		/// </summary>
		public DeviceMusicItemDetailView()
		{
			this.InitializeComponent();
			this.Loaded += this.Self_Loaded;
			this.Unloaded += this.Self_Unloaded;
		}

		/// <summary>
		/// Handles the Unloaded event of the self control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void Self_Unloaded(object sender, RoutedEventArgs e)
		{
			// Mirrors the subscription made in Self_Loaded, so a reloaded view does not fire the
			// handler twice.
			this.contentView.PreviewMouseRightButtonDown -= this.contentView_PreviewMouseRightButtonDown;

			// Taken from the MEF container rather than DataContext, so the mode is saved even when
			// DataContext is another type.
			DeviceMusicBrowsingViewModel? viewModel = (DeviceMusicBrowsingViewModel)CompositionHelper.Default.Container.GetExportedValue<DeviceMusicBrowsingViewModel>();
			// Saves the selection under the mode seen at load time, so the matching list is
			// restored next time.
			viewModel?.SetMusicFilesSelectedItems(isOnlyNewFiles);
			// An empty list clears the view model's selection once the view is gone.
			viewModel?.SetSelectedItems(new System.Collections.Generic.List<IUIMediaItem>());

			if (this.DataContext is IDeviceViewModel dataContext)
			{
				dataContext.SelectItemsAction = null;
			}
		}

		/// <summary>
		/// Handles the Loaded event of the self control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void Self_Loaded(object sender, RoutedEventArgs e)
		{
			if (this.DataContext is MainViewModelBase viewModel)
			{
				ViewModeToContextMenuConverter viewModeToContextMenuConverter = new ViewModeToContextMenuConverter();

				// The context menu is picked from the view mode with this view's key, then set on
				// the list by hand.
				this.contentView.ContextMenu = (ContextMenu)viewModeToContextMenuConverter.Convert(viewModel.ViewMode, null, "MediaHub.MediaItemViewMode.DeviceMusicDetailView", System.Globalization.CultureInfo.CurrentCulture);
			}

			// Hooked up here and removed in Self_Unloaded, so the handler lives only while the
			// view is loaded.
			this.contentView.PreviewMouseRightButtonDown += this.contentView_PreviewMouseRightButtonDown;

			if (this.DataContext is DeviceMusicBrowsingViewModel dataContext)
			{
				// Kept so Self_Unloaded saves under the same mode even if IsOnlyNewFiles changes
				// while the view is shown.
				this.isOnlyNewFiles = dataContext.IsOnlyNewFiles;

				if (dataContext.IsOnlyNewFiles)
				{
					// New-files and all-files modes keep separate selections; the view model and
					// the list are given the same one.
					dataContext.SetSelectedItems(dataContext.LastNewFilesSelectedItems);
					this.ContentView.SetSelectedItemCollection(dataContext.LastNewFilesSelectedItems);
				}
				else
				{
					dataContext.SetSelectedItems(dataContext.LastAllFilesSelectedItems);
					this.ContentView.SetSelectedItemCollection(dataContext.LastAllFilesSelectedItems);
				}

				dataContext.SelectItemsAction = this.SelectAllItems;
			}
		}

		/// <summary>
		/// Handles the PreviewMouseRightButtonDown event of the contentView control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
		private void contentView_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (this.DataContext is IMusicViewModel viewModel)
			{
				viewModel.SetAlbumCoverSelected(false, null);
			}
		}

		/// <summary>
		/// Handles the PreviewMouseDown event of the AlbumArt control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
		private void AlbumArt_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (sender is Image image)
			{
				if (e.ChangedButton == MouseButton.Left)
				{
					CollectionViewGroup dataContext = (CollectionViewGroup)image.DataContext;
					// True for a group with no items, so clicking an empty group's cover treats it
					// as fully selected.
					var allAlbumResultItemsAreSelected = dataContext.Items.All(item => this.contentView.SelectedItems.Contains(item));

					if (allAlbumResultItemsAreSelected)
					{
						// With every item of the album selected, Ctrl or Shift deselects the
						// album; a plain click selects only that album.
						if (DeviceMusicItemDetailView.IsCtrlShiftPressed)
						{
							this.contentView.RemoveSelectedItems(dataContext.Items);
						}
						else
						{
							this.contentView.SetSelectedItemCollection(dataContext.Items);
						}
					}
					else if (!DeviceMusicItemDetailView.IsCtrlShiftPressed)
					{
						this.contentView.SetSelectedItemCollection(dataContext.Items);
					}
					else
					{
						// Ctrl or Shift adds the album's items to the current selection; items
						// already selected may appear twice in the list passed on.
						this.contentView.SetSelectedItemCollection(this.contentView.SelectedItems.OfType<object>().Concat(dataContext.Items).ToList());
					}

					// Stops the click from reaching the list, which would otherwise change the
					// selection again.
					e.Handled = true;
				}
				else if (e.ChangedButton == MouseButton.Right && this.contentView.ContextMenu != null)
				{
					if (this.DataContext is IMusicViewModel viewModel)
					{
						// Marks the album cover as the right-click target so the menu's commands
						// act on that group.
						viewModel.SetAlbumCoverSelected(true, image.DataContext as CollectionViewGroup);
					}

					// The menu is opened by hand, so it is handed this view's DataContext for its
					// bindings.
					this.contentView.ContextMenu.DataContext = this.DataContext;
					this.contentView.ContextMenu.IsOpen = true;
				}
			}
		}

		/// <summary>
		/// Gets the content view.
		/// </summary>
		/// <value>The content view.</value>
		protected override Elnolin.Sdk.List.ListBox ContentView => this.contentView;

		/// <summary>
		/// Gets a value indicating whether this instance is control shift pressed.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is control shift pressed; otherwise, <c>false</c>.
		/// </value>
		private static bool IsCtrlShiftPressed => (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != 0;

		/// <summary>
		/// Selects all items.
		/// </summary>
		private void SelectAllItems()
		{
			if (this.DataContext is IDeviceViewModel deviceViewModel)
			{
				this.contentView.SetSelectedItemCollection(deviceViewModel.CurrentItems);
			}
		}
	}
}
