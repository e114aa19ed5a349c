using System;
using MediaController.PlayTo;

namespace Elnolin.Helper.PlayTo
{
    /// <summary>
    /// This class is responsible for setting up a action for a playback controller (and propagated to the other device) when a
    /// command has been executed.
    /// </summary>
    internal class WaitForDeviceAndInvokeCommand : WaitForControllerAndInvokeCommand
    {
        /// <summary>
        /// When isSwitchToDevice is true, execution forces a switch to the device instead of
        /// waiting for its controller.
        /// </summary>
        internal WaitForDeviceAndInvokeCommand(IPlayToDeviceItem device, Action action, TimeSpan? timeout,bool isSwitchToDevice=false)
            : base(device, action, timeout,isSwitchToDevice)
        {
        }
    }
}
