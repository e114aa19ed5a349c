using ACMELib;
using EllemexMovieWizard;
using NAE;
using NEE;

namespace Ellemex.MovieWizardLibrary
{
    /// <summary>
    /// Finds the movie wizard templates by label, loads them for an aspect ratio and applies menu
    /// templates to authoring projects.
    /// </summary>
    public interface ITemplateManager
    {
        IMovieWizardTemplateInfo FallbackMovieWizardTemplateInfo { get; }

        INeMWTemplate LoadMovieWizardTemplate(string templateLabel, TLAspectRatio aspectRatio);

        IMovieWizardTemplateInfo GetMovieWizardTemplateInfo(string templateLabel);

        void ApplyMenuTemplate(_ACMEGUIDplusVariant menuTemplateId, AEProject project, IAEParser parser);
    }
}
