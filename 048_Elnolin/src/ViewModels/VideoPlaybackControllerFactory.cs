/*
 * Provides video playback controllers through MEF. One factory is exported under six content-type
 * contracts and keeps a single static controller, so every one of those names receives the same
 * object. It is built on the first Get and given new callbacks on later callback Gets. Local
 * controllers take their rendering mode from the application settings at the moment they are
 * created, while remote ones leave it Undefined. The external-device factory has its own static
 * controller that plays only locally.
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
using Elnolin.Sdk.ViewModels.HubHome;

namespace Elnolin.ViewModels
{
    #region DualVideoPlaybackControllerFactory

    /// <summary>
    /// Each Export adds a contract name for the same class. Because the instance field is static, a
    /// controller first created for Movie is also what Video or TVShow callers get, still carrying
    /// the first name.
    /// </summary>
    [Export ("ContentType.ImageVideo", typeof (IDualPlaybackControllerFactory))]
    [Export ("ContentType.Image", typeof (IDualPlaybackControllerFactory))]
    [Export ("ContentType.Video", typeof (IDualPlaybackControllerFactory))]
    [Export ("ContentType.DeviceImageVideo", typeof (IDualPlaybackControllerFactory))]
    [Export ("ContentType.Movie", typeof (IDualPlaybackControllerFactory))]
    [Export ("ContentType.TVShow", typeof (IDualPlaybackControllerFactory))]
    internal class DualVideoPlaybackControllerFactory : IDualPlaybackControllerFactory
    {
        #region Non-Public Data

        private static DualVideoPlaybackController instance;

        #endregion

        #region IDualPlaybackControllerFactory Members

        /// <summary>
        /// parent is ignored. A null name becomes Video, and the controller starts without
        /// callbacks.
        /// </summary>
        public IDualPlaybackController Get (string name, MainViewModelBase parent)
        {
            if (name == null)
            {
                name = "Video";
            }
            if (instance == null)
            {
                instance = new DualVideoPlaybackController (name, null, null, null);
            }
            return instance;
        }

        /// <summary>
        /// On first use the callbacks reach the constructor. Afterwards name is ignored, and
        /// SetCallbacks receives them with null as the start-playback argument.
        /// </summary>
        public IDualPlaybackController Get (string name, EventHandler<EventArgs> stateChanged,
            EventHandler<PlaybackFailedEventArgs> playbackFailed, EventHandler<EventArgs> lastItemFinished)
        {
            if (name == null)
            {
                name = "Video";
            }

            if (instance == null)
            {
                instance = new DualVideoPlaybackController (name, stateChanged, playbackFailed, lastItemFinished);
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

    #region class DualVideoPlaybackController
    
    internal class DualVideoPlaybackController : DualPlaybackController
    {
        #region Constructors
        internal DualVideoPlaybackController (string name, EventHandler<EventArgs> stateChanged,
            EventHandler<PlaybackFailedEventArgs> playbackFailed, EventHandler<EventArgs> lastItemFinished) :
                base (name, stateChanged, playbackFailed, lastItemFinished, null)
        {
        }
        #endregion
        #region Non-Public Methods

        /// <summary>
        /// Video needs a rendering surface.
        /// </summary>
        protected override bool IsNeedingRenderingSurface
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// A null item throws before a DLNA factory is requested; the remote controller is named
        /// after the device.
        /// </summary>
        protected override PlaybackController CreateRemotePlaybackController (IPlayToDeviceItem item,
            IPlayToDeviceController playToDeviceController)
        {
            if (item == null)
            {
                throw new ArgumentNullException ("item");
            }

            return new VideoPlaybackController (item.Name,
                DLNAPlayerFactory.GetFactory (item, playToDeviceController),
                PlayerRenderingMode.Undefined);
        }

        protected override PlaybackController CreateLocalPlaybackController()
        {
            // Settings.Default.PlayerRenderingMode is read here, so a changed setting applies only
            // to local controllers created after the change.
            return new VideoPlaybackController ("local PC", Settings.Default.PlayerRenderingMode);
        }
        #endregion
    }

    #endregion
    #region ExternalDeviceDualVideoPlaybackController
    /// <summary>
    /// Separate contract for external-device video, with its own static controller that is also
    /// never reset.
    /// </summary>
    [Export ("ContentType.ExternalDeviceVideo", typeof (IDualPlaybackControllerFactory))]
    internal class ExternalDeviceDualVideoPlaybackControllerFactory : IDualPlaybackControllerFactory
    {
        #region Non-Public Data

        private static ExternalDeviceVideoDualVideoPlaybackController instance;

        #endregion

        #region IDualPlaybackControllerFactory Members

        /// <summary>
        /// Only the overload without callbacks exists. A null name becomes Video, parent is unused,
        /// and the first controller created is returned from then on.
        /// </summary>
        public IDualPlaybackController Get (string name, MainViewModelBase parent)
        {
            if (name == null)
            {
                name = "Video";
            }
            if (instance == null)
            {
                instance = new ExternalDeviceVideoDualVideoPlaybackController (name, null, null, null);
            }
            return instance;
        }

        #endregion
    }
    #endregion

    #region class ExternalDeviceVideoDualVideoPlaybackController

    class ExternalDeviceVideoDualVideoPlaybackController : DualPlaybackController
    {
        internal ExternalDeviceVideoDualVideoPlaybackController (string name, EventHandler<EventArgs> stateChanged,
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
        /// Always throws NotSupportedException: external-device video cannot be played to a remote
        /// device.
        /// </summary>
        protected override PlaybackController CreateRemotePlaybackController (IPlayToDeviceItem item, IPlayToDeviceController playToDeviceController)
        {
            throw new NotSupportedException ("The files from external devices are not support remote playback!!!!!!!!!!!!!!!!!!");
        }

        protected override PlaybackController CreateLocalPlaybackController()
        {
            // Same local controller and settings-based rendering mode as the regular video
            // controller.
            return new VideoPlaybackController ("local PC", Settings.Default.PlayerRenderingMode);
        }
    }

    #endregion
}
