/*
 * Mirrors the DirectShow seeking capability bits as a Flags enum, so values combine with | and can
 * be tested bit by bit. Each member is one distinct bit, and None means no capability.
 */
using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// AM_SEEKING_SEEKING_CAPABILITIES (strmif.h).
    /// </summary>
    [Flags]
    public enum AMSeekingSeekingCapabilities
    {
        None = 0,
        CanSeekAbsolute = 0x001,
        CanSeekForwards = 0x002,
        CanSeekBackwards = 0x004,
        CanGetCurrentPos = 0x008,
        CanGetStopPos = 0x010,
        CanGetDuration = 0x020,
        CanPlayBackwards = 0x040,
        CanDoSegments = 0x080,
        Source = 0x100
    }
}
