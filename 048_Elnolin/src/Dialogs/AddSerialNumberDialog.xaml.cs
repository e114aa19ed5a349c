/*
 * Inserts dashes automatically while a serial number is typed, which splits the input into
 * four-character groups. The constructor clears the view model's serial number if one is already
 * bound, then focuses the text box. After that, each text change runs the dash logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Ellemex.Framework.UXLibrary.Controls;
using Elnolin.ViewModels;

namespace Elnolin.Dialogs
{
    /// <summary>
    /// Interaction logic for AddSerialNumberDialog.xaml
    /// </summary>
    public partial class AddSerialNumberDialog : ToolWindow
    {
        // Length for typing serial number e.g. 1234-1234-1234-1234-1234-1234-1234-1234 
        const int SerialNumberLength = 39;
        public AddSerialNumberDialog()
        {
            this.InitializeComponent();
            if (this.ViewModel != null)
            {
                this.ViewModel.SerialNumber = string.Empty;
            }
            this.SerialNumberText.Focus();
        }
        
        /// <summary>
        /// DataContext must be null or this view model type, because any other type makes the cast
        /// throw.
        /// </summary>
        EllemexStoreDownloadsViewModel ViewModel { get { return (EllemexStoreDownloadsViewModel)this.DataContext; } }

        /// <summary>
        /// Event handler for use to type serial number customized key.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e != null && e.Changes != null)
            {
                TextChange[] changes = new TextChange[e.Changes.Count];
                e.Changes.CopyTo(changes, 0);
                // Deletions and replacements return early, so backspacing over a dash does not add
                // it back.
                if (changes[0].RemovedLength > 0)
                    return;
            }
 
            if (this.SerialNumberText.Text.Length > 0 && this.SerialNumberText.Text.Length < SerialNumberLength && this.SerialNumberText.Text.Split('-').Length < 8 && this.SerialNumberText.SelectionStart == this.SerialNumberText.Text.Length )
            {
                int pos = this.SerialNumberText.Text.LastIndexOf('-');
                // Counts the characters after the last dash, where pos is -1 when there is none:
                // "1234" gives 4-(-1)-1 = 4, so a dash is appended, and the nested change event
                // that follows sees 0. At eight groups no dash is added, so the text ends at 39
                // characters.
                if (this.SerialNumberText.Text.Length - pos - 1 == 4)
                {
                    this.SerialNumberText.Text += "-";
                    this.SerialNumberText.Select(this.SerialNumberText.Text.Length, 0);
                }

            }
        }
    }
}
