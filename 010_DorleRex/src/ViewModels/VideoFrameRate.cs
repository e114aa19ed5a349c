/*
 * Frame-rate choices; the enum values 0 and 1 differ from their Description texts 30 and 60.
 */
using System.ComponentModel;

namespace DorleRex.ViewModels
{
    public enum VideoFrameRate
    {
        [Description("30")]
        _30 = 0,
        [Description("60")]
        _60
    }
}
