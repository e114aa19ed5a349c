using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// VMR9Mode (vmr9.h).
    /// </summary>
    [Flags]
    public enum VMR9Mode
    {
        None = 0,
        Windowed = 0x1,
        Windowless = 0x2,
        Renderless = 0x4
    }
}
