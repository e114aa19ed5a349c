/*
 * Carries a saved playback controller state to a DualPlaybackController, which waits for a
 * rendering surface if that state needs one. When the wait succeeds and the current playback
 * controller is a GenericPlaybackController, the returned panel is attached and the state is read
 * back on the UI thread. The wait result is kept in ok for ToString.
 */
using Ellemex.Framework.SmmBasics.Helper;
using Elnolin.Sdk.Helper;
using Elnolin.UI.Helper;
using Ellemex.Framework.MediaLibrary.Helper;
using MediaController.PlayTo;

namespace Elnolin.Helper.PlayTo
{
    /// <summary>
    /// Command for reading state of an playback controller for a new device.
    /// It will wait,till the rendering surface is available.
    /// </summary>
    internal class WaitForRenderingSurfaceAndReadStateCommand : ControllerCommand<IDualPlaybackController>
    {
        private IPlaybackControllerState playbackControllerState;
        private bool ok;

        internal WaitForRenderingSurfaceAndReadStateCommand(IPlaybackControllerState playbackControllerState)
        {
            this.playbackControllerState = playbackControllerState;
        }

        public override void Execute(IDualPlaybackController controller)
        {
            DualPlaybackController theController = controller as DualPlaybackController;
            if (theController != null)
            {
                System.Windows.Controls.Panel panel;
                ok = theController.WaitForRenderingSurfaceIfNeeded(playbackControllerState, out panel);
                // The current controller is fetched after the wait, so it is the one in place once
                // the surface is ready.
                var pbc = controller.CurrentPlaybackController as GenericPlaybackController;
                if (ok && pbc != null)
                {
                    // Both calls run together on the UI thread: the surface is moved to the panel
                    // first, then the state is restored.
                    DualPlaybackController.InvokeInUIThread(() =>
                    {
                        pbc.MoveRenderingSurfaceTo(panel);
                        pbc.ReadState(playbackControllerState);
                    });
                }
            }
        }

        public override string ToString()
        {
            return base.ToString()
                   + " ok:"
                   + DebugHelper.DebugString(ok);
        }
    }
}
