// Stand-in for EllemexMovieWizard.INeMWTemplate of the maker's movie wizard (COM interop): a loaded slideshow template and the choices the program sets on it.
namespace EllemexMovieWizard
{
    public interface INeMWTemplate
    {
        INeMWTemplateMetaInfo MetaInfo { get; }

        bool HasPanZoom { get; }

        bool IsPanZoomEnabled { get; set; }

        bool HasIntroText { get; }

        string IntroText { get; set; }

        bool HasOutroText { get; }

        string OutroText { get; set; }

        int ThemeMusicVolume { get; set; }

        int ClipMusicVolume { get; set; }
    }
}
