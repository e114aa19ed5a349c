/*
 * Hosts a folder-picking tool window. The constructor hands the tree control to the
 * BrowserViewModel held as the layoutRoot DataContext, and the Filter, SelectedPath setter and
 * ShowNewFolderButton properties forward to that same view model. Each selection change keeps the
 * chosen item scrolled into view and recomputes IsValidSelection from SelectedPath, which reads
 * the selected FolderItemViewModel's Uri as a local path. A path assigned to SelectedPath is
 * turned into a folder Uri by walking up to the nearest existing directory, and that Uri becomes
 * the view model's InitialUri. OK sets DialogResult only when the window is shown modally, and
 * closing stops the Browser resource.
 */
using Ellemex.Framework.Picker.ViewModels;
using Ellemex.Framework.Toolkit;
using Ellemex.Framework.Toolkit.TreeProvider;
using Ellemex.Framework.UXLibrary.Controls;

using System;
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
    public partial class TreePicker : ToolWindow
    {
        /// <summary>
        /// Kept so the Filter getter can return what was last assigned; the setter also pushes the
        /// value to the view model.
        /// </summary>
        private INodeFilter filter;

        /// <summary>
        /// Whether the tree holds a usable folder; as a bool dependency property it is false until
        /// the first selection change sets it.
        /// </summary>
        public static readonly DependencyProperty IsValidSelectionProperty =
            DependencyProperty.Register("IsValidSelection", typeof(bool), typeof(TreePicker));

        public TreePicker()
        {
            // Must run first: layoutRoot and FolderTree are created by the XAML and are null
            // before this call.
            InitializeComponent();

            this.Title = "Select folder";

            //Hookup up our tree picker control
            var browser = (BrowserViewModel)this.layoutRoot.DataContext;
            // Every later member that casts this DataContext relies on it being a
            // BrowserViewModel; the cast throws otherwise.
            browser.FolderTree = this.FolderTree;

            FolderTree.Focus();
        }

        #region  Event handlers

        void FolderTree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FolderTree.ScrollIntoView(FolderTree.SelectedItem);
            // A selected item without a Uri, or an item that is not a FolderItemViewModel, gives a
            // null SelectedPath and so an invalid selection.
            IsValidSelection = SelectedPath != null;
        }

        private void fileSystemTree_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var folder = FolderTree.SelectedItem as FolderItemViewModel;
            if (folder != null)
            {
                // The toggle happens only when the pointer is over the selected item's container,
                // so a double click elsewhere in the tree leaves the selection's expansion alone.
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
                // Left collapses and Right expands; both mark the key handled so the tree's
                // default handling doesn't also act, and other keys pass through.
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
            // Opens at the current SelectedPath, which is null when nothing valid is selected. The
            // dialog is owned by this window and centred on it.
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
            // becomes 'C:\a\' and 'C:/a/' is left as it is.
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
                // Walks up until an existing directory is found. For a missing 'C:\a\b\', the
                // first GetDirectoryName drops only the empty last segment, giving 'C:\a\b'. The
                // next call gives 'C:\a', which exists and ends the loop. Above the root,
                // GetDirectoryName returns null and no Uri is made.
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
            // The separator is added again because GetDirectoryName strips it, giving 'C:\a\' so
            // that the Uri names a folder.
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

        #endregion  dependency properties

        public string SelectedPath
        {
            get
            {
                var folder = FolderTree.SelectedItem as FolderItemViewModel;

                // Null unless the selection is a FolderItemViewModel whose DataModel has a Uri.
                return folder != null && folder.DataModel != null && folder.DataModel.Uri != null ? folder.DataModel.Uri.LocalPath : null;
            }
            set
            {
                var browser = (BrowserViewModel)this.layoutRoot.DataContext;
                // Only seeds the view model's starting location. The getter reflects the tree's
                // selection, so reading right after setting need not return the value that was
                // set.
                browser.InitialUri = FolderUriFromPath(value);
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
    }
}
