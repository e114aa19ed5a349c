/*
 * Flags for GetApplicationNameEx; only the empty value is defined.
 */
using System;

namespace Ellemex.License
{
    [Flags]
    public enum GetApplicationNameEx_Flag
    {
        GETAPPNAME_FLAG_NONE = 0,
    }
}
