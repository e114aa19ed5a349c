/*
 * Player states exposed through IPlayer.State. Stop is the default value.
 */
namespace DorleRex.Playback
{
    public enum MediaPlayerState
    {
        Stop,
        Starting,
        Play,
        Pause,
        Error,
        Unknown,
        Irrelevant,
        Terminate,
        Close
    }
}
