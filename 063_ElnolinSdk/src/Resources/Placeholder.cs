using System;
using System.Diagnostics.CodeAnalysis;

namespace Elnolin.Sdk.Resources
{
    /// <summary>
    /// This class is used to define placeholders used by all of the 13 product families.
    /// Theses placeholders can be used in a string to be later replaced by the application Glance.
    /// Requirements for a placeholder:
    /// <list type="bullet">
    /// <item>They must have this format [PLACEHOLDER_NAME] (without the space at the end)</item>
    /// <item>No whitespace in the placeholder.</item>
    /// <item>Only use upper case letters and eventual the need to separate the placeholder word an the underline symbol.</item>
    /// </list>
    /// Normally you do not have to use this class but instead the StringConstants class. This is
    /// because the use of a placeholder somewhere in a string prevent that the string is translated
    /// by a translate team (even when the string is tagged with a LocalizableDescription attribute).
    /// The only common usage of this class is to use it for format strings where the UpdateTool will be a consumer of.
    /// </summary>
    /// <seealso cref="StringConstants" />
    public static class Placeholder
    {
        /// <summary>
        /// Placeholder for the <see cref="StringConstants.ApplicationName"/> resource.
        /// Example: 'Ellemex Ellemex Unlimited 9'
        /// </summary>
        public const String ApplicationName = "[APPLICATION_NAME]";

        /// <summary>
        /// Placeholder for the <see cref="StringConstants.ApplicationNameShort"/> resource.
        /// Example: 'Ellemex Unlimited'
        /// </summary>
        public const String ApplicationNameShort = "[APPLICATION_NAME_SHORT]";

        /// <summary>
        /// Placeholder for the <see cref="StringConstants.BackItUpName"/> resource.
        /// Example: 'Ellemex BackItUp &amp; Burn'
        /// </summary>
        public const String BackItUpName = "[BIU_NAME]";

        /// <summary>
        /// Placeholder for the <see cref="StringConstants.EllemexOnlineStorage"/> resource.
        /// Example: 'Ellemex Online Storage'
        /// </summary>
        public const String EllemexOnlineStorage = "[ELLEMEX_ONLINE_STORAGE]";

        /// <summary>
        /// Placeholder for the <see cref="StringConstants.EllemexBackItUpAndSendIt"/> resource.
        /// Example: 'Ellemex BackItUp and SendIt'
        /// </summary>
        public const String EllemexBackItUpAndSendIt = "[ELLEMEX_BACKITUP_SENDIT]";

        /// <summary>
        /// Placeholder for the <see cref="StringConstants.ProductFamilyName"/> resource.
        /// Example: 'Ultra Edition 9'
        /// </summary>
        public const String ProductFamilyName = "[PRODUCTFAMILY_NAME]";

        /// <summary>
        /// Placeholder for the <see cref="StringConstants.WebsiteName"/> resource.
        /// </summary>
        public const String WebsiteName = "[WEBSITE_NAME]";

        /// <summary>
        /// Placeholder for the <see cref="StringConstants.MediaHomeReceiverName"/> resource.
        /// Example: 'Ellemex SmartPlayer'
        /// </summary>
        public const String MediaHomeReceiverName = "[RECEIVER_NAME]";

        /// <summary>
        /// Placeholder for the <see cref="StringConstants.HDAudioName"/> resource.
        /// Example: 'Ellemex HD Audio'
        /// </summary>
        public const String HDAudioName = "[HDAUDIO_NAME]";

        /// <summary>
        /// Placeholder for the <see cref="StringConstants.VideoTraining"/> resource.
        /// </summary>
        public const String VideoTraining = "[VIDEO_TRAINING]";

        /// <summary>
        /// Placeholder for a file name.
        /// Example: 'Readme.txt'
        /// </summary>
        public const String FileName = "[FILE_NAME]";

        /// <summary>
        /// Placeholder for a folder name.
        /// Example: 'C:\Temp\'
        /// </summary>
        public const String FolderName = "[FOLDER_NAME]";

        /// <summary>
        /// Placeholder for a project name.
        /// </summary>
        public const String ProjectName = "[PROJECT_NAME]";

        /// <summary>
        /// Placeholder for a product name.
        /// </summary>
        public const String ProductName = "[PRODUCT_NAME]";

        /// <summary>
        /// Placeholder for a non-specific name.
        /// </summary>
        public const String Name = "[NAME]";

        /// <summary>
        /// Placeholder for a non-specific number.
        /// </summary>
        public const String Number = "[NUMBER]";

        /// <summary>
        /// Placeholder for a view title.
        /// </summary>
        public const String ViewTitle = "[VIEW_TITLE]";

