/*
 * Enums for track editing: area actions, adorner kinds, tracking mode and magnet action. Each has
 * Unknown or None at zero, except TimelineMagnetAction, which has only Normal.
 */
namespace MotionTracker.EditingUI
{
    public enum TrackAreaAction
    {
        None,
        AddArea,
        RemoveArea
    }

    public enum AdornerType
    {
        Unknown,
        Trim,
        LeftRoll,
        RightRool,
        Cut,
        Slip
    }

    public enum TrackMode
    {
        Unknown,
        Auto,
        Manual
    }

    public enum TimelineMagnetAction
    {
        Normal,
    }
}
