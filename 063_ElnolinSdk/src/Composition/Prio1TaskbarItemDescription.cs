/*
 * Adds placement and button width to a taskbar description; UseFixeButtonWidth is static, so
 * setting it affects every instance at once.
 */
namespace Elnolin.Sdk.Composition
{
    public class Prio1TaskbarItemDescription : TaskbarItemDescription, IPrio1TaskbarItemDescription
    {
        public const double SmallButtonWidth = 44.0;
        public const double LargeButtonWidth = 90.0;
        public const double FixButtonWidth = 70.0;

        public static bool UseFixeButtonWidth { get; set; }

        public Prio1Placement Placement { get; set; }

        public double ButtonWidth { get; set; }
    }
}
