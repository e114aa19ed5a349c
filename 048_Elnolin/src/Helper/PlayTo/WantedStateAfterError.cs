/*
 * Holds the player state wanted after a playback error, whether to go back to browsing, and the
 * switching context involved; all values are fixed at construction. Unknown pairs the Error state
 * with no context.
 */
using Ellemex.Framework.SmmBasics.Helper;
using Elnolin.Features.Playback;
using Ellemex.Framework.MediaLibrary.Helper;
using MediaController.PlayTo;

namespace Elnolin.Helper.PlayTo
{
    internal class WantedStateAfterError
    {
        internal static readonly WantedStateAfterError Unknown = new WantedStateAfterError(MediaPlayerState.Error, null);

        internal WantedStateAfterError(MediaPlayerState state, ISwitchingContext context, bool isBackToBrowsing = false)
        {
            MediaPlayerState = state;
            IsBackToBrowsing = isBackToBrowsing;
            SwitchingContext = context;
        }

        internal MediaPlayerState MediaPlayerState { get; private set; }

        internal bool IsBackToBrowsing { get; private set; }

        internal ISwitchingContext SwitchingContext { get; private set; }

        public override string ToString()
        {
            // SwitchingContext is left out of this text.
            return "WantedState:" + DebugHelper.DebugString(MediaPlayerState) + "  BackToBrowsing:" + DebugHelper.DebugString(IsBackToBrowsing);
        }
    }
}
