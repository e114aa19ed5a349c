// Stand-in for MFEditing.IPlayerEvent of the maker's editing engine (COM interop): the program's receiver of player state changes.
namespace MFEditing
{
    public interface IPlayerEvent
    {
        void OnStarted();

        void OnPaused();

        void OnStopped();

        void OnSeeked(long pts);

        void OnReady();

        void OnError(MFEditingErrorCode ErrorCode, string ErrorMessage);

        void OnClosed();
    }
}
