using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using D2DCOM;
using Disc2Device.Controls.Destination;
using Disc2Device.Helper;
using Disc2Device.ViewModels;

namespace Disc2Device
{
  /// <summary>
  /// The main view model: the disc in the drive (its kind and titles, from the disc-to-device
  /// engine), the destination devices, the chosen device and the transfer to it.
  /// </summary>
  public class Disc2DeviceVM : NotifyPropertyBase, IDisposable
  {
    private D2DController _controller;
    private readonly List<D2DSourceItem> _sourceItems = new List<D2DSourceItem>();
    private D2DCOM.SourceType? _detectedSourceType;
    private D2DTarget _selectedTargetDevice;
    private bool _isShutDownApp;
    private bool _settingsLoaded;
    private TranscodingState _transcodingState;

    public Disc2DeviceVM()
    {
      Settings = new D2DSettings();
      AllDestDevices = new ObservableCollection<object>();
      RecentDestDevices = new ObservableCollection<D2DTarget>();
      SelectedDeviceIndex = -1;
      SelectedRecentDeviceIndex = -1;
    }

    public D2DSettings Settings { get; private set; }

    /// <summary>
    /// The window's render target, kept for the lifetime of the window.
    /// </summary>
    public HwndTarget hwndTarget;

    public DiscToDeviceStep CurrentStep { get; set; }

    public TranscodingState TranscodingState
    {
      get { return _transcodingState; }
      private set
      {
        _transcodingState = value;
        OnUI(() => ReportPropertyChanged("TranscodingState"));
      }
    }

    /// <summary>
    /// True while a transfer runs: closing now loses it.
    /// </summary>
    public bool IsDirty { get; private set; }

    public Visibility IsAnimationVisible { get; set; }

    /// <summary>
    /// The detected disc's folder: a ready drive's root or, where there is none, the folder named by
    /// D2D_DISC_FOLDER (environment) or the D2DDiscFolder appSetting; null while there is none.
    /// </summary>
    public string SourceDir { get; private set; }

    public Controls.Destination.SourceType SourceType { get; private set; }

    public ObservableCollection<object> AllDestDevices { get; private set; }

    public ObservableCollection<D2DTarget> RecentDestDevices { get; private set; }

    public int SelectedDeviceIndex { get; set; }

    public int SelectedRecentDeviceIndex { get; set; }

    /// <summary>
    /// The transfer's progress, from 0 to 1.
    /// </summary>
    public float Progress { get; private set; }

    public GracenoteVM Gracenote { get; private set; }

    /// <summary>
    /// The device the disc is copied to. Choosing one puts it first in the recent devices and moves
    /// on to the choice of the content.
    /// </summary>
    public D2DTarget SelectedTargetDevice
    {
      get { return _selectedTargetDevice; }
      set
      {
        _selectedTargetDevice = value;
        if (value != null)
        {
          RecentDestDevices.Remove(value);
          RecentDestDevices.Insert(0, value);
          CurrentStep = DiscToDeviceStep.SelectContent;
          ReportPropertyChanged("CurrentStep");
        }
        ReportPropertyChanged("SelectedTargetDevice");
      }
    }

    public void ReportPropertyChanged(string propertyName)
    {
      OnPropertyChanged(propertyName);
    }

    public void Initialize()
    {
      if (!_settingsLoaded)
      {
        Settings.Load();
        _settingsLoaded = true;
      }
      CurrentStep = DiscToDeviceStep.WaitForSource;
      TranscodingState = TranscodingState.Preparing;
      IsAnimationVisible = Visibility.Visible;
      if (!AllDestDevices.OfType<D2DTarget2>().Any(o => o.AppType == EllemexAppType.Recode))
        AllDestDevices.Add(new D2DTarget2 { AppType = EllemexAppType.Recode, DisplayName = StringLoader.LoadString("idsRecode") });
      ReportPropertyChanged("CurrentStep");
      ReportPropertyChanged("IsAnimationVisible");
    }

