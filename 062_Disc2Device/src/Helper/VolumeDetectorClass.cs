namespace Disc2Device.Helper
{
  #region Using directives
  using System;
  using System.Collections.Generic;
  using System.Runtime.InteropServices;
  #endregion

  /// <summary>
  /// Reads WM_DEVICECHANGE volume broadcasts and reports the drives whose volume arrived or was
  /// removed. Other broadcasts are left to the caller.
  /// </summary>
  public class VolumeDetector
  {
    private const int WM_DEVICECHANGE = 0x219;
    private const int DBT_DEVICEARRIVAL = 0x8000;
    private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
    private const int DBT_DEVTYP_VOLUME = 0x00000002;
    private const short DBTF_MEDIA = 0x0001;

    public event VolumeDetectorEventHandler VolumeArrived;
    public event VolumeDetectorEventHandler VolumeRemoved;

    /// <summary>
    /// True when the message was a volume arrival or removal and has been reported.
    /// </summary>
    public bool HandleMessage(int msg, IntPtr wParam, IntPtr lParam)
    {
      if (msg != WM_DEVICECHANGE || lParam == IntPtr.Zero)
        return false;

      int eventType = wParam.ToInt32();
      if (eventType != DBT_DEVICEARRIVAL && eventType != DBT_DEVICEREMOVECOMPLETE)
        return false;

      // DEV_BROADCAST_VOLUME: size, device type, reserved, unit mask, flags.
      if (Marshal.ReadInt32(lParam, 4) != DBT_DEVTYP_VOLUME)
        return false;

      int unitMask = Marshal.ReadInt32(lParam, 12);
      short flags = Marshal.ReadInt16(lParam, 16);
      var args = new VolumeDetectorEventArgs(DrivesFromMask(unitMask), (flags & DBTF_MEDIA) != 0);

      var handler = eventType == DBT_DEVICEARRIVAL ? VolumeArrived : VolumeRemoved;
      if (handler != null)
        handler(this, args);
      return true;
    }

    private static IList<string> DrivesFromMask(int unitMask)
    {
      var drives = new List<string>();
      for (int bit = 0; bit < 26; bit++)
      {
        if ((unitMask & (1 << bit)) != 0)
          drives.Add(((char)('A' + bit)) + @":\");
      }
      return drives;
    }
  }
}
