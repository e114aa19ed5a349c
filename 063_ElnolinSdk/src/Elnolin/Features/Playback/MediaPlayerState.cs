namespace Elnolin.Features.Playback
{
    /// <summary>
    /// The state of a player (local, DLNA or disc) as the play-to contracts of the SDK, the hub's
    /// players and the playback library report it. It stands in the SDK because all of them use it.
    /// </summary>
    public enum MediaPlayerState
    {
        Idle,
        Opening,
        Loading,
        Playing,
        Pausing,
        Paused,
        Stop,
        Stopped,
        Finished,
        Unavailable,
        Error,
        TerminateLimitation,
        Terminated
    }
}
