/*
 * Player states from Stopped (0, the default) through Error.
 */
namespace Ellemex.Recode.Helper
{
    public enum MediaPlayerState
    {
        Stopped,
        Starting,
        Playing,
        Paused,
        Error
    }
}
