using System;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// The file attributes that the library keeps of a file (the Windows values): offline files
    /// and files whose data is fetched on access are not read.
    /// </summary>
    [Flags]
    public enum FileAttribute
    {
        None = 0x0,
        Offline = 0x1000,
        RecallOnDataAccess = 0x400000,
    }
}
