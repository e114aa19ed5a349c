using System.Windows;

namespace Disc2Device.Helper
{
  /// <summary>
  /// Stand-in for the usage-analytics tracker: it keeps the main window and view model it is given
  /// and sends nothing, so no event is ever waiting to be sent.
  /// </summary>
  public sealed class GAnalyticsHelper
  {
    private static readonly GAnalyticsHelper _instance = new GAnalyticsHelper();
    private MainWindow _mainWindow;
    private Disc2DeviceVM _viewModel;

    public static GAnalyticsHelper Instance
    {
      get { return _instance; }
    }

    public void LoadDisc2DeviceVM(MainWindow mainWindow, Disc2DeviceVM viewModel)
    {
      _mainWindow = mainWindow;
      _viewModel = viewModel;
    }

    public void StartGATrack(string applicationName, string version)
    {
      SimpleLogger.Instance.WriteLine(applicationName + " " + version, true);
    }

    public void StopGATrack()
    {
    }

    public void SendCustomDataProductType()
    {
    }

    public void TrackEvent(string category, string action, string label, string screen)
    {
    }

    public int GetTrackingItemCount()
    {
      return 0;
    }

    public void HideMainWindow()
    {
      if (_mainWindow != null)
      {
        _mainWindow.HideWindow();
      }
    }
  }
}
