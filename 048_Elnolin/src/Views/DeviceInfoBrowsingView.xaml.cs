/*
 * Code-behind for a view where the user edits a device name in a text box. While the view is
 * loaded it listens to the main window's preview left-button presses; a click outside the focused
 * text box commits the text to a DeviceInfoBrowsingViewModel taken from the composition container
 * and moves focus to grid. Pressing Return does the same. Typed or pasted characters are filtered
 * to drop invalid file-name characters and keep the text within 32 characters. DeleteCommand is
 * forwarded from the DataContext view model.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.Library;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.ViewModels;

namespace Elnolin.Views
{
    [ExportView("Moveit.DeviceInfoBrowsing"), PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class DeviceInfoBrowsingView
    {
        public DeviceInfoBrowsingView()
        {
            InitializeComponent();
            // Subscribing on Loaded and unsubscribing on Unloaded keeps the main window from
            // holding this view through its handler after the view leaves the tree.
            Loaded += DeviceInfoBrowsingView_Loaded;
            Unloaded += DeviceInfoBrowsingView_Unloaded;
        }

        private DeviceInfoBrowsingViewModel ViewModel
        {
            get { return (DeviceInfoBrowsingViewModel)DataContext; }
        }

        private void DeviceInfoBrowsingView_Unloaded(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.PreviewMouseLeftButtonDown -= MainWindow_PreviewMouseLeftButtonDown;
        }

        private void DeviceInfoBrowsingView_Loaded(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.PreviewMouseLeftButtonDown += MainWindow_PreviewMouseLeftButtonDown;
        }

        private void MainWindow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The position is relative to the text box, so any coordinate below zero or beyond
            // ActualWidth or ActualHeight means the press landed outside it.
            Point textboxPoint = e.GetPosition(textbox);
            if (textbox != null && textbox.IsFocused && (textboxPoint.X < 0 || textboxPoint.Y < 0 || textboxPoint.X > textbox.ActualWidth || textboxPoint.Y > textbox.ActualHeight))
            {
                // The name goes to the container's export, not to DataContext.
                var result = CompositionHelper.Default.Container.GetExport<DeviceInfoBrowsingViewModel>();
                if (result != null)
                {
                    result.Value.DeviceName = textbox.Text;
                }
                grid.Focus();
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textbox = sender as TextBox;
            if (textbox == null)
                return;

            var changes = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(changes, 0);

            // Only the first change is examined, and pure deletions leave the text untouched.
            if (changes[0].AddedLength <= 0)
                return;

            // The allowance is 32 minus the length before the insertion: pasting 5 characters into
            // 30 gives a text of 35 and 32 - 35 + 5 = 2, so only the first two valid characters
            // are kept.
            var value = Validate(textbox.Text.Substring(changes[0].Offset, changes[0].AddedLength), 32 - textbox.Text.Length + changes[0].AddedLength);
            if (value.Length < changes[0].AddedLength)
            {
                // The inserted segment is replaced by its filtered form while the text on either
                // side stays as it was.
                textbox.Text = textbox.Text.Substring(0, changes[0].Offset) + value + textbox.Text.Substring(changes[0].Offset + changes[0].AddedLength);
                // Places the caret right after the characters that were kept.
                textbox.Select(changes[0].Offset + value.Length, 0);
            }
        }

        /// <summary>
        /// Keeps characters in order, skipping invalid file-name characters, until length
        /// characters are collected; zero or a negative length yields an empty string.
        /// </summary>
        private static string Validate(string value, int length)
        {
            var result = string.Empty;
            foreach (var c in value)
            {
                if (!Path.GetInvalidFileNameChars().Contains(c) && result.Length < length)
                {
                    result += c;
                }
            }
            return result;
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var textbox = sender as TextBox;
                if (textbox == null)
                    return;

                var result = CompositionHelper.Default.Container.GetExport<DeviceInfoBrowsingViewModel>();
                if (result != null)
                {
                    result.Value.DeviceName = textbox.Text;
                }
                grid.Focus();
            }
        }

        /// <summary>
        /// DataContext is cast on every get, so it must be a DeviceInfoBrowsingViewModel when the
        /// command is read.
        /// </summary>
        public ICommand DeleteCommand
        {
            get { return ViewModel.DeleteCommand; }
        }
    }
}