    /// <summary>
    /// Starts the engine (once), asks it for the disc in the drive and lists the devices. False
    /// when the engine can't be started.
    /// </summary>
    public bool InitController()
    {
      try
      {
        if (_controller == null)
        {
          _controller = new D2DControllerClass();
          _controller.OnSourceDetected += Controller_OnSourceDetected;
          _controller.OnSourceItem += Controller_OnSourceItem;
          _controller.OnFatalError += Controller_OnFatalError;
          _controller.OnProgress += Controller_OnProgress;
          _controller.OnTargetChanged += Controller_OnTargetChanged;
          _controller.OnMetadataMismatch += Controller_OnMetadataMismatch;
        }
        LoadTargets();
        _controller.SetAndInitSource(null);
        return true;
      }
      catch (Exception ex)
      {
        SimpleLogger.Instance.WriteLine("Disc to device engine could not be started", true);
        SimpleLogger.Instance.WriteException(ex);
        return false;
      }
    }

    /// <summary>
    /// A volume arrived: the engine looks for the disc again.
    /// </summary>
    public void NotifySourceArrival()
    {
      if (_controller == null)
        return;
      lock (_sourceItems)
        _sourceItems.Clear();
      _detectedSourceType = null;
      _controller.SetAndInitSource(null);
    }

    /// <summary>
    /// Hands a device broadcast (a copy the caller allocated) to the engine and frees it.
    /// </summary>
    public void NotifyDeviceArrival(IntPtr broadcast)
    {
      try
      {
        if (_controller != null)
          _controller.NotifyDeviceArrival(broadcast);
      }
      finally
      {
        Marshal.FreeCoTaskMem(broadcast);
      }
    }

    /// <summary>
    /// A disc was found that the program can't copy.
    /// </summary>
    public bool IsInvalidDisc()
    {
      return _detectedSourceType == D2DCOM.SourceType.NOT_SUPPORTED;
    }

    /// <summary>
    /// A disc was found whose titles can none be selected.
    /// </summary>
    public bool IsProtectedDisc()
    {
      lock (_sourceItems)
      {
        NonSelectReasons reason;
        return _detectedSourceType.HasValue && _sourceItems.Count > 0 && _sourceItems.All(o => !o.CanSelect(out reason));
      }
    }

    /// <summary>
    /// Closes the match list, handing the match picked in it to the engine.
    /// </summary>
    public void CloseGracenoteWindow()
    {
      if (_controller != null && Gracenote != null && Gracenote.SelectedCDInfo != null)
        _controller.SelectMatch(Gracenote.SelectedCDInfo.DiscInfo);
      Gracenote = null;
      ReportPropertyChanged("Gracenote");
    }

    /// <summary>
    /// Forgets the disc: its titles, kind and drive, and the last transfer's state.
    /// </summary>
    public void RebuildItem()
    {
      lock (_sourceItems)
        _sourceItems.Clear();
      _detectedSourceType = null;
      SourceDir = null;
      SourceType = Controls.Destination.SourceType.Unknown;
      Progress = 0;
      TranscodingState = TranscodingState.Preparing;
      ReportPropertyChanged("SourceType");
      ReportPropertyChanged("Progress");
    }

    /// <summary>
    /// Lists the devices anew, so a device that came back can be chosen again.
    /// </summary>
    public void SetTargetAccessible()
    {
      if (_controller == null)
        return;
      _controller.ResetBrowseLocations();
      LoadTargets();
    }

    public void SetIsShutDownAppValue(bool value)
    {
      _isShutDownApp = value;
    }

    /// <summary>
    /// Copies the disc's selectable titles to the chosen device.
    /// </summary>
    public void StartTransfer()
    {
      var target = SelectedTargetDevice;
      if (_controller == null || target == null || TranscodingState == TranscodingState.Running)
        return;
      lock (_sourceItems)
      {
        if (_sourceItems.Count == 0)
          return;
        foreach (var item in _sourceItems)
        {
          NonSelectReasons reason;
          item.Select(item.CanSelect(out reason));
        }
      }
      Progress = 0;
      IsDirty = true;
      TranscodingState = TranscodingState.Running;
      ReportPropertyChanged("Progress");
      if (Gracenote != null)
        CloseGracenoteWindow();
      _controller.StartTranscode(target);
    }

