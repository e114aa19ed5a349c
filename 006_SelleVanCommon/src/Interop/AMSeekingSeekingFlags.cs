/*
 * Mirrors the DirectShow seeking flags. The low two bits hold one positioning mode, read by
 * masking with PositioningBitsMask: 0x0B masked gives 0x03, which is IncrementalPositioning, and
 * the remaining bit is ReturnTime.
 */
using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// AM_SEEKING_SEEKING_FLAGS (strmif.h).
    /// </summary>
    [Flags]
    public enum AMSeekingSeekingFlags
    {
        NoPositioning = 0x00,
        AbsolutePositioning = 0x01,
        RelativePositioning = 0x02,
        IncrementalPositioning = 0x03,
        PositioningBitsMask = 0x03,
        SeekToKeyFrame = 0x04,
        ReturnTime = 0x08,
        Segment = 0x10,
        NoFlush = 0x20
    }
}
