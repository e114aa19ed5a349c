namespace Elnolin.Helper.PlayTo
{
    using System.Globalization;
    using Ellemex.Library;
    using Ellemex.License;
    using Elnolin.Resources;
    using Elnolin.Sdk.Dialogs;
    using Elnolin.Sdk.Helper;
    using MediaController.PlayTo;

    /// <summary>
    /// Tells the user why play-to can't go on: a device that can't play the content, or play-to
    /// features the licence doesn't grant (the licence engine's own messages for them).
    /// </summary>
    internal class PlayToErrorDisplay
    {
        /// <summary>
        /// The device (the computer, for files it can't play) can't play this kind of media.
        /// </summary>
        internal static void ShowCannotPlayMediaKindMessage(IPlayToDeviceItem device)
        {
            UXMessageBox.Show(string.Format(CultureInfo.CurrentCulture, Strings.IDS_CANNOT_PLAY_MESSAGE,
                device != null ? device.Name : string.Empty));
        }

        /// <summary>
        /// Checks the limitations inside an advertising session, so the licence engine shows its
        /// messages for those that aren't granted.
        /// </summary>
        internal void ShowDefaultAdvertisementDialog(object owner, LicenseLimitationId[] limitedIds)
        {
            if (limitedIds == null || limitedIds.Length == 0)
            {
                return;
            }

            using (var session = AdvertisingSessionWrapper.Create())
            {
                session.Monitor(() => LicenseHelper.GetMultipleLimitations(limitedIds,
                    MultipleLimitationCombination_Flag.MLC_ALL, GetLimitation_Flag.Default));
            }
        }
    }
}
