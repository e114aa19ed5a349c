// Stands in for the native backup engine's migration of the old program version's data. The old engine
// (RenviDor) that reads that data is not here, so there is no migration to do: Init says so, nothing is
// moved and the installer's mark stays.
using System;
using BackItUp.NLogger;
using Microsoft.Win32;
using Utilities.Common;

namespace BIUCore.Migration
{
    /// <summary>
    /// The migration of the old program version's data (schedules, configuration, jobs,
    /// restore points) into this one. The installer marks a pending migration with the JobMigiration value under the program's
    /// key of the user's registry. The old version's data is read through its engine (RenviDor),
    /// which is not installed here, so no migration is done and the mark is left as it is.
    /// </summary>
    public class MigrationManager
    {
        private const string MigrationFlagName = "JobMigiration";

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
        /// Takes the features the licence allows for the migrated jobs; true when there is a
        /// migration to do. Without the old engine there is none.
        /// </summary>
        public bool Init(bool isOnlineStorageAllowed, bool isWebDavAllowed, bool isScheduleAllowed, bool isSnapshotAllowed)
        {
            return false;
        }

        /// <summary>Without the old engine nothing is moved, no step is reported and the pending mark stays.</summary>
        public void Migrate()
        {
        }

        /// <summary>Nothing runs, so there is nothing to stop.</summary>
        public void Cancel()
        {
        }
    }
}
