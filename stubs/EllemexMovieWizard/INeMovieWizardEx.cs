// Stand-in for EllemexMovieWizard.INeMovieWizardEx of the maker's movie wizard (COM interop): applies a template with or without its intro and outro.
using NEE;

namespace EllemexMovieWizard
{
    public interface INeMovieWizardEx
    {
        void ApplyTemplate(INeMWTemplate template, bool withIntro, bool withOutro, NeTimeline timeline);
    }
}
