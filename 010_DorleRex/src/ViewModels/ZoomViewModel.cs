using CaptureScreenLib;
using DorleRex.ClientService;
using DorleRex.Helper;
using DorleRex.Resources;
using DorleRex.Timeline.ViewModels;
using DorleRex.Utilities;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DorleRex.CommonLib.ViewModels;
using DorleRex.Dialog;
using DorleRex.ViewModels;
using Newtonsoft.Json;
using Application = System.Windows.Application;
using Point = System.Windows.Point;

namespace DorleRex.ViewModels
{
    public class Keyframe
    {
        public long Time { get; set; }
        public KeyFrameType Type { get; set; }
        public Point MousePosiont { get; set; }
    }

    public class ZoomCandidate
    {
        public long TMoveEnd { get; set; }
        public long TStartZO { get; set; }
        public long TEndZO { get; set; }
    }

    public class Zone
    {
        public Point Center { get; set; }    // trung tâm cụm click
        public int Radius { get; set; }   // bán kính d0
        public bool Active { get; set; } = false;
        public Point LastPos { get; set; }   // vị trí gần nhất để giữ trong dead-zone
        public Timer? Timer { get; set; }   // đồng hồ đếm kết thúc zoom
        public long StartT { get; set; }     // thời điểm zoom-in (ticks)
    }

    public class ZoomViewModel : ViewModeBase
    {
        private List<Keyframe> keyframes = new List<Keyframe>();
        private List<long> clickTimes = new List<long>();
        private Thread createZoomThread;

        public string VideoFilePath { get; set; }
        public ZoomTrack ZoomTrack { get; set; }
        public List<MouseEventInfo> MouseEventInfos { get => mouseEventInfos; 
            set
            {
                if (mouseEventInfos != value)
                {
                    mouseEventInfos = value;
                }
            }
        }
        private List<MouseEventInfo> mouseEventInfos = new List<MouseEventInfo>();

        private Zone? currentZone;
        private Timer? moveTimeout;

        const int IGNORE_ZOOM_OUT_TIME = 30000000;

        private bool isManualZoom = false;
        public bool IsManualZoom
        {
            get => this.isManualZoom;

            set
            {
                if (this.isManualZoom != value)
                {
                    this.isManualZoom = value;

                    OnPropertyChanged(nameof(IsManualZoom));
                }
            }
        }

        private bool isAutoSelected = true;
        public bool IsAutoSelected
        {
            get => this.isAutoSelected;

            set
            {
                if (this.isAutoSelected != value)
                {
                    this.isAutoSelected = value;

                    OnPropertyChanged(nameof(IsAutoSelected));
                }
            }
        }

        private bool isAutoZoomInprogress = false;
        public bool IsAutoZoomInprogress
        {
            get => this.isAutoZoomInprogress;

            set
            {
                if (this.isAutoZoomInprogress != value)
                {
                    this.isAutoZoomInprogress = value;

                    OnPropertyChanged(nameof(IsAutoZoomInprogress));
                }
            }
        }

        private Int32 autoZoomProgressValue = 0;
        public Int32 AutoZoomProgressValue
        {
            get => this.autoZoomProgressValue;

            set
            {
                if (this.autoZoomProgressValue != value)
                {
                    this.autoZoomProgressValue = value;

                    OnPropertyChanged(nameof(AutoZoomProgressValue));
                }
            }
        }

        private bool isAutoZoomCanceled = false;
        public bool IsAutoZoomCanceled
        {
            get => this.isAutoZoomCanceled;

            set
            {
                if (this.isAutoZoomCanceled != value)
                {
                    this.isAutoZoomCanceled = value;

                    OnPropertyChanged(nameof(IsAutoZoomCanceled));
                }
            }
        }

