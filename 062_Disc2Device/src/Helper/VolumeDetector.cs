namespace Disc2Device.Helper
{
  #region Using directives
  using System.Windows;

  #endregion

  /// <summary>
  /// Handler signature for events that carry VolumeDetectorEventArgs.
  /// </summary>
  public delegate void VolumeDetectorEventHandler(object sender, VolumeDetectorEventArgs e);
}
