namespace Disc2Device
{
  /// <summary>
  /// Offsets for GetWindowLong / SetWindowLong.
  /// </summary>
  internal enum WindowLongParam
  {
    GWL_STYLE = -16
  }
}
