using System;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;

namespace Elnolin.Helper.PlayTo
{
    /// <summary>
    /// Command for controllers of the current or a propagated device. This class is responsible to setup a change in
    /// repeat mode. It will also call the action passed in the constructor.
    /// </summary>
    internal class RepeatModeCommand : WaitForControllerAndInvokeCommand
    {
        /// <summary>
        /// Targets the current controller; the action itself applies the repeat mode change.
        /// </summary>
        internal RepeatModeCommand(Action action)
            : base(action)
        {
        }
    }
}
