/*
 * Provides music playback controllers through MEF. Unlike the image and video factories, each Get
 * here first clears the static instance, so every call constructs a fresh controller. The
 * factory's IsPlaylist flag is copied into that controller at that moment, and a controller built
 * earlier keeps the value it got. The regular controller passes the flag on to its local
 * AudioPlaybackController and can play to a remote device. The external-device controller supports
 * local playback only.
 */
using System;
using System.ComponentModel.Composition;

using Elnolin.Features.Playback;
using Elnolin.Helper;
using Elnolin.Properties;
using Elnolin.Sdk.Common.Keywords;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.ViewModels;
using Elnolin.Sdk.ViewModels.HubHome;

using MediaController.PlayTo;

using Elnolin.Helper.PlayTo;

using ITheme = Elnolin.Sdk.Common.Themes.ITheme;

namespace Elnolin.ViewModels
{ 

    #region class DualMusicPlaybackControllerFactory
    
    /// <summary>
    /// One class serves two contract names, Music and DeviceMusic, and both names use the static
    /// field below.
    /// </summary>
    [Export ("ContentType.Music", typeof (IDualPlaybackControllerFactory))]
    [Export ("ContentType.DeviceMusic", typeof (IDualPlaybackControllerFactory))]
    internal class DualMusicPlaybackControllerFactory : IDualPlaybackControllerFactory
    {
        #region Non-Public Data

        private static DualMusicPlaybackController instance;

        #endregion

        #region IDualPlaybackControllerFactory Members

        /// <summary>
        /// Read at each Get, so set it before calling Get; changing it afterwards does not reach a
        /// controller already returned.
        /// </summary>
        public bool IsPlaylist { get; set; }
        /// <summary>
        /// The parent argument is not used. The controller is created without callbacks and is
        /// named Music when name is null.
        /// </summary>
        public IDualPlaybackController Get (string name, MainViewModelBase parent)
        {
            // Discards the previously returned controller, so each call returns a new object.
            instance = null;
            if (name == null)
            {
                name = "Music";
            }
            if (instance == null)
            {
                instance = new DualMusicPlaybackController (name, null, null)
                {
                    IsPlaylist = this.IsPlaylist
                };
            }
            return instance;
        }

        /// <summary>
        /// Takes a state-changed handler and a start-playback handler; the latter is passed to the
        /// base as its fifth argument, and the failure and last-item handlers are left null.
        /// </summary>
        public IDualPlaybackController Get (string name, EventHandler<EventArgs> stateChanged,
            EventHandler<EventArgs> startPlayback)
        {
            instance = null;
            if (name == null)
            {
                name = "Music";
            }

            if (instance == null)
            {
                instance = new DualMusicPlaybackController (name, stateChanged, startPlayback)
                {
                    IsPlaylist = this.IsPlaylist
                };
            }
            else
            {
                instance.SetCallbacks (stateChanged, null, null, startPlayback);
            }

            return instance;
        }

        #endregion
    }
    
    #endregion


    #region DualMusicPlaybackController

    class DualMusicPlaybackController : DualPlaybackController
    {
        /// <summary>
        /// Copied into the local AudioPlaybackController when CreateLocalPlaybackController runs,
        /// so later changes reach only local controllers created after them.
        /// </summary>
        public bool IsPlaylist { get; set; }
        internal DualMusicPlaybackController (string name, EventHandler<EventArgs> stateChanged,
            EventHandler<EventArgs> startPlayback) :
                base (name, stateChanged, null, null, startPlayback)
        {
        }

        protected override bool IsNeedingRenderingSurface
        {
            get
            {
                return false;
            }
        }



        /// <summary>
        /// Names the remote controller from both names: a controller named Music playing to a
        /// device named Kitchen yields Music Kitchen. Rendering mode is left Undefined, and
        /// IsPlaylist is not passed to remote controllers.
        /// </summary>
        protected override PlaybackController CreateRemotePlaybackController (IPlayToDeviceItem item,
            IPlayToDeviceController playToDeviceController)
        {
            if (item == null)
            {
                throw new ArgumentNullException ("item");
            }

            return new AudioPlaybackController ( this.Name +" " + item.Name,
                DLNAPlayerFactory.GetFactory (item, playToDeviceController),
                PlayerRenderingMode.Undefined
                );
        }

        /// <summary>
        /// Named with the controller name plus local PC, e.g. Music local PC.
        /// </summary>
        protected override PlaybackController CreateLocalPlaybackController()
        {
            return new AudioPlaybackController (this.Name + " local PC")
                {
                    IsPlaylist = this.IsPlaylist
                };
        }
    }

    #endregion

    #region ExternalDeviceDualMusicPlaybackController

    /// <summary>
    /// External-device music factory. Like the one above, it creates a new controller with no
    /// callbacks on every Get and ignores parent.
    /// </summary>
    [Export ("ContentType.ExternalDeviceMusic", typeof (IDualPlaybackControllerFactory))]
    internal class ExternalDeviceDualMusicPlaybackControllerFactory : IDualPlaybackControllerFactory
    {
        #region Non-Public Data

        private static ExternalDeviceDualMusicPlaybackController instance;

        #endregion

        #region IDualPlaybackControllerFactory Members

        public IDualPlaybackController Get (string name, MainViewModelBase parent)
        {
            instance = null;
            if (name == null)
            {
                name = "Music";
            }
            if (instance == null)
            {
                instance = new ExternalDeviceDualMusicPlaybackController (name, null, null);
            }
            return instance;
        }


        #endregion
    }

    /// <summary>
    /// Music from external devices plays only locally, with no IsPlaylist setting and the fixed
    /// name local PC.
    /// </summary>
    class ExternalDeviceDualMusicPlaybackController : DualPlaybackController
    {
        internal ExternalDeviceDualMusicPlaybackController (string name, EventHandler<EventArgs> stateChanged,
            EventHandler<EventArgs> startPlayback) :
                base (name, stateChanged, null, null, startPlayback)
        {
        }

        protected override bool IsNeedingRenderingSurface
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Every remote request throws NotSupportedException.
        /// </summary>
        protected override PlaybackController CreateRemotePlaybackController (IPlayToDeviceItem item,
            IPlayToDeviceController playToDeviceController)
        {
            throw new NotSupportedException ("The files from external devices are not support remote playback!!!!!!!!!!!!!!!!!!");
        
        }

        protected override PlaybackController CreateLocalPlaybackController()
        {
            return new AudioPlaybackController ("local PC");
        }
    }

   
    #endregion
}
