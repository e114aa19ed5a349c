/*
 * Supplies image playback controllers through MEF. Each exported factory keeps one static
 * controller, creates it on the first Get and returns it from every later call. A controller wraps
 * the image edit view model given as parent. It passes that view model to the local adapter and,
 * in the regular variant, to a remote play-to controller built from a DLNA player factory. The
 * external-device variant accepts only a device image edit view model and refuses remote playback,
 * so its images are shown only locally. Both controllers override DualPlaybackController and
 * differ only in how they build their local and remote controllers.
 */
namespace Elnolin.ViewModels
{ 
    #region Using Directives

    using System;
    using System.ComponentModel.Composition;

    using Elnolin.Features.Playback;
    using Elnolin.Helper;
    using Elnolin.Helper.PlayTo;
    using Elnolin.Properties;
    using Elnolin.Sdk.Common.Keywords;
    using Elnolin.Sdk.Properties;
    using Elnolin.Sdk.ViewModels;
    using Elnolin.Sdk.ViewModels.HubHome;

    using MediaController.PlayTo;
    using PlaybackLibrary;

    using ITheme = Elnolin.Sdk.Common.Themes.ITheme;

    #endregion

    #region class DualImagesPlaybackControllerFactory
    
    /// <summary>
    /// Registered under the contract name ContentType.Images, so an importer asking for that name
    /// with IDualPlaybackControllerFactory gets this class.
    /// </summary>
    [Export ("ContentType.Images", typeof (IDualPlaybackControllerFactory))]
    internal class DualImagesPlaybackControllerFactory : IDualPlaybackControllerFactory
    {
        #region Non-Public Data

        /// <summary>
        /// Static, so every instance of this factory shares it. Nothing here resets it, so the name
        /// and parent from the first Get stay in use from then on.
        /// </summary>
        private static DualImagesPlaybackController instance;

        #endregion

        #region IDualPlaybackControllerFactory Members

        /// <summary>
        /// Returns the shared controller, creating it on first use with no callbacks; a null name
        /// becomes Images. Once the controller exists, name and parent are ignored, so a later call
        /// with a different view model still gets the controller bound to the first one.
        /// </summary>
        public IDualPlaybackController Get (string name, MainViewModelBase parent)
        {
            if (name == null)
            {
                name = "Images";
            }
            if (instance == null)
            {
                instance = new DualImagesPlaybackController (name, parent, null, null, null);
            }
            return instance;
        }

