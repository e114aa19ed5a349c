/*
 * Contracts shared by editing controls: toggling a drag adorner, reaching the current timeline and
 * preview, exposing magnet snap positions with an indicator, and a selection tree. TrackingType
 * lists the tracking modes, with None as its zero default.
 */
using System.Collections.Generic;

namespace MotionTracker.EditingUI
{
    public interface IDragSource
    {
        bool IsDragAdornerEnable { get; set; }
    }

    public interface IEditContainer
    {
        object CurrentTimeline { get; }
        object CurrentPreview { get; }
        bool IsTracking { get; }
    }

    public interface IMagneticObject<T>
    {
        /// <summary>
        /// Showing and hiding the indicator both take a TimelineMagnetAction, which has one value,
        /// Normal.
        /// </summary>
        List<T> GetMagnetPosList();
        void ShowMagnetIndicator(T magnetedPos, TimelineMagnetAction action);
        void HideMagnetIndicator(TimelineMagnetAction action);
        bool IsShowMagnetIndicator { get; set; }
    }

    public interface ISelectable
    {
        /// <summary>
        /// The three TypeAs properties each return the SelectionType tied to one relation, and
        /// SelectionType is the only settable member.
        /// </summary>
        ISelectable SelectableParent { get; }
        System.Collections.Generic.IEnumerable<ISelectable> SelectableChildren { get; }
        System.Collections.Generic.IEnumerable<ISelectable> SelectableRelateds { get; }
        SelectionType TypeAsParentSelected { get; }
        SelectionType TypeAsThisSelected { get; }
        SelectionType TypeAsChildSelected { get; }
        SelectionType SelectionType { get; set; }
    }

    public enum TrackingType
    {
        None,
        TrackingBackward,
        TrackingBackwardOneFrame,
        TrackingAll,
        TrackingForward,
        TrackingForwardOneFrame,
        FaceTracking
    }
}
