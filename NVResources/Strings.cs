/*
 * Gives the application's interface texts as static properties, each of which calls GetString with
 * its own name as the resource key. GetString asks the running WPF application to find that key
 * among its resources and falls back to the key itself, so no property ever returns null. Nothing
 * is cached: every property read does a fresh lookup, so a resource dictionary swapped in later,
 * for instance one for another language, shows on the next read.
 */
using System.Windows;

namespace SelleVan.NVResources
{
    /// <summary>
    /// Ellemex Video's strings. Each is looked up by its key in the application's resources; a key
    /// with no text shows the key itself.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// With no WPF application running, as in tests, Application.Current is null and every
        /// property returns its key.
        /// </summary>
        public static string GetString(string key)
        {
            var app = Application.Current;
            // TryFindResource gives null when the key is absent, and the as-cast also turns a
            // resource that is not a string, such as a brush, into null.
            var text = app != null ? app.TryFindResource(key) as string : null;
            // Example: with no resource named Unknown, the Unknown property returns the text
            // Unknown itself.
            return text ?? key;
        }

        /// <summary>
        /// Each key equals its property's name, so renaming a property without renaming its
        /// resource makes the new name appear as the text.
        /// </summary>
        public static string EditingUIDialogSelleVan => GetString("EditingUIDialogSelleVan");

        public static string PreProjectName => GetString("PreProjectName");

        public static string PromoteVSRLink => GetString("PromoteVSRLink");

        public static string StartPageAVCHD => GetString("StartPageAVCHD");

        public static string StartPageAskLoadLastSavedProject => GetString("StartPageAskLoadLastSavedProject");

        public static string StartPageBlurayDisc => GetString("StartPageBlurayDisc");

        public static string StartPageBurnAgain => GetString("StartPageBurnAgain");

        public static string StartPageCamera => GetString("StartPageCamera");

        public static string StartPageCaptureFromCameraOrTV => GetString("StartPageCaptureFromCameraOrTV");

        public static string StartPageCaptureToDiscAgain => GetString("StartPageCaptureToDiscAgain");

        public static string StartPageCreateADisc => GetString("StartPageCreateADisc");

        public static string StartPageDVD => GetString("StartPageDVD");

        public static string StartPageDVDVideo => GetString("StartPageDVDVideo");

        public static string StartPageDisc => GetString("StartPageDisc");

        public static string StartPageEditCreatedProject => GetString("StartPageEditCreatedProject");

        public static string StartPageEditCurrentDisc => GetString("StartPageEditCurrentDisc");

        public static string StartPageEditMovieOrSlideShow => GetString("StartPageEditMovieOrSlideShow");

        public static string StartPageEditableDVD => GetString("StartPageEditableDVD");

        public static string StartPageExport => GetString("StartPageExport");

        public static string StartPageHardDrive => GetString("StartPageHardDrive");

        public static string StartPageHardDriveFolder => GetString("StartPageHardDriveFolder");

        public static string StartPageImportFile => GetString("StartPageImportFile");

        public static string StartPageImportFromAVCHD => GetString("StartPageImportFromAVCHD");

        public static string StartPageImportFromTemplate => GetString("StartPageImportFromTemplate");

        public static string StartPageMakeAdvancedMovie => GetString("StartPageMakeAdvancedMovie");

        public static string StartPageMakeExpressMovie => GetString("StartPageMakeExpressMovie");

        public static string StartPageMakePortraitVideo => GetString("StartPageMakePortraitVideo");

        public static string StartPageMakeSlideShow => GetString("StartPageMakeSlideShow");

        public static string StartPageMemoryStick => GetString("StartPageMemoryStick");

        public static string StartPageOpenEllemexVideoProject => GetString("StartPageOpenEllemexVideoProject");

        public static string StartPageOpenWindowsLiveMovieMakerProject => GetString("StartPageOpenWindowsLiveMovieMakerProject");

        public static string StartPageRecordDirectlyToDisc => GetString("StartPageRecordDirectlyToDisc");

        public static string StartPageSDCard => GetString("StartPageSDCard");

        public static string StartPageSave => GetString("StartPageSave");

        public static string StartPageSaveAs => GetString("StartPageSaveAs");

        public static string StartPageStartNewEllemexVideoProject => GetString("StartPageStartNewEllemexVideoProject");

        public static string StartPageSuperVCD => GetString("StartPageSuperVCD");

        public static string StartPageUSBStick => GetString("StartPageUSBStick");

        public static string StartPageVCD => GetString("StartPageVCD");

        public static string StartPageminiDVD => GetString("StartPageminiDVD");

        public static string Unknown => GetString("Unknown");

        public static string VisionApplicationName => GetString("VisionApplicationName");
    }
}
