/*
 * Extension methods on ISlideshow check whether advanced editing can start and then hand the
 * slideshow to an external editor. LaunchAdvancedEditing runs a chain of guards, each of which
 * returns without launching: a null slideshow, a license limitation, the editor already running,
 * an incompatible video application running, and a resource warning the user declines. Past the
 * guards, it exports the slideshow as a project and a schema and passes their paths, plus an
 * optional theme id, as launch arguments.
 */
using System;
using System.Windows;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.Toolkit;
using Ellemex.License;
using Ellemex.Library.Extensions;
using Elnolin.DataModel;
using Elnolin.Helper;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    public static class SlideshowExtensions
    {
        public static bool CanLaunchAdvancedEditing(this ISlideshow slideshow)
        {
            return slideshow is not null && !slideshow.Items.IsNullOrEmpty();
        }

        public static void LaunchAdvancedEditing(this ISlideshow slideshow, string themeId)
        {
            if (slideshow is null)
            {
                return;
            }

            bool hasLicense = LicenseHelper.GetLimitationWithAdvertisingSession(LicenseLimitationId.AdvancedVideoEditing_RealTimePreview, GetLimitation_Flag.Default);
            if (!hasLicense)
            {
                return;
            }
            
            if (SolutionExplorerHelper.IsSelleVanRunning())
            {
                UXMessageBox.Show(Resources.Strings.IDS_ADVANCED_EDITING_SELLEVAN_OPEN);
                return;
            }

            if (SolutionExplorerHelper.IsEllemexVideoRunning() && !SolutionExplorerHelper.IsEllemexVideoSupportAdvanceEditing())
            {
                UXMessageBox.Show(Resources.Strings.IDS_ADVANCED_EDITING_NEROVIDEO_OPEN);
                return;
            }

            // The Yes/No warning appears only when VerifySelleVanClipLimit fails, and answering
            // Yes continues despite the limit.
            if (!Elnolin.DataModel.SlideshowExtensions.VerifySelleVanClipLimit(slideshow) &&
                UXMessageBox.Show(Resources.Strings.IDS_NOT_ENOUGH_RESOURCES + "\n\n" + Resources.Strings.IDS_NOT_ENOUGH_RESOURCES2, Elnolin.Sdk.Resources.Strings.IDS_WARNING, MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }

            try
            {
                var themeExport = MovieProjectExporter.Export(slideshow);

                string[] arguments;
                // A null or empty themeId gives two arguments instead of three, so the editor gets
                // no theme.
                if (!string.IsNullOrEmpty(themeId))
                {
                    arguments = new string[] { themeExport.ProjectPath, themeExport.SchemaPath, themeId };
                }
                else
                {
                    arguments = new string[] { themeExport.ProjectPath, themeExport.SchemaPath };
                }

                var result = SolutionExplorerHelper.LaunchSelleVan(arguments);

                // Only a false launch result removes the exported files; after a successful launch
                // they are left in place.
                if (result == false)
                {
                    UXMessageBox.Show(Resources.Strings.IDS_ADVANCED_EDITING_APP_NOT_OPENED);
                    MovieProjectExporter.Delete(themeExport);
                }
            }
            catch (Exception ex)
            {
                // Argument, COM and I/O failures show a message that uses plural wording when
                // there is more than one item. Any other exception is only traced, with no
                // message.
                if (ex is ArgumentException || ex.IsComException() || ex.IsIORelatedException())
                {
                    UXMessageBox.Show(slideshow.ItemsCount > 1 ? Resources.Strings.IDS_ADVANCED_EDITING_ERROR_FILES : Resources.Strings.IDS_ADVANCED_EDITING_EDITERROR);
                }
                else
                {
                    MHStackTrace.Instance.Trace(ex);
                }
            }
        }
    }
}
