using System;
using Ellemex.Framework.SmmBasics.Helper;
using MediaController.PlayTo;

namespace Elnolin.Helper.PlayTo
{
    /// <summary>
    /// Command for controllers of the current or a propagated device. This class is responsible to setup a Play on
    /// a specific controller. It will also call the action passed in the constructor.
    /// </summary>
    internal class PlayCommand : WaitForControllerAndInvokeCommand
    {
        /// <summary>
        /// Targets the current controller, because no device is given.
        /// </summary>
        internal PlayCommand(Action action)
            : base(action)
        {
        }
    }
}
