// Stand-in for NAE.AEProjectClass of the maker's authoring engine (COM interop): a disc project held in memory.
using NeTargetSettingsLib;

namespace NAE
{
    public class AEProjectClass : AEProject
    {
        private readonly AESetClass titles = new AESetClass();
        private readonly AESetClass menus = new AESetClass();
        private readonly AESetClass transitions = new AESetClass();

        public IProjectSettings ProjectSetting { get; set; }

        public IAETitleSet TitleSet
        {
            get { return titles; }
        }

        public IAEMenuSet MenuSet
        {
            get { return menus; }
        }

        public IAETransitionSet TransitionSet
        {
            get { return transitions; }
        }

        public object IntroVideo { get; set; }

        public string TemplateName { get; set; }
    }
}
