/*
 * A single process-wide access point for license checks, exposing per-feature allowance flags for
 * data binding. Every flag and every activation call is forwarded to one ILimitationStrategy,
 * which the private constructor sets to the Ellemex one. RefreshLicense lets the strategy refresh
 * and then raises PropertyChanged so bound views read the values again.
 */
using System.ComponentModel;
using Ellemex.License;

namespace BackItUp.Infrastructure.Limitation
{
    public class LimitationController : INotifyPropertyChanged
    {
        /// <summary>
        /// The explicit static constructor keeps Nested from being initialized early, so the single
        /// instance is created on the first read of Instance. Type initialization also makes that
        /// creation thread-safe.
        /// </summary>
        private class Nested
        {
            static Nested()
            {
            }

            internal static readonly LimitationController instance = new LimitationController();
        }

        private ILimitationStrategy limitationStrategy;
  
        private LicenseVersionType? licenseVersionType = null;
        /// <summary>
        /// Returns the stored value when one is set; otherwise it queries the strategy on each
        /// read.
        /// </summary>
        public LicenseVersionType? LicenseVersionType => licenseVersionType != null
            ? licenseVersionType
            : limitationStrategy.GetLicenseVersionType();

        /// <summary>
        /// Each flag queries the strategy on every read. Only the Granted state counts as allowed,
        /// and every other state gives false.
        /// </summary>
        public bool IsScheduleBackupAllowed => limitationStrategy.GetLicenseLimitationState(BIULimitationID.BIULimitationID_ScheduleBackup) ==
                                               EnumLicenseLimitationState.LicenseLimitationState_Granted
                                               ? true
                                               : false;

        public bool IsWebDavAllowed => limitationStrategy.GetLicenseLimitationState(BIULimitationID.BIULimitationID_WebDAV) ==
                                       EnumLicenseLimitationState.LicenseLimitationState_Granted
                                       ? true
                                       : false;

        public bool IsOnlineStorageAllowed => limitationStrategy.GetLicenseLimitationState(BIULimitationID.BIULimitationID_OnlineStorage) ==
                                             EnumLicenseLimitationState.LicenseLimitationState_Granted
                                             ? true
                                             : false;

        public bool IsODDAllowed => limitationStrategy.GetLicenseLimitationState(BIULimitationID.BIULimitationID_BackupToODD) ==
                                    EnumLicenseLimitationState.LicenseLimitationState_Granted
                                    ? true
                                    : false;
        public bool IsSnapshotAllowed => limitationStrategy.GetLicenseLimitationState(BIULimitationID.BIULimitationID_LicenseLim_BIU_Snapshot) ==
                                    EnumLicenseLimitationState.LicenseLimitationState_Granted
                                    ? true
                                    : false;

        private LimitationController()
        {
            limitationStrategy = new EllemexLimitationStrategy();
        }

        public static LimitationController Instance => Nested.instance;
        public bool ActivateLicenseLimitation(BIULimitationID id)
        {
            return limitationStrategy.ActivateLicenseLimitation(id);
        }

        public void RefreshLicense()
        {
            limitationStrategy?.Refresh();
            NotifyLicenseRefreshed();
        }

        private void NotifyLicenseRefreshed()
        {
            // Raises PropertyChanged for these three names so their bindings query the strategy
            // again.
            OnPropertyChanged(nameof(LicenseVersionType));
            OnPropertyChanged("IsScheduleBackupAllowed");
            OnPropertyChanged("IsWebDavAllowed");
        }

        /// <summary>
        /// Activates each ID in order and stops at the first failure, leaving the later IDs
        /// unactivated. An empty argument list returns true.
        /// </summary>
        public bool CheckLimitationAndGuideToUpgrade(params BIULimitationID[] biuLimitationIDs)
        {
            foreach (var id in biuLimitationIDs)
            {
                if (!ActivateLicenseLimitation(id))
                {
                    return false;
                }
            }

            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
