/*
 * Bit flags for mouse cursor issues, one bit each so several combine; for example MagnifierRunning
 * | PointerTrails gives 0b_0010_0001, which is 33.
 */
using System;

namespace DorleRex.Helper
{
    [Flags]
    public enum MouseCursorIssues
    {
        None = 0b_0000_0000,
        MagnifierRunning = 0b_0000_0001,
        PointerTooLarge  = 0b_0000_0010,
        CustomPointer    = 0b_0000_0100,
        DisplayFilter    = 0b_0000_1000,
        ThirdPartyTool   = 0b_0001_0000,
        PointerTrails    = 0b_0010_0000,
        PointerSonar     = 0b_0100_0000
    }
}
