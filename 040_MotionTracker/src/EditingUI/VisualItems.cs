/*
 * Enums for visual items: attachment and image stretch modes, internal snapping descriptors, the
 * selected editing layer and clipboard copy formats.
 */
namespace MotionTracker.EditingUI
{
    public enum AttachmentMode
    {
        Unknown,
        Text,
        ClipArt
    }

    public enum ImageStrechMode
    {
        Fit, Fill, Scale
    }

    internal enum SnapOrientation
    {
        Unknown = 0,
        Horizontal = 1,
        Vertical = 2,
    }

    internal enum SnapSourceType
    {
        Unknown,
        Top,
        Center,
        Bottom,
        Left,
        Right
    }

    internal enum SnapPositionType
    {
        Unknown,
        Point,
        Line,
        GuideLine
    }

    public enum SelectedLayer
    {
        VisualItem = 0,
        SubEffect,
        Keyframe
    }

    /// <summary>
    /// Item and Keyframe share the values 0 and 1, so ToString on either value may return either
    /// name, and a switch cannot list a name and its alias as separate cases.
    /// </summary>
    public enum CopyFormat
    {
        VisualItem,
        KeyFrame,
        // The same formats under their short names.
        Item = VisualItem,
        Keyframe = KeyFrame,
    }
}
