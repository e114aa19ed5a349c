// Stand-in for NAE.AEMenuClass of the maker's authoring engine (COM interop): a menu held in memory.
using NeTargetSettingsLib;

namespace NAE
{
    public class AEMenuClass : AESetClass, IAEMenu
    {
        public ITaskSettings TaskSetting { get; set; }
    }
}
