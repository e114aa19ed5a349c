/*
 * Base view-model for an item placed on a timeline track. It holds the owning timeline and track,
 * time bounds in both raw time and frames, and selection and deletion flags, and it raises
 * PropertyChanged for bound views. Undo support here is a set of virtual hooks that do nothing, so
 * only a subclass that overrides them records or replays changes. Position already feeds
 * AddUndoProperty whenever IsInit is false. Views hook in through LoadedCommand and
 * UnLoadedCommand, which route to the overridable OnLoaded and OnUnLoaded.
 */
namespace DorleRex.Timeline.ViewModels
{
  using System.ComponentModel;
  using System.Windows;
  using System.Windows.Input;
  using NEEPro;

  using DorleRex.Helper;
  using DorleRex.Plugin;
  using DorleRex.Timeline.Command;
  using DorleRex.Timeline.Helper;
  using DorleRex.Timeline.Utility;
  using DorleRex.Timeline.Views;

  public class VisualItem: IUndoRedo, INotifyPropertyChanged
  {
    private TimelineViewModel timeline;
    private long position;

    protected bool isUpdateTimeSpan;

    public VisualItem(TimelineViewModel timeline, Track track)
    {
      this.Timeline = timeline;
      this.Track = track;
      // The helper is built with both the track and this item, so it exists before any view is
      // loaded and OnLoaded overrides can attach it.
      this.ItemEventHelper = new ItemEventHelper(track, this);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public TimelineViewModel Timeline
    {
      get { return this.timeline; }

      set
      {
        if (this.timeline != value)
        {
          this.timeline = value;
          this.ReportPropertyChanged("Timeline");
        }
      }
    }

    public Track Track { get; set; }

    public ITimelineEffect TimelineEffect { get; set; }

    public EffectType EffectType { get; set; }

    public bool IsInit { get; set; }

    public bool IsUpdate { get; set; }

    public virtual long StartTime { get; set; }

    public virtual long StartTimeFrame { get; set; }

    public virtual long DisplayStartTimeFrame { get; set; }

    public virtual long EndTime { get; set; }

    public virtual long EndTimeFrame { get; set; }

    public virtual long DisplayEndTimeFrame { get; set; }

    /// <summary>
    /// Measured in frames, not raw time: StartTimeFrame 30 and EndTimeFrame 90 give 60. It is only
    /// meaningful in subclasses that keep the frame properties current.
    /// </summary>
    public virtual long Duration
    {
      get { return this.EndTimeFrame - this.StartTimeFrame; }
    }

    public virtual long DisplayDuration
    {
      get { return this.DisplayEndTimeFrame - this.DisplayStartTimeFrame; }
    }

    public long Position
    {
      get
      {
        return this.position;
      }

      set
      {
        if (this.position != value)
        {
          // While IsInit is true the change is applied without an undo entry, so initial setup
          // does not become an undoable step.
          if (!IsInit)
          {
            this.AddUndoProperty(new UndoProperty(UndoType.PropertyChanged, "Position", this.position, value));
          }

          this.position = value;
          this.ReportPropertyChanged("Position");
        }
      }
    }

    public virtual bool IsSelected { get; set; }

    public virtual bool IsDeleted { get; set; }

    /// <summary>
    /// Only stores the flag; subclasses read it to decide whether a time change should push an
    /// effect update to the track.
    /// </summary>
    public virtual bool IsUpdateTimeSpan
    {
      get
      {
        return this.isUpdateTimeSpan;
      }

      set
      {
        if (this.isUpdateTimeSpan != value)
        {
          this.isUpdateTimeSpan = value;
        }
      }
    }

    public bool IsDragItem { get; set; }

    private ItemEventHelper _itemEventHelper;

    public ItemEventHelper ItemEventHelper
    {
      get { return _itemEventHelper; }
      set
      {
        _itemEventHelper = value;
        this.ReportPropertyChanged("ItemEventHelper");
      }
    }

    /// <summary>
    /// Used for every named change in this class and its subclasses; with no subscribers nothing
    /// happens.
    /// </summary>
    public void ReportPropertyChanged(string propertyName)
    {
      if (this.PropertyChanged != null)
      {
        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// Each read creates a new command bound to OnLoaded, so every binding evaluation gets a fresh
    /// instance.
    /// </summary>
    public ICommand LoadedCommand
    {
      get
      {
        return new DelegateCommand<object>(OnLoaded);
      }
    }

    public ICommand UnLoadedCommand
    {
      get
      {
        return new DelegateCommand<object>(OnUnLoaded);
      }
    }

    protected virtual void OnLoaded(object sender)
    {
    }

    protected virtual void OnUnLoaded(object sender)
    {
    }

    /// <summary>
    /// The undo hooks are empty here: Undo and Redo do nothing, and EndAction reports false,
    /// meaning no step was recorded.
    /// </summary>
    public virtual void Undo()
    {
    }

    public virtual void Redo()
    {
    }

    public virtual void AddUndoProperty(UndoProperty undoProperty)
    {
    }

    public virtual void ClearUndoProperty()
    {
    }

    public virtual void StartAction(UndoType type)
    {
    }

    public virtual bool EndAction(bool isSingle = true)
    {
      return false;
    }
  }
}
