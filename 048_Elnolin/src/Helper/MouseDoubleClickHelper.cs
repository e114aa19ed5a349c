using System;
using System.Runtime.InteropServices;

namespace Elnolin.Helper
{
    /// <summary>
    /// Tells a second click within the system's double-click time from a first one, for elements whose click events
    /// carry no click count (a preview handler over a rendering surface).
    /// </summary>
    public class MouseDoubleClickHelper
    {
        private int lastClickTicks;
        private bool hasLastClick;

        /// <summary>
        /// Records a click; true when it follows the previous one within the double-click time (that pair is then
        /// used up, so a third click starts a new pair).
        /// </summary>
        public bool IsDoubleClick()
        {
            int now = Environment.TickCount;
            bool isDouble = hasLastClick && unchecked(now - lastClickTicks) <= GetDoubleClickTime();
            hasLastClick = !isDouble;
            lastClickTicks = now;
            return isDouble;
        }

        [DllImport("user32.dll")]
        private static extern int GetDoubleClickTime();
    }
}
