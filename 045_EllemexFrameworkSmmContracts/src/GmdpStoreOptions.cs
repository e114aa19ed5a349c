using System.Runtime.InteropServices;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Flags, so the bits may be combined, for example 0x3.
    /// </summary>
    [System.Flags]
    [Guid("52FAE936-37E1-4F38-A65A-C9D1FAC7CED5")]
    [ComVisible(true)]
    public enum GmdpStoreOptions
    {
        None = 0x0,
        KeepFileModificationDate = 0x1,
        WriteBackToFile = 0x2,
        AllowTransaction = 0x4,
        DontChangeState = 0x8,
        FireAllEvents = 0x10,
        ForceSave = 0x20,
        OnlyUpdateWhenContentChanged = 0x40,
        ProcessResourcesWithDataMayNotBeChanged = 0x80,
    }
}
