// Stand-in for EllemexMovieWizard.INeMWTemplateMetaInfo of the maker's movie wizard (COM interop): a template's intro and outro lengths in 100 ns units.
namespace EllemexMovieWizard
{
    public interface INeMWTemplateMetaInfo
    {
        long IntroDuration { get; }

        long OutroDuration { get; }
    }
}
