/*
 * Power management bit flags, one bit per prevented action, combinable with the bitwise or
 * operator.
 */
using System;

namespace DorleRex.Helper
{
    [Flags]
    public enum PowerManagementModes
    {
        None = 0b_0000_0000,
        PreventSystemSleep = 0b_0000_0001,
        PreventScreenSleep = 0b_0000_0010,
        PreventScreensaver = 0b_0000_0100,
        PreventShutdown    = 0b_0000_1000,
        /// <summary>
        /// All is 0b_0111, only the first three flags, so PreventShutdown must be added separately:
        /// All | PreventShutdown is 15.
        /// </summary>
        All                = 0b_0000_0111
    }
}
