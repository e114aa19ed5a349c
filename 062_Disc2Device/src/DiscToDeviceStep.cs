namespace Disc2Device
{
  /// <summary>
  /// Enumeration of d2d step
  /// </summary>
  public enum DiscToDeviceStep
  {
    /// <summary>
    /// Not offered as a selectable step; the other steps carry resource keys for their titles.
    /// </summary>
    [Excluded]
    WaitForSource = 0,

    [LocalizableDescription("idsSelectDestTitle")]
    SelectDestination = 1,

    [LocalizableDescription("idsSelectCntTitle")]
    SelectContent = 2
  }
}
