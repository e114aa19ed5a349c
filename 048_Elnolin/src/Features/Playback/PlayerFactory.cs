/*
 * Implements IPlayerFactory by building a new Player from the target type and rendering mode on
 * each call.
 */
using PlaybackLibrary;
using System.Windows.Threading;
using Elnolin.Helper;
using MediaHome.GUI.Base.Helper;

namespace Elnolin.Features.Playback
{
	public sealed class PlayerFactory : IPlayerFactory
	{
		#region IPlayerFactory Members

		public IPlayer CreatePlayer(RenderingTargetType targetType, string renderingMode, GenericPlaybackController parent)
		{
			return new Player(targetType, renderingMode);
		}

		#endregion
	}
}
