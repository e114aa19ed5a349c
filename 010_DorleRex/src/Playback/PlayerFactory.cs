/*
 * Implements IPlayerFactory by creating a new Player for the requested rendering target type on
 * each call.
 */
using DorleRex.Helper;

namespace DorleRex.Playback
{
    public sealed class PlayerFactory : IPlayerFactory
    {
        public IPlayer CreatePlayer(RenderingTargetType targetType)
        {
            return new Player(targetType);
        }
    }
}
