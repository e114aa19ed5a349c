// Stand-in for NAE.IAETaskObject of the maker's authoring engine (COM interop): an authoring object that is encoded with its own task settings.
using NeTargetSettingsLib;

namespace NAE
{
    public interface IAETaskObject
    {
        ITaskSettings TaskSetting { get; set; }
    }
}
