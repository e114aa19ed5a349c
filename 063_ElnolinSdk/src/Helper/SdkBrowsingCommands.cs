/*
 * Builds WPF commands for the selected media items of an ISelectionProvider, plus the checks that
 * decide when those commands are enabled. Each Create... method returns a BrowsingCommand (or a
 * GenericCommand) whose CanExecuteCallback is one of the Any/All predicates or an inline lambda,
 * and whose ExecuteCallback calls the matching action. The actions remove items from the local
 * library, delete files, open Explorer folders, or pass files to external Ellemex tools through
 * SolutionExplorerHelper. Every selection read goes through GetSelectedItems or
 * SelectionProvider.SelectedItems. Static state shared by every command is limited to the lazily
 * resolved main view model and the folder the open-file dialog last used.
 */
namespace Elnolin.Sdk.Helper
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using System.Xml.Linq;
    using global::DeleteLib;
    using global::Ellemex.Framework.MediaLibrary;
    using global::Ellemex.Framework.MediaLibrary.FolderManagement;
    using global::Ellemex.Framework.MediaLibrary.Helper;
    using global::Ellemex.Framework.MediaLibrary.Query;
    using global::Ellemex.Framework.SmmContracts.MediaLibrary;
    using global::Ellemex.Framework.SmmContracts.PreviewTasks;
    using global::Ellemex.FileScannerLib;
    using global::Ellemex.Library;
    using global::Ellemex.Library.Extensions;
    using global::Ellemex.License;
    using global::Ellemex.MediaLibrary;
    using global::Ellemex.MediaLibrary.QueryEngines;
    using global::EllemexPlaylist.Interop;
    using Dialogs;
    using Helper;
    using Resources;
    using ViewModels;
    using Resource = Resources.Strings;

    /// <summary>
    /// Stateless apart from its two static fields, so any command built here can be created and run
    /// from any view model that exposes a selection.
    /// </summary>
    public static class SdkBrowsingCommands
    {

        /// <summary>
        /// The export is fetched from the composition container when the class is first used, but
        /// the view model itself is only created when Value is first read through MainView.
        /// </summary>
        private static readonly Lazy<IMainViewModel> LazyMainViewModel = CompositionHelper.Default.Container.GetExport<IMainViewModel>();

        /// <summary>
        /// Static, so every command from OpenFileDialogCommand shares one remembered folder; it
        /// stays null until the first dialog fills it.
        /// </summary>
        private static string lastOpenFileDialogPath;

        /// <summary>
        /// Gets the main view model.
        /// </summary>
        /// <value>The main view.</value>
        private static IMainViewModel MainView
        {
            get
            {
                // The first access here creates the exported instance, and later calls return that
                // same object.
                return LazyMainViewModel.Value;
            }
        }

        /// <summary>
        /// Removes items from library.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public static void RemoveFromLibrary(ISelectionProvider viewModel)
        {
            // A null provider exits before anything else, including the LiveGuide call at the end,
            // which otherwise runs even when nothing is selected.
            if (viewModel == null)
            {
                return;
            }

            // OfType is deferred, so Any() and the later foreach inside the library delegate each
            // enumerate the selection source again, at the time they run rather than now.
            var selected = GetSelectedItems(viewModel).OfType<LibraryItemViewModel>();

            if (selected.Any())
            {
                // All IsRemoved writes and the Save happen inside the delegate given to the local
                // library's BeginInvoke, not on the caller's stack.
                MediaLibraries.LocalLibrary.BeginInvoke(
                    mediaLibrary =>
                        {
                            foreach (var item in selected)
                            {
                                // An item whose IsRemoved setter throws InvalidOperationException
                                // is skipped, and the loop keeps marking the remaining items.
                                try
                                {
                                    item.FileEntity.IsRemoved = true;
                                }
                                catch (InvalidOperationException)
                                {
                                }
                            }

                            // Save is called once after the whole loop, not once per item, so a
                            // single save covers the whole batch.
                            mediaLibrary.Save(true);
                        });
            }

            // Runs after the removal has been queued, and also when the selection held no
            // LibraryItemViewModel.
            var contextScreen = LiveGuideHelper.GetContextScreen();
            LiveGuideHelper.Instance.Select(2, 6, 22, 0, (int)contextScreen, 0);
        }

        /// <summary>
        /// Also removes items from library, but this is a bit more messy.
        /// </summary>
        /// <param name="viewModel">The item selections.</param>
        /// <param name="prepare">The prepare action.</param>
        /// <param name="finalize">The finalize action.</param>
        public static void RemoveFromLibrary(ISelectionProvider viewModel, Action prepare, Action<IEnumerable<IUIMediaItem>> finalize)
        {
            // Wraps the removal in optional callbacks, and only calls them when the selection
            // holds at least one IUIMediaItem.
            if (viewModel == null)
            {
                return;
            }

            // Filtered to IUIMediaItem for the callbacks, while the inner removal only acts on
            // LibraryItemViewModel items, so other item types reach finalize without being
            // removed.
            var items = GetSelectedItems(viewModel).OfType<IUIMediaItem>();

            if (items.IsNullOrEmpty())
            {
                return;
            }

            if (prepare != null)
            {
                prepare();
            }

            // This overload re-reads the selection itself rather than using items, and any removal
            // it queues through BeginInvoke may not have run yet when finalize is called just
            // after.
            RemoveFromLibrary(viewModel);

            if (finalize != null)
            {
                // finalize receives the same deferred query, so enumerating it re-reads the
                // selection at that moment.
                finalize(items);
            }
        }

        /// <summary>
        /// Creates the remove from library command.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <returns>The command</returns>
        public static ICommand CreateRemoveFromLibraryCommand(ISelectionProvider viewModel)
        {
            // Enablement comes from AnyItemsFitForRemoveFromLibrary, which only checks that some
            // IUIMediaItem is selected; the command parameter is ignored on execute.
            return new BrowsingCommand(viewModel)
            { 
                CanExecuteCallback = AnyItemsFitForRemoveFromLibrary,
                ExecuteCallback = _ => RemoveFromLibrary(viewModel)
            };
        }

        /// <summary>
        /// Creates the remove from library command.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="prepare">The prepare action.</param>
        /// <param name="finalize">The finalize action.</param>
        /// <returns>The command</returns>
        public static ICommand CreateRemoveFromLibraryCommand(ISelectionProvider viewModel, Action prepare, Action<IEnumerable<IUIMediaItem>> finalize)
        {
            // Same enablement as the single-argument form, but execution runs prepare and finalize
            // around the removal.
            return new BrowsingCommand(viewModel)
            { 
                CanExecuteCallback = AnyItemsFitForRemoveFromLibrary,
                ExecuteCallback = _ => RemoveFromLibrary(viewModel, prepare, finalize)
            };
        }

        /// <summary>
        /// Deletes the item from the overall collection.
        /// </summary>
        /// <param name="viewModel">The selection provider.</param>
        /// <param name="prepare">The prepare actions.</param>
        /// <param name="toRecycle">If set to true, the files will be sent to recycle bin.</param>
        public static void DeleteItems(ISelectionProvider viewModel, Action prepare, bool toRecycle)
        {
            // Passes a null finalize, so nothing runs after the delete.
            DeleteItems(viewModel, prepare, null, toRecycle);
        }

        /// <summary>
        /// Deletes the item from the overall collection.
        /// </summary>
        /// <param name="viewModel">The selection provider.</param>
        /// <param name="prepare">The prepare actions.</param>
        /// <param name="finalize">The finalize actions.</param>
        /// <param name="toRecycle">If set to true, the files will be sent to recycle bin.</param>
        public static void DeleteItems(ISelectionProvider viewModel, Action prepare, Action<IEnumerable<IUIMediaItem>> finalize, bool toRecycle)
        {
            // Only a null provider skips the LiveGuide call below; an empty selection still
            // reaches it and returns afterwards.
            if (viewModel == null)
            {
                return;
            }

            // Recorded before the emptiness check, so it fires even when no item gets deleted.
            var contextScreen = LiveGuideHelper.GetContextScreen();
            LiveGuideHelper.Instance.Select(2, 6, 23, 0, (int)contextScreen, 0);

            var items = GetSelectedItems(viewModel).OfType<IUIMediaItem>();

            if (items.IsNullOrEmpty())
            {
                return;
            }

            if (prepare != null)
            {
                prepare();
            }

            // finalize runs only when DeleteHelperBase reports true; when it returns false,
            // prepare has already run but finalize does not.
            if (DeleteHelperBase.Instance.DeleteItems(items, toRecycle))
            {
                if (finalize != null)
                {
                    finalize(items);
                }
            }
        }

        /// <summary>
        /// Creates the delete item command.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="prepare">The prepare callback.</param>
        /// <param name="finalize">The finalize callback.</param>
        /// <param name="toRecycle">if set to <c>true</c> [to recycle].</param>
        /// <returns>The command.</returns>
        public static ICommand CreateDeleteItemCommand(ISelectionProvider viewModel, Action prepare, Action<IEnumerable<IUIMediaItem>> finalize, bool toRecycle)
        {
            // Enabled through AnyItemsFitForDelete, which turns false while RecycleBin.IsRecycling
            // is set.
            return new BrowsingCommand(viewModel)
            { 
                CanExecuteCallback = AnyItemsFitForDelete,
                ExecuteCallback = _ => DeleteItems(viewModel, prepare, finalize, toRecycle)
            };
        }

        /// <summary>
        /// Creates the delete item command.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="prepare">The prepare callback.</param>
        /// <param name="toRecycle">if set to <c>true</c> [to recycle].</param>
        /// <returns>The command.</returns>
        public static ICommand CreateDeleteItemCommand(ISelectionProvider viewModel, Action prepare, bool toRecycle)
        {
            // Convenience overload with no finalize callback.
            return CreateDeleteItemCommand(viewModel, prepare, null, toRecycle);
        }

        /// <summary>
        /// Creates the delete item command.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="toRecycle">if set to <c>true</c> [to recycle].</param>
        /// <returns>The command.</returns>
        public static ICommand CreateDeleteItemCommand(ISelectionProvider viewModel, bool toRecycle)
        {
            // Convenience overload with neither prepare nor finalize.
            return CreateDeleteItemCommand(viewModel, null, null, toRecycle);
        }

        /// <summary>
        /// Creates the open in windows explorer command.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="prepare">The prepare callback.</param>
        /// <returns>
        /// The command
        /// </returns>
        public static ICommand CreateOpenInWindowsExplorerCommand(ISelectionProvider viewModel, Action prepare)
        {
            // CanExecute has a side effect: it updates MainView.IsOpenInWindowsExplorerVisible
            // every time WPF re-queries it, apart from the case where SelectedItems is null.
            return new BrowsingCommand(viewModel)
            { 
                CanExecuteCallback = (a) =>
                    {
                        if (viewModel.SelectedItems != null)
                        {
                            // The menu entry is visible only while the selection count is at most
                            // ShowWindowsExplorerCount, e.g. a limit of 5 with 6 items selected
                            // hides it, though CanExecute can still return true.
                            MainView.IsOpenInWindowsExplorerVisible = viewModel.SelectedItems.OfType<object>().Count() <= MainView.ShowWindowsExplorerCount;
                            // Enabled when any selected item is in the library and is either
                            // online or a LibraryItemViewModel marked OneDrive-offline.
                            return viewModel.SelectedItems.OfType<IMediaItem>().Any((item) => item.IsInLibrary && (!item.IsFileOffline || ((item as LibraryItemViewModel) != null && (item as LibraryItemViewModel).IsOneDriveFileOffline)));
                        }

                        return false;
                    },
                ExecuteCallback = (a) =>
                {
                    if (prepare != null)
                    {
                        prepare();
                    }

                    // Execution is stricter than CanExecute: items must also be
                    // LibraryItemViewModel, have a Uri and be a local file, and each yields the
                    // folder that holds the file.
                    var opened = from item in viewModel.SelectedItems.OfType<LibraryItemViewModel>()
                                 where item != null
                                    && item.Uri != null
                                    && ((!item.IsFileOffline || item.IsOneDriveFileOffline) && item.IsLocalFile)
                                 select new
                                    {
                                        ITEM = item,
                                        PATH = new FileInfo(item.Uri.LocalPath).DirectoryName
                                    };

                    // Collects folders already opened so each folder opens once, compared with the
                    // default case-sensitive string equality.
                    IList<string> directoryNames = new List<string>();

                    foreach (var item in opened)
                    {
                        // Only the first item met in each folder calls OpenInWindowsExplorer;
                        // later items from that folder are skipped.
                        if (!directoryNames.Contains(item.PATH))
                        {
                            directoryNames.Add(item.PATH);
                            item.ITEM.OpenInWindowsExplorer();
                        }

                        // Checked after every item. With a limit of 2 and items in folders A, A,
                        // B, C, it opens A and then B, and returns before C.
                        if (directoryNames.Count >= MainView.OpenWindowsExplorerCount)
                        {
                            return;
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Creates the open in windows explorer command.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <returns> The command</returns>
        public static ICommand CreateOpenInWindowsExplorerCommand(ISelectionProvider viewModel)
        {
            // Same command with no prepare callback.
            return CreateOpenInWindowsExplorerCommand(viewModel, null);
        }

        /// <summary>
        /// Stores xml and launch recode with declared parameters.
        /// </summary>
        /// <param name="files">The files.</param>
        private static void StoreXMLAndLaunchRecode(XElement files)
        {
            // A new GUID in the file name gives every call its own file in the temp folder, so
            // repeated launches never overwrite each other's list.
            string xmlPath = Path.Combine(Path.GetTempPath(), "Kwik2RecodeProject" + "_" + System.Guid.NewGuid() + ".xml");
            XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";
            // Wraps the caller's Files element in a RecodeFiles root that declares the xsi
            // namespace and carries a schema-location attribute from it.
            var root = new XElement("RecodeFiles", new XAttribute(XNamespace.Xmlns + "xsi", xsi), new XAttribute(xsi + "noNamespaceSchemaLocation", ""), files);
            // Written to disk before the launch because the launch only receives the file path,
            // given after the /importmedialist switch.
            root.Save(xmlPath);

            // On a failed launch the user gets a message and the temp file is deleted. On success
            // the file stays in the temp folder.
            if (!SolutionExplorerHelper.LaunchEllemexRecode(new string[] { "/importmedialist", xmlPath }))
            {
                UXMessageBox.Show(Resource.IDS_ELLEMEX_RECODE_NOT_OPENED);
                FileOperations.Delete(xmlPath);
            }
        }

        /// <summary>
        /// Launches the ellemex recode for ripping.
        /// </summary>
        /// <param name="path">The path.</param>
        public static void LaunchRecodeForRipping(string path)
        {
            LiveGuideHelper.Instance.Select(6, 1, 0, 0, 3, 0, "NR");


            Uri uriPath = new Uri(path);
            XElement filesToConvert = new XElement("Files");
            filesToConvert.Add(
                new XElement("File",
                    new XAttribute("Path", uriPath)
                )
            );

            // A single File entry, so Recode is launched with one file.
            StoreXMLAndLaunchRecode(filesToConvert);
        }

        /// <summary>
        /// Creates the open in recode command.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <returns>
        /// The command
        /// </returns>
        public static ICommand CreateOpenInRecodeCommand(ISelectionProvider viewModel)
        {
            // Enabled only when Recode is installed and some selected item is a playable video or
            // audio file, with OneDrive-offline items allowed.
            return new BrowsingCommand(viewModel)
            {
                CanExecuteCallback = (a) => SolutionExplorerHelper.IsEllemexRecodeInstalled() && (AnyItemFitForVideoPlayback(viewModel, true) || AnyItemFitForMusicPlayback(viewModel, true)),
                ExecuteCallback = (a) =>
                    {
                        var contextScreen = LiveGuideHelper.GetContextScreen();
                        LiveGuideHelper.Instance.Select(2, 7, 0, 0, (int)contextScreen, 0, "NR");


                        // Set inside the loop but shown only once afterwards, so several
                        // unreachable OneDrive items give one message.
                        bool showOneDriveNotSupported = false;

                        // Sampled once before the loop, so every item in this run sees the same
                        // client state.
                        bool isOneDriveRunning = OneDriveHelper.IsOneDriveClientRunning();
                        
                        // Selected items that pass the filter each add a File element holding
                        // their Uri.
                        XElement filesToConvert = new XElement("Files");
                        // Re-applies the CanExecute conditions per item: valid for playing with
                        // OneDrive allowed, and of kind Video or Audio.
                        foreach (IUIMediaItem item in GetSelectedItems(viewModel).OfType<IUIMediaItem>().Where(tmpItem => (tmpItem.IsValidForPlaying(true) && (MediaKind.Video == tmpItem.MediaKind || MediaKind.Audio == tmpItem.MediaKind))))
                        {
                            var tmp = item as LibraryItemViewModel;
                            // OneDrive-offline items are added only while the OneDrive client
                            // runs; otherwise they are skipped and the message flag is set.
                            if (tmp != null && tmp.IsOneDriveFileOffline)
                            {
                                if (isOneDriveRunning)
                                {
                                    filesToConvert.Add(
                                        new XElement("File",
                                            new XAttribute("Path", item.Uri)
                                            )
                                        );
                                }
                                else
                                {
                                    showOneDriveNotSupported = true;
                                }
                            }
                            else
                            {
                                filesToConvert.Add(
                                    new XElement("File",
                                        new XAttribute("Path", item.Uri)
                                    )
                                );
                            }
                        }

                        // The message comes before the launch. For example, a local video plus a
                        // OneDrive-offline song with the client stopped shows the message and then
                        // launches Recode with one file.
                        if (showOneDriveNotSupported)
                        {
                            Elnolin.Sdk.Dialogs.UXMessageBox.Show(Elnolin.Sdk.Resources.Strings.IDS_ONEDRIVE_CLIENT_NOT_RUNNING);
                        }

                        // When every item was filtered out, no XML file is written and Recode is
                        // not started.
                        if (filesToConvert.HasElements)
                        {
                            StoreXMLAndLaunchRecode(filesToConvert);
                        }
                    }
            };
        }

        /// <summary>
        /// Creates the open in ellemex media home command.
        /// </summary>
        /// <param name="viewModel">The item selections.</param>
        /// <returns>
        /// The command
        /// </returns>
        public static ICommand CreateOpenInMediaHomeCommand(ISelectionProvider viewModel)
        {
            // Enabled whenever Media Home is installed, whatever is selected; execution then
            // filters the items.
            return new BrowsingCommand(viewModel)
            {
                CanExecuteCallback = (a) => SolutionExplorerHelper.IsEllemexMediaHomeInstalled(),
                ExecuteCallback = (a) =>
                    {
                        // Same OneDrive handling as the Recode command, but items are passed as
                        // local file paths and no media-kind filter is applied.
                        bool showOneDriveNotSupported = false;

                        bool isOneDriveRunning = OneDriveHelper.IsOneDriveClientRunning();

                        var filesToConvert = new List<string>();
                        // Any item valid for playing counts here, so photos, audio and video are
                        // all sent.
                        foreach (IUIMediaItem item in GetSelectedItems(viewModel).OfType<IUIMediaItem>().Where(tmpItem => (tmpItem.IsValidForPlaying(true))))
                        {
                            var tmp = item as LibraryItemViewModel;
                            // A OneDrive-offline LibraryItemViewModel is passed on only while the
                            // client runs; otherwise the message flag is set and the item is left
                            // out.
                            if ((tmp != null) && tmp.IsOneDriveFileOffline)
                            {
                                if (isOneDriveRunning)
                                {
                                    filesToConvert.Add(item.Uri.LocalPath);
                                }
                                else
                                {
                                    showOneDriveNotSupported = true;
                                }
                            }
                            else
                            {
                                filesToConvert.Add(item.Uri.LocalPath);
                            }
                        }
                        // Shown at most once per run, before any launch.
                        if (showOneDriveNotSupported)
                        {
                            UXMessageBox.Show(Resource.IDS_ONEDRIVE_CLIENT_NOT_RUNNING);
                        }

                        // Media Home is started only when at least one path survived the filter.
                        if (filesToConvert.Any())
                        {
                            SolutionExplorerHelper.LaunchEllemexMediaHome(filesToConvert);
                        }
                    }
            };
        }

        /// <summary>
        /// Opens the file(s) in duplicate manager.
        /// </summary>
        /// <param name="viewModel">The item selections.</param>
        /// <returns>The command through external tool.</returns>
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "i")]
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "InDuplicate")]
        public static ICommand CreateOpenInDuplicateManager(ISelectionProvider viewModel)
        {
            // Enablement is always true, so the license and install checks happen only when the
            // command runs.
            return new BrowsingCommand(viewModel)
            {
                CanExecuteCallback = (a) =>
                    {
                        return true;
                    },
                ExecuteCallback = (a) =>
                {
                    var contextScreen = LiveGuideHelper.GetContextScreen();
                    LiveGuideHelper.Instance.Select(
                        2, 
                        7, 
                        0, 
                        0,
                        (int)contextScreen, 
                        0,
                        "NDM"); // NDM = open in Ellemex Duplicate Manager

                    // Stays false unless the license query inside Monitor completes and grants it.
                    bool isAllowed = false;
                    // A TimeoutException from the session is traced and swallowed, leaving
                    // isAllowed false, so the command ends silently; other exceptions propagate.
                    try
                    {
                        // The using block disposes the session even when Monitor throws.
                        using (AdvertisingSessionWrapper session = global::Ellemex.Library.AdvertisingSessionWrapper.Create())
                        {
                            session.PrepareOnRetry(null).Monitor(
                                () =>
                                    {
                                        isAllowed = LicenseHelper.GetLimitation(
                                            LicenseLimitationId.ID_ELNOLIN_NOT_VISIBLE_FS_DUPLICATE, 
                                            GetLimitation_Flag.LogLicensingMessage);
                                    });
                        }
                    }
                    catch (TimeoutException e)
                    {
                        Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(e);
                    }

                    // A denied or timed-out license check returns before any install check or
                    // dialog.
                    if (!isAllowed)
                    {
                        return;
                    }

                    // A missing Duplicate Manager ends the run with the reinstall message, before
                    // the warning dialog.
                    if (!SolutionExplorerHelper.IsEllemexDuplicateManagerInstalled())
                    {
                        UXMessageBox.Show(Elnolin.Sdk.Resources.Strings.IDS_REINSTALL_DUPLICATE);
                        return;
                    }

                    // check the flag whether the warning dialog needs to be shown
                    if (!Elnolin.Sdk.Properties.Settings.Default.NeverShowOpenDupWarning)
                    {
                        // The dialog reads and writes NeverShowOpenDupWarning; writing also calls
                        // Settings.Save, so ticking the box persists at once.
                        var dialog = new NeverShowAgain(
                            () => Elnolin.Sdk.Properties.Settings.Default.NeverShowOpenDupWarning,
                            value =>
                                {
                                    Elnolin.Sdk.Properties.Settings.Default.NeverShowOpenDupWarning = value;
                                    Elnolin.Sdk.Properties.Settings.Default.Save();
                                }
                        );
                        var message = Elnolin.Sdk.Resources.Strings.IDS_OPEN_DUPLICATE;
                        // Only a No answer aborts; any other result continues to the launch.
                        if (UXMessageBox.Show(dialog, message, MessageBoxButton.YesNo) == MessageBoxResult.No)
                        {
                            return;
                        }
                    }

                    // Get the paths for duplicate manager
                    var arguments = new List<string>();

                    // arguments is read right after Invoke returns, so the launch depends on
                    // Invoke having run this delegate by then.
                    MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
                        {
                            // Collects the folder path of every indexed folder whose scanned media
                            // kinds include Photo.
                            arguments = (from i in mediaLibrary.IndexedFolders
                                        where i.ScannedMediaKinds.Contains(MediaKind.Photo)
                                        select i.FolderPath).ToList();
                        }, System.Windows.Threading.DispatcherPriority.Normal);

                    // With no photo folders indexed, nothing launches and no message is shown.
                    if (arguments.Any())
                    {
                        // Trailing backslashes are trimmed, e.g. D:\Photos\ becomes D:\Photos and
                        // E:\ becomes E:.
                        List<string> arg = (from item in arguments
                                            select item.TrimEnd('\\')).ToList();
                        
                        // The application title is appended as the last argument, after all folder
                        // paths.
                        arg.Add(Elnolin.Sdk.Resources.Strings.IDS_APP_TITLE);

                        // A false return from the launcher shows the same reinstall message as the
                        // install check.
                        if (!SolutionExplorerHelper.LaunchEllemexDuplicateManagerPhoto(arg.ToArray()))
                        {
                            UXMessageBox.Show(Elnolin.Sdk.Resources.Strings.IDS_REINSTALL_DUPLICATE);
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Opens the file(s) in vision simple ui.
        /// </summary>
        /// <param name="viewModel">The item selections.</param>
        /// <returns>The command through external tool.</returns>
        public static ICommand CreateOpenInVisionCommandSimple(ISelectionProvider viewModel)
        {
            // Enabled when any of the listed Ellemex Video or Recode products is installed and the
            // selection holds a playable video, with OneDrive-offline files allowed.
            return new BrowsingCommand(viewModel)
            {
                CanExecuteCallback = (a) => (SolutionExplorerHelper.IsEllemexVideo2018Installed() || SolutionExplorerHelper.IsEllemexVideo2019Installed() || SolutionExplorerHelper.IsEllemexRecode2020Installed() || SolutionExplorerHelper.IsEllemexRecode2021Installed() || SolutionExplorerHelper.IsEllemexRecode2022Installed() || SolutionExplorerHelper.IsEllemexRecode2023Installed() || SolutionExplorerHelper.IsEllemexRecode2024Installed() || SolutionExplorerHelper.IsEllemexRecode2025Installed() || SolutionExplorerHelper.IsEllemexRecode2026Installed() || SolutionExplorerHelper.IsEllemexRecode2027Installed() || SolutionExplorerHelper.IsEllemexRecode2028Installed()) && AnyItemFitForVideoPlayback(viewModel, true),
                ExecuteCallback = (a) =>
                    {
                        // Set as a side effect inside the query's where clause, so it is only
                        // meaningful after ToList has run the query.
                        bool dialog = false;

                        // Read once, before the query runs, and used for every item.
                        bool isOneDriveClientRunning = OneDriveHelper.IsOneDriveClientRunning();
                        // For a OneDrive-offline item with the client stopped, (dialog = true) ?
                        // false : false sets the flag and rejects the item. Any other item must be
                        // valid for playing. Because the Video test comes after, such an item of
                        // any kind still sets the flag.
                        var filesToConvert = 
                            (
                                from item in (GetSelectedItems(viewModel).OfType<IUIMediaItem>())
                                where ((((item as LibraryItemViewModel) != null) && (item as LibraryItemViewModel).IsOneDriveFileOffline) && !isOneDriveClientRunning ? ((dialog = true) ? false : false) : item.IsValidForPlaying(true)) && (MediaKind.Video == item.MediaKind)
                                select item.Uri.LocalPath
                            ).ToList();
                        // Shown after ToList, so it appears once however many items were rejected.
                        if (dialog)
                        {
                            UXMessageBox.Show(Elnolin.Sdk.Resources.Strings.IDS_ONEDRIVE_CLIENT_NOT_RUNNING);
                        }
                        // Short-circuit evaluation tries the launchers in order 2028, 2027, 2026,
                        // 2025, 2024, 2023, 2020, 2022, 2021, 2019 and stops at the first that
                        // returns true. Nothing is tried when the list is empty.
                        if (filesToConvert.Any() && (((!SolutionExplorerHelper.LaunchEllemexVideo2028(filesToConvert) && !SolutionExplorerHelper.LaunchEllemexVideo2027(filesToConvert)) && (!SolutionExplorerHelper.LaunchEllemexVideo2026(filesToConvert) && !SolutionExplorerHelper.LaunchEllemexVideo2025(filesToConvert)) && (!SolutionExplorerHelper.LaunchEllemexVideo2024(filesToConvert) && !SolutionExplorerHelper.LaunchEllemexVideo2023(filesToConvert))) && ((!SolutionExplorerHelper.LaunchEllemexVideo2020(filesToConvert) && !SolutionExplorerHelper.LaunchEllemexVideo2022(filesToConvert)) && (!SolutionExplorerHelper.LaunchEllemexVideo2021(filesToConvert) && !SolutionExplorerHelper.LaunchEllemexVideo2019(filesToConvert)))))
                        {
                            // Reached only when all ten launchers above returned false; its own
                            // result is ignored.
                            SolutionExplorerHelper.LaunchEllemexVideo2018(filesToConvert);
                        }
                    }
            };
        }

        /// <summary>
        /// Gets the valid items.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <returns>All items that fits for playback and fit others</returns>
        public static IEnumerable<LibraryItemViewModel> GetValidItems(ISelectionProvider viewModel)
        {
            // Returns null, not an empty sequence, for a null provider, so callers must check
            // before enumerating.
            if (viewModel == null)
            {
                return null;
            }

            // ToArray copies the selection now, while the IsFileOffline filter runs each time the
            // result is enumerated.
            return from item in GetSelectedItems(viewModel).OfType<LibraryItemViewModel>().ToArray()
                   where !item.IsFileOffline
                   select item;
        }

        /// <summary>
        /// Opens the open file dialog command.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <returns> The command</returns>
        public static ICommand OpenFileDialogCommand(object viewModel)
        {
            // viewModel is only used for the enable check; execution works on MainView and the
            // shared lastOpenFileDialogPath.
            return new GenericCommand()
            { 
                CanExecuteCallback = a => viewModel != null,
                ExecuteCallback = a =>
                {
                    // REGRESSION FIX: Prevent Cursor from fading while OpenFileDialog is open; STARTS HERE
                    MouseCursorFader.IsOpenDialogOpen = true;
                    // A path that was never set, or whose folder no longer exists, is replaced
                    // before the dialog opens.
                    if (string.IsNullOrEmpty(lastOpenFileDialogPath) || !Directory.Exists(lastOpenFileDialogPath))
                    {
                        MediaLibraries.LocalLibrary.Invoke(
                            mediaLibrary =>
                            {
                                // Takes the first drive name the library has recorded; with no
                                // drives, FirstOrDefault gives null and the check below applies.
                                lastOpenFileDialogPath = mediaLibrary.Entities.Drive.Select(item => item.DriveName).FirstOrDefault();
                                if (string.IsNullOrEmpty(lastOpenFileDialogPath) || !Directory.Exists(lastOpenFileDialogPath))
                                {
                                    // Last resort when neither the remembered folder nor a library
                                    // drive exists on disk.
                                    lastOpenFileDialogPath = @"C:\";
                                }
                            },
                            DispatcherPriority.Normal);
                    }

                    LiveGuideHelper.Instance.Select(2, 2, 0, 0, (int)LiveGuideHelper.GetContextScreen(), 0);
                    // Multiselect lets ofd.FileNames hold several paths; RestoreDirectory keeps
                    // the dialog from leaving the process working directory changed.
                    var ofd = new Microsoft.Win32.OpenFileDialog
                    {
                        InitialDirectory = lastOpenFileDialogPath,
                        RestoreDirectory = true,
                        Multiselect = true,
                        Filter = Resource.IDS_SHOW_ALL_FILES,
                        FilterIndex = 1
                    };

                    // ShowDialog returns a nullable bool, and Value is true only when the user
                    // confirmed a selection.
                    if (ofd.ShowDialog(Application.Current.FindActiveWindow()).Value)
                    {
                        // HSD:31702 Filter playlist extensions proper    
                        List<string> filesInfolder            = ofd.FileNames.ToList();
                        // Upper-case entries because each file's extension is upper-cased before
                        // lookup, e.g. list.m3u gives .M3U and matches.
                        var          playlistFileExt          = new List<string> { ".M3U8", ".M3U", ".PLS" };

                        // .WPL is treated as a playlist only when the reported OS major version is
                        // 10 or higher.
                        if (Environment.OSVersion.Version.Major >= 10)
                        {
                            playlistFileExt.Add(".WPL");
                        }

                        bool importMusicPlaylist = false;

                            // Every selected playlist file is handed to ImportMusicPlaylist in one
                            // call, and the flag records that something was imported.
                            List<string> playlistItemsInSelectedFiles = filesInfolder.Where(file => playlistFileExt.Contains(Path.GetExtension(file).ToUpperInvariant())).ToList();
                            if (!playlistItemsInSelectedFiles.IsNullOrEmpty())
                            {
                                importMusicPlaylist = true;
                                MainView.ImportMusicPlaylist(playlistItemsInSelectedFiles);
                            }
                        

                        
                        // The whole selection, playlist files included, is checked;
                        // ProcessDragDrop then receives the same list object.
                        if (filesInfolder.GetSupportedMediaFilePaths())
                        {
                            string lastMediaFileSelected = filesInfolder.LastOrDefault();
                            if (!string.IsNullOrEmpty(lastMediaFileSelected))
                            {
                                // Remembers the folder of the last entry in the list for the next
                                // dialog.
                                lastOpenFileDialogPath = Path.GetDirectoryName(lastMediaFileSelected);
                            }
                            MainView.ProcessDragDrop(null, filesInfolder);
                        }
                        else if (!importMusicPlaylist && !filesInfolder.IsNullOrEmpty())
                        {
                            // Shown only when nothing was imported as a playlist; selecting just
                            // a.pls that the check rejects shows no error.
                            UXMessageBox.Show(Resource.IDS_IOERROR_READ_FILEDAMAGED);
                        }
                    }
                    // Cleared after the dialog and the file handling, so the cursor fader stays
                    // suspended throughout.
                    MouseCursorFader.IsOpenDialogOpen = false;
                    // REGRESSION FIX: Prevent Cursor from fading while OpenFileDialog is open; ENDS HERE
                }
            };
        }

        /// <summary>
        /// Gets the selected item from the selection provider.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <returns>The selected item.</returns>
        private static IEnumerable GetSelectedItems(ISelectionProvider viewModel)
        {
            // Every command and predicate here reads the selection through this one wrapper over
            // SelectionHelper.GetSelectedItems, except the All... checks,
            // AnyItemsFitForQuickSlideshow and the Explorer command, which read SelectedItems
            // directly.
            return SelectionHelper.GetSelectedItems(viewModel);
        }

        /// <summary>
        /// Checks if all items fits for playback as video file.
        /// </summary>
        /// <param name="viewModel">The item selections.</param>
        /// <param name="isOneDriveSupported">The boolean to check whether it is one drive or not.</param>
        /// <returns>True if all items fits for playback.</returns>
        public static bool AllItemsFitForVideoPlayback(ISelectionProvider viewModel, bool isOneDriveSupported)
        {
            // Requires every selected media item to be video and at least one to be playable;
            // since All is true on an empty sequence but Any is false, an empty selection returns
            // false.
            if (viewModel == null)
            {
                return false;
            }

            IEnumerable<IUIMediaItem> items = viewModel.SelectedItems.OfType<IUIMediaItem>();

            return items.All(item => MediaKind.Video == item.MediaKind)
                    && items.Any(item =>
                                        {
                                            if (!item.IsFileOffline)
                                            {
                                                return true;
                                            }

                                            // Offline items count only when OneDrive is supported
                                            // and the item is a LibraryItemViewModel flagged
                                            // OneDrive-offline; e.g. one local video plus one
                                            // offline non-OneDrive video still returns true.
                                            if (isOneDriveSupported)
                                            {
                                                var tmp = item as LibraryItemViewModel;
                                                return tmp != null && tmp.IsOneDriveFileOffline;
                                            }

                                            return false;
                                        });
        }

        /// <summary>
        /// Checks if all items fits for playback as audio file.
        /// </summary>
        /// <param name="viewModel">The item selections.</param>
        /// <returns>True if all items fits for playback.</returns>
        public static bool AllItemsFitForMusicPlayback(ISelectionProvider viewModel)
        {
            // Same rule as the video check, but OneDrive-offline items are always accepted since
            // there is no flag parameter.
            if (viewModel == null)
            {
                return false;
            }

            IEnumerable<IUIMediaItem> items = viewModel.SelectedItems.OfType<IUIMediaItem>();

            // Any non-audio item returns false at once; an empty selection passes All but then
            // fails Any.
            if (items.All(item => MediaKind.Audio == item.MediaKind))
            {
                return items.Any(item =>
                                        {
                                            if (!item.IsFileOffline)
                                            {
                                                return true;
                                            }

                                            var tmp = item as LibraryItemViewModel;
                                            return tmp != null && tmp.IsOneDriveFileOffline;
                                        });
            }

            return false;
        }

        /// <summary>
        /// Checks if all items fits for photo viewing.
        /// </summary>
        /// <param name="viewModel">The item selections.</param>
        /// <returns>True if true for all.</returns>
        public static bool AllItemsFitForPhotoViewing(ISelectionProvider viewModel)
        {
            // Only the media kind is checked, and with All an empty selection returns true.
            if (viewModel == null)
            {
                return false;
            }

            return viewModel.SelectedItems.OfType<IUIMediaItem>().All(item => MediaKind.Photo == item.MediaKind);
        }

        /// <summary>
        /// Checks if any item fits for video playback.
        /// </summary>
        /// <param name="viewModel">The item selections.</param>
        /// <param name="isOneDriveSupported">The boolean to check whether it is onedrive or not.</param>
        /// <returns>True if at least one item fits for playpack.</returns>
        public static bool AnyItemFitForVideoPlayback(ISelectionProvider viewModel, bool isOneDriveSupported)
        {
            // True as soon as one item is a video that is online, or is OneDrive-offline while
            // isOneDriveSupported is true.
            if (viewModel == null)
            {
                return false;
            }

            return GetSelectedItems(viewModel).OfType<IUIMediaItem>().Any(item =>
                                                                        {
                                                                            if (MediaKind.Video != item.MediaKind)
                                                                            {
                                                                                return false;
                                                                            }

                                                                            if (!item.IsFileOffline)
                                                                            {
                                                                                return true;
                                                                            }

                                                                            // With OneDrive unsupported, every offline video is
                                                                            // rejected, including OneDrive ones.
                                                                            if (!isOneDriveSupported)
                                                                            {
                                                                                return false;
                                                                            }

                                                                            var tmp = item as LibraryItemViewModel;
                                                                            return tmp != null && tmp.IsOneDriveFileOffline;
                                                                        });
        }

        /// <summary>
        /// Checks if any item fits for photo edit.
        /// </summary>
        /// <param name="viewModel">The item selections.</param>
        /// <returns>True if at least one item fits for photo edit.</returns>
        public static bool AnyItemFitForPhotoEdit(ISelectionProvider viewModel)
        {
            // Accepts a photo that is online, or an offline photo that is a LibraryItemViewModel;
            // the OneDrive flag itself is not tested.
            if (viewModel == null)
            {
                return false;
            }

            return GetSelectedItems(viewModel).OfType<IUIMediaItem>().Any(item =>
                                                                           {
                                                                               return (MediaKind.Photo == item.MediaKind) && (item.IsFileOffline ? item as LibraryItemViewModel != null : true);
                                                                           });
        }

        /// <summary>
        /// Checks if any item fits for music playback.
        /// </summary>
        /// <param name="viewModel">The item selections.</param>
        /// <param name="isOneDriveSupported">The boolean to check is its supports onedrive.</param>
        /// <returns>True if at least on item fits for music playback.</returns>
        public static bool AnyItemFitForMusicPlayback(ISelectionProvider viewModel, bool isOneDriveSupported)
        {
            // Mirrors AnyItemFitForVideoPlayback with MediaKind.Audio in place of Video.
            if (viewModel == null)
            {
                return false;
            }

            return GetSelectedItems(viewModel).OfType<IUIMediaItem>().Any(item =>
                                                                        {
                                                                            if (MediaKind.Audio != item.MediaKind)
                                                                            {
                                                                                return false;
                                                                            }

                                                                            if (!item.IsFileOffline)
                                                                            {
                                                                                return true;
                                                                            }

                                                                            // With OneDrive unsupported, offline audio never
                                                                            // qualifies.
                                                                            if (!isOneDriveSupported)
                                                                            {
                                                                                return false;
                                                                            }

                                                                            var tmp = item as LibraryItemViewModel;
                                                                            return tmp != null && tmp.IsOneDriveFileOffline;
                                                                        });
        }

        /// <summary>
        /// Checks if any item fit for quick slideshow by the given criteria.
        /// </summary>
        /// <param name="viewModel">The item selections.</param>
        /// <param name="isOneDriveSupported">if set to <c>true</c> the scenario is one drive supported.</param>
        /// <returns>True if at least one item fits for the criteria.</returns>
        public static bool AnyItemsFitForQuickSlideshow(ISelectionProvider viewModel, bool isOneDriveSupported)
        {
            // Looks at the selected items first and falls back to all items when no media item is
            // selected.
            if (viewModel == null)
            {
                return false;
            }

            // OfType never returns null, so this check is true only for an empty result.
            IEnumerable<IUIMediaItem> items = viewModel.SelectedItems.OfType<IUIMediaItem>();
            if (items.IsNullOrEmpty())
            {
                if (viewModel.Items.IsNullOrEmpty())
                {
                    return false;
                }

                // Fallback: with nothing selected but three photos listed, the slideshow is
                // enabled if any of them is valid for playing.
                items = viewModel.Items.OfType<IUIMediaItem>();
                if (items.IsNullOrEmpty())
                {
                    return false;
                }
            }

            // Playability is tested with the caller's OneDrive flag, and the item must be a photo.
            return items.Any(item => item.IsValidForPlaying(isOneDriveSupported) && MediaKind.Photo == item.MediaKind);
        }

        /// <summary>
        /// Checks if any item fits for deleting from library object or file.
        /// </summary>
        /// <param name="viewModel">The item selections.</param>
        /// <returns>True if at least one item fits for deleting.</returns>
        public static bool AnyItemsFitForDelete(ISelectionProvider viewModel)
        {
            // Returns false for a null provider, during a recycle, or when no media item is
            // selected.
            if (viewModel == null)
            {
                return false;
            }

            // NEW - ADDRESS DELETION PICKING WHEN RECYCLING IS IN PROGRESS
            if (RecycleBin.IsRecycling)
            {
                // Keeps delete commands disabled while RecycleBin.IsRecycling is true, so a second
                // delete cannot be picked during a recycle.
                return false;
            }

            IEnumerable<IUIMediaItem> items = GetSelectedItems(viewModel).OfType<IUIMediaItem>();
            if (items.IsNullOrEmpty())
            {
                return false;
            }

            // Only online items make delete available; a selection of only offline items, OneDrive
            // ones included, disables it.
            return items.Where(item => !item.IsFileOffline).Any();
        }

        /// <summary>
        /// Checks if any item fits for removing from library.
        /// </summary>
        /// <param name="viewModel">The item selections.</param>
        /// <returns>True if at least one item fits for removing from library.</returns>
        public static bool AnyItemsFitForRemoveFromLibrary(ISelectionProvider viewModel)
        {
            // Needs only one selected IUIMediaItem, with no offline or library check, although
            // removal itself acts only on LibraryItemViewModel items.
            if (viewModel == null)
            {
                return false;
            }

            var items = GetSelectedItems(viewModel).OfType<IUIMediaItem>();
            if (items.IsNullOrEmpty())
            {
                return false;
            }

            // Reached only when at least one IUIMediaItem is selected.
            return true;
        }
    }
}
