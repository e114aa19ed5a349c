/*
 * Provides quick slideshow playback controllers through MEF. Each factory keeps one static
 * controller, created on the first Get; the callback overload updates an existing controller
 * through SetCallbacks instead of replacing it. Both controllers report that they need a rendering
 * surface and create a QuickSlideshowPlaybackController named local PC for local playback. The
 * regular one can also play to a DLNA device, rendering into a direct framebuffer target at the
 * original aspect ratio. The external-device one throws for any remote request.
 */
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

namespace Elnolin.ViewModels
{
    #region class DualQuickSlideshowPlaybackControllerFactory

    /// <summary>
    /// Registered under the contract name ContentType.QuickSlideshow.
    /// </summary>
    [Export ("ContentType.QuickSlideshow", typeof (IDualPlaybackControllerFactory))]
    internal class DualQuickSlideshowPlaybackControllerFactory : IDualPlaybackControllerFactory
    {
        #region Non-Public Data
        /// <summary>
        /// Shared by all factory instances and never reset here, so the first name given sticks.
        /// </summary>
        private static DualQuickSlideshowPlaybackController instance;
        #endregion

        #region IDualPlaybackControllerFactory Members

        /// <summary>
        /// parent is unused. A null name becomes QuickSlideshow, and the controller is created once
        /// without callbacks.
        /// </summary>
        public IDualPlaybackController Get (string name, MainViewModelBase parent)
        {
            if (name == null)
            {
                name = "QuickSlideshow";
            }
            if (instance == null)
            {
                instance = new DualQuickSlideshowPlaybackController (name, null, null, null);
            }
            return instance;
        }

        /// <summary>
        /// On the first call the callbacks go to the constructor. On later calls the name is
        /// ignored and the existing controller gets the new callbacks via SetCallbacks, with null
        /// for the start-playback slot.
        /// </summary>
        public IDualPlaybackController Get (string name, EventHandler<EventArgs> stateChanged,
            EventHandler<PlaybackFailedEventArgs> playbackFailed, EventHandler<EventArgs> lastItemFinished)
        {
            if (name == null)
            {
                name = "QuickSlideshow";
            }

            if (instance == null)
            {
                instance = new DualQuickSlideshowPlaybackController (name, stateChanged, playbackFailed, lastItemFinished);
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


    #region class DualQuickSlideshowPlaybackController

    internal class DualQuickSlideshowPlaybackController : DualPlaybackController
    {

        #region Constructors
        internal DualQuickSlideshowPlaybackController (string name, EventHandler<EventArgs> stateChanged,
            EventHandler<PlaybackFailedEventArgs> playbackFailed, EventHandler<EventArgs> lastItemFinished) :
                base (name, stateChanged, playbackFailed, lastItemFinished, null)
        {
        }
        #endregion

        #region Non-Public Methods

        /// <summary>
        /// True here, in contrast to the image and music controllers.
        /// </summary>
        protected override bool IsNeedingRenderingSurface
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// A null item throws before the DLNA factory is requested; the controller is named after
        /// the device alone.
        /// </summary>
        protected override PlaybackController CreateRemotePlaybackController (IPlayToDeviceItem item,
            IPlayToDeviceController playToDeviceController)
        {
            if (item == null)
            {
                throw new ArgumentNullException ("item");
            }

            return new QuickSlideshowPlaybackController (	item.Name,
                DLNAPlayerFactory.GetFactory (item, playToDeviceController),
                RenderingTargetType.RenderingTargetTypeDirectFramebuffer,
                PlayerRenderingMode.OriginalAspectRatio
            );
        }

        protected override PlaybackController CreateLocalPlaybackController()
        {
            return new QuickSlideshowPlaybackController ("local PC");
        }
        #endregion
    }

    #endregion
    #region ExternalDeviceDualQuickSlideshowPlaybackController

    /// <summary>
    /// External-device variant under its own contract, with its own static controller.
    /// </summary>
    [Export ("ContentType.ExternalDeviceQuickSlideshow", typeof (IDualPlaybackControllerFactory))]
    internal class ExternalDeviceDualQuickSlideshowPlaybackControllerFactory : IDualPlaybackControllerFactory
    {
        #region Non-Public Data
        private static ExternalDeviceDualQuickSlideshowPlaybackController instance;
        #endregion

        #region IDualPlaybackControllerFactory Members

        public IDualPlaybackController Get (string name, MainViewModelBase parent)
        {
            if (name == null)
            {
                // Defaults to ExternalDeviceQuickSlideshow rather than QuickSlideshow, so the two
                // controllers carry different names when none is given.
                name = "ExternalDeviceQuickSlideshow";
            }
            if (instance == null)
            {
                instance = new ExternalDeviceDualQuickSlideshowPlaybackController (name, null, null, null);
            }
            return instance;
        }

     
        #endregion

    }

    class ExternalDeviceDualQuickSlideshowPlaybackController : DualPlaybackController
    {
        internal ExternalDeviceDualQuickSlideshowPlaybackController (string name, EventHandler<EventArgs> stateChanged,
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

        /// <summary>
        /// Remote playback is not offered for external-device slideshows; every call throws.
        /// </summary>
        protected override PlaybackController CreateRemotePlaybackController (IPlayToDeviceItem item,
            IPlayToDeviceController playToDeviceController)
        {
            throw new NotSupportedException ("The files from external devices are not support remote playback!!!!!!!!!!!!!!!!!!");
        }

        protected override PlaybackController CreateLocalPlaybackController()
        {
            // Same local controller type and name as the regular quick slideshow.
            return new QuickSlideshowPlaybackController ("local PC");
        }
    }
    
    #endregion
}
