/*
 * Creates an IPlayer for a given RenderingTargetType. The implementation chooses the concrete
 * player.
 */
using DorleRex.Helper;

namespace DorleRex.Playback
{
    public interface IPlayerFactory
    {
        IPlayer CreatePlayer(RenderingTargetType targetType);
    }
}