        /// <summary>
        /// Same lazy creation, but with callbacks. On the first call they go to the constructor. On
        /// later calls the existing controller receives them through SetCallbacks, with null in the
        /// fourth, start-playback slot, while name and parent are again ignored.
        /// </summary>
        public IDualPlaybackController Get (string name, MainViewModelBase parent, EventHandler<EventArgs> stateChanged,
            EventHandler<PlaybackFailedEventArgs> playbackFailed, EventHandler<EventArgs> lastItemFinished)
        {
            if (name == null)
            {
                name = "Images";
            }

            if (instance == null)
            {
                instance = new DualImagesPlaybackController (name, parent, stateChanged, playbackFailed, lastItemFinished);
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

    #region class DualImagesPlaybackController

    internal class DualImagesPlaybackController : DualPlaybackController
    {
        #region Non-Public Data
        /// <summary>
        /// The parent narrowed to ImageEditViewModel; both Create methods hand it to the
        /// controllers they build.
        /// </summary>
        private readonly ImageEditViewModel parent;

        #endregion

        #region Constructors
        internal DualImagesPlaybackController (string name, MainViewModelBase parent,
            EventHandler<EventArgs> stateChanged, EventHandler<PlaybackFailedEventArgs> playbackFailed,
            EventHandler<EventArgs> lastItemFinished) :
                base (name, stateChanged, playbackFailed, lastItemFinished, null)
        {
            // The as cast yields null both for a null parent and for a parent of another type, so
            // both cases end in the same ArgumentNullException.
            var modelImagePQ = parent as ImageEditViewModel;
            if (modelImagePQ == null)
            {
                throw new ArgumentNullException ("parent", "parent is of wrong type or null");
            }
            this.parent = modelImagePQ;
        }
        #endregion

        #region Non-Public Methods

        /// <summary>
        /// Image playback here asks for no rendering surface, unlike the slideshow and video
        /// controllers in this folder, which return true.
        /// </summary>
        protected override bool IsNeedingRenderingSurface
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Treats whatever player state is passed as playing or similar.
        /// </summary>
        protected override bool IsPlayingOrSimilar (MediaPlayerState state)
        {
            return  true;
        }

        /// <summary>
        /// Builds the play-to controller for a device. A null item throws before any DLNA factory
        /// is requested, and the controller is named after the device and keeps the image's
        /// original aspect ratio.
        /// </summary>
        protected override PlaybackController CreateRemotePlaybackController (IPlayToDeviceItem item,
            IPlayToDeviceController playToDeviceController)
        {
            if (item == null)
            {
                throw new ArgumentNullException ("item");
            }

            return new ImagesPlaybackController (item.Name,
                parent,
                DLNAPlayerFactory.GetFactory (item, playToDeviceController),
                PlayerRenderingMode.OriginalAspectRatio
            );
        }

        /// <summary>
        /// Local playback goes through an adapter over the parent view model, named local PC.
        /// </summary>
        protected override PlaybackController CreateLocalPlaybackController()
        {
            return new ImagesPlaybackControllerViewModelAdapter ("local PC",
                                                                 parent);
        }
        #endregion
    }

    #endregion
    
    #region class ExternalDeviceDualImagesPlaybackControllerFactory

    /// <summary>
    /// Separate contract for images from external devices, with its own static controller
    /// independent of the one above.
    /// </summary>
    [Export ("ContentType.ExternalDeviceImages", typeof (IDualPlaybackControllerFactory))]
    internal class ExternalDeviceDualImagesPlaybackControllerFactory : IDualPlaybackControllerFactory
    {
        #region Non-Public Data

        private static ExternalDeviceDualImagesPlaybackController instance;

        #endregion

        #region IDualPlaybackControllerFactory Members

        /// <summary>
        /// Only the overload without callbacks exists here. The controller is created once with
        /// none; a null name becomes Images, and later name and parent values are ignored.
        /// </summary>
        public IDualPlaybackController Get (string name, MainViewModelBase parent)
        {
            if (name == null)
            {
                name = "Images";
            }
            if (instance == null)
            {
                instance = new ExternalDeviceDualImagesPlaybackController (name, parent, null, null, null);
            }
            return instance;
        }

        #endregion
    }

    #endregion

    #region class ExternalDeviceDualImagesPlaybackController

    internal class ExternalDeviceDualImagesPlaybackController : DualPlaybackController
    {
        #region Non-Public Data
        /// <summary>
        /// Narrowed to DeviceImageEditViewModel; a null or differently typed parent throws in the
        /// constructor.
        /// </summary>
        private readonly DeviceImageEditViewModel parent;

        #endregion

        #region Constructors
        internal ExternalDeviceDualImagesPlaybackController (string name, MainViewModelBase parent,
            EventHandler<EventArgs> stateChanged, EventHandler<PlaybackFailedEventArgs> playbackFailed,
            EventHandler<EventArgs> lastItemFinished) :
                base (name, stateChanged, playbackFailed, lastItemFinished, null)
        {
            var modelImagePQ = parent as DeviceImageEditViewModel;
            if (modelImagePQ == null)
            {
                throw new ArgumentNullException ("parent", "parent is of wrong type or null");
            }
            this.parent = modelImagePQ;
        }
        #endregion

        #region Non-Public Methods

        protected override bool IsNeedingRenderingSurface
        {
            get
            {
                return false;
            }
        }

        protected override bool IsPlayingOrSimilar (MediaPlayerState state)
        {
            return  true;
        }

        /// <summary>
        /// Remote playback is refused for external-device images: every request throws
        /// NotSupportedException, whatever item is passed.
        /// </summary>
        protected override PlaybackController CreateRemotePlaybackController (IPlayToDeviceItem item,
            IPlayToDeviceController playToDeviceController)
        {
            throw new NotSupportedException ("The files from external devices are not support remote playback!!!!!!!!!!!!!!!!!!");
        }

        /// <summary>
        /// The same local adapter as the regular images controller, here over the device image view
        /// model.
        /// </summary>
        protected override PlaybackController CreateLocalPlaybackController()
        {
            return new ImagesPlaybackControllerViewModelAdapter ("local PC",
                                                                 parent);
        }
        #endregion
    }

    #endregion
}
