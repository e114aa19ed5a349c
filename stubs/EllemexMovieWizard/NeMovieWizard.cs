// Stand-in for EllemexMovieWizard.NeMovieWizard of the maker's movie wizard (COM interop): loads templates and applies them to timelines.
using System.Runtime.InteropServices;
using NEE;

namespace EllemexMovieWizard
{
    // Coclass interface: `new NeMovieWizard()` makes a NeMovieWizardClass.
    [ComImport, Guid("945c93c3-5cab-4b2c-b19a-8328ffb5b253"), CoClass(typeof(NeMovieWizardClass))]
    public interface NeMovieWizard
    {
        INeMWTemplate LoadTemplate(string path, string options);

        void ApplyTemplate(INeMWTemplate template, NeTimeline timeline);
    }
}
