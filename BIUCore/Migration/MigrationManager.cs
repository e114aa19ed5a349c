// Stands in for the native backup engine's migration of the old program version's data: with the
// old engine (RenviDor) absent, each step reports its start and finish and moves nothing.
using System;
using BackItUp.NLogger;
using Microsoft.Win32;
using Utilities.Common;

namespace BIUCore.Migration
{
    /// <summary>
    /// Moves the data of the old program version into this one, step by step (schedules,
    /// configuration, jobs, restore points), and reports the start and finish of each step.
    /// The installer marks a pending migration with the JobMigiration value under the program's
    /// key of the user's registry; a migration that has run to its end clears it. The old
    /// version's data is read through its engine (RenviDor), which is not installed here, so the
    /// steps find nothing to move.
    /// </summary>
    public class MigrationManager
    {
        private const string MigrationFlagName = "JobMigiration";

        private volatile bool cancelled;

        public event EventHandler<JobMigrationEventArgs> MigrationEventHandler;

        /// <summary>The installer has marked a migration as pending.</summary>
        public static bool IsNeedMigration()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(StringConstant.REGISTRY_KEY_ELLEMEX_BACKITUP))
                {
                    object value = key == null ? null : key.GetValue(MigrationFlagName);
                    int flag;
                    return value != null && int.TryParse(value.ToString(), out flag) && flag != 0;
                }
            }
            catch (Exception ex)
            {
                LogHelper.DefaultLogger.Error("MigrationManager.IsNeedMigration", ex);
                return false;
            }
        }

        /// <summary>
        /// Takes the features the licence allows for the migrated jobs; true when a migration is
        /// pending.
        /// </summary>
        public bool Init(bool isOnlineStorageAllowed, bool isWebDavAllowed, bool isScheduleAllowed, bool isSnapshotAllowed)
        {
            return IsNeedMigration();
        }

        /// <summary>Runs the steps in order, then clears the pending mark unless cancelled.</summary>
        public void Migrate()
        {
            foreach (JobMigrationContent content in new[] { JobMigrationContent.ScheduleBackup, JobMigrationContent.ConfigFile, JobMigrationContent.Jobs, JobMigrationContent.Restorepoints })
            {
                if (cancelled)
                    return;
                Raise(content, true);
                Raise(content, false);
            }
            if (cancelled)
                return;
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(StringConstant.REGISTRY_KEY_ELLEMEX_BACKITUP))
                {
                    key.SetValue(MigrationFlagName, 0, RegistryValueKind.DWord);
                }
            }
            catch (Exception ex)
            {
                LogHelper.DefaultLogger.Error("MigrationManager.Migrate cannot clear the migration mark", ex);
            }
        }

        /// <summary>Stops before the next step.</summary>
        public void Cancel()
        {
            cancelled = true;
        }

        private void Raise(JobMigrationContent content, bool isStart)
        {
            EventHandler<JobMigrationEventArgs> handler = MigrationEventHandler;
            if (handler != null)
                handler(this, new JobMigrationEventArgs(content, isStart));
        }
    }
}
