namespace Disc2Device.Helper
{
  #region Using directives
  using System;
  using System.Collections.Generic;
  #endregion

  /// <summary>
  /// The drives whose volume came or went, e.g. "D:\".
  /// </summary>
  public class VolumeDetectorEventArgs : EventArgs
  {
    public VolumeDetectorEventArgs(IList<string> drives, bool isMedia)
    {
      Drives = drives;
      IsMedia = isMedia;
    }

    public IList<string> Drives { get; private set; }

    /// <summary>
    /// True when a medium was inserted or removed (a disc) rather than a whole drive.
    /// </summary>
    public bool IsMedia { get; private set; }
  }
}
