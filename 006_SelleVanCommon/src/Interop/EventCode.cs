using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// Filter graph event codes (evcode.h); codes from EC_USER (0x8000) up are the editing engine's own.
    /// </summary>
    public enum EventCode
    {
        Complete = 0x01,
        UserAbort = 0x02,
        ErrorAbort = 0x03,
        Time = 0x04,
        Repaint = 0x05,
        StErrStopped = 0x06,
        StErrStPlaying = 0x07,
        ErrorStPlaying = 0x08,
        PaletteChanged = 0x09,
        VideoSizeChanged = 0x0A,
        QualityChange = 0x0B,
        ShuttingDown = 0x0C,
        ClockChanged = 0x0D,
        Paused = 0x0E,
        OpeningFile = 0x10,
        BufferingData = 0x11,
        FullScreenLost = 0x12,
        Activate = 0x13,
        NeedRestart = 0x14,
        WindowDestroyed = 0x15,
        DisplayChanged = 0x16,
        Starvation = 0x17,
        StreamErrorStopped = 0x1B,
        StreamErrorStillPlaying = 0x1C,
        ErrorStillPlaying = 0x1D,
        EndOfSegment = 0x1C + 0x08,
        User = 0x8000,

        /// <summary>
        /// The editing engine's video stream reached its end (the audio may go on).
        /// </summary>
        EndOfVideoStream = User + 1
    }
}
