/*
 * Shows a modal warning that the mouse cursor setting is not compatible, with a message, a
 * bulleted list of possible reasons and a numbered list of fixes, all taken from localized
 * resource strings. The constructor fills Message, Reasons and Fixes before InitializeComponent,
 * so they already hold values when the markup is loaded. Continue returns a dialog result of true
 * and cancel returns false. The caller can read IsDontShowAgainSelected after the dialog closes to
 * learn the checkbox state.
 */
using CommonUI.Controls;
using System;
using System.Collections.Generic;
using System.Windows;

namespace DorleRex.Dialog
{
    /// <summary>
    /// MouseCursorUnavailableDialog.xaml 的交互逻辑
    /// </summary>
    public partial class MouseCursorUnavailableDialog : ShellDialogWindow
    {
        public string Message
        {
            get;
            private set;
        }

        public List<HintItem> Reasons
        {
            get;
            private set;
        }

        public List<HintItem> Fixes
        {
            get;
            private set;
        }

        public bool IsDontShowAgainSelected
        {
            // IsChecked is a nullable bool, so comparing with true turns both unchecked and
            // indeterminate into false.
            get => dontShowAgainCheckBox.IsChecked == true;
        }

        public MouseCursorUnavailableDialog()
        {
            Owner = Application.Current.MainWindow;
            // The resource text holds the two characters backslash and n rather than a real line
            // break, so "A\nB" is split into two lines here.
            Message = DorleRex.Resources.Strings.IDS_MOUSE_SETTING_NOT_COMPATIBLE.Replace("\\n", Environment.NewLine);
            // Each of the six reasons gets the same bullet marker.
            Reasons = new List<HintItem>
            {
                new HintItem("•", DorleRex.Resources.Strings.IDS_POSSIBLE_REASON_1),
                new HintItem("•", DorleRex.Resources.Strings.IDS_POSSIBLE_REASON_2),
                new HintItem("•", DorleRex.Resources.Strings.IDS_POSSIBLE_REASON_3),
                new HintItem("•", DorleRex.Resources.Strings.IDS_POSSIBLE_REASON_4),
                new HintItem("•", DorleRex.Resources.Strings.IDS_POSSIBLE_REASON_5),
                new HintItem("•", DorleRex.Resources.Strings.IDS_POSSIBLE_REASON_6)
            };

            // The numbers are literal marker strings, so a new fix needs its own next number
            // written by hand.
            Fixes = new List<HintItem>
            {
                new HintItem("1.", DorleRex.Resources.Strings.IDS_HOW_TO_FIX_1),
                new HintItem("2.", DorleRex.Resources.Strings.IDS_HOW_TO_FIX_2),
                new HintItem("3.", DorleRex.Resources.Strings.IDS_HOW_TO_FIX_3),
                new HintItem("4.", DorleRex.Resources.Strings.IDS_HOW_TO_FIX_4),
                new HintItem("5.", DorleRex.Resources.Strings.IDS_HOW_TO_FIX_5)
            };

            InitializeComponent();            
        }

        private void continueButton_Click(object sender, RoutedEventArgs e)
        {
            // In WPF, setting DialogResult on a window shown with ShowDialog already ends the
            // dialog, and setting it on a window not shown modally throws.
            DialogResult = true;
            Close();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Immutable pair of a list marker and its text, used for both reason and fix rows.
        /// </summary>
        public class HintItem
        {
            public HintItem(string marker, string text)
            {
                Marker = marker;
                Text = text;
            }

            public string Marker
            {
                get;
                private set;
            }

            public string Text
            {
                get;
                private set;
            }
        }
    }
}
