/*
 * Lists the three DirectShow filter states, numbered 0 to 2, as IBaseFilter.GetState reports them.
 */
using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// FILTER_STATE (strmif.h).
    /// </summary>
    public enum FilterState
    {
        Stopped = 0,
        Paused = 1,
        Running = 2
    }
}
