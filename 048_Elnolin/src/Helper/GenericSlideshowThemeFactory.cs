/*
 * Builds a GenericSlideshowTheme from a template label by looking the label up through the
 * injected ITemplateManager. Lookup falls back in order. A null label is replaced by the default
 * label from application settings, and a template that cannot be found for either label is
 * replaced by the manager's fallback template.
 */
using Ellemex.MovieWizardLibrary;
using Elnolin.Properties;
using System.ComponentModel.Composition;

namespace Elnolin.Helper
{
    [Export]
    public class GenericSlideshowThemeFactory
    {
        private readonly ITemplateManager templateManager;

        [ImportingConstructor]
        public GenericSlideshowThemeFactory(ITemplateManager templateManager)
        {
            this.templateManager = templateManager;
        }

        public GenericSlideshowTheme CreateThemeFromLabel(string templateLabel)
        {
            var templateInfo = (IMovieWizardTemplateInfo)null;
            if (templateLabel == null)
            {
                templateLabel = Settings.Default.DefaultSlideshowMovieWizardTemplate;
            }
            if (templateLabel != null)
            {
                templateInfo = templateManager.GetMovieWizardTemplateInfo(templateLabel);
            }
            // Covers both a label the manager does not recognise and a settings default that is
            // itself null.
            if (templateInfo == null)
            {
                templateInfo = templateManager.FallbackMovieWizardTemplateInfo;
            }
            return new GenericSlideshowTheme(templateInfo);
        }
    }
}
