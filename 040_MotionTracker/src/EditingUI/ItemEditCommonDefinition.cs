/*
 * Shared widths for item editing.
 */
using System.Windows;

namespace MotionTracker.EditingUI
{
    public static class ItemEditCommonDefinition
    {
        /// <summary>
        /// Because these are const, their values are compiled into callers, so other assemblies
        /// must be rebuilt after any change here.
        /// </summary>
        public const double RollActiveWidth = 10d;
        public const double MagnetActiveWidth = 10d;
        public const double DrawingPenWidth = 2d;
        public const double TrimActiveWidth = 5d;
    }
}
