/*
 * Code-behind for a grouped image and video list. It runs the main view model's default command on
 * three triggers: a left double-click on an item without Ctrl or Shift, Return, or Alt followed by
 * Return. The command is fetched once when the control is constructed, and every trigger checks
 * CanExecute before it runs the command. The AltKeyPressed flag carries state from one preview key
 * event to the next. The scroll dependency properties declared here have no logic of their own.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MiniHub.ViewModels;
using Elnolin.Sdk;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.GroupingList;

namespace MiniHub.Views
{
	public partial class ImageVideoBrowsingContentListView : UserControl
	{
        /// <summary>
        /// This runs in the field initializer, so the container must already export MainViewModel
        /// when this view is created.
        /// </summary>
        private readonly ICommand defaultCommand = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>().DefaultCommand; 
		/// <summary>
		/// https://social.msdn.microsoft.com/Forums/de-DE/e2fd00eb-0960-4a9d-bde4-8a4b22173ca0/wpf-listview-key-and-mouse-events-for-headers?forum=wpf
		/// 
		/// Due to wics limitation, we do not get some string based key events!
		/// </summary>
		private bool AltKeyPressed;

		#region ScrollSpeed

		public double ScrollSpeed
		{
			get { return (double)GetValue(ScrollSpeedProperty); }
			set { SetValue(ScrollSpeedProperty, value); }
		}

		public static readonly DependencyProperty ScrollSpeedProperty =
			DependencyProperty.Register("ScrollSpeed", typeof(double), typeof(ImageVideoBrowsingContentListView));

		#endregion


		#region ScrollOffset

		public double ScrollOffset
		{
			get { return (double)GetValue(ScrollOffsetProperty); }
			set { SetValue(ScrollOffsetProperty, value); }
		}

		public static readonly DependencyProperty ScrollOffsetProperty =
			DependencyProperty.Register("ScrollOffset", typeof(double), typeof(ImageVideoBrowsingContentListView), new UIPropertyMetadata(0.0));

		#endregion



		#region CanScrollContent

		public bool CanScrollContent
		{
			get { return (bool)GetValue(CanScrollContentProperty); }
			set { SetValue(CanScrollContentProperty, value); }
		}

		/// <summary>
		/// Registered as an attached property but read and written through instance accessors on
		/// this control.
		/// </summary>
		public static readonly DependencyProperty CanScrollContentProperty =
			DependencyProperty.RegisterAttached("CanScrollContent", typeof(bool), typeof(ImageVideoBrowsingContentListView));

		#endregion



		public ImageVideoBrowsingContentListView()
		{
			InitializeComponent();
		}

		private void ListItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Ctrl and Ctrl+Shift are reserved for multiselection, so we do not want to open any item in this case.
			if (! (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) || Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
				 && e.ChangedButton == MouseButton.Left)
			{
				e.Handled = true; // looks like this is not 100% working!
				DependencyObject doe = e.OriginalSource as DependencyObject;
				// The ancestor search stops at GroupingListBox and accepts any ListItem, so a
				// double-click on empty list space runs nothing.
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
			// Alt arrives as a SystemKey and only sets the flag. The next preview key event always
			// clears it and runs the command only if that key is Return as a SystemKey. Any other
			// key simply drops the pending Alt.
			if (this.AltKeyPressed)
			{
				this.AltKeyPressed = false;
				if (e.SystemKey == Key.Return && this.defaultCommand.CanExecute(null))
				{
					this.defaultCommand.Execute(null);
				}
			}

			// Checked after the flag is consumed, so Alt pressed twice leaves the flag set for the
			// following key.
			if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt)
			{
				this.AltKeyPressed = true;
			}
		}
	}
}
