using System;

namespace Ellemex.Recode.CommonContracts
{
    public struct CropRect
    {
    }
}
