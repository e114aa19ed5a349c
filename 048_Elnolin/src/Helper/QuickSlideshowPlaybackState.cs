using MediaController.PlayTo;
using System;
using System.Collections.Generic;

namespace Elnolin.Helper
{
    /// <summary>
    /// Playback state of a generic playback controller in slideshow mode without playback. This state is only relevant for displaying the photo gallery.
    /// </summary>
    class QuickSlideshowPlaybackState : PlaybackControllerState
    {
        internal QuickSlideshowPlaybackState(QuickSlideshowPlaybackController controller)
            :base(controller)
        {
            // The null check runs after the base constructor has already received the controller,
            // so a null argument fails only once base construction returns.
            if(controller == null)
            {
                throw new ArgumentNullException("controller");
            }
            // Index and items are copied when the state is created, so later changes on the
            // controller do not alter this snapshot.
            this.CurrentPlaybackIndex = controller.CurrentPlaybackIndex;
            this.MediaItems = controller.MediaItems;
        }

        /// <summary>
        /// <c>true</c> if this PlaybackControllerState is in fact in use by the according controller, <c>false</c> otherwise.
        /// </summary>
        public override bool IsActive
        {
            get
            {
                // Taken from the controller's items at capture time, so a controller without items
                // yields an inactive state.
                return MediaItems != null;
            }
        }

        internal IEnumerable<Ellemex.MediaLibrary.IUIMediaItem> MediaItems
        {
            get;
            private set;
        }

        internal int CurrentPlaybackIndex
        {
            get;
            private set;
        }
    }
}
