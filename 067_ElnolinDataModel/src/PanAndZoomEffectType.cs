// ReSharper disable once CheckNamespace
namespace Elnolin.DataModel
{
  /// <summary>
  /// <para>The type of the pan and zoom effect. </para>
  /// <para>A pan-and-zoom effect is a cinematographic technique where the camera appears to pan or zoom across a still image.</para>
  /// </summary>
  public enum PanAndZoomEffectType
  {
    /// <summary>
    /// <para>Ease-in movement</para>
    /// </summary>
    EaseIn,

    /// <summary>
    /// <para>Ease-out movement</para>
    /// </summary>
    EaseOut,

    /// <summary>
    /// <para>The panning motion moves downwards.</para>
    /// <para>The zoom motion shows the texture starting with a size corresponding to the zoom level for the At Start sample. Over time, the displayed texture becomes larger, until it fills the whole photo area for the At End sample.
    /// </para>
    /// </summary>
    PanDownAndZoomOut,
    /// <summary>
    /// <para>The panning motion moves left to right.</para>
    /// </summary>
    PanLeftToRight,

    /// <summary>
    /// <para>The panning motion moves from upper left to lower right.</para>
    /// </summary>
    PanUpperLeftToLowerRight,

    /// <summary>
    /// <para>The panning motion moves from upper left to upper right.</para>
    /// </summary>
    PanUpperLeftToUpperRight,

    /// <summary>
    /// <para>The panning motion moves from upper right to upper left.</para>
    /// </summary>
    PanUpperRightToUpperLeft,


    /// <summary>
    /// <para>The panning motion goes to the lower left while zoom (PhotoToVideoZoomScaleFactor) in.</para>
    /// <para>The zoom motion shows the texture starting with a size corresponding to the zoom level for the At Start sample. Over time, the displayed texture becomes larger, until it fills the whole photo area for the At End sample.</para>
    /// </summary>
    ZoomInPanToLowerLeft,

    /// <summary>
    /// <para>The panning motion goes to the lower right while zoom (PhotoToVideoZoomScaleFactor) in.</para>
    /// <para>The zoom motion shows the texture starting with a size corresponding to the zoom level for the At Start sample. Over time, the displayed texture becomes larger, until it fills the whole photo area for the At End sample.</para>
    /// </summary>
    ZoomInPanToLowerRight,

    /// <summary>
    /// <para>The panning motion goes to the upper left while zoom (PhotoToVideoZoomScaleFactor) in.</para>
    /// <para>The zoom motion shows the texture starting with a size corresponding to the zoom level for the At Start sample. Over time, the displayed texture becomes larger, until it fills the whole photo area for the At End sample.</para>
    /// </summary>
    ZoomInPanToUpperLeft,

    /// <summary>
    /// <para>The panning motion goes to the upper right while zoom (PhotoToVideoZoomScaleFactor) in.</para>
    /// <para>The zoom motion shows the texture starting with a size corresponding to the zoom level for the At Start sample. Over time, the displayed texture becomes larger, until it fills the whole photo area for the At End sample.</para>
    /// </summary>
    ZoomInPanToUpperRight,

    /// <summary>
    /// <para>The panning motion goes to the lower left while zoom (PhotoToVideoZoomScaleFactor) out.</para>
    /// <para>The zoom motion shows the texture starting with a size corresponding to the zoom level for the At Start sample. Over time, the displayed texture becomes smaller, until the scale factor corresponds to the zoom level for the At End sample.</para>
    /// </summary>
    ZoomOutToLowerLeft,

    /// <summary>
    /// <para>The panning motion goes to the lower right while zoom (PhotoToVideoZoomScaleFactor) out.</para>
    /// <para>The zoom motion shows the texture starting with a size corresponding to the zoom level for the At Start sample. Over time, the displayed texture becomes smaller, until the scale factor corresponds to the zoom level for the At End sample.</para>
    /// </summary>
    ZoomOutToLowerRight,

    /// <summary>
    /// <para>The panning motion goes to the upper left while zoom (PhotoToVideoZoomScaleFactor) out.</para>
    /// <para>The zoom motion shows the texture starting with a size corresponding to the zoom level for the At Start sample. Over time, the displayed texture becomes smaller, until the scale factor corresponds to the zoom level for the At End sample.</para>
    /// </summary>
    ZoomOutToUpperLeft,

    /// <summary>
    /// <para>The panning motion goes to the upper right while zoom (PhotoToVideoZoomScaleFactor) out.</para>
    /// <para>The zoom motion shows the texture starting with a size corresponding to the zoom level for the At Start sample. Over time, the displayed texture becomes smaller, until the scale factor corresponds to the zoom level for the At End sample.</para>
    /// </summary>
    ZoomOutToUpperRight,
  }
}
