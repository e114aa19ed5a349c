/*
 * Priorities and ids for the built-in option tabs, which pass to ExportOptionTabAttribute. The
 * priorities step by 1000 and leave gaps, as LibraryBackupOptionTab shows at 500, between 0 and
 * 1000. The Id strings are the kind of value the option tab extension attributes take as
 * targetTabId.
 */
namespace Elnolin.Sdk
{
    public static class OptionTabValues
    {
        public const double LibraryOptionTab = 0.0;
        public const string LibraryOptionTabId = "LibraryOptionTab";

        public const double LibraryBackupOptionTab = 500.0;

        public const double DeviceTabPriority = 1000.0;
        public const string DeviceTabId = "DeviceOptionTab";

        public const double MediaHomeTabPriority = 2000.0;
        public const string MediaHomeTabId = "MediaHomeOptionTab";

        public const double AudioOptionTabPriority = 3000.0;

        public const double VideoOptionTabPriority = 4000.0;

        public const double DiscVideoUpScalingPriority = 5000.0;

        public const double SlideshowOptionTabPriority = 6000.0;

        public const double DLNAOptionTabPriority = 7000.0;

        public const double PublishOptionTabPriority = 8000.0;

        public const double CDRippingTabPriority = 9000.0;

        /// <summary>
        /// Jumps to 12000, past the 1000 steps that end at 9000.
        /// </summary>
        public const double UpdateTabPriority = 12000.0;
        public const string UpdateOptionTabId = "UpdateOptionTab";
    }
}
