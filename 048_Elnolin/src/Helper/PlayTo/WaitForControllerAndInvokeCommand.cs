/*
 * A queued command that hands an action, an optional target device and a timeout to a
 * DualPlaybackController. The controller either waits for the device's playback controller or
 * forcibly switches to the device before it invokes the action. Execute picks one of these paths
 * by the force flag and stores the returned result in isDone, which ToString reports. Exceptions
 * are traced rather than rethrown, and controllers of any other type are skipped.
 */
using System;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics.Helper;
using Elnolin.Sdk.Helper;
using MediaController.PlayTo;

namespace Elnolin.Helper.PlayTo
{
    internal class WaitForControllerAndInvokeCommand : ControllerCommand<IDualPlaybackController>, IWaitForControllerAndInvokeCommand<IDualPlaybackController>
    {
        private bool isDone;
        private Action action;
        private IPlayToDeviceItem device;
        private TimeSpan? timeout;
        private bool isForceSwitchToDevice;

        /// <summary>
        /// Only the action is required; device and timeout stay null and the force flag stays
        /// false.
        /// </summary>
        protected WaitForControllerAndInvokeCommand(Action action)
        {
            if (action == null)
            {
                // A null action is rejected when the command is built, not when it runs.
                throw new ArgumentNullException("action");
            }
            this.action = action;
        }

        protected WaitForControllerAndInvokeCommand(IPlayToDeviceItem device, Action action, TimeSpan? timeout,
                                                    bool isForceSwitchToDevice = false)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            this.action = action;
            this.device = device;
            this.timeout = timeout;
            this.isForceSwitchToDevice = isForceSwitchToDevice;
        }

        public override void Execute(IDualPlaybackController controller)
        {
            try
            {
                DualPlaybackController theController = controller as DualPlaybackController;
                // Any other controller type leaves isDone false and the action is not invoked.
                if (theController != null)
                {
                    //Try to get the controller for the Device. If deviceU is null, it is an button action for the currentPlaybackController.
                    if (isForceSwitchToDevice)
                    {
                        isDone = theController.ForceSwitchToDeviceAndInvokeInner(device, action, timeout);
                    }
                    else
                    {
                        isDone = theController.WaitForControllerAndInvokeInner(device, action, timeout);
                    }
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        public override bool IsRemoveAll
        {
            // These commands report false here, unlike SwitchToDeviceCommand.
            get { return false; }
        }

        public override string ToString()
        {
            return base.ToString()
                   + " Done:"
                   + DebugHelper.DebugString(isDone);
        }
    }
}
