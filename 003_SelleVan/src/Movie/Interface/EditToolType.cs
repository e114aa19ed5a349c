/*
 * Edit tool flags on uint, one bit each from Standard 1 to Slip 128; Unknown is 0.
 */
using System;

namespace SelleVan.Movie.Interface
{
    [Flags]
    public enum EditToolType : uint
    {
        Unknown = 0,
        Standard = 1,
        SelectRect = 2,
        SelectLR = 4,
        SelectLeft = 8,
        SelectRight = 16,
        Cut = 32,
        Roll = 64,
        Slip = 128,
    }
}
