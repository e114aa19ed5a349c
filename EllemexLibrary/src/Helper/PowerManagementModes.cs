using System;

namespace Ellemex.Library.Helper
{
    /// <summary>
    /// What a <see cref="PowerManagement"/> keeps Windows from doing while it is held.
    /// </summary>
    [Flags]
    public enum PowerManagementModes
    {
        None = 0x0,
        DontSleep = 0x1,
        NoSystemSleep = 0x2,
        NoLockComputer = 0x4,
        AwayMode = 0x8,
    }
}
