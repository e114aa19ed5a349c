/*
 * Backs the panel where the user gathers folders, image files and text tags before analysis. Every
 * handler reaches the main window through Application.Current.MainWindow. It then works on that
 * window's shared collections SelectedItems, FoderForNMH and Keys, or hands off to its
 * Select_Click, Select_Analyze and AddFolder methods. Drag-over filters dropped paths the same way
 * the drop does, so the cursor only offers a link when the payload holds something usable.
 * IsIndicatorVisible is a computed property, so it is re-announced through PropertyChanged
 * whenever the tag box's text or focus changes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Input;
using System.Windows.Media.Animation;

using BraveRex.Resources;
using BraveRex.Menu;
using System.Windows.Media.Effects;
using System.Windows.Interop;
using Ellemex.Nfi;
using System.Media;
using Ellemex.Brand;
using HRESULT = System.Int32;
using BraveRex.NAT;

namespace BraveRex
{
    /// <summary>
    /// Interaction logic for AddFolders.xaml
    /// </summary>
    public partial class AddFolders : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// True only while the tag box is both empty and unfocused; an empty box the user has
        /// clicked into reports false, so the hint disappears while typing.
        /// </summary>
        public bool IsIndicatorVisible
        {
            get
            {
                return string.IsNullOrEmpty(this.keysTextBox.Text) && !this.keysTextBox.IsFocused;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the handler to a local before the null check, so an unsubscribe in between cannot
        /// lead to a null invoke; one event is raised per name passed.
        /// </summary>
        private void OnPropertyChanged(params string[] properties)
        {
            var eh = this.PropertyChanged;
            if (eh != null)
            {
                foreach (var i in properties)
                    eh(this, new PropertyChangedEventArgs(i));
            }
        }

        /// <summary>
        /// Constructor for AddFolders
        /// </summary>
        public AddFolders()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The clicked element's DataContext is the list item it represents; removing it from both
        /// SelectedItems and FoderForNMH keeps the two collections in step.
        /// </summary>
        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            MainWindow window = (MainWindow)Application.Current.MainWindow;

            ItemBase folder = (ItemBase)((FrameworkElement)sender).DataContext;
            window.SelectedItems.Remove(folder);
            window.FoderForNMH.Remove(folder);
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            MainWindow window = (MainWindow) Application.Current.MainWindow;

            window.Select_Click(sender, e);
        }

        private void Analyze_Click(object sender, RoutedEventArgs e)
        {
            MainWindow window = (MainWindow)Application.Current.MainWindow;

            // Refuses to start when no detection type is ticked, showing a message instead of
            // calling Select_Analyze.
            if (!window.DetectScene && !window.DetectFace && !window.DetectText)
            {
                CommonMessageBox msg = new CommonMessageBox(window, Strings.IDS_PLEASE_SELECT_DETECTYION_TYPE, null, Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.Ok);
                msg.ShowDialog();
                return;
            }

            // Text detection needs at least one tag in Keys; with none, the user is asked to add
            // tags and analysis does not start.
            if (window.DetectText && window.Keys.Count == 0)
            {
                CommonMessageBox msg = new CommonMessageBox(window, Strings.IDS_PLEASE_ADD_TEXT_TAGS, null, Strings.IDS_APPLICATION_TITLE, MessageBoxButtons.Ok);
                msg.ShowDialog();
                return;
            }

            window.Select_Analyze(sender, e);
        }

        private void self_Drop(object sender, System.Windows.DragEventArgs e)
        {
            // Keeps existing directories plus existing files that ImageScanner accepts; in the
            // combined list folders come first and files after.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] items = (string[])e.Data.GetData(DataFormats.FileDrop);
                var folders = items.Where(f => Directory.Exists(f)).ToList();
                var files = items.Where(f => File.Exists(f) && ImageScanner.Instance.IsSupported(f)).ToList();
                folders.AddRange(files);

                MainWindow window = (MainWindow)Application.Current.MainWindow;
                // BeginInvoke queues AddFolder on the dispatcher, so the drop handler returns
                // before the list is processed.
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    GAnalyticsHelper.TrackLevelOneEvent("Home screen", "General", "Select");
                    window.AddFolder(folders);
                }));
            }
        }

        private void self_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] items = (string[])e.Data.GetData(DataFormats.FileDrop);
                var folders = items.Where(f => Directory.Exists(f)).ToList();
                var files = items.Where(f => File.Exists(f) && ImageScanner.Instance.IsSupported(f)).ToList();

                // Link is offered when at least one path qualifies, even if the rest of the
                // payload is unusable.
                if (folders.Any() || files.Any())
                    e.Effects = DragDropEffects.Link;
                else
                    e.Effects = DragDropEffects.None;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            // Marking the event handled stops it routing further, so outer elements cannot replace
            // the effect chosen here.
            e.Handled = true;
        }

        private void keysTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.OnPropertyChanged("IsIndicatorVisible");
        }

        private void keysTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            this.OnPropertyChanged("IsIndicatorVisible");
        }

        private void keysTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            this.OnPropertyChanged("IsIndicatorVisible");
        }

        private void keysButton_Click(object sender, RoutedEventArgs e)
        {
            this.Addkey(this.keysTextBox.Text);
        }

        private void remove_Click(object sender, RoutedEventArgs e)
        {
            // Each tag's remove button has the tag string itself as DataContext, which is removed
            // from Keys by value.
            string key = (string)((Button)sender).DataContext;
            MainWindow window = (MainWindow)Application.Current.MainWindow;
            window.Keys.Remove(key);
        }

        private void keysTextBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Return adds the box contents exactly as the add button does.
            if(e.Key == Key.Return)
            {
                this.Addkey(this.keysTextBox.Text);
            }
        }

        /// <summary>
        /// Splits on semicolons, trims each part and adds it to Keys only if absent; for "cat;
        /// dog;;cat" it adds "cat" and "dog" once each, skipping the empty part and the repeat.
        /// Split returns at least one part, so the box is cleared even when nothing was added.
        /// </summary>
        private void Addkey(string text)
        {
            MainWindow window = (MainWindow)Application.Current.MainWindow;
            var texts = text.Split(';');
            foreach(string str in texts)
            {
                if(!string.IsNullOrEmpty(str))
                {
                    var temp = str.Trim();
                    if (!string.IsNullOrEmpty(temp))
                    {
                        if (!window.Keys.Contains(temp))
                            window.Keys.Add(temp);
                    }
                }
                this.keysTextBox.Clear();
            }
        }
    }
}
