/*
 * Option tab for media home settings, with data bound to a MediaHomeOptionsViewModel taken from
 * the composition container. Three text boxes accept digits only: KeyDown blocks other keys and
 * TextChanged strips any insert that would make the text non-numeric. When a box may have become
 * empty or filled, TabPropertyChanged tells the host to disable or enable OK, and leaving the tab
 * with an empty box resets the small-file values.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.Framework.MediaLibrary.Helper;
using Elnolin.Properties;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;

namespace Elnolin.OptionTabs
{
	[ExportOptionTab(2000.0)]
	public partial class MediaHomeOptionTab : OptionTab, IOptionsTab
	{
		public event EventHandler<PropertyChangedEventArgs> TabPropertyChanged;

		public MediaHomeOptionTab()
		{
			base.OptionTabId = "MediaHomeOptionTab";
			InitializeComponent();
			base.DataContext = CompositionHelper.Default.Container.GetExportedValue<MediaHomeOptionsViewModel>();
			base.Loaded += MediaHomeOptionTab_Loaded;
		}

		private void MediaHomeOptionTab_Loaded(object sender, RoutedEventArgs e)
		{
			// Read from stored settings on every load, so the box always matches the saved value
			// when the tab is shown.
			autoAddPlaylistFolder.IsChecked = Settings.Default.IsAutoAddImportedPlaylistFolder;
		}

		public void OnDeactivated()
		{
			if (HasNullValues && base.DataContext is MediaHomeOptionsViewModel mediaHomeOptionsViewModel)
			{
				mediaHomeOptionsViewModel.ResetIgnoreSmallFiles();
			}
		}

		private void CheckNullValues()
		{
			// The property names "OKDisabled" and "OKEnabled" are used only as signals to the
			// host.
			this.TabPropertyChanged?.Invoke(this, HasNullValues ? new PropertyChangedEventArgs("OKDisabled") : new PropertyChangedEventArgs("OKEnabled"));
		}

		public bool HasNullValues
		{
			get
			{
				// A box that is null counts as filled; the result is true when any existing box is
				// empty, e.g. image "5", video "" gives true.
				if (imageTextBox == null || imageTextBox.Text.Length >= 1)
				{
					if (videoTextBox == null || videoTextBox.Text.Length >= 1)
					{
						if (musicTextBox != null)
						{
							return musicTextBox.Text.Length < 1;
						}
						return false;
					}
					return true;
				}
				return true;
			}
		}

		public override bool IsDefaultSelected
		{
			get
			{
				try
				{
					MainViewModel mainViewModel = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>();
					if (mainViewModel == null)
					{
						return false;
					}
					return mainViewModel.ViewMode == "MainViewMode.ImageEdit";
				}
				catch (Exception exception)
				{
					// On any error the exception is logged and the tab is reported as not selected
					// by default.
					MHStackTrace.Instance.Trace(exception);
				}
				return false;
			}
		}

		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			// Only top-row and numeric-keypad digit keys pass through; all other keys are marked
			// handled.
			if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9))
			{
				e.Handled = false;
			}
			else
			{
				e.Handled = true;
			}
		}

		private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			TextBox textBox = sender as TextBox;
			TextChange[] changes = new TextChange[e.Changes.Count];
			e.Changes.CopyTo(changes, 0);
			// Only the first change in the event is checked.
			int offset = changes[0].Offset;
			// Example: "12" plus a typed "a" at offset 2 gives "12a", which fails the parse, so
			// the "a" is removed and the caret goes back to 2.
			if (changes[0].AddedLength > 0 && !double.TryParse(textBox.Text, out var _))
			{
				textBox.Text = textBox.Text.Remove(offset, changes[0].AddedLength);
				textBox.Select(offset, 0);
			}
			// Re-checks where the box can switch between empty and filled: at length 0 or 1, or when
			// the inserted text is all it holds (a number pasted into an empty box).
			if (textBox.Text.Length < 2 || textBox.Text.Length == changes[0].AddedLength)
			{
				CheckNullValues();
			}
		}
	}
}
