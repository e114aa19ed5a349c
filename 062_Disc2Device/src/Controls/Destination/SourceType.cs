namespace Disc2Device.Controls.Destination
{
  /// <summary>
  /// Kind of the disc in the drive, as the destination lists and the converter hand-over name it.
  /// </summary>
  public enum SourceType
  {
    Unknown = 0,
    Audio = 1,
    DVD = 2,
    BD = 3,
    HDVD = 4
  }
}
