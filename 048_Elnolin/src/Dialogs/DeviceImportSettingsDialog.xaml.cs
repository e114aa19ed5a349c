/*
 * Pairs an editable text box with a combo box of playlist names to act like autocomplete. Typing
 * opens the drop-down, and Up/Down in the text box cycles the selection and copies the chosen
 * value into the text. Clicking an item also copies its text. Three flags coordinate this:
 * isEditing is true while the text box has focus, and isSelecting is raised while code writes the
 * text so that write does not reopen the list. isLoaded is set by a one-shot 100 ms timer, so text
 * set during startup does not open the list. The textBox field is assigned only in textBox_Loaded,
 * and the other handlers rely on it.
 */
using Ellemex.Framework.UXLibrary.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Enums;
using Elnolin.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Elnolin.Dialogs
{
    /// <summary>
    /// Interaction logic for DeviceImportSettingsDialog.xaml
    /// </summary>
    public partial class DeviceImportSettingsDialog : ToolWindow
    {
        private TextBox textBox;
        private bool isSelecting;
        private bool isEditing;
        private bool isLoaded;
        /// <summary>
        /// Runs once: its first tick sets isLoaded and stops the timer.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer();

        public DeviceImportSettingsDialog()
        {
            InitializeComponent();
            this.timer.Tick += (sender, e) =>
            {
                this.isLoaded = true;
                timer.Stop();
            };
            this.timer.Interval = TimeSpan.FromMilliseconds(100);
            this.timer.Start();
        }

        /// <summary>
        /// Selecting all on focus means the user's first keystroke replaces the whole current name.
        /// </summary>
        private void textBox_GotFocus(object sender, RoutedEventArgs e)
        {
            this.isEditing = true;
            this.textBox.SelectAll();
        }

        /// <summary>
        /// When the box is not yet focused, it is focused here and the click is consumed. Otherwise
        /// the click would place the caret and undo the SelectAll done in textBox_GotFocus.
        /// </summary>
        private void textBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.textBox.IsFocused)
            {
                this.textBox.Focus();
                e.Handled = true;
            }
        }

        private void textBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!this.textBox.IsFocused)
            {
                this.textBox.Focus();
                e.Handled = true;
            }
        }

        private void textBox_Loaded(object sender, RoutedEventArgs e)
        {
            this.textBox = (TextBox)sender;
            // Makes the text box the focused element of the combo box's focus scope.
            this.comboBox.SetValue(FocusManager.FocusedElementProperty, this.textBox);
        }

        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The drop-down opens only for user edits: the text must not be a programmatic
            // selection write, the box must have focus, and the startup delay must have passed.
            if (!this.isSelecting && this.isEditing && this.isLoaded)
            {
                this.comboBox.IsDropDownOpen = true;
            }
        }

        private void textBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (this.comboBox.IsDropDownOpen)
            {
                // Items with empty labels are skipped. The loop stops after one pass over the list.
                int steps = 0;
                // Every item is cast to PlaylistNameItem, so the list must hold only that type.
                // Example: with four items, item 1 selected and item 2's label empty, Down lands
                // on 2 and then 3. The key event is not marked handled.
                do
                {
                    this.SelectNext(e.Key);
                } while (++steps < this.comboBox.Items.Count && this.comboBox.SelectedItem != null && string.IsNullOrEmpty(((PlaylistNameItem)this.comboBox.SelectedItem).Label));
            }
        }

        /// <summary>
        /// Both directions wrap. Up from index 0, or from -1 when nothing is selected, goes to the
        /// last item. Down from the last item goes to 0, and Down from -1 goes to 0.
        /// </summary>
        private void SelectNext(Key key)
        {
            if (key == Key.Up)
            {
                if (this.comboBox.SelectedIndex > 0)
                {
                    this.comboBox.SelectedIndex--;
                }
                else
                {
                    this.comboBox.SelectedIndex = this.comboBox.Items.Count - 1;
                }
            }
            else if (key == Key.Down)
            {
                if (this.comboBox.SelectedIndex < this.comboBox.Items.Count - 1)
                {
                    this.comboBox.SelectedIndex++;
                }
                else
                {
                    this.comboBox.SelectedIndex = 0;
                }
            }

            if (key == Key.Up || key == Key.Down)
            {
                if (this.comboBox.SelectedValue != null)
                {
                    var selectedValue = this.comboBox.SelectedValue.ToString();
                    // The entry's name (its Value) is written after the current key event finishes, so the combo
                    // box's own key handling cannot overwrite it. isSelecting stops the drop-down
                    // from reopening.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.isSelecting = true;
                        this.textBox.Text = selectedValue;
                        this.textBox.SelectAll();
                        this.isSelecting = false;
                    }));
                }
            }
        }

        /// <summary>
        /// The clicked item's DataContext text is copied into the box, but only when the dialog's
        /// DataContext is a DeviceImportViewModel. isSelecting keeps that write from reopening the
        /// list.
        /// </summary>
        private void ComboBoxItem_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var qa = this.DataContext as DeviceImportViewModel;

            var item = sender as ComboBoxItem;
            if (item != null && item.DataContext != null && qa != null)
            {
                this.isSelecting = true;
                this.textBox.Text = item.DataContext.ToString();
                this.textBox.SelectAll();
                this.isSelecting = false;
            }
        }

        private void textBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Once focus leaves, text changes no longer open the drop-down.
            this.isEditing = false;
        }

        private void comboBoxVideoType_Loaded(object sender, RoutedEventArgs e)
        {
            // The video type combo box falls back to its first entry every time it loads.
            comboBoxVideoType.SelectedIndex = 0;
        }
    }
}