        public ICommand HomeCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = p =>
                    {
                        return true;
                    },
                    ExecuteCallback = p =>
                    {
                        
                        IsManualZoom = false;
                    }
                };
            }
        }

        public ICommand CreateAutoZoomCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = p =>
                    {
                        return true;
                    },
                    ExecuteCallback = p =>
                    {
                        if (!App.IsVLProduct && !LicenseHelper.CheckLicense("NSR_AutoZoom", true, false))
                            return;
                        
                        MainWindow? mainWindow = Application.Current.MainWindow as MainWindow;

                        if (ZoomCreateHelper.FilterEvents(ZoomTrack.MouseEventInfo).Where(e => e.EventType == 513 || e.EventType == 516).ToList().IsNullOrEmpty())
                        {
                            UXMessageBox.Show(mainWindow.VideoPlaybackViewModel.PlaybackWindow, Strings.IDS_NO_MOUSE_CLICK_MESSAGE, Strings.IDS_APPLICATION_TITLE, MessageBoxButton.OK);
                            return;
                        }

                        IsAutoZoomCanceled = false;
                        FilePlaybackController playerController = mainWindow.TimelineViewModel.PlaybackController;
                        if (ZoomTrack.Items.Count > 0)
                        {
                            if (UXMessageBox.Show(mainWindow.VideoPlaybackViewModel.PlaybackWindow, Strings.IDS_ZOOM_PRESENT_WARNING, Strings.IDS_WARNING, MessageBoxButton.YesNo) == MessageBoxResult.No)
                                return;
                            playerController.RemoveEffectTrack(EffectType.Zoom);
                            UndoRedoOperation zoomingUndoRedo = new UndoRedoOperation();

                            foreach (VisualItem visualItem in ZoomTrack.Items)
                            {
                                visualItem.StartAction(UndoType.Delete);
                                visualItem.EndAction(false);

                                zoomingUndoRedo.Items.Add(visualItem);
                            }

                            VideoEditHistory.AddHistory(new List<PropertyUndoRedoOperation> { zoomingUndoRedo });
                            ZoomTrack.Reset();
                        }
                        else
                        {
                            ZoomTrack.Reset();
                        }

                        if (playerController.MediaPlayerState == Playback.MediaPlayerState.Play)
                            playerController.Pause();

                        AutoZoomProgressValue = 0;

                        if (IsAutoZoomCanceled)
                            return;

                        IsAutoZoomInprogress = true;
                        createZoomThread = new Thread(CreateAutoZoom)
                        {
                            IsBackground = true,
                            Name = "autoZoom"
                        };

                        createZoomThread.Start();
                    }
                };
            }
        }

        public ICommand CancelAutoZoomCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = p =>
                    {
                        return !IsAutoZoomCanceled;
                    },
                    ExecuteCallback = p =>
                    {
                        IsAutoZoomCanceled = true;
                    }
                };
            }
        }

        public ZoomViewModel(ZoomTrack zoomTrack)
        {
            this.ZoomTrack = zoomTrack;
        }

        public void LoadRecordingProjectInfo()
        {
            MainWindow? mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow == null)
            {
                return;
            }

            ProjectInfo? projectInfo = mainWindow.ScreenRecorderViewModel.ProjectData;
            if (projectInfo == null)
            {
                return;
            }

            List<MouseEventRecordInfo> mouseInfoList = projectInfo.GetMouseEventRecordInfo();

            foreach (MouseEventRecordInfo mouseInfo in mouseInfoList)
            {
                MouseEventInfo mouseEventInfo = new MouseEventInfo();

                mouseEventInfo.OriginalTimeStamp = mouseInfo.LastTimeStamp;
                mouseEventInfo.TimeStamp = mouseInfo.LastTimeStamp;
                mouseEventInfo.Position = new Point(mouseInfo.Position.Left, mouseInfo.Position.Top);
                mouseEventInfo.EventType = mouseInfo.eventType;
                mouseEventInfo.IsDeleted = false;

                MouseEventInfos.Add(mouseEventInfo);
            }
            InitMouseInfo();
        }

        public void InitMouseInfo()
        {
            ZoomTrack.MouseEventInfo.Clear();
            ZoomTrack.MouseClicks.Clear();
            ZoomTrack.MouseMoves.Clear();
            if (MouseEventInfos != null)
            {
                foreach (var mouseEventInfo in MouseEventInfos)
                {
                    if (!mouseEventInfo.IsDeleted)
                    {
                        ZoomTrack.MouseEventInfo.Add(mouseEventInfo);

                        if (mouseEventInfo.EventType == 0x0201 || mouseEventInfo.EventType == 513 
                            || mouseEventInfo.EventType == 0x0204 || mouseEventInfo.EventType == 516)
                        {
                            ZoomTrack.MouseClicks.Add(mouseEventInfo.TimeStamp, mouseEventInfo.Position);
                        }

                        if (mouseEventInfo.EventType == 0x0200 || mouseEventInfo.EventType == 512)
                        {
                            ZoomTrack.MouseMoves.Add(mouseEventInfo.TimeStamp, mouseEventInfo.Position);
                        }

                        ZoomTrack.MouseClicks.OrderBy(item => item.Key);
                        ZoomTrack.MouseMoves.OrderBy(item => item.Key);
                    }
                }
            }
        }

        public void LoadProject()
        {
            MainWindow? mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow == null)
            {
                return;
            }

            Project? project = ProjectManager.Instance.NSRProject;
            if (project == null)
            {
                return;
            }

            if (project.MouseEventInfo != null)
            {
                foreach (MouseEventInfo mouseInfo in project.MouseEventInfo)
                {
                    MouseEventInfo mouseEventInfo = new MouseEventInfo();

                    mouseEventInfo.OriginalTimeStamp = mouseInfo.OriginalTimeStamp;
                    mouseEventInfo.TimeStamp = mouseInfo.TimeStamp;
                    mouseEventInfo.Position = new Point(mouseInfo.Position.X, mouseInfo.Position.Y);
                    mouseEventInfo.EventType = mouseInfo.EventType;
                    mouseEventInfo.IsDeleted = mouseInfo.IsDeleted;

                    MouseEventInfos.Add(mouseEventInfo);
                }
                InitMouseInfo();
            }
        }

        public void CloseZoomProject()
        {
            MouseEventInfos.Clear();
            ZoomTrack.MouseEventInfo.Clear();
            ZoomTrack.MouseClicks.Clear();
            ZoomTrack.MouseMoves.Clear();
        }

        public void Reset()
        {
            IsManualZoom = false;
            IsAutoSelected = true;
            CloseZoomProject();
        }

        private void CreateAutoZoom()
        {
            if (IsAutoZoomCanceled)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsAutoZoomInprogress = false;
                }));

                return;
            }

            MHStackTrace.Instance.TraceMessage("Start Create Auto Zoom.");

            keyframes.Clear();
            clickTimes.Clear();

            Application.Current.Dispatcher.Invoke(() =>
            {
                AutoZoomProgressValue = 10;
            });

            UndoRedoOperation zoomingUndoRedo;

            if (ZoomTrack.MouseEventInfo != null && !ZoomTrack.MouseEventInfo.IsNullOrEmpty())
            {
                zoomingUndoRedo = new UndoRedoOperation();

                // 1. Lấy list MouseEventInfo (từ ZoomTrack). Lấy ra danh sách thời gian click.
                var mouseEvents = ZoomCreateHelper.FilterEvents(ZoomTrack.MouseEventInfo);
                var clickEvents = mouseEvents.Where(e => e.EventType == 513 || e.EventType == 516).ToList();
                var moveEvents = mouseEvents.Where(e => e.EventType == 512).ToList();

                // 3. Với mỗi click: tạo keyframes zoomIn/zoomOut
                for (int i = 0; i < clickEvents.Count; i++)
                {
                    if (IsAutoZoomCanceled)
                        break;

                    MouseEventInfo click = clickEvents[i];
                    long clickTime = click.TimeStamp;

                    long tZoomIn = clickTime - 5000000;
                    if (tZoomIn < 0)
                        tZoomIn = 0;

                    long tZoomOutStart = tZoomIn + 10000000;
                    if (keyframes.Count() == 0 || keyframes.ElementAt(keyframes.Count() - 1).Type != KeyFrameType.EndZoomIn)
                    {
                        keyframes.Add(new Keyframe { Time = tZoomIn, Type = KeyFrameType.StartZoomIn, MousePosiont = click.Position });
                        keyframes.Add(new Keyframe { Time = tZoomOutStart, Type = KeyFrameType.EndZoomIn });
                    }

                    long tZoomOutEnd = clickTime + 10000000;
                    long tZoomOut = clickTime + 20000000;

                    // Xét điều kiện: clickEvents[i + 1] - clickTime >= IGNORE_ZOOM_OUT_TIME (3 giây)
                    bool shouldAddZoomOut = true;
                    if (i + 1 < clickEvents.Count && clickEvents[i + 1].TimeStamp - clickTime < IGNORE_ZOOM_OUT_TIME)
                    {
                        shouldAddZoomOut = false;
                    }

                    if (shouldAddZoomOut)
                    {
                        keyframes.Add(new Keyframe { Time = tZoomOutEnd, Type = KeyFrameType.StartZoomOut });
                        keyframes.Add(new Keyframe { Time = tZoomOut, Type = KeyFrameType.EndZoomOut });
                    }

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        AutoZoomProgressValue = ((int)(((double)i / clickEvents.Count) * 50)) + 10;
                    });
                }

                if (IsAutoZoomCanceled)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsAutoZoomInprogress = false;
                    }));

                    return;
                }

                // Convert & sort keyframes
                keyframes = keyframes.OrderBy(k => k.Time).ToList();

                // 5. Từ keyframes list, duyệt map ra thành ZoomItem. Add vào ZoomTrack
                int count = 0;
                for (int i = 0; i < keyframes.Count(); i += 4)
                {
                    if (IsAutoZoomCanceled)
                        break;

                    count++;
                    // Tính thời gian của keyframe
                    long tStart = keyframes[i].Time;
                    long tEnd = keyframes[i + 2].Time;
                    if (tEnd > ZoomTrack.TimelineViewModel.Duration)
                        tEnd = ZoomTrack.TimelineViewModel.Duration;

                    long tZoomIn = keyframes[i].Time;
                    long tZoomOutStart = keyframes[i + 1].Time;
                    long tZoomOutEnd = keyframes[i + 2].Time;
                    long tZoomOut = keyframes[i + 3].Time;

                    // Xác định điểm Zoom In
                    ZoomItem item = new ZoomItem(ZoomTrack, false);
                    item.IsInit = true;
                    item.Position = count;
                    item.StartTime = RefTime.FrameCountToDuration(RefTime.DurationToFrameCount(tStart, ZoomTrack.TimelineViewModel.FrameRate), ZoomTrack.TimelineViewModel.FrameRate);
                    item.EndTime = RefTime.FrameCountToDuration(RefTime.DurationToFrameCount(tEnd, ZoomTrack.TimelineViewModel.FrameRate), ZoomTrack.TimelineViewModel.FrameRate);
                    item.ZoomLevel = 200;
                    item.MousePosition = keyframes[i].MousePosiont;
                    item.OriginalMousePosition = item.MousePosition;
                    item.IsInit = false;

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        ZoomTrack.Items.Add(item);

                        AutoZoomProgressValue = ((int)(((double)i / keyframes.Count()) * 40)) + 60;
                        
                    });

                    // Update & add history
                    item.StartAction(UndoType.Create);
                    item.EndAction(false);

                    zoomingUndoRedo.Items.Add(item);
                }

                ZoomTrack.TimelineViewModel.PlaybackController.AddEffectItems(ZoomTrack.Items.ToList());

                if (zoomingUndoRedo.Items.Count > 0)
                    VideoEditHistory.AddHistory(new List<PropertyUndoRedoOperation> { zoomingUndoRedo });
            }

            Application.Current.Dispatcher.Invoke(() =>
            {
                AutoZoomProgressValue = 100;
            });

#if DEBUG
            Thread.Sleep(500);
#else
            Thread.Sleep(100);
#endif
            
            
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                IsAutoZoomInprogress = false;
                IsManualZoom = true;
                ZoomTrack.UpdateItemCount();

                MHStackTrace.Instance.TraceMessage("End Create Auto Zoom. Zoom count: " + ZoomTrack.Items.Count().ToString());
            }));
        }
    }
}
