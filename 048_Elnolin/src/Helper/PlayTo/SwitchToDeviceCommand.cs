using System;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;
using MediaController.PlayTo;
using Ellemex.Framework.SmmBasics.Helper;
using Ellemex.Framework.MediaLibrary.Helper;

namespace Elnolin.Helper.PlayTo
{
    /// <summary>
    /// Class for commands that change the current device.
    /// Additionally to the normal command stuff, this class has a playToDevice object, that stores, which device this command is responsible for.
    /// IsRemoveAll = true will cleanup by itself, if more than one command for switching the current device exists.
    /// </summary>
    internal class SwitchToDeviceCommand : ControllerCommand<IDualPlaybackController>
    {
        /// <summary>
        /// Wraps the passed context together with this command, so the switch can be tied back to
        /// the queued command that requested it.
        /// </summary>
        private ISwitchingContext playToDeviceItem;

        internal SwitchToDeviceCommand(ISwitchingContext item)
        {
            playToDeviceItem = new SwitchingContextWithCommand<IDualPlaybackController>(item, item.IsCurrentViewModel, this);
        }

        /// <summary>
        /// Only a DualPlaybackController can perform the switch; any other controller makes this a
        /// no-op. Exceptions are traced and swallowed so the queue keeps running.
        /// </summary>
        public override void Execute(IDualPlaybackController controller)
        {
            try
            {
                DualPlaybackController theController = controller as DualPlaybackController;
                if (theController != null)
                {
                    theController.SwitchToDeviceByQueue(playToDeviceItem);
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// When queued, this removes other pending switch commands, so only the latest device
        /// switch survives.
        /// </summary>
        public override bool IsRemoveAll
        {
            get { return true; }
        }

        public override bool IsStopCurrentOfSameType
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Two switch commands are equal only when they have the same runtime type and target the
        /// same DeviceId.
        /// </summary>
        public override bool IsEqual(IControllerCommand<IDualPlaybackController> other)
        {
            bool isEqual = false;

            if (other != null && other.GetType() == this.GetType())
            {
                // The type check above guarantees this cast succeeds, so no null check is needed.
                SwitchToDeviceCommand switchToDeviceCommand = other as SwitchToDeviceCommand;

                if (this.playToDeviceItem.DeviceId == switchToDeviceCommand.playToDeviceItem.DeviceId)
                {
                    isEqual = true;
                }
            }

            return isEqual;
        }

        public override string ToString()
        {
            return base.ToString()
                   + " "
                   + DebugHelper.DebugString(playToDeviceItem);
        }
    }
}
