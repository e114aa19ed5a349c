using System;

namespace Ellemex.Framework.Oops
{
    /// <summary>
    /// The policy settings that the host hands to the out-of-process calls (kept as a number in
    /// <see cref="OutOfProcess.PolicyParameters"/>).
    /// </summary>
    [Flags]
    public enum PolicyParameters
    {
        None = 0,
    }
}
