/*
 * Code-behind for the text property panel, bound to the main window's TextPropertyViewModel. It
 * limits the font-size combo box to three typed characters, keeps its edit box unfocusable while
 * the drop-down is open, and resets the template combo box to its first entry when it opens. Its
 * other handlers bracket edits of the previewed text item for undo. StartAction records the
 * property's old value when an edit begins, and EndAction(true) closes the edit on mouse release
 * or focus loss. Clicking elsewhere on the control moves focus to the grid, which ends a pending
 * text box edit.
 */
using CalmeVan.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace CalmeVan.UIControl
{
    /// <summary>
    /// TextProperty.xaml 的交互逻辑
    /// </summary>
    public partial class TextProperty : UserControl
    {
        public TextProperty()
        {
            InitializeComponent();

            MainWindow mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            // The view model comes from the application's main window, so this panel shares that
            // state rather than owning it; the main window must already be a MainWindow when this
            // constructor runs.
            this.DataContext = mainWindow.TextPropertyViewModel;
        }

        private void cmbSelectedFontSize_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox NumInput = e.OriginalSource as TextBox;
            // Rejects input that would make the text longer than three characters, counting the
            // selected text as replaced. With "12" and nothing selected, typing "3" gives 3 and
            // passes the length check, while a fourth digit gives 4 and is blocked. With "123"
            // fully selected, typing "4" gives 1.
            if (NumInput == null || (NumInput.Text.Length - NumInput.SelectedText.Length + e.Text.Length) > 3)
            {
                e.Handled = true;
                return;
            }

            string input = e.Text;
            for (int i = 0; i < input.Length; i++)
            {
                char c = input[i];
                if (c >= '0' && c <= '9')
                {
                    e.Handled = false;
                }
                else
                {
                    e.Handled = true;
                }
            }
        }

        private void cmbSelectedFontSize_DropDownOpened(object sender, EventArgs e)
        {
            var Cbx = (ComboBox)sender;
            if (Cbx != null)
            {
                // PART_EditableTextBox is the editable combo box's inner text box in its template;
                // the null check covers templates that lack it.
                var textBox = Cbx.Template.FindName("PART_EditableTextBox", Cbx) as TextBox;
                if (textBox != null)
                {
                    textBox.Focusable = false;
                }
            }
        }

        private void cmbSelectedFontSize_DropDownClosed(object sender, EventArgs e)
        {
            var Cbx = (ComboBox)sender;
            if (Cbx != null)
            {
                var textBox = Cbx.Template.FindName("PART_EditableTextBox", Cbx) as TextBox;
                if (textBox != null)
                {
                    // Focus is allowed again when the list closes, so the size can be typed once
                    // more.
                    textBox.Focusable = true;
                }
            }
        }

        #region Undo操作を履行するため
        /// <summary>
        /// Moving focus to the grid takes it away from any text box, which fires textbox_LostFocus
        /// and so closes a pending undo action.
        /// </summary>
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            grid.Focus();
        }

        //Valueeditor
        private void ValueEditor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The editor's Name decides which property's current value is recorded before the
            // click or drag changes it; an editor with any other name starts no action.
            ValueEditor valueEditor = (ValueEditor)sender;
            if (valueEditor != null)
            {
                TextPropertyViewModel targetViewModel = this.DataContext as TextPropertyViewModel;
                if (targetViewModel != null && targetViewModel.TextPreviewItem != null)
                {
                    var changeProperty = new List<UndoProperty>();

                    if (valueEditor.Name == "offsetXEditor")
                    {
                        changeProperty.Add(new UndoProperty(UndoType.PropertyChanged, "OffsetX", targetViewModel.TextPreviewItem.OffsetX));
                        targetViewModel.TextPreviewItem.StartAction(changeProperty);
                    }
                    else if (valueEditor.Name == "offsetYEditor")
                    {
                        changeProperty.Add(new UndoProperty(UndoType.PropertyChanged, "OffsetY", targetViewModel.TextPreviewItem.OffsetY));
                        targetViewModel.TextPreviewItem.StartAction(changeProperty);
                    }
                    else if (valueEditor.Name == "rotateEditor")
                    {
                        changeProperty.Add(new UndoProperty(UndoType.PropertyChanged, "RotationValue", targetViewModel.TextPreviewItem.RotationValue));
                        targetViewModel.TextPreviewItem.StartAction(changeProperty);
                    }
                }
            }
        }

        private void ValueEditor_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ValueEditor valueEditor = (ValueEditor)sender;
            if (valueEditor != null)
            {
                TextPropertyViewModel targetViewModel = this.DataContext as TextPropertyViewModel;
                // While the editor is in text editing, the action is left open rather than ended
                // on mouse release.
                if (targetViewModel != null && targetViewModel.TextPreviewItem != null && !valueEditor.IsTextEditing)
                {
                    targetViewModel.TextPreviewItem.EndAction(true);
                }
            }
        }

        private void textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextPropertyViewModel targetViewModel = this.DataContext as TextPropertyViewModel;
            if (targetViewModel!=null && targetViewModel.TextPreviewItem!=null)
            {
                var changeProperty = new List<UndoProperty>();
                // Records the text as it was before the edit when the box gets focus;
                // textbox_LostFocus ends the action, so StartAction and EndAction come in pairs.
                changeProperty.Add(new UndoProperty(UndoType.PropertyChanged, "Text", targetViewModel.TextPreviewItem.Text));
                targetViewModel.TextPreviewItem.StartAction(changeProperty);
            }
        }

        private void textbox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextPropertyViewModel targetViewModel = this.DataContext as TextPropertyViewModel;
            if (targetViewModel != null && targetViewModel.TextPreviewItem != null)
            {
                targetViewModel.TextPreviewItem.EndAction(true);
            }
        }
        #endregion

        private void cmbSelectedFontTemp_DropDownOpened(object sender, EventArgs e)
        {
            TextPropertyViewModel targetViewModel = this.DataContext as TextPropertyViewModel;
            if (targetViewModel != null)
            {
                targetViewModel.IsTemplateEnable = false;
                // IsTemplateEnable is turned off around the reset to the first item and turned
                // back on after it; the reset happens only when the list has items.
                if (cmbSelectedFontTemp != null && cmbSelectedFontTemp.Items != null && cmbSelectedFontTemp.Items.Count > 0)
                    cmbSelectedFontTemp.SelectedItem = cmbSelectedFontTemp.Items[0];
                targetViewModel.IsTemplateEnable = true;
            }
        }
    }
}
