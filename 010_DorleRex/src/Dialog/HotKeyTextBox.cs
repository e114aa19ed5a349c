/*
 * Defines a text box that selects all of its text whenever it gains focus, plus an event-args type
 * that carries a list of hotkey strings.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DorleRex.Dialog
{
    public class HotkeyChangedEventArgs : EventArgs
    {
        public List<string> Hotkeys { get; set; }
    }

    public partial class HotKeyTextBox : TextBox
    {
        public HotKeyTextBox()
        {
            this.PreviewMouseDown += HotKeyTextBox_PreviewMouseDown;
            this.GotFocus += HotKeyTextBox_GotFocus;
        }

        private void HotKeyTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting everything on focus means the next typed input replaces the old text
            // instead of being inserted into it.
            this.SelectAll();
        }
    }
}
