/*
 * Provides a lazily created, process-wide library adapter over the "MediaHub" prefix whose
 * settings come from static properties read when the adapter is built. The first read of Instance
 * builds it with the current IsReadOnly; the constructor then applies BackupLibraryFolder and
 * IsUpdateDrives. Shutdown closes the adapter and clears the stored reference, so the next
 * Instance read builds a new one with whatever static values are set then. Callers should
 * therefore set the static properties before first access or between Shutdown and the next access.
 * On upgrade it records the upgrade content, and on load it turns off Windows library scanning.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library.Diagnostics;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;

using System;
using System.Collections;
using System.Collections.Generic;

namespace Elnolin.Sdk
{
    public class BackupMediaLibraryAdapter : LibraryAdapter
    {
        /// <summary>
        /// Holds the single adapter reference; clearing it through Shutdown is what lets a later
        /// Instance read create a fresh adapter.
        /// </summary>
        private static class Singleton
        {
            private static BackupMediaLibraryAdapter instance;

            public static BackupMediaLibraryAdapter Instance
            {
                get
                {
                    // The adapter is built on the first read only, so the static settings in
                    // effect at that moment are the ones it keeps.
                    if (instance == null)
                    {
                        // It takes its own IsReadOnly flag at the moment it is first used.
                        instance = new BackupMediaLibraryAdapter("MediaHub", BackupMediaLibraryAdapter.IsReadOnly);
                    }

                    return instance;
                }
            }

            /// <summary>
            /// Runs once, when the nested class is first touched, and only leaves a trace mark.
            /// </summary>
            static Singleton()
            {
                Trace.SetMark(typeof(Singleton).FullName + " (.cctor)");
            }

            public static void Shutdown()
            {
                instance = null;
            }
        }

        private BackupMediaLibraryAdapter(string fileNamePrefix, bool isReadOnly)
            : base(fileNamePrefix, isReadOnly, LibraryFeatures.DatabaseRecovery | LibraryFeatures.EnableWindowsLibrary | LibraryFeatures.SafeUpgrade | LibraryFeatures.ManageFileStorage, SmmComponents.SimpleIpc, SmmComponents.GlobalMetadataProvider, SmmComponents.GlobalStreamThumbnailProvider, SmmComponents.PathMapper, SmmComponents.SharedIndexerSettings)
        {
            // A null or empty folder keeps whatever LibraryFolder the base class chose.
            if (!String.IsNullOrEmpty(BackupLibraryFolder))
            {
                this.LibraryFolder = BackupLibraryFolder;
            }

            this.NeedUpdateDrives = IsUpdateDrives;

            Trace.SetMark(this.GetType().FullName + " (.ctor)");
        }

        public static BackupMediaLibraryAdapter Instance
        {
            get
            {
                System.Diagnostics.Trace.Assert(!string.IsNullOrEmpty("MediaHub"));
                return Singleton.Instance;
            }
        }

        /// <summary>
        /// Close runs before the reference is dropped, so the old adapter is closed before a later
        /// Instance read can build a replacement.
        /// </summary>
        public override void Shutdown()
        {
            this.Close();
            Singleton.Shutdown();
        }

        /// <summary>
        /// Read only when the adapter is constructed; changing it later has no effect until
        /// Shutdown and the next Instance read.
        /// </summary>
        public static bool IsReadOnly { get; set; }


        public static string BackupLibraryFolder { get; set; }

        /// <summary>
        /// Defaults to true, so drives are updated unless a caller turns this off before the
        /// adapter is built.
        /// </summary>
        private static bool isUpdateDrives = true;
        public static bool IsUpdateDrives
        {
            get
            {
                return isUpdateDrives;
            }
            set
            {
                if (isUpdateDrives != value)
                {
                    isUpdateDrives = value;
                }
            }
        }

        /// <summary>
        /// Stays null until an upgrade event with a non-null argument arrives.
        /// </summary>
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
        }

        protected override void OnMediaLibraryLoaded(MediaLibrary value)
        {
            base.OnMediaLibraryLoaded(value);
            Elnolin.Helper.FolderDeletionHelper.Initialize();

            // Only when the loaded settings report IncludeWindowsLibrary as true, a new settings
            // object is built that copies the three small sizes and passes false as the last
            // argument, and it is assigned back in place of the old one.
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
