using Ellemex.MovieWizardLibrary;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Helper
{
    /// <summary>
    /// A slideshow theme made from a movie wizard template (GenericSlideshowThemeFactory): it holds the template's info,
    /// which names the menu templates that go with it.
    /// </summary>
    public class GenericSlideshowTheme : SlideshowTheme
    {
        public GenericSlideshowTheme(IMovieWizardTemplateInfo templateInfo)
        {
            TemplateInfo = templateInfo;
        }

        public IMovieWizardTemplateInfo TemplateInfo { get; private set; }
    }
}
