/*
 * Timeline item describing a zoom effect: its start and end times, mouse position and zoom level,
 * plus derived zoom-in and zoom-out windows. Each window runs up to 10000000 past a boundary and
 * is clipped by neighbouring zoom items and the timeline duration. Setting a time bound recomputes
 * these windows, adjusts the neighbour's window and asks the track to update the effect. Every
 * change made while IsInit is false is collected by AddUndoProperty. StartAction opens a batch,
 * and EndAction turns it into one undo step and can register it with VideoEditHistory. Undo and
 * Redo replay steps by reflection on property names.
 */
namespace DorleRex.Timeline.ViewModels
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Reflection;
  using System.Windows;
  using System.Windows.Documents;

  using DorleRex.Helper;
  using DorleRex.Playback;

  using DorleRex.Timeline.Command;

  public class ZoomItem: VisualItem
  {

    private bool preSelected;
    private bool isTrimming;

    private FrameworkElement _view;
    private Point _startPoint;
    private bool bStartAction = false;

    private long startTime;
    private long endTime;
    private Point mousePosition;
    /// <summary>
    /// Starts equal to OriginalZoomLevel.
    /// </summary>
    private int zoomLevel = 200;
    private long startZoomInTime;
    private long endZoomInTime;
    private long startZoomOutTime;
    private long endZoomOutTime;
    private bool isSelected;
    private bool isManualZoom;

    public override long StartTime
    {
      get
      {
        return this.startTime;
      }

      set
      {
        if (this.startTime != value)
        {
          var foldingStartTime = startTime;
          this.startTime = value;

          // The zoom-in window starts at the item start and lasts 10000000 unless the item ends
          // sooner. Start 5,000,000 with end 12,000,000 gives EndZoomInTime 12,000,000; end
          // 30,000,000 gives 15,000,000. When StartTime is set before EndTime, as in the
          // four-argument constructor, EndTime is still 0 here, and the EndTime setter recomputes
          // this value.
          StartZoomInTime = startTime;
          EndZoomInTime = (((startTime + 10000000L) > EndTime) ? EndTime : startTime + 10000000L);

          // Skipped while dragging. Otherwise the last item in Track.Items order that ends at or
          // before the new start becomes PreviouseItem, and its zoom-out window is cut to end no
          // later than this start. For example, a previous end of 40,000,000 and this start of
          // 45,000,000 give 45,000,000 instead of 50,000,000. That item is refreshed only when the
          // value actually changes.
          if (!IsDragItem)
          {
            var previoueItem = this.Track.Items.LastOrDefault(item => item.EndTime <= startTime) as ZoomItem;

            if (previoueItem != null)
            {
              PreviouseItem = previoueItem;

              var endTime = previoueItem.EndTime + 10000000L > startTime ? startTime : previoueItem.EndTime + 10000000L;

              if (previoueItem.EndZoomOutTime != endTime)
              {
                previoueItem.EndZoomOutTime = endTime;
                this.Track.UpdateEffect(previoueItem, EffectProperty.TimeSpan);
              }
            }
          }

          // Undo recording and the track refresh happen only after initialisation. Undo and Redo
          // clear IsUpdateTimeSpan while restoring times so they can issue a single TimeSpan
          // update afterwards.
          if (!IsInit)
          {
            this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "StartTime", foldingStartTime, value));

            if (IsUpdateTimeSpan)
            {
              this.Track.UpdateEffect(this, EffectProperty.TimeSpan);
            }
          }

          // The frame value is recomputed from the new time and frame rate. The dependent
          // properties are then announced, including Duration, which derives from the frames.
          DisplayStartTimeFrame = StartTimeFrame;
          this.ReportPropertyChanged("StartTime");
          this.ReportPropertyChanged("StartTimeFrame");
          this.ReportPropertyChanged("DisplayStartTimeFrame");
          this.ReportPropertyChanged("DisplayDuration");
          this.ReportPropertyChanged("Duration");
        }
      }
    }

    /// <summary>
    /// Has no setter: the frame index is always derived from startTime through Timeline.FrameRate.
    /// </summary>
    public override long StartTimeFrame
    {
      get
      {
        return RefTime.DurationToFrameCount(this.startTime, Timeline.FrameRate);
      }
    }

    public override long EndTime
    {
      get
      {
        return this.endTime;
      }

      set
      {
        if (this.endTime != value)
        {
          var foldingEndTime = endTime;
          this.endTime = value;

          // The zoom-in window is recomputed because the new end may now cut it short. The
          // zoom-out window then starts at the end and nominally runs 10000000 further, clipped to
          // the timeline duration.
          EndZoomInTime = (((startTime + 10000000L) > EndTime) ? EndTime : startTime + 10000000L);

          StartZoomOutTime = endTime;

          var endTimeSpan = endTime + 10000000L > Track.TimelineViewModel.Duration ? Track.TimelineViewModel.Duration : endTime + 10000000L;

          // Takes the first item in Track.Items order that starts at or after the new end. If it
          // starts before the nominal zoom-out end, the window stops at its start, and that item
          // is refreshed after this one. For example, end 20,000,000 and follower start 25,000,000
          // give EndZoomOutTime 25,000,000. While dragging, only the duration clip applies.
          var followingItem = this.Track.Items.FirstOrDefault(item => item.StartTime >= endTime) as ZoomItem;

          bool isChangeFollowingItemTimeSpan = false;

          if (!IsDragItem)
          {
            if (followingItem != null)
            {
              followingItem.PreviouseItem = this;

              var followingItemStartTimeSpan = followingItem.StartTime;

              if (endTimeSpan > followingItemStartTimeSpan)
              {
                endTimeSpan = followingItemStartTimeSpan;
                isChangeFollowingItemTimeSpan = true;
              }
            }
          }

          EndZoomOutTime = endTimeSpan;

          if (!IsInit)
          {
            this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "EndTime", foldingEndTime, value));

            if (IsUpdateTimeSpan)
            {
              this.Track.UpdateEffect(this, EffectProperty.TimeSpan);
            }
          }

          // Runs whenever the clip to the follower's start applied, regardless of IsInit.
          if (isChangeFollowingItemTimeSpan)
          {
            this.Track.UpdateEffect(followingItem, EffectProperty.TimeSpan);
          }

          DisplayEndTimeFrame = EndTimeFrame;
          this.ReportPropertyChanged("EndTime");
          this.ReportPropertyChanged("EndTimeFrame");
          this.ReportPropertyChanged("DisplayEndTimeFrame");
          this.ReportPropertyChanged("DisplayDuration");
          this.ReportPropertyChanged("Duration");
        }
      }
    }

    public override long EndTimeFrame
    {
      get
      {
        return RefTime.DurationToFrameCount(this.endTime, Timeline.FrameRate);
      }
    }


    public Point OriginalMousePosition { get; set; }
    public Point MousePosition
    {
      get
      {
        return this.mousePosition;
      }

      set
      {
        if (this.mousePosition != value)
        {
          var foldingMousePosition = this.mousePosition;
          this.mousePosition = value;

          // After initialisation a move is recorded for undo and pushed to the effect. When the
          // item is selected, the zoom edit control in the main window's playback window, if open,
          // repositions to match.
          if (!IsInit)
          {
            AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "MousePosition", foldingMousePosition, value));
            Track.UpdateEffect(this, EffectProperty.MousePosition);

            {
              if (IsSelected)
              {
                var mainWindow = Application.Current.MainWindow as MainWindow;

                if (mainWindow != null && mainWindow.VideoPlaybackViewModel.PlaybackWindow != null)
                {
                  mainWindow.VideoPlaybackViewModel.PlaybackWindow.zoomEditControl.UpdateZoomPosition();
                }
              }
            }
          }


          this.ReportPropertyChanged("MousePosition");
        }
      }
    }

    /// <summary>
    /// Fixed value matching the initial zoomLevel.
    /// </summary>
    public int OriginalZoomLevel => 200;

    public int ZoomLevel
    {
      get
      {
        return this.zoomLevel;
      }

      set
      {
        if (this.zoomLevel != value)
        {
          var foldingZoomLevel = this.zoomLevel;
          this.zoomLevel = value;

          // Scale changes go to the track as EffectProperty.Scale, separately from time-span
          // updates.
          if (!IsInit)
          {
            AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "ZoomLevel", foldingZoomLevel, value));

            Track.UpdateEffect(this, EffectProperty.Scale);
          }
          this.ReportPropertyChanged("ZoomLevel");
        }
      }
    }




    /// <summary>
    /// Within this class these window bounds are set only by the StartTime and EndTime setters, or,
    /// for EndZoomOutTime, by the next item's StartTime setter. They are not recorded for undo.
    /// </summary>
    public long StartZoomInTime
    {
      get { return this.startZoomInTime; }

      set
      {
        if (this.startZoomInTime != value)
        {
          this.startZoomInTime = value;
          this.ReportPropertyChanged("StartZoomInTime");
        }
      }
    }

    public long EndZoomInTime
    {
      get { return this.endZoomInTime; }

      set
      {
        if (this.endZoomInTime != value)
        {
          this.endZoomInTime = value;
          this.ReportPropertyChanged("EndZoomInTime");
        }
      }
    }

    public long StartZoomOutTime
    {
      get { return this.startZoomOutTime; }

      set
      {
        if (this.startZoomOutTime != value)
        {
          this.startZoomOutTime = value;
          this.ReportPropertyChanged("StartZoomOutTime");
        }
      }
    }

    public long EndZoomOutTime
    {
      get { return this.endZoomOutTime; }

      set
      {
        if (this.endZoomOutTime != value)
        {
          this.endZoomOutTime = value;
          this.ReportPropertyChanged("EndZoomOutTime");
        }
      }
    }



    /// <summary>
    /// Selection is neither recorded for undo nor sent to the effect.
    /// </summary>
    public override bool IsSelected
    {
      get { return this.isSelected; }

      set
      {
        if (this.isSelected != value)
        {
          this.isSelected = value;

          this.ReportPropertyChanged("IsSelected");
        }
      }
    }

    public bool IsManualZoom
    {
      get { return isManualZoom; }

      set
      {
        if (this.isManualZoom != value)
        {
          var foldingIsManualZoom = this.isManualZoom;
          this.isManualZoom = value;

          if (!IsInit)
          {
            this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "IsManualZoom", foldingIsManualZoom, value));

          }
          this.ReportPropertyChanged("IsManualZoom");
        }
      }
    }


    public double EndZoomOutScale { get; set; }
    public Point EndZoomOutpoint { get; set; }

    /// <summary>
    /// Set by this item's StartTime setter or by the preceding item's EndTime setter.
    /// </summary>
    public ZoomItem PreviouseItem { get; set; }

    /// <summary>
    /// undoActions holds committed steps, and index points at the last applied one, with -1 meaning
    /// none. undoPropertys collects the changes of the open batch until EndAction.
    /// </summary>
    private List<UndoAction> undoActions = new List<UndoAction>();
    private List<UndoProperty> undoPropertys = new List<UndoProperty>();
    private int index = -1;

    private long finalTime = -1;

    public ZoomItem(ZoomTrack zoomTrack, bool isAddHistory = true)
      : base(zoomTrack.TimelineViewModel, zoomTrack)
    {
      EffectType = EffectType.Zoom;

      this.IsUpdateTimeSpan = true;

      // With history enabled, the item starts with a committed Create step and registers itself
      // with VideoEditHistory, so undoing it removes the item from its track.
      if (isAddHistory)
      {
        UndoAction action = new UndoAction();
        action.Add(UndoType.Create, "", "", "");
        undoActions.Add(action);
        index++;

        VideoEditHistory.AddHistory(new UndoRedoOperation() { Items = { this } });
      }
    }
    
    /// <summary>
    /// Sets times and zoom level through the setters while IsInit is false, so the changes reach
    /// the pending undo list and ZoomLevel refreshes the effect. IsUpdateTimeSpan is still false
    /// during StartTime and EndTime, so those setters skip their own TimeSpan update.
    /// </summary>
    public ZoomItem(ZoomTrack zoomTrack, long startTime, long endTime, int zoomLevel)
      : base(zoomTrack.TimelineViewModel, zoomTrack)
    {
      EffectType = EffectType.Zoom;

      this.StartTime = startTime;
      this.EndTime = endTime;
      this.ZoomLevel = zoomLevel;

      this.IsUpdateTimeSpan = true;
    }

    /// <summary>
    /// Keeps the loaded element so OnUnLoaded can detach UI events from the same element.
    /// </summary>
    protected override void OnLoaded(object sender)
    {
      var content = sender as FrameworkElement;

      if (content != null)
      {
        _view = content;

        var layer = AdornerLayer.GetAdornerLayer(_view);

        ItemEventHelper.AttachUIEvent(content);
      }
    }

    protected override void OnUnLoaded(object sender)
    {
      if (_view != null)
      {
        ItemEventHelper.DetachUIEvent(_view);
        _view = null;
      }
    }

    /// <summary>
    /// Steps index back and reverses each entry of that step. Create removes the item from its
    /// track, Delete adds it back, and property changes write OldValue through reflection by name.
    /// </summary>
    public override void Undo()
    {
      if (index < 0)
        return;

      var undoAction = undoActions[index--];

      bool bProperty = false;
      bool bNeedRender = false;

      for (int i = 0; i < undoAction.PropertyCount(); i++)
      {
        var undoProperty = undoAction.GetProperty(i);

        var type = undoProperty.Type;
        var name = undoProperty.PropertyName;
        var oldValue = undoProperty.OldValue;

        switch (type)
        {
          case UndoType.Create:

            this.Track.DeleteItem(this, true);
            break;
          case UndoType.Delete:

            this.Track.AddItem(this);

            break;
          case UndoType.PropertyChanged:

            PropertyInfo p = GetType().GetProperty(name);

            // Time bounds are restored with IsUpdateTimeSpan off so the setter does not refresh
            // the effect per property; one TimeSpan update follows the loop.
            if ((name == "StartTime") ||
                (name == "EndTime"))
            {
              bProperty = true;

              IsUpdateTimeSpan = false;
              p.SetValue(this, oldValue);
              IsUpdateTimeSpan = true;
            }
            else
            {
              // Other properties are written with IsUpdate raised around the write. A restored
              // Position also makes the track reposition the item.
              bNeedRender = true;

              IsUpdate = true;
              p.SetValue(this, oldValue);
              IsUpdate = false;

              if (name == "Position")
              {
                Track.UpdatePosition(this);
              }
            }
            break;
        }
      }

      // The playback refresh runs only when the step mixed time bounds with other properties.
      if (bProperty == true)
      {
        Track.UpdateEffect(this, EffectProperty.TimeSpan);

        if (bNeedRender == true)
        {
          Timeline.PlaybackController.ChangeEffectItemPosition(this);
        }
      }
    }

    /// <summary>
    /// Mirror of Undo. It stops when index already points at the newest step; otherwise it moves
    /// forward and applies NewValue, with Create adding the item and Delete removing it.
    /// </summary>
    public override void Redo()
    {
      if (index >= undoActions.Count - 1)
        return;

      var undoAction = undoActions[++index];

      bool bProperty = false;
      bool bNeedRender = false;

      for (int i = 0; i < undoAction.PropertyCount(); i++)
      {
        var undoProperty = undoAction.GetProperty(i);

        var type = undoProperty.Type;
        var name = undoProperty.PropertyName;
        var newValue = undoProperty.NewValue;

        switch (type)
        {
          case UndoType.Create:

            this.Track.AddItem(this);
            break;
          case UndoType.Delete:

            this.Track.DeleteItem(this, true);

            break;
          case UndoType.PropertyChanged:

            PropertyInfo p = GetType().GetProperty(name);

            if ((name == "StartTime") ||
                (name == "EndTime"))
            {
              bProperty = true;

              IsUpdateTimeSpan = false;
              p.SetValue(this, newValue);
              IsUpdateTimeSpan = true;
            }
            else
            {
              bNeedRender = true;

              IsUpdate = true;
              p.SetValue(this, newValue);
              IsUpdate = false;

              if (name == "Position")
              {
                Track.UpdatePosition(this);
              }
            }
            break;
        }
      }

      if (bProperty == true)
      {
        Track.UpdateEffect(this, EffectProperty.TimeSpan);

        if (bNeedRender == true)
        {
          Timeline.PlaybackController.ChangeEffectItemPosition(this);
        }
      }
    }

    /// <summary>
    /// Repeated changes to one property within a batch merge into one entry that keeps the earliest
    /// OldValue. StartTime 100 to 200 and then 200 to 300 leaves one entry, 100 to 300.
    /// </summary>
    public override void AddUndoProperty(UndoProperty undoProperty)
    {
      var findProperty = undoPropertys.FirstOrDefault(item => (item.Type == undoProperty.Type) && (item.PropertyName == undoProperty.PropertyName));

      if (findProperty != null)
      {
        undoProperty.OldValue = findProperty.OldValue;
        undoPropertys.Remove(findProperty);
        undoPropertys.Add(undoProperty);
      }
      else
      {
        undoPropertys.Add(undoProperty);
      }
    }

    public override void ClearUndoProperty()
    {
      undoPropertys.Clear();
    }

    /// <summary>
    /// If a batch is still open, it is closed first only when its first entry is named Text.
    /// Otherwise its entries are discarded by the clear below.
    /// </summary>
    public override void StartAction(UndoType type)
    {
      if (bStartAction == true)
      {
        if (undoPropertys.Count > 0)
        {
          if (undoPropertys.ElementAt(0).PropertyName == "Text")
          {
            EndAction(true);
          }
        }
      }

      bStartAction = true;

      ClearUndoProperty();

      // Create and Delete batches begin with a marker entry, so EndAction always commits them.
      if (type == UndoType.Create)
      {
        undoPropertys.Add(new UndoProperty(UndoType.Create, "", "", ""));
      }
      else if (type == UndoType.Delete)
      {
        undoPropertys.Add(new UndoProperty(UndoType.Delete, "", "", ""));
      }
    }

    /// <summary>
    /// Builds one step from the batch. Marker entries always count as a change. Property entries
    /// count only when the string forms of old and new differ, so a drag that returns to its start
    /// value records nothing.
    /// </summary>
    public override bool EndAction(bool isSingle = true)
    {
      bStartAction = false;

      bool bProperty = false;

      UndoAction undoAction = new UndoAction();

      foreach (UndoProperty undoProperty in undoPropertys)
      {
        var type = undoProperty.Type;

        if (type != UndoType.PropertyChanged)
        {
          undoAction.Add(type, undoProperty.PropertyName, undoProperty.OldValue, undoProperty.NewValue);
          bProperty = true;
        }
        else
        {
          undoAction.Add(type, undoProperty.PropertyName, undoProperty.OldValue, undoProperty.NewValue);

          if (undoProperty.OldValue.ToString() != undoProperty.NewValue.ToString())
          {
            bProperty = true;
          }
        }
      }

      if (bProperty == true)
      {
        // A new step drops any steps after index that were undone and not redone, then becomes the
        // latest step.
        if (undoActions.Count > 0)
        {
          if (index < undoActions.Count - 1)
          {
            undoActions.RemoveRange(index + 1, undoActions.Count - index - 1);
          }
        }

        undoActions.Add(undoAction);
        index = undoActions.Count - 1;

        // When isSingle is false, the step is kept on this item but is not registered with
        // VideoEditHistory here.
        if (isSingle == true)
        {
          VideoEditHistory.AddHistory(new UndoRedoOperation() { Items = { this } });
        }
      }

      // The batch is emptied whether or not a step was recorded; the return value tells the caller
      // which happened.
      undoPropertys.Clear();

      return bProperty;
    }
  }
}
