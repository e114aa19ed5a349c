/*
 * Backs the advanced video part of a profile editor. It filters the width and height boxes to
 * digits and caps each typed size by the current profile's 4K or 8K kind. When a typed size
 * differs from the selected preset, it switches the view model's resolution to the user-defined
 * entry. A button opens the encoder settings dialog modally, moves the live guide to the encoding
 * tab for the duration, and then restores the guide's earlier position.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Dialogs;
using Ellemex.Recode.Helper;
using Ellemex.Recode.ViewModels;

namespace Ellemex.Recode.Controls
{
	/// <summary>
	/// Interaction logic for ProfileVideoEditControlAdvance.xaml
	/// </summary>
	public partial class ProfileVideoEditControlAdvance : UserControl
	{
		public ProfileVideoEditControlAdvance()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Rejects non-digit keystrokes and any input that would leave five or more characters in
		/// the box.
		/// </summary>
		private void txtRes_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			PreviewTextInput4All(sender, e);
		}

		/// <summary>
		/// Last accepted texts, used to undo an over-limit entry: the width handler writes and
		/// restores lastHeight, and the height handler does the same with lastWidth.
		/// </summary>
		private string lastHeight = string.Empty;
		private string lastWidth = string.Empty;

		private void txtResWidth_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Strips non-digits and clears a lone "0" before the limit check; an empty or
			// unparsable text leaves newValue at 0.
			SetCorrectValue(sender);

			var textBox = sender as TextBox;
			var vm = DataContext as EditProfileVM;
			if (textBox != null && vm != null)
			{
				int newValue = 0;
				int.TryParse(textBox.Text, out newValue);
				// The cap is 1920, or 4096 for a 4K profile; the 8K ISO sub-profile raises it to
				// 8192, and the 4K ISO and Vimeo sub-profiles set it to 4096.
				int maxWidth = JobListVMBase.Is4KProfile(vm.CurrentProfile.GUID, vm.CurrentProfile.ParentGUID) 
					? 4096 
					: 1920;
				if (vm.CurrentProfile.SubProfile == SubProfile.H2658KISO)
				{
					maxWidth = 8192;
				}
				else if (vm.CurrentProfile.SubProfile == SubProfile.H2654KISO
				         || vm.CurrentProfile.SubProfile == SubProfile.H2654KVimeo)
				{
					maxWidth = 4096;
				}
				// An over-limit value puts back the last accepted text; otherwise the new text
				// becomes the one to fall back to.
				if (newValue > maxWidth)
				{
					textBox.Text = lastHeight;
				}
				else
				{
					lastHeight = textBox.Text;
				}
				// The preset value packs the size as width*10000+height, so 19201080 yields 1920
				// and 1080; any mismatch with the typed number marks the resolution as
				// user-defined.
				int oldValue = textBox == txtWidthRes ? (int)vm.VideoResolutions.Value / 10000 : (int)vm.VideoResolutions.Value % 10000;
				if (newValue != oldValue)
					vm.VideoResolutions.Value = Resolution.USER_DEFINIED;
			}
		}

		private void txtResHeight_TextChanged(object sender, TextChangedEventArgs e)
		{
			SetCorrectValue(sender);

			var textBox = sender as TextBox;
			var vm = DataContext as EditProfileVM;
			if (textBox != null && vm != null)
			{
				int newValue = 0;
				int.TryParse(textBox.Text, out newValue);
				// Height caps mirror the width ones: 1080, or 2304 for 4K, 4320 for the 8K ISO
				// sub-profile, and 2304 for the 4K ISO and Vimeo sub-profiles.
				int maxHeight = JobListVMBase.Is4KProfile(vm.CurrentProfile.GUID, vm.CurrentProfile.ParentGUID) ? 2304 : 1080;
				if (vm.CurrentProfile.SubProfile == SubProfile.H2658KISO)
				{
					maxHeight = 4320;
				}
				else if (vm.CurrentProfile.SubProfile == SubProfile.H2654KISO
				         || vm.CurrentProfile.SubProfile == SubProfile.H2654KVimeo)
				{
					maxHeight = 2304;
				}
				if (newValue > maxHeight)
				{
					textBox.Text = lastWidth;
				}
				else
				{
					lastWidth = textBox.Text;
				}
				int oldValue = textBox == txtWidthRes
					? (int)vm.VideoResolutions.Value / 10000
					: (int)vm.VideoResolutions.Value % 10000;
				if (newValue != oldValue)
					vm.VideoResolutions.Value = Resolution.USER_DEFINIED;
			}

		}

		private void SetCorrectValue(object sender)
		{
			var tb = sender as TextBox;
			if (tb != null)
			{
				string correctVal;
				// For "12a4" the check fails and the box is rewritten to "124".
				if (!AreAllValidNumericChars(tb.Text, out correctVal))
				{
					tb.Text = correctVal;
				}
				if (tb.Text == "0")
				{
					tb.Text = "";
				}
			}
		}

		private void PreviewTextInput4All(object sender, TextCompositionEventArgs e)
		{
			string val;
			e.Handled = !AreAllValidNumericChars(e.Text, out val);
			var tb = (TextBox)sender;
			if (tb != null)
			{
				// Counts the text that would remain once the typed text replaces the selection;
				// e.g. 4 characters with nothing selected plus 1 typed reaches 5 and is blocked.
				e.Handled |= (tb.Text.Length - tb.SelectionLength + e.Text.Length) >= 5;
			}
			base.OnPreviewTextInput(e);
		}

		/// <summary>
		/// Returns false if any character is not numeric, and collects the numeric ones, in order,
		/// into corrVal.
		/// </summary>
		private bool AreAllValidNumericChars(string str, out string corrVal)
		{
			corrVal = "";
			bool allIsFine = true;
			foreach (char ch in str)
			{
				if (Char.IsNumber(ch))
				{
					corrVal = corrVal + ch;
				}
				else
				{
					allIsFine = false;
				}
			}
			return allIsFine;
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			var dlg = new EncoderSettingsDlg(DataContext as EditProfileVM);
           	dlg.Owner = Window.GetWindow(this);

			// Saved guide position, restored after the dialog closes; the guide moves to the
			// encoding tab only when it is on the Convert input page or the Settings page.
			int currPage = 0;
		    int currArea = 0;
			int currSubpage = 0;
			int currMenuTab = 0;

			if (Locator.Instance.MasterVM.liveGuide != null)
			{
				currPage = Locator.Instance.MasterVM.liveGuide.GetLevelValue(NeGuide.OperationLevel.PAGE);
				currArea = Locator.Instance.MasterVM.liveGuide.GetLevelValue(NeGuide.OperationLevel.AREA);
				currSubpage = Locator.Instance.MasterVM.liveGuide.GetLevelValue(NeGuide.OperationLevel.SUBPAGE);
				currMenuTab = Locator.Instance.MasterVM.liveGuide.GetLevelValue(NeGuide.OperationLevel.MENU_TAB);

				if (currPage == (int)OperationPage.Convert_InputPath)
				{
					Locator.Instance.MasterVM.liveGuide.Select(
								(int)OperationPage.Convert_InputPath,
								(int)OperationArea.MenuTab,
								0,
								0,
								(int)OperationMenuTab.Encoding,
								0,
								string.Empty, string.Empty);
				}
				else if (currPage == (int)OperationPage.Settings)
				{
					Locator.Instance.MasterVM.liveGuide.Select(
								(int)OperationPage.Settings,
								(int)OperationArea.Settings_MenuTab,
								0,
								0,
								(int)OperationMenuTab.Encoding,
								0,
								string.Empty, string.Empty);
				}
			}

			dlg.ShowDialog();

			// Returns the guide to the saved page, area, subpage and menu tab, passing 0 for the
			// remaining levels.
			if (Locator.Instance.MasterVM.liveGuide != null)
			{
				Locator.Instance.MasterVM.liveGuide.Select(
					currPage,
					currArea,
					currSubpage,
					0,
					currMenuTab,
					0,
					string.Empty, string.Empty);
			}
		}
	}
}
