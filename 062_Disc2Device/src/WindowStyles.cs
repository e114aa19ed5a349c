namespace Disc2Device
{
  /// <summary>
  /// Window style bits (GWL_STYLE).
  /// </summary>
  internal enum WindowStyles : uint
  {
    WS_MINIMIZEBOX = 0x00020000
  }
}
