/*
 * Bit flags for the licence check-and-init step; the single defined bit asks to skip the allowlist
 * check.
 */
using System;

namespace Ellemex.License
{
    [Flags]
    public enum CheckAndInitLicense_Flag
    {
        CHECKANDINIT_FLAG_LICENSE_SKIP_ALLOWLIST_CHECK = 0x1,
    }
}
