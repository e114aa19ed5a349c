using System;

namespace Ellemex.Recode.CommonContracts
{
    public interface IDvdAngle
    {
    }
}
