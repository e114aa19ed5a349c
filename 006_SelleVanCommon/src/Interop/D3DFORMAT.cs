using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// D3DFORMAT (d3d9types.h), the formats the program names.
    /// </summary>
    public enum D3DFORMAT
    {
        D3DFMT_UNKNOWN = 0,
        D3DFMT_A8R8G8B8 = 21,
        D3DFMT_X8R8G8B8 = 22
    }
}
