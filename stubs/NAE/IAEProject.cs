// Stand-in for NAE.IAEProject of the maker's authoring engine (COM interop): a disc project.
using NeTargetSettingsLib;

namespace NAE
{
    public interface IAEProject
    {
        IProjectSettings ProjectSetting { get; set; }

        IAETitleSet TitleSet { get; }

        IAEMenuSet MenuSet { get; }

        IAETransitionSet TransitionSet { get; }

        object IntroVideo { get; set; }

        string TemplateName { get; set; }
    }
}
