/*
 * Defines license version kinds, numbered limitation IDs, and the contract that reports a
 * license's version and the state of each limitation. The contract can also activate a limitation
 * and refresh cached data. The interface has no access modifier, so it is internal to this
 * assembly.
 */
using NLicensePrivilege = Ellemex.License.SdkPrivileges.NLicensePrivilege;
using NLicenseVersion   = Ellemex.License.SdkPrivileges.NLicenseVersion;
using NLicenseLimitation= Ellemex.License.SdkPrivileges.NLicenseLimitation;
using Ellemex.License;
using System.Windows.Interop;

namespace BackItUp.Infrastructure.Limitation
{
	public enum LicenseVersionType
	{
		Free = 0,
		Trail = 1,

		Standard = 2,
		Premium = 3,

		YearlySubscription = 4,
		MonthlySubscription = 5
	}

	public enum BIULimitationID
	{
		BIULimitationID_Invalid = 0,
		BIULimitationID_ScheduleBackup = 1,
		BIULimitationID_OldversionRestore = 2,
		BIULimitationID_RedLaser_burning = 3,
		BIULimitationID_BlueLaser_burning = 4,
		BIULimitationID_OnlineStorage = 5,
		BIULimitationID_WebDAV = 6,
		BIULimitationID_BackupToODD = 7,
		BIULimitationID_LicenseLim_BIU_Snapshot = 8,
		/// <summary>
		/// These alias names share values with the numbered members above, so they are equal to
		/// them in comparisons and switches.
		/// </summary>
		SCHEDULE = BIULimitationID_ScheduleBackup,
		SCHEDULE_BACKUP = BIULimitationID_ScheduleBackup,
		ONLINE_VOLUME_FUNC = BIULimitationID_OnlineStorage,
		WEBDAV_VOLUME_FUNC = BIULimitationID_WebDAV,
		SNAPSHOTTASK_VOLUME_FUNC = BIULimitationID_LicenseLim_BIU_Snapshot
	}


	interface ILimitationStrategy
	{
		LicenseVersionType GetLicenseVersionType();
		EnumLicenseLimitationState GetLicenseLimitationState(BIULimitationID id);
		bool ActivateLicenseLimitation(BIULimitationID id);

		void Refresh();
	}
}
