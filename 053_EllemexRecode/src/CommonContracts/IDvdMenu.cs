using System;

namespace Ellemex.Recode.CommonContracts
{
    /// <summary>
    /// A menu of a video DVD: it has streams like a title but is not ripped as one.
    /// </summary>
    public interface IDvdMenu
    {
    }
}
