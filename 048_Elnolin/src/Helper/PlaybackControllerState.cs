using Ellemex.Framework.SmmBasics.Helper;
using Ellemex.MediaLibrary;
using Elnolin.Features.Playback;
using System;

namespace Elnolin.Helper
{
    /// <summary>
    /// This class encapsulates the state of the player queue
    /// as well as the actual state of the MediaPlayer (where applicable)
    /// 
    /// For state change from within the PlayerQueue a State has to be set directly. UseCase: Reflect actual state of MediaPlayers.
    /// </summary>
    abstract class PlaybackControllerState : MediaController.PlayTo.IPlaybackControllerState
    {
        public IUIMediaItem CurrentItem { get; protected set; }
        public TimeSpan Position { get; private set; }
        public bool IsShuffleActive { get; private set; }
        public abstract bool IsActive { get; }
        public virtual bool IsDummy { get { return false; } }
        public bool IsRepeatActive { get; private set; }
        public PlaylistRepeatMode RepeatMode { get; private set; }
        public MediaPlayerState State { get; set; }
        /// <summary>
        /// Playback should continue only for an active controller that is neither paused nor
        /// stopped, so every other state (including playing or any intermediate state) counts as
        /// "should play".
        /// </summary>
        public bool ShallPlay { get { return IsActive && State != MediaPlayerState.Paused && State != MediaPlayerState.Stopped; } }

        public PlaybackControllerState(PlaybackController controller)
        {
            if (controller == null)
            {
                throw new ArgumentNullException(nameof(controller));
            }

            // Copies the controller's values once; later changes on the controller are not
            // reflected in this snapshot.
            CurrentItem = controller.CurrentItem;
            Position = controller.Position;
            IsShuffleActive = controller.IsShuffleActive;
            IsRepeatActive = controller.IsRepeatActive;
            RepeatMode = controller.RepeatMode;
            State = controller.MediaPlayerState;
        }

        /// <summary>
        /// Leaves all properties at their defaults (null item, zero position, shuffle and repeat
        /// off), so derived states must set CurrentItem or State themselves.
        /// </summary>
        protected PlaybackControllerState() { }

        public override string ToString()
        {
            string desc = "{";
            // A missing item prints "(null)" and omits the position.
            if (CurrentItem == null)
            {
                desc += "(null)";
            }
            else
            {
                desc += CurrentItem.DisplayName + ", " + Position.DebugString();
            }
            desc += ", " + State.ToString() + " Active:" + IsActive.DebugString() + " Shuffle:" + IsShuffleActive.DebugString() + "}";
            return desc;
        }

    }
}
