using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// VMR9AspectRatioMode (vmr9.h).
    /// </summary>
    public enum VMRAspectRatioMode
    {
        None = 0,
        LetterBox = 1
    }
}
