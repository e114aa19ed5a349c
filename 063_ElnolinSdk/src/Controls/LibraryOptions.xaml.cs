/*
 * Hosts the folder list of the library options, adds, removes and restores watched folders, and
 * passes every change to the view model held in DataContext. Both ways of adding a folder, the Add
 * button and the scan wizard command, first run a license limit check inside a session wrapper,
 * and go on only when that check does not report a limit. The Add button opens a browse dialog
 * seeded with the last chosen folder and with the paths and media kinds already indexed. The
 * wizard hands back path and media kind pairs, and each one becomes a separate TryAddFolder call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Library;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using Key = System.Windows.Input.Key;

namespace Elnolin.Sdk.Controls
{
    public partial class LibraryOptions : UserControl
    {
        /// <summary>
        /// Folder path from the last browse dialog result, passed back to the dialog as its
        /// starting folder on the next Add click.
        /// </summary>
        private string lastSelectedFolder;

        public LibraryOptions()
        {
            InitializeComponent();
            // The view model is activated on Loaded and not in the constructor, because
            // DataContext is usually not yet set while InitializeComponent runs.
            Loaded += self_Loaded;
        }

        /// <summary>
        /// Hard cast: a DataContext of any other type throws InvalidCastException here, and a null
        /// DataContext gives null.
        /// </summary>
        private LibraryOptionsViewModelBase ViewModel => (LibraryOptionsViewModelBase)DataContext;

        void self_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.OnActive();
        }
        void folderListBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete removes the selected folder; other keys fall through to the list box's
            // default handling.
            if (e.Key == Key.Delete)
            {
                var selectedItem = folderListBox.SelectedItem as IndexedFolderViewModel;
                if (selectedItem != null)
                {
                    ViewModel.RemoveFolder(selectedItem);
                }
                // The key is marked handled even when nothing is selected, so Delete never reaches
                // other handlers.
                e.Handled = true;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        Dictionary<string, IEnumerable<string>> GetIndexedFolderPathAndMediaKindString()
        {
            var folderPathVsMediaKinds = new Dictionary<string, IEnumerable<string>>();

            try
            {
                // Dictionary.Add throws on a duplicate folder path; the catch below traces it and
                // the entries added before that point are still returned.
                foreach (var g in (DataContext as LibraryOptionsViewModelBase).WatchedFolders)
                {
                    folderPathVsMediaKinds.Add(g.IndexedFolder.FolderPath, g.IndexedFolder.ScannedMediaKindsStrings);
                }
            }
            catch(Exception exc)
            {
                MHStackTrace.Instance.Trace(exc);
            }

            return folderPathVsMediaKinds;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        void addButton_Click(object sender, RoutedEventArgs e)
        {
            // Starts as false, so a timeout in the check below leaves the add allowed.
            var isLimited = false;
            try 
            { 
                using (var session = AdvertisingSessionWrapper.Create())
                {
                    session.PrepareOnRetry(null).Monitor(() =>
                    {
                         // The flag is set from the negation of GetLimitation's result.
                         isLimited = !LicenseHelper.GetLimitation(Ellemex.License.LicenseLimitationId.MaxLimitation558, Ellemex.License.GetLimitation_Flag.GetLimitation_Flag_GetCount);
                    });                     
                }
            }
            catch (TimeoutException exception)
            {
                System.Diagnostics.Trace.TraceWarning("Timeout in AdvertisingSessionWrapper: {0}", exception.ToString());
            }
            if (!isLimited)
            {
                try
                {
                    var dict = OptionDialog.BrowseForAddFolder(lastSelectedFolder, GetIndexedFolderPathAndMediaKindString(), ViewModel.DefaultOptionMediaType);
                    // A null result ends the click with nothing added.
                    if (dict == null)
                    {
                        return;
                    }
                    var folderPath = string.Empty;
                    // With no "path" key, TryGetValue sets folderPath to null, and
                    // lastSelectedFolder becomes null with it.
                    dict.TryGetValue("path", out folderPath);
                    lastSelectedFolder = folderPath;
                    ViewModel.TryAddFolder(dict);
                }
                catch (Exception exception)
                {
                    MHStackTrace.Instance.Trace(exception);
                }
            }          
        }

        void restoreRemovedButton_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.RestoreRemoved();
        }

        public bool CanRestoreRemoved => ViewModel.CanRestoreRemoved;
        /// <summary>
        /// A new command object is built each time the property is read; CanExecute is false while
        /// the wizard is running.
        /// </summary>
        public ICommand StartWizardCommand => new GenericCommand
        {
            CanExecuteCallback = (item) => !FolderScanWizard.Instance.IsRunning,
            ExecuteCallback = (item) =>
            {
                var isLimited = false;
                try
                {
                    using (var session = AdvertisingSessionWrapper.Create())
                    {
                        session.PrepareOnRetry(null).Monitor(() =>
                        {
                            isLimited = !LicenseHelper.GetLimitation(Ellemex.License.LicenseLimitationId.MaxLimitation558, Ellemex.License.GetLimitation_Flag.GetLimitation_Flag_GetCount);
                        });
                    }
                }
                catch (TimeoutException exc)
                {
                    System.Diagnostics.Trace.TraceWarning("Timeout in AdvertisingSessionWrapper: {0}", exc.ToString());
                }
                if (!isLimited)
                { 
                    FolderScanWizard.Instance.Launch(delegate(IEnumerable<KeyValuePair<string, string>> folders)
                    {
                        // The folders are added through this control's dispatcher, queued instead
                        // of run inside the wizard callback.
                        this.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            foreach (var folderMediaKind in folders)
                            {
                                var path = folderMediaKind.Key;
                                var mediaKindsString = folderMediaKind.Value;
                                // Pairs with a null or empty path are skipped.
                                if (!string.IsNullOrEmpty(path))
                                {
                                    // round up root folder path
                                    if ((path.Length == 2) && path[1] == ':')
                                    {
                                        // For example "D:" becomes "D:\", while "D:\Music" has
                                        // more than two characters and stays as it is.
                                        path += @"\";
                                    }
                                    // Built with the same "path" key that addButton_Click reads
                                    // from the dialog result, and then passed to TryAddFolder.
                                    var dictionary = new Dictionary<string, string>();
                                    dictionary.Add("path", path);
                                    dictionary.Add("mediatypestring", mediaKindsString); 
                                    ViewModel.TryAddFolder(dictionary);
                                }
                            }
                        }));
                    });
                }
            }
        };

        public ICommand DeleteCommand => ViewModel.DeleteCommand;
        public ICommand MoreCommand => ViewModel.MoreCommand;
    }    
}
