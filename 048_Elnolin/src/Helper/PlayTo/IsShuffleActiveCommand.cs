using System;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;

namespace Elnolin.Helper.PlayTo
{
    /// <summary>
    /// Command for controllers of the current or a propagated device. This class is responsible to setup a change in
    /// shuffle mode on a specific controller. It will also call the action passed in the constructor.
    /// </summary>
    internal class IsShuffleActiveCommand : WaitForControllerAndInvokeCommand
    {
        /// <summary>
        /// Targets the current controller; the action itself applies the shuffle change.
        /// </summary>
        internal IsShuffleActiveCommand(Action action) : base(action)
        {
        }
    }
}
