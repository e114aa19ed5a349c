// Stand-in for NeTargetSettingsLib.APP_MESSAGE_TYPE of the maker's target-settings engine (COM interop): the kind of a message the engine sends the program.
namespace NeTargetSettingsLib
{
    public enum APP_MESSAGE_TYPE
    {
        APP_MSGTYPE_INFO,
        APP_MSGTYPE_WARNING,
        APP_MSGTYPE_ERROR,
    }
}
