using PlaybackLibrary;
using Elnolin.Helper;

namespace Elnolin.Features.Playback
{
    /// <summary>
    /// Creates the player a playback controller plays through: the local player (PlayerFactory) or a
    /// play-to device's player (DLNAPlayerFactory).
    /// </summary>
    public interface IPlayerFactory
    {
        IPlayer CreatePlayer(RenderingTargetType targetType, string renderingMode, GenericPlaybackController parent);
    }
}
