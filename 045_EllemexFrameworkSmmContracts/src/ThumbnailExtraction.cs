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
        // Normal extraction runs out of process.
        Normal = OutOfProcess,
        Extract = 0x2,
        Immediate = 0x4,
        DelayedExtraction = 0x8,
        Anyway = 0x10,
        AlsoForExtractor = 0x20,
        ShortCircuit = 0x40,
        CreateIfNotAvalible = 0x80,
        UseFileSystemFriendlyName = 0x100,
        OnlyUseCachedThumbnail = 0x200,
        DoNotExtract = 0x400,
    }
}
