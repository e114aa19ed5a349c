using System;

namespace SelleVan.Editing
{
    /// <summary>
    /// Values are 1, 2 and 4. No member combines bits, so a combined value such as 3 matches no
    /// method.
    /// </summary>
    [Flags]
    public enum InterpolateMethod
    {
        None = 0,
        /// <summary>
        /// At this point, both this frame and next frame are HOLD
        /// </summary>
        Jump = 1,

        /// <summary>
        /// Linear
        /// </summary>
        Linear = 2,

        /// <summary>
        /// not 3, bezier curve.
        /// </summary>
        Bezier = 4,
    }
}
