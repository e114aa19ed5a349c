// Stand-in for EllemexMovieWizard.NeMovieWizard of the maker's movie wizard (COM interop): loads templates and applies them to timelines.
using NEE;

namespace EllemexMovieWizard
{
    public interface NeMovieWizard
    {
        INeMWTemplate LoadTemplate(string path, string options);

        void ApplyTemplate(INeMWTemplate template, NeTimeline timeline);
    }
}
