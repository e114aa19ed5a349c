/*
 * Options for ApplicationLicense.ActualiseLicense, passed to the session's reload as raw bits.
 */
using System;

namespace Ellemex.License
{
    [Flags]
    public enum ActualiseLicense_Flag
    {
        ForceSync = 0x1,
    }
}
