/*
 * Serves 16-pixel enabled and disabled icon images through a lazily created shared instance,
 * choosing the image file by asking SolutionExplorerHelper which installation checks succeed.
 */
using System;
using System.Windows.Media;
using Ellemex.MediaLibrary;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Provides Icons Helper.
    /// </summary>
    public class IconsHelper
    {
        #region Properties

        /// <summary>
        /// Backing field for Instance, created on the first access and kept for the life of the
        /// process.
        /// </summary>
        private static IconsHelper iconsHelper = null;

        /// <summary>
        /// Gets instance. 
        /// </summary>
        /// <value>Instance.</value>
        public static IconsHelper Instance
        {
            get
            {
                if (iconsHelper == null)
                {
                    iconsHelper = new IconsHelper();
                }
                return iconsHelper;
            }
        }

        /// <summary>
        /// Gets RecodeIcon16. 
        /// </summary>
        /// <value>RecodeIcon16.</value>
        public ImageSource RecodeIcon16
        {
            // The installation checks run, and a new image source is created, on every read of
            // this property; the result is not cached.
            get
            {
                // The || chain stops at the first of the thirteen numbered checks that succeeds,
                // so later checks run only when the earlier ones fail.
                if (SolutionExplorerHelper.IsEllemexRecode2016Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2017Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2018Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2019Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2020Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2021Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2022Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2023Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2024Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2025Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2026Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2027Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2028Installed())
                {
                    return ImageProvider.CreateImageSource(
                        new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_recode_16.png")
                        , true);
                }
                else if (SolutionExplorerHelper.IsEllemexRecode16Installed())
                {
                    return ImageProvider.CreateImageSource(
                        new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_recode15_16.png")
                        , true);
                }
                // Any other result uses the same image as the first branch, so in practice only
                // the check above changes the icon.
                return ImageProvider.CreateImageSource(
                        new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_recode_16.png")
                        , true);
            }
        }

        /// <summary>
        /// Gets RecodeIconDisabled16.
        /// </summary>
        /// <value>RecodeIconDisabled16.</value>
        public ImageSource RecodeIconDisabled16
        {
            // Follows the same selection rules as RecodeIcon16 but returns the disabled image
            // files.
            get
            {
                if (SolutionExplorerHelper.IsEllemexRecode2016Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2017Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2018Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2019Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2020Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2021Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2022Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2023Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2024Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2025Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2026Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2027Installed()
                    || SolutionExplorerHelper.IsEllemexRecode2028Installed())
                {
                    return ImageProvider.CreateImageSource(
                        new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_recode_disabled_16.png")
                        , true);
                }
                else if (SolutionExplorerHelper.IsEllemexRecode16Installed())
                {
                    // As in the enabled icon, the recode15 image is used only when none of the
                    // earlier checks succeed.
                    return ImageProvider.CreateImageSource(
                        new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_recode15_disabled_16.png")
                        , true);
                }
                return ImageProvider.CreateImageSource(
                        new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/icon_recode_disabled_16.png")
                        , true);
            }
        }

        #endregion
    }
}
