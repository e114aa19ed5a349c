// Stand-in for NeTargetSettingsLib.IAppCallback of the maker's target-settings engine (COM interop): the program's receiver of the engine's messages.
namespace NeTargetSettingsLib
{
    public interface IAppCallback
    {
        void ReceiveMessage(APP_MESSAGE_TYPE type, string message);
    }
}
