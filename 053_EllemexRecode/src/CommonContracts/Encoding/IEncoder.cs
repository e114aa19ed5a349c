using System;

namespace Ellemex.Recode.CommonContracts.Encoding
{
    public interface IEncoder
    {
    }
}