    public void Dispose()
    {
      Settings.Save();
      if (_controller == null)
        return;
      if (TranscodingState == TranscodingState.Running)
        _controller.CancelTranscode();
      _controller.OnSourceDetected -= Controller_OnSourceDetected;
      _controller.OnSourceItem -= Controller_OnSourceItem;
      _controller.OnFatalError -= Controller_OnFatalError;
      _controller.OnProgress -= Controller_OnProgress;
      _controller.OnTargetChanged -= Controller_OnTargetChanged;
      _controller.OnMetadataMismatch -= Controller_OnMetadataMismatch;
      if (Marshal.IsComObject(_controller))
        Marshal.ReleaseComObject(_controller);
      _controller = null;
    }

    private void LoadTargets()
    {
      EnumD2DTarget targets;
      _controller.EnumerateTargets(TargetType.TT_ALL, out targets);
      if (targets == null)
        return;
      var found = new List<D2DTarget>();
      D2DTarget target;
      targets.NextOne(out target);
      while (target != null)
      {
        found.Add(target);
        targets.NextOne(out target);
      }
      OnUI(() =>
      {
        foreach (var old in AllDestDevices.OfType<D2DTarget>().ToList())
          AllDestDevices.Remove(old);
        foreach (var t in found)
          AllDestDevices.Add(t);
      });
    }

    private void Controller_OnSourceDetected(D2DCOM.SourceType type, int flags)
    {
      _detectedSourceType = type;
      var drive = DriveInfo.GetDrives().FirstOrDefault(o => o.DriveType == DriveType.CDRom && o.IsReady);
      var folder = Environment.GetEnvironmentVariable("D2D_DISC_FOLDER");
      SourceDir = drive != null ? drive.RootDirectory.FullName
        : !string.IsNullOrEmpty(folder) ? folder : ConfigurationManager.AppSettings["D2DDiscFolder"];
      switch (type)
      {
        case D2DCOM.SourceType.AUDIO: SourceType = Controls.Destination.SourceType.Audio; break;
        case D2DCOM.SourceType.DVD: SourceType = Controls.Destination.SourceType.DVD; break;
        case D2DCOM.SourceType.BD: SourceType = Controls.Destination.SourceType.BD; break;
        case D2DCOM.SourceType.AVCHD: SourceType = Controls.Destination.SourceType.HDVD; break;
        default: SourceType = Controls.Destination.SourceType.Unknown; break;
      }
      OnUI(() =>
      {
        if (type != D2DCOM.SourceType.NOT_SUPPORTED)
        {
          IsAnimationVisible = Visibility.Collapsed;
          CurrentStep = DiscToDeviceStep.SelectDestination;
        }
        ReportPropertyChanged("SourceType");
        ReportPropertyChanged("IsAnimationVisible");
        ReportPropertyChanged("CurrentStep");
      });
    }

    private void Controller_OnSourceItem(D2DSourceItem item, int finalCount)
    {
      lock (_sourceItems)
        _sourceItems.Add(item);
    }

    private void Controller_OnProgress(float progress, IProgressDetail detail)
    {
      Progress = progress;
      if (progress >= 1f)
      {
        TranscodingState = TranscodingState.Finished;
        IsDirty = false;
      }
      OnUI(() => ReportPropertyChanged("Progress"));
    }

    private void Controller_OnFatalError(ErrorCode errorCode)
    {
      SimpleLogger.Instance.WriteLine("Transfer failed: " + errorCode, true);
      TranscodingState = TranscodingState.Failed;
      IsDirty = false;
    }

    private void Controller_OnTargetChanged(bool added, D2DTarget target)
    {
      OnUI(() =>
      {
        if (added)
        {
          if (!AllDestDevices.Contains(target))
            AllDestDevices.Add(target);
        }
        else
        {
          AllDestDevices.Remove(target);
          RecentDestDevices.Remove(target);
          if (SelectedTargetDevice == target)
            SelectedTargetDevice = null;
        }
      });
    }

    private void Controller_OnMetadataMismatch(IDiskInfos matches)
    {
      OnUI(() =>
      {
        Gracenote = new GracenoteVM(matches);
        ReportPropertyChanged("Gracenote");
      });
    }

    private static void OnUI(Action action)
    {
      var app = Application.Current;
      if (app != null && !app.Dispatcher.CheckAccess())
        app.Dispatcher.Invoke(action);
      else
        action();
    }
  }
}
