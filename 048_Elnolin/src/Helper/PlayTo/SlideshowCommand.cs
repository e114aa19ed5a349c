using System;
using Ellemex.Framework.SmmBasics.Helper;
using MediaController.PlayTo;

namespace Elnolin.Helper.PlayTo
{
    /// <summary>
    /// Command for controllers of the current or a propagated device. This class is responsible to setup a play command
    /// for a specific controller (e.g. for the images controller). It will also call the action passed in the constructor.
    /// </summary>
    internal class SlideshowCommand : WaitForControllerAndInvokeCommand
    {
        /// <summary>
        /// Targets the current controller; the action itself starts the slideshow.
        /// </summary>
        internal SlideshowCommand(Action action)
            : base(action)
        {
        }
    }
}
