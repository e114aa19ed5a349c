/*
 * Thumbnail image and video view built on ImageVideoViewBase. It hands the base class its slider
 * and scroll bar elements. A left double-click on an item without Ctrl or Shift, Return, or Alt
 * then Return each run the main view model's default command, but only when CanExecute allows it.
 */
using System.Diagnostics.CodeAnalysis;
using MiniHub.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.Library.Extensions;
using Elnolin.Sdk;
using Elnolin.Sdk.GroupingList;
using Elnolin.Sdk.Data;

namespace MiniHub.Views
{
	public partial class ImageVideoBrowsingContentThumbnailView : ImageVideoViewBase
	{
        private readonly ICommand defaultCommand = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>().DefaultCommand;
		
		/// <summary>
		/// https://social.msdn.microsoft.com/Forums/de-DE/e2fd00eb-0960-4a9d-bde4-8a4b22173ca0/wpf-listview-key-and-mouse-events-for-headers?forum=wpf
		/// 
		/// Due to wics limitation, we do not get some string based key events!
		/// </summary>
		private bool AltKeyPressed;

		public ImageVideoBrowsingContentThumbnailView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// These two overrides expose the elements named in this view's markup to
		/// ImageVideoViewBase.
		/// </summary>
		protected override FrameworkElement DynamicSlider { get { return this.dynamicSlider; } }

		protected override FrameworkElement DirectScrollBar { get { return this.directScrollBar; } }

		private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Ctrl and Ctrl+Shift are reserved for multiselection, so we do not want to open any item in this case.
			if (! (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) || Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
				 && e.ChangedButton == MouseButton.Left)
			{
				e.Handled = true; // looks like this is not 100% working!
				DependencyObject doe = e.OriginalSource as DependencyObject;
				// Bounded by GroupingListBox and matching any ListItem, so only double-clicks
				// inside an item run the command.
				if (doe != null && doe.TryFindAncestor<Elnolin.Sdk.GroupingList.ListItem>(GroupingListBox, x => true) != null && this.defaultCommand.CanExecute(null))
				{
					this.defaultCommand.Execute(null);
				}
			}
		}

		private void GroupingListBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return && this.defaultCommand.CanExecute(null))
			{
				this.defaultCommand.Execute(null);
			}
		}

		private void GroupingListBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// The flag lasts exactly one preview event. Return as a SystemKey right after Alt runs
			// the command, and any other key clears the flag without acting.
			if (this.AltKeyPressed)
			{
				this.AltKeyPressed = false;
				if (e.SystemKey == Key.Return && this.defaultCommand.CanExecute(null))
				{
					this.defaultCommand.Execute(null);
				}
			}

			if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
			{
				this.AltKeyPressed = true;
			}
		}
	}
}
