/*
 * Gives a dual playback controller its own command queue: the constructor hands the controller, a
 * display-name callback, a fixed label and a number to the base queue, and debug text goes to
 * trace output.
 */
using System;
using System.Diagnostics;
using Elnolin.Sdk.Helper;
using Ellemex.MediaLibrary;
using MediaController.PlayTo;

namespace Elnolin.Helper.PlayTo
{
    internal class DualPlaybackControllerCommandQueue : ControllerCommandQueue<IDualPlaybackController>
    {
        public DualPlaybackControllerCommandQueue(DualPlaybackController controller, Func<string> getDisplayNameFunc)
            : base(controller, getDisplayNameFunc, "DLNA-Dual", 10)
        {
        }

        protected override void WriteDebug(string s)
        {
            // Null messages are dropped, so nothing is formatted or traced for them.
            if (s != null)
            {
                string dbgStr = DebugString(s);
                Trace.TraceInformation(dbgStr);
            }
        }
    }
}
