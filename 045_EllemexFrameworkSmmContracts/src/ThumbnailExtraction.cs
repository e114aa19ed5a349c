using System;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// How a thumbnail query may extract a missing thumbnail. Flags, so modes can be combined.
    /// </summary>
    [Flags]
    public enum ThumbnailExtraction
    {
        OutOfProcess = 0x1,
    }
}
