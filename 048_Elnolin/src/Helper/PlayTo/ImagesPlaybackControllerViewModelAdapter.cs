/*
 * Lets an image edit view model act as an images playback controller. Its navigation, playback and
 * failure hooks do nothing, and the item list and current index are read live from the view
 * model's Items rather than stored. SaveState takes a snapshot and marks it as playing when an
 * item is current and the view model is active. ReadState restores shuffle, repeat and item
 * settings from such a snapshot and starts playback only when the snapshot asks for it.
 */
using System;
using System.Collections.Generic;
using Ellemex.MediaLibrary;
using Elnolin.Features.Playback;
using Elnolin.ViewModels;
using MediaController.PlayTo;

namespace Elnolin.Helper.PlayTo
{
    internal class ImagesPlaybackControllerViewModelAdapter : ImagesPlaybackControllerBase
    {
        /// <summary>
        /// The base gets null as its second argument, and rendering is fixed to the original aspect
        /// ratio.
        /// </summary>
        public ImagesPlaybackControllerViewModelAdapter(String name, ImageEditViewModelBase viewModel)
            : base(name, null, viewModel, PlayerRenderingMode.OriginalAspectRatio)
        {
        }
        protected override void OnPlaybackFailedPrePropagate(PlaybackFailedEventArgs playbackErrorEvent)
        {
            //nothing to to
        }

        protected override void OnPlaybackFailedPostPropagate(PlaybackFailedEventArgs playbackErrorEvent)
        {
            //nothing to to
        }

        internal override void Play(int newIndex)
        {
            //nothing to to
        }
        protected override void Play(IUIMediaItem item)
        {
            //nothing to to
        }
        protected override void OnRenderTargetAvailable()
        {
            //nothing to to
        }
        public override void Previous()
        {
            //nothing to to
        }
        public override void Next()
        {
            //nothing to to
        }

        public override IPlaybackControllerState SaveState()
        {
            ImagesPlaybackState state = new ImagesPlaybackState(this);
            // The state is raised to Playing only when a current item exists and the view model is
            // non-null and active; otherwise it keeps whatever ImagesPlaybackState set.
            if (state.CurrentItem != null && viewModel != null && viewModel.IsActive)
            {
                state.State = MediaPlayerState.Playing;
            }
            return state;
        }
        public override void ReadState(MediaController.PlayTo.IPlaybackControllerState theState)
        {
            if (theState == null)
            {
                // A null state is ignored and nothing changes.
                return;
            }
            ImagesPlaybackState state = theState as ImagesPlaybackState;
            if (state == null)
            {
                // Any state that is not an ImagesPlaybackState is rejected rather than read in
                // part.
                throw new ArgumentException("theState is of wrong type", "theState");
            }
            IsShuffleActive = state.IsShuffleActive;
            IsRepeatActive = state.IsRepeatActive;
            RepeatMode = state.RepeatMode;
            MediaItems = state.MediaItems;
            CurrentPlaybackIndex = state.CurrentPlaybackIndex;
            if (state.ShallPlay)
            {
                Play();
            }
        }

        internal override int CurrentPlaybackIndex
        {
            get
            {
                // With no Items the index falls back to 0.
                if (viewModel.Items == null)
                {
                    return 0;
                }
                return viewModel.Items.CurrentPosition;
            }
            // Assignments are ignored, so the index always comes from the view model's
            // Items.CurrentPosition.
            set
            {
                //nothing to to
            }
        }
        internal override System.Collections.Generic.IList<IUIMediaItem> MediaItems
        {
            get
            {
                IList<IUIMediaItem> mediaItems;
                // Each read calls CreateItemsForPlayback and InitializeMediaItemMap again; with no
                // Items an empty list is returned and the map is left as it was.
                if (viewModel.Items != null)
                {
                    mediaItems = CreateItemsForPlayback(viewModel.Items);
                    InitializeMediaItemMap(mediaItems);
                }
                else
                {
                    mediaItems = new List<IUIMediaItem>();
                }
                return mediaItems;
            }
            // Assignments are ignored, so the items always come from the view model.
            set
            {
                //nothing to to
            }
        }
    }
}
