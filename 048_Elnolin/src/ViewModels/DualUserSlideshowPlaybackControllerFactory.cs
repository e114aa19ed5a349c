/*
 * Provides user slideshow playback through MEF, with one lazily created static controller shared
 * by all factory instances. Besides building local and DLNA controllers, the controller exposes
 * the Slideshow of whichever playback controller is current. Reading it returns null unless the
 * current controller is a UserSlideshowPlaybackController. Assigning it changes nothing at once;
 * it enqueues a SlideshowCommand, and the value is applied when that command runs.
 */
#region Using Directives

using System;
using System.ComponentModel.Composition;

using Elnolin.Features.Playback;
using Elnolin.Helper;
using Elnolin.Helper.PlayTo;
using Elnolin.Properties;
using Elnolin.Sdk.Common.Keywords;
using Elnolin.Sdk.ViewModels;

using MediaController.PlayTo;
using PlaybackLibrary;

#endregion

namespace Elnolin.ViewModels
{
    #region DualUserSlideshowPlaybackControllerFactory

    /// <summary>
    /// Registered under the contract name ContentType.Slideshow.
    /// </summary>
    [Export ("ContentType.Slideshow", typeof (IDualPlaybackControllerFactory))]
    internal class DualUserSlideshowPlaybackControllerFactory : IDualPlaybackControllerFactory
    {

        #region Non-Public Data
        private static DualUserSlideshowPlaybackController instance;
        #endregion

        #region IDualPlaybackControllerFactory Members

        /// <summary>
        /// Creates the controller once with no callbacks; a null name becomes Slideshow, and parent
        /// is not used.
        /// </summary>
        public IDualPlaybackController Get (string name, MainViewModelBase parent)
        {
            if (name == null)
            {
                name = "Slideshow";
            }
            if (instance == null)
            {
                instance = new DualUserSlideshowPlaybackController (name, null, null, null);
            }
            return instance;
        }

        /// <summary>
        /// With callbacks: the constructor receives them the first time, and SetCallbacks receives
        /// them on later calls, with null for the start-playback slot.
        /// </summary>
        public IDualPlaybackController Get (string name, EventHandler<EventArgs> stateChanged,
            EventHandler<PlaybackFailedEventArgs> playbackFailed, EventHandler<EventArgs> lastItemFinished)
        {
            if (name == null)
            {
                name = "Slideshow";
            }
            if (instance == null)
            {
                instance = new DualUserSlideshowPlaybackController (name, stateChanged, playbackFailed, lastItemFinished);
            }
            else
            {
                instance.SetCallbacks (stateChanged, playbackFailed, lastItemFinished, null);
            }
            return instance;
        }

        #endregion
    }

    #endregion


    #region DualUserSlideshowPlaybackController

    public class DualUserSlideshowPlaybackController : DualPlaybackController
    {   
        internal DualUserSlideshowPlaybackController (string name, EventHandler<EventArgs> stateChanged,
                                                      EventHandler<PlaybackFailedEventArgs> playbackFailed, EventHandler<EventArgs> lastItemFinished) :
                                                          base (name, stateChanged, playbackFailed, lastItemFinished, null)
        {
        }
        protected override bool IsNeedingRenderingSurface
        {
            get
            {
                return true;
            }
        }

        protected override PlaybackController CreateRemotePlaybackController (IPlayToDeviceItem item,
            IPlayToDeviceController playToDeviceController)
        {
            if (item == null)
            {
                throw new ArgumentNullException ("item");
            }

            // A null item throws first. Unlike the quick slideshow, no rendering mode is given,
            // only the direct framebuffer target.
            return new UserSlideshowPlaybackController (item.Name,
                DLNAPlayerFactory.GetFactory (item, playToDeviceController),
                RenderingTargetType.RenderingTargetTypeDirectFramebuffer
            );
        }

        protected override PlaybackController CreateLocalPlaybackController()
        {
            return new UserSlideshowPlaybackController ("local PC");
        }
        /// <summary>
        /// Null when no controller is current or the current one is of another type, because of the
        /// as cast.
        /// </summary>
        UserSlideshowPlaybackController SlideshowPlaybackController
        {
            get
            {
                return this.CurrentPlaybackController as UserSlideshowPlaybackController;
            }
        }

        public SlideshowViewModelBase Slideshow
        {
            get
            {
                var playbackController = this.SlideshowPlaybackController;
                if (playbackController == null)
                {
                    return null;
                }

                return playbackController.Slideshow;
            }

            set
            {
                // The lambda reads SlideshowPlaybackController when the command executes, not when
                // the value is assigned, so it targets whatever controller is current at that
                // time; the assigned value itself is captured now.
                this.EnqueueCommand (new SlideshowCommand (() => this.SlideshowPlaybackController.Slideshow = value));
            }
        }
    }
    #endregion
}
