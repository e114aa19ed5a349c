/*
 * Extension methods that turn the out-parameter calls of the update agent's interop interfaces
 * into plain return values. Each method makes one interop call and converts the raw values it gets
 * back: a status code to UpdateStatus, a selection flag to bool, a file time to DateTime, and
 * several out and ref values into one UpdateInfo.
 */
namespace Elnolin.Features.Update
{
	using System;
	using EllemexUpdate.Interop;

	internal static class UpdateAgentExtensions
	{
		#region IAutoUpdate2

		public static UpdateStatus GetUpdateStatus(this IAutoUpdate2 autoUpdate)
		{
			uint flags, passed, status;

			// GetState yields three values, but only status is returned; flags and passed are
			// dropped.
			autoUpdate.GetState(out flags, out passed, out status);

			return (UpdateStatus)status;
		}

		#endregion

		#region IUpdate

		public static UpdateInfo GetUpdateInfo(this IUpdate update)
		{
			var info = new UpdateInfo();

			uint appId;
			uint market = 0;
			// The fields of info are filled in place through ref, while market is read and then
			// not kept.
			update.GetUpdateInfo(out appId, ref info.Productcode, ref info.Upgradecode, ref info.VersionUpper, ref info.VersionLower, ref info.Flags, ref info.Size, ref market);

			info.AppId = (Ellemex.License.EllemexApplicationId)appId;
			info.Update = update;

			return info;
		}

		public static bool IsSelected(this IUpdate update)
		{
			uint selected;
			update.IsSelected(out selected);

			// Only exactly 1 counts as selected; 0 and every other value give false.
			return selected == 1;
		}

		#endregion

		#region IAutoUpdate

		public static void CheckForUpdates(this IAutoUpdate2 updateAgent)
		{
			updateAgent.TriggerUpdateCheck();
		}

		public static DateTime GetLastCheckForUpdate(this IAutoUpdate2 updateAgent)
		{
			ulong fileTime;
			updateAgent.GetLastCheckForUpdate(out fileTime);

			// FromFileTime converts the file time to local time.
			return DateTime.FromFileTime((long)fileTime);
		}
		#endregion
	}
}
