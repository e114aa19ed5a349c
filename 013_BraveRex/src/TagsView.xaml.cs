/*
 * The tag panel for the selected file shows the file's tags and lets the user add tags, remove
 * one, step between files, toggle full screen and open the file in Explorer. New tags come from
 * ticked suggestions plus a semicolon-separated text box. Most handlers reach the MainWindow
 * through Application.Current and act on its SelectedTag and SelectedItem. Keyword changes go
 * through a JpegMetadataAdapter and apply only to JPEG files. After a successful save the item's
 * MetadataTags is set to null; a failed save or any exception shows a save-failed message box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AITagMetadata;
using System.Globalization;
using System.IO;
using System.Windows.Controls.Primitives;

namespace BraveRex
{
    /// <summary>
    /// Interaction logic for TagsView.xaml
    /// </summary>
    public partial class TagsView : UserControl, INotifyPropertyChanged
    {        
        /// <summary>
        /// True only while the text box is empty and unfocused. The text-changed and focus handlers
        /// below raise its change so that bindings read it again.
        /// </summary>
        public bool IsIndicatorVisible
        {
            get
            {
                return string.IsNullOrEmpty(this.tagsTextBox.Text) && !this.tagsTextBox.IsFocused;
            }
        }

        public TagsView()
        {
            InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Reads the handler once and returns early when there are no listeners. Otherwise it
        /// raises one PropertyChanged event for each name passed in.
        /// </summary>
        private void OnPropertyChanged(params string[] properties)
        {
            var handler = this.PropertyChanged;
            if (handler == null) return;

            foreach (var property in properties)
            {
                handler(this, new PropertyChangedEventArgs(property));
            }
        }        

        private void OpenWithExplorer_Click(object sender, RoutedEventArgs e)
        {
            var tagfile = (TagFile)((FrameworkElement)sender).DataContext;
            // Nothing happens for a path that no longer exists. Explorer's /select switch opens
            // the containing folder with the file highlighted, and the quotes keep a path with
            // spaces as one argument.
            if (File.Exists(tagfile.FilePath))
            {
                StringBuilder sb = new StringBuilder(tagfile.FilePath.Length + 20);
                sb.Append("/select,");
                sb.Append("\"");
                sb.Append(tagfile.FilePath);
                sb.Append("\"");
                System.Diagnostics.Process.Start("explorer.exe", sb.ToString());
            }
        }

        /// <summary>
        /// Content view double click event handler
        /// switch to full screen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void contentView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var mainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
            // Full screen is entered only in scene mode and only while a file is selected.
            if (mainWindow.SelectScene && mainWindow.SelectedTag.SelectedItem != null)
            {
                 mainWindow.FullScreen = true;
            }
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            var mainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
            mainWindow.FullScreen = false;
        }

        private void Preview_Click(object sender, RoutedEventArgs e)
        {
            var mainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
            // IndexOf returns -1 when the selection is not in Files, so stepping back does nothing
            // then, and it also does nothing at index 0.
            var index = mainWindow.SelectedTag.Files.IndexOf(mainWindow.SelectedTag.SelectedItem);
            if (index > 0)
            {
                mainWindow.SelectedTag.SelectedItem = mainWindow.SelectedTag.Files[index - 1];
            }
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            var mainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
            var index = mainWindow.SelectedTag.Files.IndexOf(mainWindow.SelectedTag.SelectedItem);
            // With 3 files and index 1, the selection moves to Files[2]; at index 2 nothing
            // changes. If the selection is not in the list, index -1 passes the check and the
            // first file is selected.
            if (index < mainWindow.SelectedTag.Files.Count - 1)
            {
                mainWindow.SelectedTag.SelectedItem = mainWindow.SelectedTag.Files[index + 1];
            }
        }

        private void remove_Click(object sender, RoutedEventArgs e)
        {
            var mainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
            var button = (Button)sender;
            // The button's DataContext is the tag string itself.
            var tag = (string)button.DataContext;

            // Non-JPEG files are left unchanged, and no message is shown.
            if (!BraveRexHelper.isJPEG(mainWindow.SelectedTag.SelectedItem.FilePath))
            {
                return;
            }

            try
            {
                var adapter = new AITagMetadata.JpegMetadataAdapter(mainWindow.SelectedTag.SelectedItem.FilePath);

                // Removal goes ahead only when an exact match exists, but the entry actually
                // removed is the first keyword equal to the tag when case is ignored.
                if (adapter.Metadata != null && adapter.Metadata.Keywords != null && adapter.Metadata.Keywords.Any(t => t == tag))
                {
                    string tagInMetadata = adapter.Metadata.Keywords.FirstOrDefault(k => k.Equals(tag, StringComparison.OrdinalIgnoreCase));
                    if (!string.IsNullOrEmpty(tagInMetadata))
                    {
                        adapter.Metadata.Keywords.Remove(tagInMetadata);

                        if (adapter.Save())
                        {
                            mainWindow.SelectedTag.SelectedItem.MetadataTags = null;                            
                        }
                        else
                        {
                            var commonMessageBox = new CommonMessageBox(mainWindow, BraveRex.Resources.Strings.IDS_SAVE_FAILED, null, BraveRex.Resources.Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.Ok);
                            commonMessageBox.ShowDialog();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception while reading or saving the metadata shows the same message as a
                // Save that returns false.
                var commonMessageBox = new CommonMessageBox(mainWindow, BraveRex.Resources.Strings.IDS_SAVE_FAILED, null, BraveRex.Resources.Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.Ok);
                commonMessageBox.ShowDialog();
            }
        }

        private void Extend_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the first row between filling the available space (star) and a fixed height
            // of 115 pixels.
            if (this.tagsGrid.RowDefinitions[0].Height.GridUnitType == GridUnitType.Star)
            {
                this.tagsGrid.RowDefinitions[0].Height = new GridLength(115, GridUnitType.Pixel);
            }
            else
            {
                this.tagsGrid.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);                
            }
        }

        private void tagsTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            OnPropertyChanged("IsIndicatorVisible");
        }

        private void tagsTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            OnPropertyChanged("IsIndicatorVisible");
        }

        private void tagsTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            OnPropertyChanged("IsIndicatorVisible");
        }

        private void SaveTagsButton_Click(object sender, RoutedEventArgs e)
        {
            var mainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
         
            // When saving is limited, the handler returns without saving anything. It opens a web
            // page first, but only if web links are allowed.
            if (mainWindow.IsSaveTagLimited)
            {                
                if (BraveRexHelper.CanOpenWebLink)
                {
                    Process.Start("https://shop.vendor.example/redir.php?id=13345&x-source=software...napt2026.market..");                    
                }
                return;
            }

            // Starts from the suggested tags the user has ticked, taking their names.
            var tags = mainWindow.SelectedTag.SelectedItem.FileTags
                .Where<Tag>(t => t.IsSelected == true)
                .Select<Tag, string>(t => t.Name).ToList();

            if (!string.IsNullOrEmpty(this.tagsTextBox.Text))
            {
                // The text is split on semicolons and empty pieces are dropped, so "a;;b;" adds
                // "a" and "b". Spaces are kept, so " b" stays distinct from "b".
                tags.AddRange(this.tagsTextBox.Text.Split(';').Where(t => !string.IsNullOrEmpty(t)));
            }

            // Nothing is written unless there is at least one tag and the file is a JPEG.
            if (tags.Count > 0 && BraveRexHelper.isJPEG(mainWindow.SelectedTag.SelectedItem.FilePath))
            {
                try
                {
                    var adapter = new JpegMetadataAdapter(mainWindow.SelectedTag.SelectedItem.FilePath);

                    if (adapter.Metadata != null && adapter.Metadata.Keywords != null)
                    {
                        var changed = false;
                        foreach (var tag in tags)
                        {
                            // A tag already present, compared exactly, is skipped. Duplicates
                            // within the list are added only once: a ticked "sea" plus typed
                            // "sea;sun" adds "sea" and "sun".
                            if (!adapter.Metadata.Keywords.Any(t => t == tag))
                            {
                                adapter.Metadata.Keywords.Add(tag);
                                changed = true;
                            }                            
                        }

                        // Save runs only when something was added. The text box is cleared only
                        // after a successful save, so typed tags survive a failure.
                        if (changed)
                        {
                            if (adapter.Save())
                            {
                                mainWindow.SelectedTag.SelectedItem.MetadataTags = null;                                
                                this.tagsTextBox.Clear();
                            }
                            else
                            {
                                var commonMessageBox = new CommonMessageBox(mainWindow, BraveRex.Resources.Strings.IDS_SAVE_FAILED, null, BraveRex.Resources.Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.Ok);
                                commonMessageBox.ShowDialog();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    var commonMessageBox = new CommonMessageBox(mainWindow, BraveRex.Resources.Strings.IDS_SAVE_FAILED, null, BraveRex.Resources.Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.Ok);
                    commonMessageBox.ShowDialog();
                }
            }

           
        }

        private void InfoTipButton_Click(object sender, RoutedEventArgs e)
        {
            if (BraveRexHelper.CanOpenWebLink)
            {
                // A German UI culture gets the German help page and every other culture gets the
                // default page. Neither page opens when web links are not allowed.
                if (CultureInfo.CurrentUICulture.Name == "de-DE")
                {                    
                    Process.Start("https://help.vendor.example/?p=17055&lang=de");                    
                }
                else
                {                    
                    Process.Start("https://help.vendor.example/?p=17052");                    
                }
            }
        }
    }
}
