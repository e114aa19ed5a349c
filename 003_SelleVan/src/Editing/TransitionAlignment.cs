/*
 * Cut alignment flags; Custom is 0, so HasFlag(Custom) returns true for every value.
 */
using System;

namespace SelleVan.Editing
{
    [Flags]
    public enum TransitionAlignment
    {
        Custom = 0,
        CutStart = 1,
        CutCenter = 2,
        CutEnd = 4
    }
}
