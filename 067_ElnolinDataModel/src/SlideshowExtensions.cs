using System;
using Ellemex.MovieWizardLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.DataModel
{
    /// <summary>
    /// Utility methods for working with slideshows.
    /// </summary>
    public static class SlideshowExtensions
    {
        /// <summary>
        /// Checks compare with &lt;=, so a slideshow holding exactly 1000 clips is still valid.
        /// </summary>
        public const int MaxClipsPerSelleVanSlideshow = 1000;

        /// <summary>
        /// Verifies that the clip count in the given <paramref name="slideshow"/> does not exceed the maximum
        /// supported limit in SelleVan.
        /// </summary>
        /// <param name="slideshow">The slideshow instance.</param>
        /// <returns><c>true</c>, for a valid clip count; <c>false</c> otherwise.</returns>
        /// <exception cref="System.ArgumentNullException"><c>slideshow</c> is <c>null</c>.</exception>
        public static bool VerifySelleVanClipLimit(this ISlideshow slideshow)
        {
            if (slideshow == null)
            {
                throw new ArgumentNullException(nameof(slideshow));
            }

            // An empty slideshow passes this check.
            return slideshow.ItemsCount <= MaxClipsPerSelleVanSlideshow;
        }

        /// <summary>
        /// Converts a slideshow to a timeline.
        /// </summary>
        /// <param name="self">The slideshow instance.</param>
        /// <param name="format">The video format.</param>
        /// <exception cref="ArgumentNullException"><c>self</c> is <c>null</c>.</exception>
        public static NEE.NeTimeline ToTimeline(this ISlideshow self, TimelineVideoFormat format)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if (format == null)
            {
                throw new ArgumentNullException(nameof(format));
            }

            // The template manager is resolved from the shared MEF container on every call; it
            // throws if no ITemplateManager export is registered.
            ITemplateManager templateManager = CompositionHelper.Default.Container.GetExportedValue<ITemplateManager>();

            EllemexMovieWizard.INeMWTemplate template = null;

            // Without a theme, no template is loaded and null is passed on to the factory.
            if (self.Theme != null)
            {
                // The template is chosen for the aspect ratio of the target format, so the same
                // theme can give different templates for different formats.
                template = templateManager.LoadMovieWizardTemplate(self.Theme.TemplateLabel, format.AspectRatio);
            }

            return SlideshowsFactory.Create(self, format, template);
        }
    }
}
