/*
 * Hosts a tool window for choosing a folder and its media type. The constructor wires FolderTree
 * and any indexed-folder map into the BrowserViewModel held as the layoutRoot DataContext. On each
 * selection change the chosen folder becomes CurrentSelectedFolder. If that folder isn't a key in
 * IndexedFolders, its media flags are set from defaultType, and the three radio buttons are synced
 * from its MediaTypeDataModel, whose VideoTypeChange event keeps them synced afterwards. Checking
 * or unchecking a radio button writes the matching flag back to CurrentSelectedFolder, and after
 * OK, PickerDialogReturnData hands back the display path, the media kinds string and the local
 * path.
 */
using Ellemex.Framework.Picker.DataModel;
using Ellemex.Framework.Picker.ViewModels;
using Ellemex.Framework.Toolkit;
using Ellemex.Framework.Toolkit.TreeProvider;
using Ellemex.Framework.UXLibrary.Controls;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ellemex.Framework.Picker
{
    public partial class TreePickerForAddFolder : ToolWindow
    {
        /// <summary>
        /// Media type applied to folders that are not yet in IndexedFolders; only 'movie' and
        /// 'tvshow', in any letter case, have an effect.
        /// </summary>
        private string defaultType;
        private INodeFilter filter;

        public static readonly DependencyProperty IsValidSelectionProperty =
            DependencyProperty.Register("IsValidSelection", typeof(bool), typeof(TreePickerForAddFolder));

        public TreePickerForAddFolder(Dictionary<string, IEnumerable<string>> indexedFolders, bool isMovieTVShowSupported, string defaultType)
        {
            // Must run first: layoutRoot, FolderTree and the radio buttons are created by the
            // XAML.
            InitializeComponent();

            this.Title = "Select folder";

            this.IsMovieTVShowSupported = isMovieTVShowSupported;
            //Hookup up our tree picker control
            var browser = (BrowserViewModel)this.layoutRoot.DataContext;
            browser.FolderTree = this.FolderTree;

            // A null map leaves IndexedFolders and the view model's copy unset, and selection
            // handling then treats every folder as not indexed.
            if (indexedFolders != null)
            {
                this.IndexedFolders = indexedFolders;
                browser.IndexedFolders = this.IndexedFolders;
            }

            FolderTree.Focus();

            this.defaultType = defaultType;
        }

        #region  Event handlers
        /// <summary>
        /// Mirrors the three video flags onto the radio buttons; the music and picture flags have
        /// no button here. Changing IsChecked raises the Checked or Unchecked handlers below, which
        /// write back only when the flag differs.
        /// </summary>
        private void UpdateRadioButtonView(MediaTypeDataModel currentViewModel)
        {
            if (currentViewModel.IsMyVideoScanned)
                this.radioButton_MyVideos.IsChecked = true;
            else
                this.radioButton_MyVideos.IsChecked = false;

            if (currentViewModel.IsMovieScanned)
                this.radioButton_Movies.IsChecked = true;
            else
                this.radioButton_Movies.IsChecked = false;

            if (currentViewModel.IsTVShowScanned)
                this.radioButton_TVShows.IsChecked = true;
            else
                this.radioButton_TVShows.IsChecked = false;
        }

        void FolderTree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FolderTree.ScrollIntoView(FolderTree.SelectedItem);

            //update folder tree
            ((BrowserViewModel)this.layoutRoot.DataContext).CurrentSelectedFolder = FolderTree.SelectedItem as FolderItemViewModel;
            // Read back from the view model so the rest of the handler works on the value the view
            // model now holds.
            var lastVM = ((BrowserViewModel)this.layoutRoot.DataContext).CurrentSelectedFolder;

            //update media types
            if (lastVM != null && lastVM.Uri != null)
            {
                // Only folders whose local path is not a key in IndexedFolders get the default
                // type; indexed folders keep the flags they already carry.
                if (IndexedFolders == null || !IndexedFolders.ContainsKey(lastVM.Uri.LocalPath))
                {
                    // 'movie' or 'tvshow' sets exactly one video flag and clears the others, music
                    // and picture included. Any other defaultType, null included, leaves the flags
                    // untouched.
                    if (string.Compare(this.defaultType, "movie", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        lastVM.MediaType.IsMovieScanned = true;
                        lastVM.MediaType.IsTVShowScanned = false;
                        lastVM.MediaType.IsMyVideoScanned = false;
                        lastVM.MediaType.IsMusicScanned = false;
                        lastVM.MediaType.IsPictureScanned = false;
                    }
                    else if (string.Compare(this.defaultType, "tvshow", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        lastVM.MediaType.IsMovieScanned = false;
                        lastVM.MediaType.IsTVShowScanned = true;
                        lastVM.MediaType.IsMyVideoScanned = false;
                        lastVM.MediaType.IsMusicScanned = false;
                        lastVM.MediaType.IsPictureScanned = false;
                    }
                }

                // Removing before adding keeps a single subscription per model even when the same
                // folder is selected again, so UpdateRadioButtonView doesn't run twice for one
                // change.
                lastVM.MediaType.VideoTypeChange -= this.MediaType_VideoTypeChange;
                lastVM.MediaType.VideoTypeChange += this.MediaType_VideoTypeChange;

                this.UpdateRadioButtonView(lastVM.MediaType);
                // The new folder is flagged before the previous one is cleared below.
                // PreviousSelectedFolder then moves to the new selection, ready for the next
                // change.
                lastVM.IsSelfSelected = true;
            }

            var prevVM = ((BrowserViewModel)this.layoutRoot.DataContext).PreviousSelectedFolder;
            if (prevVM != null)
            {
                prevVM.IsSelfSelected = false;
            }
            ((BrowserViewModel)this.layoutRoot.DataContext).PreviousSelectedFolder = FolderTree.SelectedItem as FolderItemViewModel;
            // Valid only when SelectedPath yields a path; the media type is not checked here.
            IsValidSelection = SelectedPath != null;
        }

        private void MediaType_VideoTypeChange(object sender, EventArgs e)
        {
            // Re-syncs the radio buttons from whichever model raised the event.
            this.UpdateRadioButtonView(sender as MediaTypeDataModel);
        }

        private void fileSystemTree_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var folder = FolderTree.SelectedItem as FolderItemViewModel;
            if (folder != null)
            {
                var lvi = FolderTree.ItemContainerGenerator.ContainerFromItem(folder) as UIElement;
                if (lvi != null && lvi.IsMouseOver)
                    folder.IsExpanded = !folder.IsExpanded;
            }
        }
        private void FolderTree_KeyDown(object sender, KeyEventArgs e)
        {
            var folder = FolderTree.SelectedItem as FolderItemViewModel;
            if (folder != null)
            {
                if (e.Key == Key.Left)
                {
                    folder.IsExpanded = false;
                    e.Handled = true;
                }
                else if (e.Key == Key.Right)
                {
                    folder.IsExpanded = true;
                    e.Handled = true;
                }
            }
        }
        #endregion  Event handlers

        #region  Event handlers

        private void OnOkBtn(object sender, RoutedEventArgs e)
        {
            if (SelectedPath == null)
                throw new FrameworkException("Ok button must be disabled");
            // Besides a selected path, a non-null media kinds string is required. MediaKindsString
            // returns an empty string, not null, when the folder has no MediaType.
            if (MediaKindsString == null)
                throw new FrameworkException("Ok button must be disabled");
            // DialogResult may only be set on a window opened with ShowDialog, so a non-modal
            // window just closes.
            if (IsModal)
                DialogResult = true;
            Close();
        }

        public bool IsModal
        {
            get
            {
                // Reads a non-public Window instance field by reflection. If the field is absent
                // or reading it fails, the failure is logged and the window counts as not modal.
                FieldInfo fi = typeof(Window).GetField(
                    "_showingAsDialog", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                if (fi == null)
                {
                    // should never happen    
                    Logger.Error("Window field _showingAsDialog is not available, IsModal is returning false");
                    return false;
                }
                try
                {
                    return (bool)fi.GetValue(this);
                }
                catch (TargetException ex)
                {
                    Logger.Error("Obtaining value of reflection type failed, ", ex);
                    return false;
                }
                catch (NotSupportedException ex)
                {
                    Logger.Error("Obtaining value of reflection type failed, ", ex);
                    return false;
                }
                catch (FieldAccessException ex)
                {
                    Logger.Error("Obtaining value of reflection type failed, ", ex);
                    return false;
                }
                catch (ArgumentException ex)
                {
                    Logger.Error("Obtaining value of reflection type failed, ", ex);
                    return false;
                }
            }
        }

        private void OnCancelBtn(object sender, RoutedEventArgs e)
        {
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Stops the view model stored under the Browser resource key before the base close
            // handling runs.
            var browser = FindResource("Browser") as BrowserViewModel;
            if (browser != null)
                browser.OnStop();
            base.OnClosing(e);
        }

        private void OnNewFolderBtn(object sender, RoutedEventArgs e)
        {
            // Opens at SelectedPath, which for a mapped network drive is the data model's network
            // path rather than the drive-letter path.
            var newFolderDialog = new NewFolderDialog(SelectedPath)
            {
                Owner = this,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            newFolderDialog.ShowDialog();
        }

        public INodeFilter Filter
        {
            get { return filter; }
            set
            {
                filter = value;
                var browser = (BrowserViewModel)this.layoutRoot.DataContext;
                browser.Filter = value;
            }
        }

        void AppendSeparatorToPath(ref string path)
        {
            // Adds the primary separator only when the path ends with neither separator, so 'C:\a'
            // becomes 'C:\a\'.
            if (!path.EndsWith(Path.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture)) &&
                !path.EndsWith(Path.AltDirectorySeparatorChar.ToString(CultureInfo.InvariantCulture)))
                path += Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Returns null for a null or empty path, for a path with no existing ancestor, and for any
        /// path or Uri error; errors are traced rather than thrown.
        /// </summary>
        private Uri FolderUriFromPath(string path)
        {
            if (String.IsNullOrEmpty(path))
                return null;
            try
            {
                AppendSeparatorToPath(ref path);
                path = Path.GetFullPath(path);
                // Walks up to the nearest existing directory. A missing 'C:\a\b\' first becomes
                // 'C:\a\b', because GetDirectoryName drops only the empty last segment, and then
                // becomes 'C:\a'. Past the root, GetDirectoryName returns null.
                while (true)
                {
                    if (Directory.Exists(path))
                    {
                        break;
                    }
                    path = Path.GetDirectoryName(path);
                    if (path == null)
                        return null;
                }
            }
            catch (ArgumentException ex)
            {
                System.Diagnostics.Trace.TraceError("The path has a wrong format or is corrupted: " + ex.Message);
                return null;
            }
            catch (PathTooLongException ex)
            {
                System.Diagnostics.Trace.TraceError(ex.Message);
                return null;
            }
            catch (SecurityException ex)
            {
                System.Diagnostics.Trace.TraceError(ex.Message);
                return null;
            }
            catch (NotSupportedException)
            {
                System.Diagnostics.Trace.TraceError("Path format is not supported.");
                return null;
            }
            // Re-adds the separator that GetDirectoryName strips, so that the Uri names a folder.
            AppendSeparatorToPath(ref path);
            try
            {
                return new Uri(path);
            }
            catch (UriFormatException)
            {
                System.Diagnostics.Trace.TraceError("Uri format is invalid");
                return null;
            }
        }
        #endregion  Event handlers

        #region  dependency properties
        /// <summary>
        /// Map keyed by local folder path; only its keys are used here, to decide which folders get
        /// the default media type.
        /// </summary>
        public Dictionary<string, IEnumerable<string>> IndexedFolders { get; set; }
        #endregion  dependency properties

        public string SelectedPath
        {
            get
            {
                var folder = FolderTree.SelectedItem as FolderItemViewModel;

                // Null unless the selection is a folder whose DataModel has a Uri.
                if (!(folder != null && folder.DataModel != null && folder.DataModel.Uri != null))
                    return null;

                try
                {
                    // For a path on a mapped network drive, the data model's NetWorkPath is
                    // returned instead of the drive-letter path. If DriveInfo rejects the path,
                    // the local path is used.
                    var drive = new DriveInfo(folder.DataModel.Uri.LocalPath);
                    if (drive.DriveType == DriveType.Network)
                    {
                        return folder.DataModel.NetWorkPath;
                    }
                }
                catch (Exception)
                {
                    // not a drive path, fall back to the local path
                }

                return folder.DataModel.Uri.LocalPath;
            }
            set
            {
                var browser = (BrowserViewModel)this.layoutRoot.DataContext;
                // Only seeds the view model's starting location; the getter reflects the tree's
                // current selection instead.
                browser.InitialUri = FolderUriFromPath(value);
            }
        }

        public string LocalPath
        {
            get
            {
                var folder = FolderTree.SelectedItem as FolderItemViewModel;

                // Always the Uri's local path, so for a mapped network drive it differs from
                // SelectedPath.
                return folder != null && folder.DataModel != null && folder.DataModel.Uri != null ? folder.DataModel.Uri.LocalPath : null;
            }
        }

        private string MediaKindsString
        {
            get
            {
                // Uses the tree's current selection directly; an empty string stands for a folder
                // without a MediaType.
                FolderItemViewModel currentFolder = this.FolderTree.SelectedItem as FolderItemViewModel;
                if (currentFolder.MediaType == null)
                    return string.Empty;

                return currentFolder.MediaType.MediaKindsString;
            }
        }

        public Dictionary<string, string> PickerDialogReturnData
        {
            get
            {
                // A new dictionary is built on each read from the current selection, under the
                // keys 'path', 'mediatypestring' and 'localPath', so it must be read before the
                // tree's selection changes.
                return new Dictionary<string, string>() {
                    {"path", this.SelectedPath},
                    {"mediatypestring", this.MediaKindsString},
                    {"localPath", this.LocalPath}
                };
            }
        }

        public bool IsValidSelection
        {
            get { return (bool)GetValue(IsValidSelectionProperty); }
            set { SetValue(IsValidSelectionProperty, value); }
        }

        public bool ShowNewFolderButton
        {
            get
            {
                var browser = (BrowserViewModel)this.layoutRoot.DataContext;
                return browser.ShowNewFolderButton;
            }
            set
            {
                var browser = (BrowserViewModel)this.layoutRoot.DataContext;
                browser.ShowNewFolderButton = value;
            }
        }

        /// <summary>
        /// Each Checked or Unchecked handler writes its flag only when the flag differs. Events
        /// raised while UpdateRadioButtonView mirrors the model therefore don't write the same
        /// value back.
        /// </summary>
        private void radioButton_MyVideos_Checked(object sender, RoutedEventArgs e)
        {
            if (!((BrowserViewModel)this.layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsMyVideoScanned)
            {
                ((BrowserViewModel)this.layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsMyVideoScanned = true;
            }
        }

        private void radioButton_MyVideos_Unchecked(object sender, RoutedEventArgs e)
        {
            if (((BrowserViewModel)this.layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsMyVideoScanned)
            {
                ((BrowserViewModel)this.layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsMyVideoScanned = false;
            }
        }

        private void radioButton_Movies_Checked(object sender, RoutedEventArgs e)
        {
            if (!((BrowserViewModel)this.layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsMovieScanned)
            {
                ((BrowserViewModel)this.layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsMovieScanned = true;
            }
        }

        private void radioButton_Movies_Unchecked(object sender, RoutedEventArgs e)
        {
            if (((BrowserViewModel)this.layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsMovieScanned)
            {
                ((BrowserViewModel)this.layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsMovieScanned = false;
            }
        }

        private void radioButton_TVShows_Checked(object sender, RoutedEventArgs e)
        {
            if (!((BrowserViewModel)this.layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsTVShowScanned)
            {
                ((BrowserViewModel)this.layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsTVShowScanned = true;
            }
        }

        private void radioButton_TVShows_Unchecked(object sender, RoutedEventArgs e)
        {
            if (((BrowserViewModel)this.layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsTVShowScanned)
            {
                ((BrowserViewModel)this.layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsTVShowScanned = false;
            }
        }

        /// <summary>
        /// Set once in the constructor; outside code can read it but not change it.
        /// </summary>
        public bool IsMovieTVShowSupported { get; private set; }
    }
}
