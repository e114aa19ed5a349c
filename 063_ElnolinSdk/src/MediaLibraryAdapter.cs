/*
 * Provides the process-wide adapter for the "MediaHub" library, created in the nested class's
 * static constructor, so it is built at the first Instance read with the IsReadOnly value set at
 * that moment; this class never replaces it. It names the file storage subfolders to enumerate,
 * records upgrade content, and queues a warning dialog on the UI thread when a database older than
 * 3.2 is upgraded. On load it initialises folder deletion and turns off Windows library scanning
 * in the same way as the backup adapter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;

using Elnolin.Sdk.Dialogs;

using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library.Diagnostics;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;

namespace Elnolin.Sdk
{
    public sealed class MediaLibraryAdapter : LibraryAdapter
    {
        private static class Singleton
        {
            /// <summary>
            /// Assigned once, in the static constructor; the private setter keeps callers from
            /// replacing it.
            /// </summary>
            public static MediaLibraryAdapter Instance { get; private set; }

            /// <summary>
            /// Runs once, before the first access; an exception thrown here surfaces as
            /// TypeInitializationException at every later access.
            /// </summary>
            static Singleton()
            {
                Trace.SetMark(typeof(Singleton).FullName + " (.cctor)");
                Instance = new MediaLibraryAdapter("MediaHub", MediaLibraryAdapter.IsReadOnly);
            }
        }

        private MediaLibraryAdapter(string fileNamePrefix, bool isReadOnly)
            : base(fileNamePrefix, isReadOnly, LibraryFeatures.DatabaseRecovery | LibraryFeatures.EnableWindowsLibrary | LibraryFeatures.SafeUpgrade | LibraryFeatures.ManageFileStorage, SmmComponents.SimpleIpc, SmmComponents.GlobalMetadataProvider, SmmComponents.GlobalStreamThumbnailProvider, SmmComponents.PathMapper, SmmComponents.SharedIndexerSettings)
        {
            Trace.SetMark(this.GetType().FullName + " (.ctor)");
        }

        public static MediaLibraryAdapter Instance
        {
            get
            {
                System.Diagnostics.Trace.Assert(!string.IsNullOrEmpty("MediaHub"));
                return Singleton.Instance;
            }
        }

        /// <summary>
        /// Read only when the singleton is constructed, so changes after the first Instance read
        /// have no effect.
        /// </summary>
        public static bool IsReadOnly { get; set; }

        /// <summary>
        /// Yields the history, thumbnail and face folders in that order, working out each path only
        /// when enumeration reaches it.
        /// </summary>
        public override IEnumerable<string> AllFileStorageFolders
        {
            get
            {
                yield return this.GetHistoryRootFolder();
                yield return this.GetThumbnailRootFolder();
                yield return this.GetFaceRootFolder();
            }
        }

        /// <summary>
        /// The folder of the library's file storage that keeps the edit history of pictures.
        /// </summary>
        public string GetHistoryRootFolder()
        {
            return this.GetFileStorageRootFolder("History");
        }

        /// <summary>
        /// The folder of the library's file storage that keeps the thumbnails.
        /// </summary>
        public string GetThumbnailRootFolder()
        {
            return this.GetFileStorageRootFolder("Thumbnails");
        }

        /// <summary>
        /// Static: it uses the default library folder rather than this adapter's folder, and
        /// reading it does not create the singleton.
        /// </summary>
        public static string DataStoreFilePath
        {
            get
            {
                return MediaLibrary.GetCurrentDatabaseFilePath(MediaLibrary.DefaultLibraryFolder, "MediaHub");
            }
        }

        public IEnumerable<UpgradeContent> UpgradeContent { get; private set; }

        public override bool ReportImmediately
        {
            get
            {
                return false;
            }
        }

        protected override void OnMediaLibraryUpgrading(MediaLibraryUpgradingEvent upgradingArgument)
        {
            base.OnMediaLibraryUpgrading(upgradingArgument);

            if (upgradingArgument != null)
            {
                this.UpgradeContent = UpgradeInfoHelp.GetUpgradeContent(upgradingArgument.OldVersion, upgradingArgument.NewVersion, LibraryType.Default);
            }

            // The dialog appears only for a real upgrade from below 3.2; for example, 3.1 to 4.0
            // shows it, while 3.2 to 4.0 or an unchanged version does not.
            if (upgradingArgument != null && upgradingArgument.NewVersion > upgradingArgument.OldVersion &&
                upgradingArgument.OldVersion < new Version(3, 2))
            {
                // BeginInvoke queues the dialog on the UI thread and returns at once, so the
                // upgrade handler is not blocked; this needs Application.Current to be non-null.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var dialog = new DatabaseNotAvailableDialog();
                    dialog.Owner = Application.Current.FindActiveWindow();
                    dialog.ShowDialog();
                }));
            }
        }

        protected override void OnMediaLibraryLoaded(MediaLibrary value)
        {
            base.OnMediaLibraryLoaded(value);
            Elnolin.Helper.FolderDeletionHelper.Initialize();

            // Only when the loaded settings report IncludeWindowsLibrary as true, they are
            // replaced by a new object that copies the three small sizes and passes false as the
            // last argument.
            if (value != null && value.FileScannerSettings.IncludeWindowsLibrary == true)
            {
                FileScannerSettings fileScannerSettings = new FileScannerSettings(value.FileScannerSettings.SmallImageSize,
                                                                                  value.FileScannerSettings.SmallMusicSize,
                                                                                  value.FileScannerSettings.SmallVideoSize,
                                                                                  false);
                value.FileScannerSettings = fileScannerSettings;
            }
        }
    }
}
