/*
 * Lists three Direct3D 9 texture filter modes, none, point and linear, numbered 0 to 2.
 */
using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// D3DTEXTUREFILTERTYPE (d3d9types.h).
    /// </summary>
    public enum D3DTEXTUREFILTERTYPE
    {
        D3DTEXF_NONE = 0,
        D3DTEXF_POINT = 1,
        D3DTEXF_LINEAR = 2
    }
}
