using System;

namespace Ellemex.Recode.CommonContracts
{
    public class TrimRange
    {
    }
}
