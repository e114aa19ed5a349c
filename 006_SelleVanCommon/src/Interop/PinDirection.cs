using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// PIN_DIRECTION (strmif.h).
    /// </summary>
    public enum PinDirection
    {
        Input = 0,
        Output = 1
    }
}
