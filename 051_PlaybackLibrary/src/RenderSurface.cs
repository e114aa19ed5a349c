using System;
using System.Runtime.InteropServices;

namespace PlaybackLibrary
{
    /// <summary>
    /// The window the player draws into; its host sets the handle.
    /// </summary>
    public class RenderSurface
    {
        public IntPtr Handle { get; set; }

        /// <summary>
        /// Gives the surface the keyboard focus, so that menu keys reach the player.
        /// </summary>
        public void SetFocus()
        {
            if (this.Handle != IntPtr.Zero)
            {
                SetFocus(this.Handle);
            }
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SetFocus(IntPtr hWnd);
    }
}
