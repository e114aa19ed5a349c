/*
 * Flag bits for the four edges, where a corner ORs two edges, for example NW = 0x01 | 0x08 = 0x09.
 */
using System;

namespace CalmeVan.UIControl
{
    [Flags]
    internal enum Directions
    {
        SizeN = 0x01,
        SizeE = 0x02,
        SizeS = 0x04,
        SizeW = 0x08,
        SizeNW = 0x09,
        SizeNE = 0x03,
        SizeSW = 0x0C,
        SizeSE = 0x06,
        SizeAll = 0x0F
    }
}
