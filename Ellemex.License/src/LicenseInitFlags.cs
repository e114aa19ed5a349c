/*
 * Licence initialisation flags; none exists apart from the default.
 */
using System;

namespace Ellemex.License
{
    [Flags]
    public enum LicenseInitFlags
    {
        LICENSE_INIT_FLAG_NONE = 0,
        Lif_Default = LICENSE_INIT_FLAG_NONE,
    }
}
