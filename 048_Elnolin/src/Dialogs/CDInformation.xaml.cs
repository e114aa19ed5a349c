/*
 * A user control whose text boxes accept only whole numbers from 0 up to the current calendar
 * year, and this is enforced for both typing and pasting. Each check first parses the incoming
 * fragment alone. It then splices the fragment into the box's text in place of the current
 * selection and parses the result. Any parse failure is traced and blocks the input. Pressing
 * Return moves focus to the grid, taking it off the text box.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.Framework.MediaLibrary.Helper;

namespace Elnolin.Dialogs
{
    /// <summary>
    /// Interaction logic for CDInformation.xaml
    /// </summary>
    public partial class CDInformation : UserControl
    {
        public CDInformation()
        {
            InitializeComponent();

        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Return is acted on, and only when the sender really is a TextBox; other keys
            // pass through untouched.
            if (e.Key == Key.Return)
            {
                
                TextBox textBox = sender as TextBox;

                if (null == textBox)
                {
                    return;
                }


                // Focusing the grid takes keyboard focus away from the text box, ending the edit
                // without any other change to its text.
                grid.Focus();
            }
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // Parsing the typed fragment alone rejects non-digit keystrokes early. For
                // example, typing "a" throws a FormatException, which is traced, and Handled stops
                // the character from reaching the box.
                Convert.ToInt32(e.Text, CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                e.Handled = true;
                return;
            }
            try
            {
                // implement minimum/maximum value that user can enter
                TextBox reader = sender as TextBox;
                if (null != reader)
                {
                    string restOfTheString = string.Empty;
                    // Text after the selection is kept and the selected text is dropped, so the
                    // candidate matches what the box would show. With "2001", the caret at the end
                    // and "5" typed, the candidate is "20015".
                    if (reader.SelectionStart + reader.SelectionLength < reader.Text.Length)
                    {
                        restOfTheString = reader.Text.Substring(reader.SelectionStart + reader.SelectionLength, reader.Text.Length - (reader.SelectionStart + reader.SelectionLength));
                    }
                    // A candidate too large for an int throws an OverflowException, and the outer
                    // catch then blocks the input.
                    int value = Convert.ToInt32(reader.Text.Substring(0, reader.SelectionStart) + e.Text + restOfTheString, CultureInfo.CurrentCulture);

                    // The upper bound is read from the clock on every keystroke. "20015" exceeds
                    // the current year, so that keystroke is swallowed.
                    if (value < 0 || value > DateTime.Now.Year)
                    {
                        e.Handled = true;
                    } 
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Applies the same two-step rule to pasted text, and cancels any paste that carries no
        /// string data.
        /// </summary>
        private void TextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                string stringVal = (String)e.DataObject.GetData(typeof(String));
                try
                {
                    // The whole pasted string must parse on its own, so pasting "12a" is cancelled
                    // before the splice is tried.
                    Convert.ToInt32(stringVal, CultureInfo.CurrentCulture);
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                    e.CancelCommand();
                    return;
                }
                try
                {
                    // implement minimum/maximum value that user can enter
                    TextBox reader = sender as TextBox;
                    if (null != reader)
                    {
                        string restOfTheString = string.Empty;
                        if (reader.SelectionStart + reader.SelectionLength < reader.Text.Length)
                        {
                            restOfTheString = reader.Text.Substring(reader.SelectionStart + reader.SelectionLength, reader.Text.Length - (reader.SelectionStart + reader.SelectionLength));
                        }

                        int value = Convert.ToInt32(reader.Text.Substring(0, reader.SelectionStart) + stringVal + restOfTheString, CultureInfo.CurrentCulture);
                        // Same range as for typing: a paste is cancelled if the combined value
                        // would be negative or later than the current year.
                        if (value < 0 || value > DateTime.Now.Year)
                        {
                            e.CancelCommand();
                        }
                    }
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.Trace(ex);
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

    }
}
