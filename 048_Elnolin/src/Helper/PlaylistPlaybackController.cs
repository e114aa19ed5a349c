using System;
using System.Collections;
using System.Threading;
using Ellemex.MediaLibrary;
using Elnolin.Features.Playback;
using MediaController.PlayTo;
using PlaybackLibrary;

namespace Elnolin.Helper
{
    /// <summary>
    /// A playback controller that plays a list of items one after the other, by the shuffle and
    /// repeat settings (PlaylistController); when the last item has ended, LastItemFinished is raised.
    /// </summary>
    public abstract class PlaylistPlaybackController : GenericPlaybackController
    {
        private readonly PlaylistController playlistController = new PlaylistController();

        protected PlaylistPlaybackController()
        {
        }

        protected PlaylistPlaybackController(PlayerRenderingMode mode)
            : base(mode)
        {
        }

        protected PlaylistPlaybackController(IPlayerFactory playerFactory)
            : base(playerFactory)
        {
        }

        protected PlaylistPlaybackController(IPlayerFactory playerFactory, PlayerRenderingMode mode)
            : base(playerFactory, mode)
        {
        }

        protected PlaylistPlaybackController(IPlayerFactory playerFactory, PlayerRenderingMode mode, RenderingTargetType targetType)
            : base(playerFactory, mode, targetType)
        {
        }

        public PlaylistController PlaylistController
        {
            get { return this.playlistController; }
        }

        /// <summary>
        /// Plays the items from their current item.
        /// </summary>
        public override void Play(IEnumerable items)
        {
            this.Play(items, null);
        }

        /// <summary>
        /// Plays the items, starting with currentItem (or their current item).
        /// </summary>
        public virtual void Play(IEnumerable items, IUIMediaItem currentItem)
        {
            this.playlistController.SetItems(items, currentItem);
            var current = this.playlistController.Current;
            if (current != null)
            {
                this.Play(current);
            }
        }

        /// <summary>
        /// Resumes a paused item, else plays the current item of the list from its start.
        /// </summary>
        public override void Play()
        {
            if (this.IsPaused)
            {
                base.Play();
                return;
            }

            var current = this.playlistController.Current;
            if (current != null)
            {
                this.Play(current);
            }
        }

        public override void Next()
        {
            if (this.playlistController.MoveNext(this.IsShuffleActive, this.RepeatMode == PlaylistRepeatMode.SingleFile ? PlaylistRepeatMode.All : this.RepeatMode))
            {
                this.Play(this.playlistController.Current);
            }
        }

        public override void Previous()
        {
            if (this.playlistController.MovePrevious(this.RepeatMode))
            {
                this.Play(this.playlistController.Current);
            }
        }

        protected override bool CanExecuteNext()
        {
            return this.playlistController.HasNext(this.IsShuffleActive, this.RepeatMode);
        }

        protected override bool CanExecutePrevious()
        {
            return this.playlistController.HasPrevious(this.RepeatMode);
        }

        /// <summary>
        /// Plays what follows the finished item; when nothing does, the list has ended.
        /// </summary>
        protected override void OnItemFinished()
        {
            base.OnItemFinished();

            if (this.playlistController.MoveNext(this.IsShuffleActive, this.RepeatMode))
            {
                this.Play(this.playlistController.Current);
            }
            else
            {
                this.ReportLastItemFinished();
            }
        }

        /// <summary>
        /// Waits (on a worker thread, at most 10 seconds) until the item restored from the state
        /// plays, then seeks to the state's position and pauses when the state was paused.
        /// </summary>
        internal void WaitForPlayingAndSeekAndSetState(PlaybackControllerState state)
        {
            if (state == null)
            {
                throw new ArgumentNullException(nameof(state));
            }

            var deadline = DateTime.UtcNow.AddSeconds(10);
            bool isPlaying = false;
            while (!isPlaying && DateTime.UtcNow < deadline)
            {
                InvokeInUIThread(() => isPlaying = this.IsPlaying && !this.IsStarting);
                if (!isPlaying)
                {
                    Thread.Sleep(100);
                }
            }

            if (!isPlaying)
            {
                return;
            }

            InvokeInUIThread(() =>
            {
                if (state.Position > TimeSpan.Zero)
                {
                    this.Seek(state.Position);
                }

                if (state.State == MediaPlayerState.Paused)
                {
                    this.Pause();
                }
            });
        }
    }
}
