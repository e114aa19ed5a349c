using System;

using PlaybackLibrary;

using MediaController.PlayTo;
using Elnolin.Helper;
using MediaController;

namespace Elnolin.Features.Playback
{
    /// <summary>
    /// Responsible for the system-wide creation of Player objects.
    /// </summary>
    /// <seealso cref="PlayerFactoryCollector"/>
    /// <seealso cref="IPlayerFactory"/>
    /// <seealso cref="IPlayer"/>
    public sealed class DLNAPlayerFactory : IPlayerFactory, IDisposable
    {
        /// <summary>
        /// Creates a factory instance for a certain IPlayToDevice.
        /// </summary>
        public static DLNAPlayerFactory GetFactory(IPlayToDeviceItem item, IPlayToDeviceController deviceController)
        {
            // Both arguments must be non-null. The factory hands them to each player it creates.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (deviceController == null)
            {
                throw new ArgumentNullException("deviceController");
            }

            return new DLNAPlayerFactory(item, deviceController);
        }

        private DLNAPlayerFactory(IPlayToDeviceItem item, IPlayToDeviceController deviceController)
        {
            playToDeviceItem = item;
            playToDeviceController = deviceController;
        }

        /// <summary>
        /// Drops only the factory's references. Players already created keep their own item and
        /// controller.
        /// </summary>
        public void Dispose()
        {
            playToDeviceController = null;
            playToDeviceItem = null;
        }

        /// <summary>
        /// Creates a new player object based on the derived IPlayToDevice.
        /// </summary> 
        public IPlayer CreatePlayer(RenderingTargetType targetType, String renderingMode, GenericPlaybackController parent)
        {
            // The controller is null only after Dispose. The item is then null too, so
            // DLNAPlayer.CreatePlayer throws ArgumentNullException for it.
            if (playToDeviceController == null)
            {
                playToDeviceController = new DeadDummyPlayToController();
            }

            return DLNAPlayer.CreatePlayer(playToDeviceItem, playToDeviceController, parent);
        }

        #region Fields

        private IPlayToDeviceController playToDeviceController;
        private IPlayToDeviceItem playToDeviceItem;

        #endregion
    }
}
