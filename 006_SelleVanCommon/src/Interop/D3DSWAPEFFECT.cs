/*
 * Lists Direct3D 9 swap effects, numbered from 1, for the SwapEffect field of
 * D3DPRESENT_PARAMETERS.
 */
using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// D3DSWAPEFFECT (d3d9types.h).
    /// </summary>
    public enum D3DSWAPEFFECT
    {
        D3DSWAPEFFECT_DISCARD = 1,
        D3DSWAPEFFECT_FLIP = 2,
        D3DSWAPEFFECT_COPY = 3
    }
}
