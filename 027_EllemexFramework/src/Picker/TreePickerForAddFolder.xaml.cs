/*
 * Shows a folder tree bound to the BrowserViewModel in layoutRoot's DataContext, where the user
 * picks a folder and marks it as movies, TV shows or my videos. Each selection change pushes the
 * selected item into the view model. For folders not yet indexed it applies the default media
 * type, and it keeps the radio buttons in step with that folder's media flags through the
 * VideoTypeChange event. The radio button handlers write the user's choice back to the same flags.
 * OK closes the window, setting DialogResult only when it was shown modally, and the caller then
 * reads the choice through SelectedPath, LocalPath or PickerDialogReturnData.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Globalization;
using System.Collections.Generic;
using Ellemex.Framework.Picker;
using Ellemex.Framework.Picker.ViewModels;
using Ellemex.Framework.Picker.DataModel;
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.Framework.Toolkit;
using Ellemex.Framework.Toolkit.TreeProvider;

using System.ComponentModel;
using System.Windows.Input;
using System.Diagnostics;
using System.IO;

namespace Ellemex.Framework.Picker
{
    /// <summary>
    /// Dialog that picks a folder in a filesystem.
    /// </summary>
    public partial class TreePickerForAddFolder : ToolWindow
    {
        /// <summary>
        /// Recomputed at the end of every selection change as SelectedPath != null.
        /// </summary>
        public static readonly DependencyProperty IsValidSelectionProperty =
           DependencyProperty.Register("IsValidSelection", typeof(bool), typeof(TreePickerForAddFolder));

        /// <summary>
        /// Compared case-insensitively with "movie" and "tvshow". Any other value, null included,
        /// leaves a new folder's media flags as they are.
        /// </summary>
        private String defaultType;

        /// <summary>
        /// Mirrors the value pushed to the view model by the Filter setter.
        /// </summary>
        private INodeFilter filter;

        /// <summary>
        /// indexedFolders holds folders already in the library, keyed by local path. A null
        /// argument leaves IndexedFolders unset, and selection handling then treats no folder as indexed.
        /// </summary>
        public TreePickerForAddFolder(Dictionary<string, IEnumerable<string>> indexedFolders,
            bool isMovieTVShowSupported, String defaultType)
        {
            // layoutRoot and FolderTree are created here, so this call has to come before anything
            // below uses them.
            InitializeComponent();
            Title = "Select folder";
            IsMovieTVShowSupported = isMovieTVShowSupported;
            BrowserViewModel viewModel = (BrowserViewModel)layoutRoot.DataContext;
            viewModel.FolderTree = FolderTree;

            // With a null argument IndexedFolders stays null, and the selection handler then
            // treats every folder as not indexed.
            if (indexedFolders != null)
            {
                this.IndexedFolders = indexedFolders;
                viewModel.IndexedFolders = this.IndexedFolders;
            }

            FolderTree.Focus();

            this.defaultType = defaultType;
        }

        /// <summary>
        /// Copies the three video flags onto the radio buttons. Setting IsChecked raises the
        /// Checked and Unchecked handlers, but those write a flag only when it differs from the
        /// button, so this does not loop.
        /// </summary>
        private void UpdateRadioButtonView(MediaTypeDataModel currentViewModel)
        {
            if (currentViewModel.IsMyVideoScanned)
            {
                radioButton_MyVideos.IsChecked = true;
            }
            else
            {
                radioButton_MyVideos.IsChecked = false;
            }

            if (currentViewModel.IsMovieScanned)
            {
                radioButton_Movies.IsChecked = true;
            }
            else
            {
                radioButton_Movies.IsChecked = false;
            }

            if (currentViewModel.IsTVShowScanned)
            {
                radioButton_TVShows.IsChecked = true;
            }
            else
            {
                radioButton_TVShows.IsChecked = false;
            }
        }

        private void FolderTree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FolderTree.ScrollIntoView(FolderTree.SelectedItem);
            BrowserViewModel viewModel = (BrowserViewModel)layoutRoot.DataContext;
            viewModel.CurrentSelectedFolder = FolderTree.SelectedItem as FolderItemViewModel;
            FolderItemViewModel currentViewModel = viewModel.CurrentSelectedFolder;

            if (currentViewModel != null && currentViewModel.Uri != null)
            {
                // The default applies only to folders whose LocalPath is not a key of
                // IndexedFolders. It runs on every selection of such a folder, so "Movie" sets
                // IsMovieScanned and clears the four other flags each time.
                if (IndexedFolders == null || !IndexedFolders.ContainsKey(currentViewModel.Uri.LocalPath))
                {
                    if (string.Compare(defaultType, "movie", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        currentViewModel.MediaType.IsMovieScanned = true;
                        currentViewModel.MediaType.IsTVShowScanned = false;
                        currentViewModel.MediaType.IsMyVideoScanned = false;

                        currentViewModel.MediaType.IsMusicScanned = false;
                        currentViewModel.MediaType.IsPictureScanned = false;                            
                    }
                    else if (string.Compare(defaultType, "tvshow", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        currentViewModel.MediaType.IsMovieScanned = false;
                        currentViewModel.MediaType.IsTVShowScanned = true;
                        currentViewModel.MediaType.IsMyVideoScanned = false;

                        currentViewModel.MediaType.IsMusicScanned = false;
                        currentViewModel.MediaType.IsPictureScanned = false; 
                    }
                }

                // Removing the handler before adding it keeps exactly one subscription, even when
                // the same folder is selected many times.
                currentViewModel.MediaType.VideoTypeChange -= MediaType_VideoTypeChange;
                currentViewModel.MediaType.VideoTypeChange += MediaType_VideoTypeChange;
                UpdateRadioButtonView(currentViewModel.MediaType);
                currentViewModel.IsSelfSelected = true;
            }

            // The folder selected before this change loses its IsSelfSelected mark, and the
            // current item is remembered for the next change.
            FolderItemViewModel previousViewModel = viewModel.PreviousSelectedFolder;

            if (previousViewModel != null)
                previousViewModel.IsSelfSelected = false;

            viewModel.PreviousSelectedFolder = FolderTree.SelectedItem as FolderItemViewModel;

            IsValidSelection = SelectedPath != null;
        }

        /// <summary>
        /// The sender is the MediaTypeDataModel whose flags changed, so the radio buttons follow
        /// changes made from elsewhere.
        /// </summary>
        private void MediaType_VideoTypeChange(object sender, EventArgs e)
        {
            UpdateRadioButtonView(sender as MediaTypeDataModel);
        }

        /// <summary>
        /// Toggles expansion only when the mouse is over the selected item's container. When the
        /// tree's generator returns no container for the item, nothing toggles.
        /// </summary>
        private void fileSystemTree_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            FolderItemViewModel windowModel = FolderTree.SelectedItem as FolderItemViewModel;

            if (windowModel != null)
            {
                System.Windows.UIElement container = FolderTree.ItemContainerGenerator.ContainerFromItem(windowModel) as System.Windows.UIElement;
                if (container != null)
                {
                    if (container.IsMouseOver)
                        windowModel.IsExpanded = !windowModel.IsExpanded;
                }
            }
        }

        /// <summary>
        /// Left collapses and Right expands the selected item. The event is marked handled so the
        /// tree's own key handling does not also act on it.
        /// </summary>
        private void FolderTree_KeyDown(object sender, KeyEventArgs e)
        {
            FolderItemViewModel windowModel = FolderTree.SelectedItem as FolderItemViewModel;

            if (windowModel != null)
            {
                if (e.Key == Key.Left)
                {
                    windowModel.IsExpanded = false;
                    e.Handled = true;
                }
                else if (e.Key == Key.Right)
                {
                    windowModel.IsExpanded = true;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Both checks throw because the OK button is expected to be disabled whenever there is no
        /// usable selection.
        /// </summary>
        private void OnOkBtn(object sender, RoutedEventArgs e)
        {
            if (SelectedPath == null)
                throw new FrameworkException("Ok button must be disabled");

            if (MediaKindsString == null)
                throw new FrameworkException("Ok button must be disabled");

            // Setting DialogResult on a window that was not opened with ShowDialog throws in WPF,
            // hence the IsModal check.
            if (IsModal)
                DialogResult = true;

            Close();
        }

        public bool IsModal
        {
            get
            {
                // Reads WPF Window's non-public _showingAsDialog field by reflection. When the
                // field is missing, or reading it throws one of the exceptions below, the error is
                // logged and the window is treated as not modal.
                System.Reflection.FieldInfo field = typeof(System.Windows.Window).GetField("_showingAsDialog", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

                if (field == null)
                {
                    Logger.Error("Window field _showingAsDialog is not available, IsModal is returning false");
                    return false;
                }

                Exception exception;

                try
                {
                    return (bool)field.GetValue(this);
                }
                catch (System.Reflection.TargetException te)
                { exception = te; }
                catch (NotSupportedException ne)
                { exception = ne; }
                catch (FieldAccessException fe)
                { exception = fe; }
                catch (ArgumentException ae)
                { exception = ae; }

                Logger.Error("Obtaining value of reflection type failed, ", exception);
                return false;
            }
        }

        private void OnCancelBtn(object sender, RoutedEventArgs e)
        {
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Looks up the view model by the resource key "Browser" and calls OnStop on it before
            // the window closes.
            BrowserViewModel viewModel = FindResource("Browser") as BrowserViewModel;
            if (viewModel != null)
                viewModel.OnStop();

            base.OnClosing(e);
        }

        private void OnNewFolderBtn(object sender, RoutedEventArgs e)
        {
            // The new folder is created under SelectedPath, which for a network drive is
            // NetWorkPath rather than the local path. The dialog's result is not read.
            NewFolderDialog newFolderDialog = new NewFolderDialog(SelectedPath);
            newFolderDialog.Owner = this;
            newFolderDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            newFolderDialog.ShowDialog();
        }

        public INodeFilter Filter
        {
            get
            {
                return filter;
            }
            set
            {
                // The filter is kept here and also handed to the view model.
                filter = value;
                BrowserViewModel viewModel = (BrowserViewModel)layoutRoot.DataContext;
                viewModel.Filter = value;
            }
        }

        /// <summary>
        /// Adds DirectorySeparatorChar unless the path already ends with either separator, so
        /// "C:\Media" becomes "C:\Media\" while "C:\Media/" is left as it is.
        /// </summary>
        private void AppendSeparatorToPath(ref string path)
        {
            if (!path.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture)) &&
                !path.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString(CultureInfo.InvariantCulture)))
            {
                path += System.IO.Path.DirectorySeparatorChar;
            }
        }

        /// <summary>
        /// Turns a path into the Uri of its nearest existing folder, or null when the path is
        /// empty, malformed or has no existing ancestor. For example, "C:\Media\Missing" becomes
        /// "C:\Media\Missing\", and GetDirectoryName then strips that to "C:\Media\Missing" and
        /// then to "C:\Media". If that folder exists, the result is the Uri of "C:\Media\".
        /// </summary>
        private Uri FolderUriFromPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;

            try
            {
                AppendSeparatorToPath(ref path);
                path = System.IO.Path.GetFullPath(path);

                // At a root such as "C:\", GetDirectoryName returns null, which ends the walk.
                while (path != null && !System.IO.Directory.Exists(path))
                    path = System.IO.Path.GetDirectoryName(path);

                if (path == null)
                    return null;
            }
            catch (ArgumentException e)
            {
                Trace.TraceError("The path has a wrong format or is corrupted: " + e.Message);
                return null;
            }
            catch (System.IO.PathTooLongException e)
            {
                Trace.TraceError(e.Message);
                return null;
            }
            catch (System.Security.SecurityException e)
            {
                Trace.TraceError(e.Message);
                return null;
            }
            catch (NotSupportedException)
            {
                Trace.TraceError("Path format is not supported.");
                return null;
            }

            // GetDirectoryName drops the trailing separator, so it is added again before the Uri
            // is built.
            AppendSeparatorToPath(ref path);

            try
            {
                return new Uri(path);
            }
            catch (UriFormatException)
            {
                Trace.TraceError("Uri format is invalid");
                return null;
            }
        }

        public Dictionary<string, IEnumerable<string>> IndexedFolders

        {
            get; set;
        }

        /// <summary>
        /// For a folder on a network drive this returns the model's NetWorkPath, otherwise the
        /// local path. If DriveInfo throws for the path, it falls back to the local path.
        /// </summary>
        public string SelectedPath
        {
            get
            {
                FolderItemViewModel currentTag = FolderTree.SelectedItem as FolderItemViewModel;

                if (currentTag == null || currentTag.DataModel == null || currentTag.DataModel.Uri == null)
                    return null;

                try
                {
                    System.IO.DriveInfo drive = new System.IO.DriveInfo(currentTag.DataModel.Uri.LocalPath);

                    if (drive.DriveType == System.IO.DriveType.Network)
                        return currentTag.DataModel.NetWorkPath;
                    else
                        return currentTag.DataModel.Uri.LocalPath;
                }
                catch(Exception)
                {
                    return currentTag.DataModel.Uri.LocalPath;
                }
            }
            set
            {
                BrowserViewModel viewModel = (BrowserViewModel)layoutRoot.DataContext;
                // A path that cannot be resolved gives a null InitialUri.
                viewModel.InitialUri = FolderUriFromPath(value);
            }
        }

        /// <summary>
        /// Always the Uri's local path, even where SelectedPath returns the network path.
        /// </summary>
        public string LocalPath
        {
            get
            {
                FolderItemViewModel currentTag = FolderTree.SelectedItem as FolderItemViewModel;

                if (currentTag == null || currentTag.DataModel == null || currentTag.DataModel.Uri == null)
                    return null;

                return currentTag.DataModel.Uri.LocalPath;
            }
        }

        string MediaKindsString
        {
            get
            {
                FolderItemViewModel currentTag = FolderTree.SelectedItem as FolderItemViewModel;


                // When the selected item has no MediaType, the result is an empty string, not
                // null.
                if (currentTag.MediaType == null)
                {
                    return string.Empty;
                }

                return currentTag.MediaType.MediaKindsString;
            }
        }

        /// <summary>
        /// Builds a new dictionary on every read from the current tree selection, so it should be
        /// read before the selection changes. Its values can be null when nothing usable is
        /// selected.
        /// </summary>
        public Dictionary<String, String> PickerDialogReturnData
        {
            get
            {
                return new Dictionary<String, String>()
                {
                    { "path", SelectedPath },
                    { "mediatypestring", MediaKindsString },
                    { "localPath", LocalPath }
                };
            }
        }

        public bool IsValidSelection
        {
            get { return (bool)GetValue(IsValidSelectionProperty); }
            set { SetValue(IsValidSelectionProperty, value); }
        }
        /// <summary>
        /// Passes straight through to the view model. Nothing else in this class reads it.
        /// </summary>
        public bool ShowNewFolderButton
        {
            get
            {
                BrowserViewModel viewModel = (BrowserViewModel)layoutRoot.DataContext;
                return viewModel.ShowNewFolderButton;
            }
            set
            {
                BrowserViewModel viewModel = (BrowserViewModel)layoutRoot.DataContext;
                viewModel.ShowNewFolderButton = value;
            }
        }
        /// <summary>
        /// This and the other radio handlers write a flag only when it differs from the button, so
        /// their exchange with UpdateRadioButtonView stops after one step.
        /// </summary>
        private void radioButton_MyVideos_Checked(object sender, RoutedEventArgs e)
        {
            if (((BrowserViewModel)layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsMyVideoScanned == false)
            { 
                ((BrowserViewModel)layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsMyVideoScanned = true;
            }
        }

        private void radioButton_MyVideos_Unchecked(object sender, RoutedEventArgs e)
        {
            if (((BrowserViewModel)layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsMyVideoScanned == true)
            {
                ((BrowserViewModel)layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsMyVideoScanned = false;
            }
        }

        private void radioButton_Movies_Checked(object sender, RoutedEventArgs e)
        {
            if (((BrowserViewModel)layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsMovieScanned == false)
            {
                ((BrowserViewModel)layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsMovieScanned = true;
            }
        }

        private void radioButton_Movies_Unchecked(object sender, RoutedEventArgs e)
        {
            if (((BrowserViewModel)layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsMovieScanned == true)
            {
                ((BrowserViewModel)layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsMovieScanned = false;
            }
        }

        private void radioButton_TVShows_Checked(object sender, RoutedEventArgs e)
        {
            if (((BrowserViewModel)layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsTVShowScanned == false)
            {
                ((BrowserViewModel)layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsTVShowScanned = true;
            }
        }
        private void radioButton_TVShows_Unchecked(object sender, RoutedEventArgs e)
        {
            if (((BrowserViewModel)layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsTVShowScanned == true)
            { 
                ((BrowserViewModel)layoutRoot.DataContext).CurrentSelectedFolder.MediaType.IsTVShowScanned = false;
            }
        }

        /// <summary>
        /// Set only by the constructor and not read anywhere in this class.
        /// </summary>
        public bool IsMovieTVShowSupported
        {
            get;

            private set;
        }
    }
}
