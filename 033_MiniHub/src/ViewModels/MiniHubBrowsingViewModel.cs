/*
 * Browsing view model over the local media library that, after a query finishes, starts a one-time
 * library scan and builds drag-and-drop data from the selected media items. StartScannerOnce is
 * public and static, so the timeline view model calls it as well, and both share the
 * globalQueryCount counter. If the library upgrade has not finished yet, the scan start waits for
 * MainWindow.MediaLibraryUpgradeFinished. The command properties create a new command bound to
 * this view model on each read. OpenInDefaultAppCommand is the exception: it returns the instance
 * fetched once from MainViewModel.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.MediaLibrary;
using Elnolin.IndexingManager;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.ViewModels
{
    public abstract class MiniHubBrowsingViewModel : MainBrowsingViewModelBase, ISelectedItemsProvider, ISelectionProvider, IDragDataProvider
    {
        /// <summary>
        /// Static counter shared by every instance. Only the call that raises it to exactly 1
        /// starts the scanner, and later increments do nothing.
        /// </summary>
        private static int globalQueryCount;

        /// <summary>
        /// Resolved from the composition container once per instance, when the instance is
        /// constructed.
        /// </summary>
        private readonly ICommand openInDefaultAppCommand = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>().OpenInDefaultAppCommand;

        protected MiniHubBrowsingViewModel(ApplicationSettingsBase settings)
            : base(settings)
        {
        }

        protected override LibraryAdapter LibraryAdapter
        {
            get { return MediaLibraries.LocalLibrary; }
        }

        public override string SearchEmptyText
        {
            get { return Elnolin.Sdk.Resources.Strings.IDS_MEDIAITEM_SEARCHEMPTY; }
        }

        public override string Title
        {
            get { return string.Empty; }
        }

        public override bool IsBrowsingView
        {
            get { return true; }
        }
               
        public void ChangeGroupingMode(MediaItemGroupingMode mode)
        {
            MediaItemGroupingMode = mode; 
        }

        public bool CanSingleSelect
        {
            // Single selection is offered in every view mode except the music stack mode, which is
            // matched by exact string comparison.
            get { return MediaItemViewMode != "MiniHub.ItemViewMode.MusicStack"; }
        }

        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            // Only grouping-mode contexts change the grouping. Every context value is still passed
            // on to the base.
            if (newValue is MediaItemGroupingMode)
            {
                ChangeGroupingMode((MediaItemGroupingMode)newValue);
            }

            base.OnItemContextChanged(oldValue, newValue);
        }

        protected override void OnSearchStringChanged()
        {
            base.UpdateFilter();
        }

        protected override void OnQueryFinished()
        {
            base.OnQueryFinished();

            // Runs after every finished query. The shared counter reduces this to a single scanner
            // start.
            StartScannerOnce();
        }

        public static void StartScannerOnce()
        {
            if (MainWindow.IsMediaLibraryUpgraded)
            {
                DoStartScannerOnce();
            }
            else
            {
                // Each call made before the upgrade finishes adds another subscription. When the
                // event fires, each copy removes one subscription and calls DoStartScannerOnce,
                // and the counter lets only the first of them start the scan.
                MainWindow.MediaLibraryUpgradeFinished += MainWindow_MediaLibraryUpgradeFinished;
            }
        }

        private static void MainWindow_MediaLibraryUpgradeFinished(object sender, EventArgs e)
        {
            // Unsubscribes before starting, so later raises of the event do not reach this handler
            // again.
            MainWindow.MediaLibraryUpgradeFinished -= MainWindow_MediaLibraryUpgradeFinished;
            DoStartScannerOnce();
        }

        private static void DoStartScannerOnce()
        {
            // Interlocked.Increment returns the new value atomically, so exactly one caller sees
            // 1. For example, the first call moves 0 to 1 and starts scanning, and the second
            // moves 1 to 2 and skips.
            if (Interlocked.Increment(ref globalQueryCount) == 1)
            {
                System.Diagnostics.Trace.TraceInformation("1st query finished");
                      
                // Queues the scan start on the UI dispatcher without waiting, so it runs on the UI
                // thread whatever thread called this.
                Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                    MediaLibraryIndexingManager.Instance.StartScanning(true)));
            }
        }
        #region IDragDataProvider Implementation
        /// <summary>
        /// Items that are not IMediaItem are ignored. Online files add their local path, and
        /// library items also add their FileKey. An offline file adds its path only when it is a
        /// OneDrive offline file, so an ordinary offline library item contributes only its key.
        /// </summary>
        public DataObject Create(IList items)
        {
            var dragObject = new DataObject();

            var filenames = new StringCollection();
            var keyList = new FileKeyList();

            foreach (var item in items.OfType<IMediaItem>())
            {
                if (!item.IsFileOffline)
                    filenames.Add(item.Uri.LocalPath);

                var library = item as LibraryItemViewModel;

                if (library != null)
                {
                    keyList.Add(library.FileKey);

                    if (item.IsFileOffline && library.IsOneDriveFileOffline)
                        filenames.Add(item.Uri.LocalPath);
                }
            }

            // A format is set only when it has content. An empty selection yields an empty
            // DataObject.
            if (!keyList.Empty)
                dragObject.SetData(keyList);

            if (filenames.Count > 0)
            {
                // Both the shell ID list and the file drop list are built from the same paths.
                dragObject.SetData("Shell IDList Array", NativeMethods.CreateShellIDList(filenames));
                dragObject.SetFileDropList(filenames);
            }

            // The analytics event is sent on every call, even when no data was added.
            GAnalyticsHelper.TrackEvent("Happend Screen", "General", "Handover files from NMB to applications", "Handover files from NMB to applications via D&D");

            return dragObject;
        }
        #endregion IDragDataProvider Implementation

        #region ALL COMMANDS
        public ICommand OpenInDefaultAppCommand
        {
            get { return openInDefaultAppCommand; }
        }

        public ICommand OpenInMediaHomeCommand
        {
            get { return SdkBrowsingCommands.CreateOpenInMediaHomeCommand(this); }
        }

        public ICommand OpenInRecodeCommand
        {
            get { return SdkBrowsingCommands.CreateOpenInRecodeCommand(this); }
        }

        public override ICommand OpenInWindowsExplorerCommand
        {
            get { return SdkBrowsingCommands.CreateOpenInWindowsExplorerCommand(this); }
        }

        public ICommand OpenInVisionCommand
        {
            get { return SdkBrowsingCommands.CreateOpenInVisionCommandSimple(this); }
        }

        public ICommand RemoveFromLibraryCommand
        {
            get { return SdkBrowsingCommands.CreateRemoveFromLibraryCommand(this); }
        }

        public ICommand DeleteItemCommand
        {
            get { return SdkBrowsingCommands.CreateDeleteItemCommand(this, toRecycle: true); }
        }

        public override ICommand ShowItemInfoCommand
        {
            get { return CommandsViewModelBase.CreateShowItemInfoCommand(this); }
        }
        #endregion ALL COMMANDS
    }
}
