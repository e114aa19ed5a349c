/*
 * A tool window that asks for a group name. An edit that leaves an invalid file-name character in
 * the text has its added text undone on the spot. IsTextValid tracks whether the remaining text is
 * non-blank, and the clicked button's Tag becomes Result before the window closes. If a name is
 * already set when the window loads, the name is selected so typing replaces it.
 */
using Ellemex.Framework.UXLibrary.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Elnolin.Dialogs
{
    /// <summary>
    /// Interaction logic for CreateGroupDialog.xaml
    /// </summary>
    public partial class CreateGroupDialog : ToolWindow
    {
        /// <summary>
        /// Defaults to false, so the name counts as invalid until the first text change runs
        /// Validate.
        /// </summary>
        public static readonly DependencyProperty IsTextValidProperty 
            = DependencyProperty.Register("IsTextValid", typeof(bool), typeof(CreateGroupDialog), new UIPropertyMetadata(false));

        public MessageBoxResult Result { get; private set; }

        public static readonly DependencyProperty GroupNameProperty 
            = DependencyProperty.Register("GroupName",typeof(string),typeof(CreateGroupDialog));

        public bool IsTextValid
        {
            get { return (bool)GetValue(IsTextValidProperty); }
            set { SetValue(IsTextValidProperty, value); }
        }

        public string GroupName
        {
            get
            {
                return (string)GetValue(GroupNameProperty);
            }
            set
            {
                SetValue(GroupNameProperty, value);
            }
        }



        public CreateGroupDialog()
        {
            InitializeComponent();
            Loaded += Self_Loaded;
        }

        private void Self_Loaded(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(GroupName))
                groupNameTextBox.SelectAll();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The clicked element's Tag must hold a MessageBoxResult value, or the cast throws.
            Result = (MessageBoxResult)((FrameworkElement)sender).Tag;
            this.Close();
        }

        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var box = sender as TextBox;
            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);
            // Only the first change is examined; its Offset and AddedLength locate the newly
            // inserted text.
            int offset = change[0].Offset;
            if (change[0].AddedLength > 0)
            {
                // The whole text is checked for invalid characters, not just the insertion. If any
                // is found, all of the newly added text is removed. Pasting "a/b" at offset 0
                // removes all three characters and leaves the caret at 0.
                if (System.IO.Path.GetInvalidFileNameChars().Any(item => box.Text.Contains(item)))
                {
                    // Assigning Text raises TextChanged again as a removal with AddedLength 0, so
                    // that pass only re-runs validation.
                    box.Text = box.Text.Remove(offset, change[0].AddedLength);
                    box.Select(offset, 0);
                }
            }
            IsTextValid = Validate(box.Text);
        }

        /// <summary>
        /// Names that are empty or whitespace-only are invalid.
        /// </summary>
        private static bool Validate(string text)
        {
            return !string.IsNullOrWhiteSpace(text);
        }
    }
}
