namespace DorleRex.Timeline.Control
{
    /// <summary>
    /// The timeline's scroll viewer that scrolls while an item is dragged near its edge: NVCommon's,
    /// under the name the timeline's markup uses.
    /// </summary>
    public class DragAutoScrollViewer : SelleVan.Common.DragAutoScrollViewer
    {
    }
}
