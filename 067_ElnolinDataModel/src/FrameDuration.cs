// ReSharper disable once CheckNamespace
namespace Elnolin.DataModel
{
  /// <summary>
  /// <para>Duration of a single video frame in 100-nanosecond units.</para>
  /// </summary>
  public enum FrameDuration
  {
    /// <summary>
    /// <para>Invalid.</para>
    /// </summary>
    Invalid = 0,
    /// <summary>
    /// <para>25 frames per second.</para>
    /// </summary>
    Fps25 = 400000, // for PAL-TV format
    /// <summary>
    /// <para>29.97 frames per second.</para>
    /// </summary>
    Fps29DPoint97 = 333667, // for NTSC-TV format
    /// <summary>
    /// <para>23.976 frames per second.</para>
    /// </summary>
    Fps23Point976 = 417083,
    /// <summary>
    /// <para>24 frames per second.</para>
    /// </summary>
    Fps24 = 416667,
    /// <summary>
    /// <para>30 frames per second.</para>
    /// </summary>
    Fps30 = 333333,
  }
}
