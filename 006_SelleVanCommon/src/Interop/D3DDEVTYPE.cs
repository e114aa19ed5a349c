/*
 * Lists Direct3D 9 device types, numbered from 1, for the IDirect3D9 methods that take one.
 */
using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// D3DDEVTYPE (d3d9types.h).
    /// </summary>
    public enum D3DDEVTYPE
    {
        D3DDEVTYPE_HAL = 1,
        D3DDEVTYPE_REF = 2,
        D3DDEVTYPE_SW = 3,
        D3DDEVTYPE_NULLREF = 4
    }
}
