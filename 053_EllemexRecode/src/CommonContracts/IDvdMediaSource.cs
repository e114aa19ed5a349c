using System;

namespace Ellemex.Recode.CommonContracts
{
    public interface IDvdMediaSource : IMediaSource
    {
    }
}
