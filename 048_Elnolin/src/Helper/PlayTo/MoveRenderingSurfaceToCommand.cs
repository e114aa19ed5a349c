using System;
using Ellemex.Framework.SmmBasics.Helper;
using MediaController.PlayTo;

namespace Elnolin.Helper.PlayTo
{
    /// <summary>
    /// Command for controllers of the current or a propagated device. This class is responsible to setup a moving of the rendering
    /// surface to some target. It will also call the action passed in the constructor.
    /// </summary>
    internal class MoveRenderingSurfaceToCommand : WaitForControllerAndInvokeCommand
    {
        /// <summary>
        /// The panel is stored only for debug output; the move itself is done by the action.
        /// </summary>
        private System.Windows.Controls.Panel panel;

        internal MoveRenderingSurfaceToCommand(Action action, System.Windows.Controls.Panel panel)
            : base(action)
        {
            this.panel = panel;
        }

        public override string ToString()
        {
            return base.ToString()
                   + " Panel:"
                   + DebugHelper.DebugString(panel);
        }
    }
}
