// Stand-in for the BurnAPI COM library: a running burn.
using System;

namespace BurnAPILib
{
    public interface IBurnProgress
    {
        /// <summary>The phase, and the part of it done (0..1).</summary>
        double GetCurrentBurnPhase(out BurnAPILib_BurnPhase phase);
        /// <summary>Waits up to the given milliseconds; true once the burn has ended.</summary>
        bool WaitForThreadEnd(uint milliseconds);
        BurnAPILib_BurnError GetFinalError();
        void Abort();
        /// <summary>The burn's log, one line per step.</summary>
        string GetLog();
    }
}
