/*
 * Application flag bits that CEllemexApplicationAdapter passes unchanged, as an unsigned integer,
 * to the session's OnAppStart.
 */
using System;

namespace Ellemex.License
{
    [Flags]
    public enum EllemexApplicationFlags
    {
        Naf_Default = 0,
        NAPP_FLAG_CLOSE_MAIN_WND_DIRECT = 0x1,
        ELLEMEX_APP_FLAG_FREE_BOUND_SERIALS = 0x2,
    }
}
