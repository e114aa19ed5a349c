/*
 * Wraps MessageBoxDlg in static helpers for OK, yes/no and OK/cancel boxes, optionally with loaded
 * texts, an owner window or a check box. Every overload ends in ShowDialog or in one of the check
 * box paths. These build the dialog, add a check box row to its content grid, show it modally, and
 * then read both the pressed button and the box. A boolean result is true only for the accepting
 * button, so any other way of closing the dialog counts as a refusal.
 */
using System.Windows;
using System.Windows.Controls;
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.Framework.UXLibrary.Dialogs;
using Ellemex.Recode.Resources;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// The program's message boxes, shown with the framework's MessageBoxDlg. A question that the user
    /// chose not to see again (the flag passed by reference) is not shown and counts as accepted.
    /// </summary>
    public static class RecodeMessageBox
    {
        public static void Show(string message, string caption)
        {
            // A null owner leaves the dialog's owner unset.
            Show(message, caption, null);
        }

        public static void Show(string message, string caption, Window owner)
        {
            ShowDialog(message, caption, UseButtons.Ok, PredefinedButtonId.Ok, owner);
        }

        public static void ShowLocalized(string messageId, string captionId)
        {
            // Both ids are turned into text through StringLoader before the box is shown.
            Show(StringLoader.Load(messageId), StringLoader.Load(captionId));
        }

        public static bool ShowYesNo(string message, string caption)
        {
            // Yes is the default button when the caller names none.
            return ShowYesNo(message, caption, PredefinedButtonId.Yes, null);
        }

        public static bool ShowYesNo(string message, string caption, PredefinedButtonId defaultButton)
        {
            return ShowYesNo(message, caption, defaultButton, null);
        }

        public static bool ShowYesNo(string message, string caption, PredefinedButtonId defaultButton, Window owner)
        {
            // Any result other than Yes, including No, returns false.
            return ShowDialog(message, caption, UseButtons.YesNo, defaultButton, owner) == PredefinedButtonId.Yes;
        }

        public static bool ShowYesNo(string message, string caption, ref bool dontAskAgain)
        {
            // Yes is both the default button and the accepting one. A dontAskAgain that is already
            // true skips the dialog and returns true.
            return ShowWithCheckbox(message, caption, UseButtons.YesNo, PredefinedButtonId.Yes, PredefinedButtonId.Yes, ref dontAskAgain);
        }

        public static bool ShowOkCancel(string message, string caption, PredefinedButtonId defaultButton, Window owner)
        {
            return ShowDialog(message, caption, UseButtons.OkCancel, defaultButton, owner) == PredefinedButtonId.Ok;
        }

        public static bool ShowOkCancelLocalized(string messageId, string captionId, PredefinedButtonId defaultButton, Window owner)
        {
            return ShowOkCancel(StringLoader.Load(messageId), StringLoader.Load(captionId), defaultButton, owner);
        }

        public static bool ShowOkCancelWithCheckbox(string message, string caption, ref bool dontAskAgain)
        {
            // Ok is both the default button and the accepting one. A dontAskAgain that is already
            // true skips the dialog and returns true.
            return ShowWithCheckbox(message, caption, UseButtons.OkCancel, PredefinedButtonId.Ok, PredefinedButtonId.Ok, ref dontAskAgain);
        }

        /// <summary>
        /// Yes/no question with the caller's texts for the two buttons and the check box.
        /// </summary>
        public static bool CustomShowYesNo(string message, string caption, ref bool checkboxValue, string yesText, string noText, string checkboxText)
        {
            // A check box value that is already set skips the dialog and counts as yes, so the
            // caller's flag acts as a don't-ask-again switch.
            if (checkboxValue)
            {
                return true;
            }
            MessageBoxDlg dlg = new MessageBoxDlg(caption, message, UseButtons.YesNo, PredefinedButtonId.Yes);
            // The buttons take their captions from these resource keys.
            dlg.Resources["Ellemex.Framework.UXLibrary.Yes"] = yesText;
            dlg.Resources["Ellemex.Framework.UXLibrary.No"] = noText;
            CheckBox checkBox = AddCheckBox(dlg, checkboxText);
            dlg.ShowDialog();
            // Unlike ShowWithCheckbox, this stores the box's state whichever button was pressed. A
            // No with the box checked therefore makes later calls return true without asking.
            checkboxValue = checkBox.IsChecked == true;
            return dlg.Result == PredefinedButtonId.Yes;
        }

        private static bool ShowWithCheckbox(string message, string caption, PredefinedButtonId[] buttons, PredefinedButtonId defaultButton, PredefinedButtonId accept, ref bool dontAskAgain)
        {
            // An earlier answer that was both accepted and checked returns true without showing
            // anything.
            if (dontAskAgain)
            {
                return true;
            }
            MessageBoxDlg dlg = new MessageBoxDlg(caption, message, buttons, defaultButton);
            // The check box text is the localized idsDontShowAgain string.
            CheckBox checkBox = AddCheckBox(dlg, StringLoader.Load("idsDontShowAgain"));
            dlg.ShowDialog();
            bool accepted = dlg.Result == accept;
            // Only an accepted question is remembered: a rejected one must be asked again.
            dontAskAgain = accepted && checkBox.IsChecked == true;
            return accepted;
        }

        private static CheckBox AddCheckBox(MessageBoxDlg dlg, string text)
        {
            CheckBox checkBox = new CheckBox { Content = text, VerticalAlignment = VerticalAlignment.Bottom };
            // A star-sized row and an auto-sized row are appended, and the box goes into row 1
            // with bottom alignment, so it sits below content placed in row 0.
            dlg.ContentContainer.RowDefinitions.Add(new RowDefinition());
            dlg.ContentContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Grid.SetRow(checkBox, 1);
            dlg.ContentContainer.Children.Add(checkBox);
            return checkBox;
        }

        private static PredefinedButtonId ShowDialog(string message, string caption, PredefinedButtonId[] buttons, PredefinedButtonId defaultButton, Window owner)
        {
            MessageBoxDlg dlg = new MessageBoxDlg(caption, message, buttons, defaultButton);
            // The owner is set only when one is given.
            if (owner != null)
            {
                dlg.Owner = owner;
            }
            dlg.ShowDialog();
            return dlg.Result;
        }
    }
}
