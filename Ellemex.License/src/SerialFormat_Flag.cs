using System;

namespace Ellemex.License
{
    /// <summary>How a serial is written out: for the user, or encoded for a command line.</summary>
    [Flags]
    public enum SerialFormat_Flag
    {
        SF_USER_FRIENDLY = 0x1,
        PasswordEncoding = 0x2,
    }
}
