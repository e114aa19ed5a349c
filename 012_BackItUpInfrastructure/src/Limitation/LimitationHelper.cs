/*
 * Translates between the product's BIULimitationID values and Ellemex LicenseLimitationId values.
 * The forward mapping covers eight IDs, while the reverse mapping covers only the two disc-burning
 * IDs. Any other input in either direction becomes the matching Invalid value, which
 * EllemexLimitationStrategy checks before it consults the license manager.
 */
using Ellemex.License;

namespace BackItUp.Infrastructure.Limitation
{
    public static class LimitationHelper
    {
        public static LicenseLimitationId ConverterBIULimitationIDToEllemexLicenseLimitationId(
            BIULimitationID biuLimitationID)
        {
            // For example, BIULimitationID_ScheduleBackup yields
            // LicenseLimitationID_Add_Scheduled_Jobs. Any ID not listed, including
            // BIULimitationID_Invalid, yields LicenseLimitationID_Invalid.
            switch (biuLimitationID)
            {
                case BIULimitationID.BIULimitationID_ScheduleBackup:
                    return LicenseLimitationId.LicenseLimitationID_Add_Scheduled_Jobs;
                case BIULimitationID.BIULimitationID_WebDAV:
                    return LicenseLimitationId.LicenseLimitationID_WebDAVStorage;
                case BIULimitationID.BIULimitationID_OldversionRestore:
                    return LicenseLimitationId.LicenseLimitationID_Backitup_OldVersionRestore;
                case BIULimitationID.BIULimitationID_RedLaser_burning:
                    return LicenseLimitationId.LicenseLimitationID_Backupitup_RedLaserBurning;
                case BIULimitationID.BIULimitationID_BlueLaser_burning:
                    return LicenseLimitationId.LicenseLimitationID_Backupitup_BlueLaserBurning;
                case BIULimitationID.BIULimitationID_OnlineStorage:
                    return LicenseLimitationId.LicenseLimitationID_Backitup_Online_Storage;
                case BIULimitationID.BIULimitationID_BackupToODD:
                    // BackupToODD is paired with the RestoreFromDisc license ID, not with either
                    // burning ID.
                    return LicenseLimitationId.LicenseLimitationID_Backupitup_RestoreFromDisc;
                case BIULimitationID.BIULimitationID_LicenseLim_BIU_Snapshot:
                    return LicenseLimitationId.LicenseLimitationID_Backupitup_Snapshot_backup;
                default:
                    return LicenseLimitationId.LicenseLimitationID_Invalid;
            }
        }
      
        public static BIULimitationID ConverterEllemexLicenseLimitationIdToBIULimitation(LicenseLimitationId licenseLimitationId)
        {
            // A round trip returns the original ID only for the burning IDs. RedLaser_burning maps
            // out and back to itself, while ScheduleBackup maps out to Add_Scheduled_Jobs and back
            // to BIULimitationID_Invalid.
            switch (licenseLimitationId)
            {
                case LicenseLimitationId.LicenseLimitationID_Backupitup_RedLaserBurning:
                    return BIULimitationID.BIULimitationID_RedLaser_burning;
                case LicenseLimitationId.LicenseLimitationID_Backupitup_BlueLaserBurning:
                    return BIULimitationID.BIULimitationID_BlueLaser_burning;
                default:
                    return BIULimitationID.BIULimitationID_Invalid;
            }
        }
    }
}