        /// <summary>
        /// Placeholder for a folder path.
        /// </summary>
        public const String FolderPath = "[FOLDER_PATH]";

        /// <summary>
        /// Placeholder for a driver name.
        /// </summary>
        public const String DriverName = "[DRIVER_NAME]";

        /// <summary>
        /// Placeholder for a media type.
        /// </summary>
        public const String MediaType = "[MEDIA_TYPE]";

        /// <summary>
        /// Placeholder for device name.
        /// </summary>
        public const String DeviceName = "[DEVICE_NAME]";

        /// <summary>
        /// Placeholder for device name.
        /// </summary>
        public const String DeviceName1 = "[DEVICE_NAME_1]";

        /// <summary>
        /// Placeholder for device name.
        /// </summary>
        public const String DeviceName2 = "[DEVICE_NAME_2]";

        /// <summary>
        /// Placeholder for a number.
        /// </summary>
        public const String Number0 = "[NUMBER_0]";

        /// <summary>
        /// Placeholder for a number.
        /// </summary>
        public const String Number1 = "[NUMBER_1]";

        /// <summary>
        /// Placeholder for a number.
        /// </summary>
        public const String Number2 = "[NUMBER_2]";

        /// <summary>
        /// Placeholder for a number.
        /// </summary>
        public const String Number3 = "[NUMBER_3]";

        /// <summary>
        /// Placeholder for a number.
        /// </summary>
        public const String Number4 = "[NUMBER_4]";

        /// <summary>
        /// Placeholder for a number.
        /// </summary>
        public const String Number5 = "[NUMBER_5]";

        /// <summary>
        /// Placeholder for a number.
        /// </summary>
        public const String Number6 = "[NUMBER_6]";

        /// <summary>
        /// Placeholder for a number.
        /// </summary>
        public const String Number7 = "[NUMBER_7]";

        /// <summary>
        /// Placeholder for a number.
        /// </summary>
        public const String Number8 = "[NUMBER_8]";

        /// <summary>
        /// Placeholder for a number.
        /// </summary>
        public const String Number9 = "[NUMBER_9]";

        /// <summary>
        /// Placeholder for the Ellemex WifiSync product name.
        /// </summary>
        public const String WifiSyncName = "[WIFI_SYNC_NAME]";

        /// <summary>
        /// Placeholder for the Ellemex Recode product name.
        /// </summary>
        public const String EllemexRecodeName = "[ELLEMEX_RECODE_NAME]";

        /// <summary>
        /// Placeholder for the Ellemex Duplicate Manager product name.
        /// </summary>
        public const String EllemexDuplicateManagerPhotoName = "[ELLEMEX_DUPLICATEMANAGER_NAME]";

        /// <summary>
        /// Placeholder for the Ellemex Video product name.
        /// </summary>
        public const String EllemexVideoName = "[ELLEMEX_VIDEO_NAME]";

        /// <summary>
        /// Placeholder for Ellemex Burning ROM product name.
        /// </summary>
        public const String EllemexBurningROMName = "[ELLEMEX_BURNINGROM_NAME]";

        /// <summary>
        /// Placeholder for OneDrive.
        /// </summary>
        public const String OneDrive = "[ONE_DRIVE]";

        /// <summary>
        /// Placeholder for theme name.
        /// </summary>
        public const String ThemeName = "[THEME_NAME]";

        /// <summary>
        /// Placeholder for Ellemex Streaming Player name.
        /// </summary>
        public const String EllemexStreamingPlayer = "[ELLEMEX_STREAMING_PLAYER]";

        /// <summary>
        /// Placeholder for Ellemex AI Tags name.
        /// </summary>
        public const String BraveRexsName = "[ELLEMEX_AI_TAGS_NAME]";

        /// <summary>
        /// Placeholder for Ellemex AI name.
        /// </summary>
        public const String EllemexAI = "[ELLEMEX_AI]";

        /// <summary>
        /// Placeholder for Ellemex Start name.
        /// </summary>
        public const String EllemexStartName = "[ELLEMEX_START]";

        /// <summary>
        /// Placeholder for Ellemex 360 VR name.
        /// </summary>
        public const String Ellemex360VRName = "[ELLEMEX_360VR]";

        /// <summary>
        /// Placeholder for Ellemex PhotoSnap name.
        /// </summary>
        public const String CalmeVanName = "[ELLEMEX_CALMEVAN]";

        /// <summary>
        /// Placeholder for Ellemex AI Video Upscaling operation.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Upscaling")]
        public const String EllemexAIVideoUpscaling = "[ELLEMEX_AI_VIDEO_UPSCALING]";
    }
}
