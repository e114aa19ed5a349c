/*
 * Provides an abstract base for media playback view models and several small types that support
 * it. The base exposes its playback flags as WPF dependency properties, and every flag change is
 * forwarded to a static, class-wide event. Transport operations are exposed as ICommand objects
 * that call virtual or abstract Can/Do methods, which subclasses override. Alongside it sit a
 * snapshot of controller state, a toggle item for player settings, event-argument carriers for
 * setup, failure and export, a reference-counted power-management helper that hooks window
 * messages and sets the thread execution state, and a serializable project record.
 */
using NeMF;
using Ellemex.MFPlayback;
using Ellemex.MFPlayback.Interop;
using DorleRex.Data;
using DorleRex.Global;
using DorleRex.Playback;
using DorleRex.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

namespace DorleRex.Helper
{
  /// <summary>
  /// Subclasses supply Duration, Position, Play, Pause, Stop and the CanExecute checks. The base
  /// turns these into commands and clamps the skip steps to the range from zero to Duration. Most
  /// optional features default to disabled or no-op, so a subclass only overrides what it supports.
  /// </summary>
  public abstract class PlaybackController : ViewModeBase
  {
    /// <summary>
    /// Seconds that SkipBackCommand subtracts from Position. At a position of 10 s or less it jumps
    /// to zero instead.
    /// </summary>
    private const double SkipBackTime = 10.0;
    /// <summary>
    /// Seconds that SkipForwardCommand adds to Position. Within 30 s of Duration it jumps to
    /// Duration instead.
    /// </summary>
    private const double SkipForwardTime = 30.0;

    /// <summary>
    /// Assigned once in the constructor and exposed read-only through RenderingTarget.
    /// </summary>
    private RenderingTargetType renderingTarget;
    private DispatcherTimer pauseTimer;
    /// <summary>
    /// Cached thumbnail of the current item, refreshed only inside CurrentItem_Changed and returned
    /// by CurrentThumbnail.
    /// </summary>
    private ImageSource currentThumbnail;
    private MediaPlayerState state;

    /// <summary>
    /// Each flag's change callback raises a matching static event. Those events are shared by every
    /// controller instance, so a listener must check the sender to know which controller changed.
    /// </summary>
    public static readonly DependencyProperty IsStoppedProperty = DependencyProperty.Register("IsStopped", typeof(bool), typeof(PlaybackController), new PropertyMetadata(IsStopped_Changed));
    public static readonly DependencyProperty IsPlayingProperty = DependencyProperty.Register("IsPlaying", typeof(bool), typeof(PlaybackController), new PropertyMetadata(IsPlaying_Changed));
    public static readonly DependencyProperty IsPausedProperty = DependencyProperty.Register("IsPaused", typeof(bool), typeof(PlaybackController), new PropertyMetadata(IsPaused_Changed));
    public static readonly DependencyProperty IsStartingProperty = DependencyProperty.Register("IsStarting", typeof(bool), typeof(PlaybackController), new PropertyMetadata(IsStarting_Changed));
    public static readonly DependencyProperty IsInErrorStateProperty = DependencyProperty.Register("IsInErrorState", typeof(bool), typeof(PlaybackController), new PropertyMetadata(IsInErrorState_Changed));
    /// <summary>
    /// Registered without metadata, so changes to this flag raise no static event, unlike the flags
    /// above.
    /// </summary>
    public static readonly DependencyProperty IsUserOperationUnavailableProperty = DependencyProperty.Register("IsUserOperationUnavailable", typeof(bool), typeof(PlaybackController));
    /// <summary>
    /// CurrentItem_Changed runs the override hook, then the static event, then refreshes the
    /// thumbnail.
    /// </summary>
    public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register("CurrentItem", typeof(IUIMediaItem), typeof(PlaybackController), new PropertyMetadata(CurrentItem_Changed));

    /// <summary>
    /// Static events keep their subscribers for the lifetime of the type, across all instances. The
    /// sender is the controller whose property changed.
    /// </summary>
    public static event EventHandler CurrentItemChanged;
    public static event EventHandler IsPausedChanged;
    public static event EventHandler IsStoppedChanged;
    public static event EventHandler IsPlayingChanged;
    public static event EventHandler IsStartingChanged;
    public static event EventHandler IsInErrorStateChanged;
    public static event EventHandler LastRequestedSpeedChanged;
    /// <summary>
    /// Instance events, raised through OnItemFinished and ReportStartPlayback respectively.
    /// </summary>
    public event EventHandler<EventArgs> ItemFinished;
    public event EventHandler<EventArgs> StartPlayback;

    /// <summary>
    /// The default constructor chooses window-handle rendering.
    /// </summary>
    protected PlaybackController()
      : this(RenderingTargetType.WinHandle)
    {
    }

    private bool isPlayEnabled = true;
    protected PlaybackController(RenderingTargetType mode)
    {
      renderingTarget = mode;
      // The bool dependency property defaults to false, so this assignment is a real change and
      // fires IsStoppedChanged during construction.
      IsStopped = true;
    }

    public bool IsStopped
    {
      get { return (bool)GetValue(IsStoppedProperty); }
      set { SetValue(IsStoppedProperty, value); }
    }

    public bool IsPlaying
    {
      get { return (bool)GetValue(IsPlayingProperty); }
      // Only subclasses can mark the controller as playing; the other flags have public setters.
      protected set { SetValue(IsPlayingProperty, value); }
    }

    public bool IsPaused
    {
      get { return (bool)GetValue(IsPausedProperty); }
      set { SetValue(IsPausedProperty, value); }
    }

    public bool IsStarting
    {
      get { return (bool)GetValue(IsStartingProperty); }
      set { SetValue(IsStartingProperty, value); }
    }

    public bool IsInErrorState
    {
      get { return (bool)GetValue(IsInErrorStateProperty); }
      set { SetValue(IsInErrorStateProperty, value); }
    }

    public bool IsUserOperationUnavailable
    {
      get { return (bool)GetValue(IsUserOperationUnavailableProperty); }
      set { SetValue(IsUserOperationUnavailableProperty, value); }
    }

    public virtual double FrameRate
    {
      get
      {
        // Only a setting of 0 maps to 30. Any other value, for example 1, yields 60. Subclasses
        // may override this property.
        return (CommonSettings.Instance.RecordingVideoFrameRate == 0) ? 30 : 60;
      }
    }

    public bool IsPlayEnabled
    {
      get { return isPlayEnabled; }
      set
      {
        // The comparison makes sure WPF re-queries commands only on a real change.
        if (isPlayEnabled != value)
        {
          isPlayEnabled = value;
          // Makes WPF call CanExecute again on its commands, so buttons bound to play-related
          // commands refresh their enabled state.
          CommandManager.InvalidateRequerySuggested();
        }
      }
    }

    public RenderingTargetType RenderingTarget
    {
      get { return renderingTarget; }
    }

    /// <summary>
    /// Appended to the type name by ToString.
    /// </summary>
    protected string Name { get; set; }

    /// <summary>
    /// The virtual feature hooks below are no-ops or return null/false unless a subclass overrides
    /// them.
    /// </summary>
    public virtual void SetHardwareAcceleration(bool mode)
    {
    }

    public virtual void SetSplitScreen(bool isEnabled)
    {
    }

    public virtual void SetEnhancedResizeSharpness(double value)
    {
    }

    public virtual void CancelFrameStepping()
    {
    }

    public virtual ICollectionView PlayerVideoLanguages
    {
      get { return null; }
    }

    public virtual void OffsetSubtitle(int delayTime)
    {
    }

    public virtual bool HasExternalSubtitles()
    {
      return false;
    }

    public virtual ICollectionView PlayerSubtitles
    {
      get { return null;  }
    }

    public virtual bool IsRepeatActive { get; set; }

    /// <summary>
    /// Forwards a dependency-property change to the instance's RepeatModeChanged. Sources that are
    /// not a PlaybackController are ignored.
    /// </summary>
    private static void RepeatMode_Changed(DependencyObject source, DependencyPropertyChangedEventArgs e)
    {
      if (source != null)
      {
        var ctrl = source as PlaybackController;
        if (ctrl != null)
        {
          ctrl.RepeatModeChanged();
        }
      }
    }

    public virtual void RepeatModeChanged()
    {
    }

    public bool IsPlayableItem
    {
      // Requires playing, no error, and either a positive Duration or a positive Position. For
      // example, a source reporting a zero Duration but a Position of 5 s still counts as
      // playable.
      get { return IsPlaying && (Duration.TotalMilliseconds > 0 || Position.TotalMilliseconds > 0) && !IsInErrorState; }
    }

    public string AssociatedMixerName { get; protected set; }

    public virtual bool IsShuffleActive { get; set; }

    /// <summary>
    /// Every read builds a new GenericCommand. The callbacks ignore their parameter and read the
    /// controller's state at the moment they run.
    /// </summary>
    public virtual ICommand FirstFrameCommand
    {
      get
      {
        return new GenericCommand
        {
          CanExecuteCallback = (filter) => CanExecuteFirstFrame(),
          ExecuteCallback = (filter) => FirstFrame()
        };
      }
    }

    public virtual ICommand PreviousFrameCommand
    {
      get
      {
        return new GenericCommand
        {
          CanExecuteCallback = (filter) => CanExecutePreviousFrame(),
          ExecuteCallback = (filter) => PreviousFrame()
        };
      }
    }

    public virtual ICommand NextFrameCommand
    {
      get
      {
        return new GenericCommand
        {
          CanExecuteCallback = (filter) => CanExecuteNextFrame(),
          ExecuteCallback = (filter) => NextFrame()
        };
      }
    }

    public virtual ICommand LastFrameCommand
    {
      get
      {
        return new GenericCommand
        {
          CanExecuteCallback = (filter) => CanExecuteLastFrame(),
          ExecuteCallback = (filter) => LastFrame()
        };
      }
    }

    /// <summary>
    /// Not virtual, unlike the frame commands. The parameter named playbackFromBegin is ignored;
    /// plain Play is always called.
    /// </summary>
    public ICommand PlayCommand
    {
      get
      {
        return new GenericCommand
        {
          CanExecuteCallback = (playbackFromBegin) => CanExecutePlay(),
          ExecuteCallback = (playbackFromBegin) =>
          {
            Play();
            // Raised after Play returns, so listeners observe the state that Play produced.
            if (LastRequestedSpeedChanged != null)
              LastRequestedSpeedChanged(this, EventArgs.Empty);
          }
        };
      }
    }

    public virtual ICommand PauseCommand
    {
      get
      {
        return new GenericCommand
        {
          CanExecuteCallback = (filter) => CanExecutePause(),
          ExecuteCallback = (filter) => Pause()
        };
      }
    }

    /// <summary>
    /// Enabled if either playing or pausing is possible. The toggle's direction is decided entirely
    /// by PauseCommand's CanExecute.
    /// </summary>
    public ICommand PlayPauseCommand
    {
      get
      {
        return new GenericCommand
        {
          CanExecuteCallback = (filter) => PlayCommand.CanExecute(null) || PauseCommand.CanExecute(null),
          ExecuteCallback = (filter) =>
          {
            // Pause takes priority: when pausing is possible the toggle pauses, and otherwise it
            // plays. Each access to PauseCommand and PlayCommand here creates a fresh command
            // instance.
            if (PauseCommand.CanExecute(null))
              PauseCommand.Execute(null);
            else
              PlayCommand.Execute(null);
          }
        };
      }
    }

    public ICommand StopCommand
    {
      get
      {
        return new GenericCommand
        {
          CanExecuteCallback = (filter) => CanExecuteStop(),
          ExecuteCallback = (filter) => Stop()
        };
      }
    }

    /// <summary>
    /// Because of the Conditional attribute, calls to this method and the evaluation of their
    /// arguments are omitted in builds that do not define DEBUG.
    /// </summary>
    [Conditional("DEBUG")]
    private void WriteDebug(string s)
    {
    }

    /// <summary>
    /// Like PlayCommand, it raises LastRequestedSpeedChanged after the speed change is requested.
    /// </summary>
    public ICommand FastForwardCommand
    {
      get
      {
        return new GenericCommand
        {
          CanExecuteCallback = (filter) => CanFastForward(),
          ExecuteCallback = (filter) =>
          {
            FastForward();
            if (LastRequestedSpeedChanged != null)
              LastRequestedSpeedChanged(this, EventArgs.Empty);
          }
        };
      }
    }

    public ICommand FastBackwardCommand
    {
      get
      {
        return new GenericCommand
        {
          CanExecuteCallback = (filter) => CanFastBackward(),
          ExecuteCallback = (filter) =>
          {
            FastBackward();
            if (LastRequestedSpeedChanged != null)
              LastRequestedSpeedChanged(this, EventArgs.Empty);
          }
        };
      }
    }

    public ICommand PreviousCommand
    {
      get
      {
        return new GenericCommand
        {
          CanExecuteCallback = (filter) => CanExecutePrevious(),
          ExecuteCallback = (filter) => Previous()
        };
      }
    }

    public ICommand NextCommand
    {
      get
      {
        return new GenericCommand
        {
          CanExecuteCallback = (filter) => CanExecuteNext(),
          ExecuteCallback = (filter) => Next()
        };
      }
    }

    /// <summary>
    /// Enabled whenever the controller is not stopped. Every read and write goes through the
    /// subclass's abstract Position.
    /// </summary>
    public ICommand SkipBackCommand
    {
      get
      {
        return new GenericCommand
        {
          CanExecuteCallback = (filter) => !IsStopped,
          ExecuteCallback = (filter) =>
          {
            // we need to prevent the viewer from overshooting
            if (Position <= TimeSpan.FromSeconds(SkipBackTime))
            {
              // Example: at 7 s, 7 is not more than 10, so the position becomes 0 rather than -3
              // s.
              Position = TimeSpan.FromSeconds(0);
            }
            else
            {
              // Example: at 25 s the position becomes 15 s.
              Position = Position - TimeSpan.FromSeconds(SkipBackTime);
            }
          }
        };
      }
    }

    public ICommand SkipForwardCommand
    {
      get
      {
        return new GenericCommand
        {
          CanExecuteCallback = (filter) => !IsStopped,
          ExecuteCallback = (filter) =>
          {
            // we need to prevent the viewer from overshooting
            if (Position >= Duration - TimeSpan.FromSeconds(SkipForwardTime))
            {
              // Example: with a Duration of 100 s and a Position of 80 s, 80 is at least 70, so it
              // jumps to 100 rather than 110. If Duration is under 30 s, the threshold is negative
              // and every press jumps to the end.
              Position = Duration;
            }
            else
            {
              // Example: at 40 s with a Duration of 100 s, the position becomes 70 s.
              Position = Position + TimeSpan.FromSeconds(SkipForwardTime);
            }
          }
        };
      }
    }

    /// <summary>
    /// Stops and clears the timer before pausing, so the tick fires at most once per timer. Pause
    /// still runs if the field was already null.
    /// </summary>
    private void pauseTimer_Tick(object sender, EventArgs e)
    {
      if (pauseTimer != null)
      {
        pauseTimer.Stop();
        pauseTimer = null;
      }
      Pause();
    }

    public ICommand OpenRootMenuCommand
    {
      get
      {
        return new GenericCommand
        {
          CanExecuteCallback = (filter) => CanOpenRootMenu(),
          ExecuteCallback = (filter) => OpenRootMenu()
        };
      }
    }

    /// <summary>
    /// Subclasses implement seeking through the Position setter, which the skip commands use.
    /// </summary>
    public abstract TimeSpan Duration { get; }

    public abstract TimeSpan Position { get; set; }

    /// <summary>
    /// The speed and menu capability checks default to false, so their commands stay disabled
    /// unless overridden.
    /// </summary>
    public virtual bool CanFastForward()
    {
      return false;
    }

    public virtual void FastForward()
    {
    }

    public virtual bool CanFastBackward()
    {
      return false;
    }

    public virtual void FastBackward()
    {
    }

    public virtual bool CanSlowForward()
    {
      return false;
    }

    public virtual void StartSlowForward()
    {
    }

    public virtual void StopSlowForward()
    {
    }

    public virtual bool CanSlowBackward()
    {
      return false;
    }

    public virtual void StartSlowBackward()
    {
    }

    public virtual void StopSlowBackward()
    {
    }

    public virtual bool CanOpenRootMenu()
    {
      return false;
    }

    public virtual void OpenRootMenu()
    {
    }

    /// <summary>
    /// The frame-step checks also default to false, which disables the four frame commands.
    /// </summary>
    public virtual bool CanExecuteFirstFrame()
    {
      return false;
    }

    public virtual bool CanExecuteLastFrame()
    {
      return false;
    }

    public virtual bool CanExecutePreviousFrame()
    {
      return false;
    }

    public virtual bool CanExecuteNextFrame()
    {
      return false;
    }

    public virtual void FirstFrame()
    {
    }

    public virtual void LastFrame()
    {
    }

    public virtual void PreviousFrame()
    {
    }

    public virtual void NextFrame()
    {
    }

    /// <summary>
    /// Only a subclass can declare that it supports suspension.
    /// </summary>
    public bool CanSuspend { get; protected set; }

    protected abstract bool CanExecutePlay();

    protected abstract bool CanExecutePause();

    protected abstract bool CanExecuteStop();

    public abstract void Next();

    public abstract void Previous();

    public abstract void Play();

    protected abstract bool CanExecuteNext();

    protected abstract bool CanExecutePrevious();

    /// <summary>
    /// Returns a wait handle rather than void. StopCommand discards that handle.
    /// </summary>
    public abstract EventWaitHandle Stop();

    /// <summary>
    /// Plays the given item. PlayCommand uses the parameterless overload instead.
    /// </summary>
    public abstract void Play(IUIMediaItem item);

    public abstract void Pause();

    public abstract bool PauseForSeeking();


    public IUIMediaItem CurrentItem
    {
      get { return (IUIMediaItem)GetValue(CurrentItemProperty); }
      set { SetValue(CurrentItemProperty, value); }
    }

    /// <summary>
    /// Returns the cached field rather than reading CurrentItem.Thumbnail, so a thumbnail changed
    /// on the same item is not seen until CurrentItem changes.
    /// </summary>
    public ImageSource CurrentThumbnail => currentThumbnail;

    public virtual bool ShowMediaStatusViewIfActive
    {
      get { return true; }
    }

    public abstract void MoveRenderingSurfaceTo(Panel panel);

    public abstract bool CanSetVolume { get; }

    public abstract bool CanMute { get; }

    public abstract bool HasVolume { get; }

    public abstract bool HasIsMuted { get; }

    public abstract double Volume { get; }

    public abstract bool Mute { get; }

    /// <summary>
    /// Order matters: the override hook runs first and the static event second, so handlers of both
    /// still see the previous CurrentThumbnail.
    /// </summary>
    private static void CurrentItem_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      ((PlaybackController)sender).OnCurrentItemChanged((IUIMediaItem)e.OldValue, (IUIMediaItem)e.NewValue);

      if (CurrentItemChanged != null)
        CurrentItemChanged(sender, EventArgs.Empty);

      var plbkController = (PlaybackController)sender;
      // The pattern match both casts the new value and skips a null one before Thumbnail is read.
      if (e.NewValue is IUIMediaItem newItem)
        plbkController.currentThumbnail = newItem.Thumbnail;
      // CurrentThumbnail is a plain property, so bindings are notified here explicitly, whichever
      // branch was taken.
      plbkController.OnPropertyChanged(nameof(CurrentThumbnail));
    }

    /// <summary>
    /// These callbacks pass only the controller as sender. The old and new values from the
    /// dependency-property arguments are not forwarded.
    /// </summary>
    private static void IsStopped_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      if (IsStoppedChanged != null)
        IsStoppedChanged(sender, EventArgs.Empty);
    }

    private static void IsPlaying_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      if (IsPlayingChanged != null)
        IsPlayingChanged(sender, EventArgs.Empty);
    }

    private static void IsPaused_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      if (IsPausedChanged != null)
        IsPausedChanged(sender, EventArgs.Empty);
    }

    private static void IsStarting_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      if (IsStartingChanged != null)
        IsStartingChanged(sender, EventArgs.Empty);
    }

    private static void IsInErrorState_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      if (IsInErrorStateChanged != null)
        IsInErrorStateChanged(sender, EventArgs.Empty);
    }

    protected virtual void OnPositionChanged()
    {
    }

    protected virtual void OnDurationChanged()
    {
    }

    protected virtual void OnCurrentItemChanged(IUIMediaItem oldValue, IUIMediaItem newValue)
    {
    }

    protected virtual void OnItemStarting()
    {
    }

    protected virtual void OnItemStarted()
    {
    }

    /// <summary>
    /// An override that does not call the base stops ItemFinished from being raised. The handler is
    /// copied to a local so an unsubscribe between the check and the call cannot null it.
    /// </summary>
    protected virtual void OnItemFinished()
    {
      var handler = ItemFinished;
      if (handler != null)
        handler(this, EventArgs.Empty);
    }

    protected virtual void OnError()
    {
    }

    protected virtual void OnItemPaused()
    {
    }

    /// <summary>
    /// By default this simply calls Play and does not seek to zero first.
    /// </summary>
    public virtual void PlayFromBegin()
    {
      Play();
    }

    public virtual bool StartToSeeking()
    {
      return false;
    }

    public MediaPlayerState MediaPlayerState
    {
      get { return state; }
      // Assigns only on change and raises no notification; subclasses set it as playback
      // progresses.
      protected set
      {
        if (state != value)
        {
          state = value;
        }
      }
    }

    public virtual PowerManagementModes PowerManagementMode
    {
      get
      {
        // By default a controller requests every power-management mode.
        return PowerManagementModes.All;
      }
    }

    /// <summary>
    /// Lets subclasses raise StartPlayback; it does nothing when there are no subscribers.
    /// </summary>
    protected void ReportStartPlayback()
    {
      if (StartPlayback != null)
        StartPlayback(this, EventArgs.Empty);
    }

    public virtual bool IsMenuActive
    {
      get { return false; }
    }

    public virtual bool CanRotateVideo { get { return false; } }

    public virtual void RotateVideo(bool clockwise)
    {
    }

    public override string ToString()
    {
      // Example: a subclass named VideoController with Name "Main" gives "VideoController Main". A
      // null Name concatenates as an empty string.
      return GetType().Name + " " + Name;
    }

    ~PlaybackController()
    {
      // Calls the Dispose(bool) overload with false, the finalizer path of the dispose pattern.
      Dispose(false);
    }
  }

  /// <summary>
  /// Captures a controller's item, position, shuffle and repeat flags at construction. Position and
  /// the flags are value copies and do not follow later changes. Subclasses decide IsActive.
  /// </summary>
  internal abstract class PlaybackControllerState : IPlaybackControllerState
  {
    public PlaybackControllerState(PlaybackController controller)
    {
      // A null controller fails immediately, before any property is read.
      if (controller == null)
        throw new ArgumentNullException("controller");

      this.CurrentItem = controller.CurrentItem;
      // Reads the abstract Position, so the subclass's getter runs during construction.
      this.Position = controller.Position;
      this.IsShuffleActive = controller.IsShuffleActive;
      this.IsRepeatActive = controller.IsRepeatActive;
    }

    /// <summary>
    /// Leaves every captured value at its default, for subclasses that build a state without a
    /// controller.
    /// </summary>
    protected PlaybackControllerState()
    {
    }

    public IUIMediaItem CurrentItem { get; protected set; }

    public TimeSpan Position { get; private set; }

    public bool IsShuffleActive { get; private set; }

    public bool IsRepeatActive { get; private set; }

    public abstract bool IsActive { get; }

    public virtual bool IsDummy
    {
      get { return false; }
    }

    /// <summary>
    /// Assigned from outside after construction; the controller constructor does not copy
    /// MediaPlayerState into it.
    /// </summary>
    public MediaPlayerState State { get; set; }

    public bool ShallPlay
    {
      // Example: with IsActive true and State Paused this is true; with State Error or Unknown, or
      // IsActive false, it is false.
      get { return IsActive && State != MediaPlayerState.Unknown && State != MediaPlayerState.Error; }
    }
  }

  /// <summary>
  /// Only IsChecked raises PropertyChanged. Title, ToolTip and Command are plain auto-properties,
  /// so changes to them after binding are not announced.
  /// </summary>
  public sealed class PlayerSettingViewModel : INotifyPropertyChanged
  {
    private bool isChecked;

    public string Title { get; set; }
    public string ToolTip { get; set; }
    public GenericCommand Command { get; set; }

    public bool IsChecked
    {
      get { return isChecked; }
      set
      {
        // Assigning the same value raises no event.
        if (value != isChecked)
        {
          isChecked = value;
          ReportPropertyChanged("IsChecked");
        }
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;
    private void ReportPropertyChanged(string propertyName)
    {
      // The null check skips the call when nothing is subscribed.
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }
  }

  /// <summary>
  /// Pairs a task kind with its dispatcher operation. Both are fixed at construction because the
  /// setters are private.
  /// </summary>
  internal class DispatcherTask
  {
    internal DispatcherTask(TaskKind taskKind, DispatcherOperation operation)
    {
      TaskKind = taskKind;
      Operation = operation;
    }

    internal TaskKind TaskKind { get; private set; }
    internal DispatcherOperation Operation { get; private set; }
  }

  /// <summary>
  /// Carrier for player setup values. Every property is a settable auto-property starting at its
  /// type default (IntPtr.Zero, null, zero or false) until a sender fills it.
  /// </summary>
  public sealed class MediaPlayerSetupEventArgs : EventArgs
  {
    public IntPtr WindowHandle { get; set; }
    public object Source { get; set; }
    public string SourceType { get; set; }
    public TimeSpan StartPosition { get; set; }
    public bool IsPaused { get; set; }
    public string RenderingMode { get; set; }
    public int VideoLanguage { get; set; }
    public int SubtitleLanguage { get; set; }
    public string DynamicRangeControl { get; set; }
    public int CompressionLevel { get; set; }
    public AudioOutputMode AudioOutputMode { get; set; }
    public bool IsAudioPostProcessingDisabled { get; set; }
    public string VideoRenderer { get; set; }
    public bool HardwareAcceleration { get; set; }
    public string DeinterlacingMode { get; set; }
    public bool IgnoreNeeCallback { get; set; }
    public bool Mute { get; set; }
    public double Volume { get; set; }
    public string DefaultAudioTrackName { get; set; }
    public string DefaultSubtitleName { get; set; }
    public int VideoRotation { get; set; }
    public string Name { get; set; }
    public bool IsHighDefinitionUpscaleEnabled { get; set; }
    public bool IsFrameRateOptimizationEnabled { get; set; }
    public bool IsAutoColorEnabled { get; set; }
    public HDRMetaData HDRMetadata { get; set; }
    public bool IsPlaybackWithSuperResolution { get; set; }
  }

  /// <summary>
  /// All public constructors funnel into the private one, filling in String.Empty or Guid.Empty for
  /// whichever identifier is not given.
  /// </summary>
  public class PlaybackFailedEventArgs : EventArgs
  {
    public PlaybackError PlaybackError { get; private set; }
    public string FileName { get; private set; }
    public Guid ContentGuid { get; private set; }
    /// <summary>
    /// True for any non-empty file name, whether or not a GUID is also set.
    /// </summary>
    public bool RefersToSpecificFile => !String.IsNullOrEmpty(FileName);
    /// <summary>
    /// True only when there is no file name and ContentGuid is Guid.Empty. For example, the
    /// error-only constructor gives true, while a non-empty GUID or the file name "a.mp4" gives
    /// false. A null file name counts as no file name.
    /// </summary>
    public bool RefersToCurrentItem => String.IsNullOrEmpty(FileName) ? ContentGuid.Equals(Guid.Empty) : false;
    /// <summary>
    /// Five PlaybackStart codes count as start errors; every other code does not.
    /// </summary>
    public bool IsPlaybackStartError => PlaybackError == PlaybackError.PlaybackStartAccessDenied || PlaybackError == PlaybackError.PlaybackStartFileLocked || PlaybackError == PlaybackError.PlaybackStartFileCorrupt || PlaybackError == PlaybackError.PlaybackStartFileNotFound || PlaybackError == PlaybackError.PlaybackStartNoAudioDevice;

    public PlaybackFailedEventArgs(PlaybackError playbackError)
      : this(playbackError, String.Empty, Guid.Empty)
    {
    }

    public PlaybackFailedEventArgs(PlaybackError playbackError, string fileName)
      : this(playbackError, fileName, Guid.Empty)
    {
    }

    public PlaybackFailedEventArgs(PlaybackError playbackError, Guid contentId)
      : this(playbackError, String.Empty, contentId)
    {
    }

    /// <summary>
    /// Stores the values unchecked; a null fileName is kept as null.
    /// </summary>
    private PlaybackFailedEventArgs(PlaybackError playbackError, string fileName, Guid contentId)
    {
      FileName = fileName;
      ContentGuid = contentId;
      PlaybackError = playbackError;
    }
  }

  /// <summary>
  /// Provides the result of an export
  /// </summary>
  public class ExportEventArgs : EventArgs
  {
    /// <summary>
    /// Gets the result value of this export instance
    /// </summary>
    public int Result { get; private set; }
    /// <summary>
    /// Gets the associated message of the export
    /// </summary>
    public string Message { get; private set; }

    /// <summary>
    /// Initializes a new instance of the ExportEventArgs class
    /// </summary>
    public ExportEventArgs(int result, string message)
    {
      // The result code and message are stored as given and cannot be changed later.
      Result = result;
      Message = message;
    }
  }

  /// <summary>
  /// Reference-counted across the process. Each instance increments the static counter for every
  /// flag in its mode, and Dispose decrements the same counters, so overlapping instances combine.
  /// While a counter is above zero, the matching request stays in effect.
  /// </summary>
  public sealed class PowerManagement : IDisposable
  {
    /// <summary>
    /// Updated with Interlocked; WndProc and UpdateApplicationExecutionState read them with plain
    /// loads.
    /// </summary>
    private static int preventSystemSleepCounter;
    private static int preventScreenSleepCounter;
    private static int preventScreensaverCounter;
    private static int preventShutdownCounter;

    /// <summary>
    /// Remembers which counters this instance raised, so Dispose decrements exactly those.
    /// Resetting it to None makes a second Dispose decrement nothing.
    /// </summary>
    private PowerManagementModes activatedMode;

    public static event EventHandler<EventArgs> SystemSuspending;

    /// <summary>
    /// Captured when the type is initialized and refreshed by Window_Loaded. While it is null,
    /// execution-state updates and the initial hooking are skipped.
    /// </summary>
    private static Application application = Application.Current;

    static PowerManagement()
    {
      if (application != null)
      {
        // Windows already open are hooked later on the UI dispatcher rather than during type
        // initialization.
        application.Dispatcher.BeginInvoke(
          new Action(() =>
          {
            foreach (Window window in application.Windows)
              RegisterWindowHook(window);
          }));
      }
      // A class handler for every Window's Loaded event, so windows created later are hooked too.
      EventManager.RegisterClassHandler(typeof(Window), FrameworkElement.LoadedEvent, new RoutedEventHandler(Window_Loaded));
    }

    public PowerManagement(PowerManagementModes mode)
    {
      // Flags are tested independently, so one mode can raise several counters at once.
      if ((mode & PowerManagementModes.PreventScreensaver) != 0)
        Interlocked.Increment(ref preventScreensaverCounter);
      if ((mode & PowerManagementModes.PreventScreenSleep) != 0)
        Interlocked.Increment(ref preventScreenSleepCounter);
      if ((mode & PowerManagementModes.PreventShutdown) != 0)
        Interlocked.Increment(ref preventShutdownCounter);
      if ((mode & PowerManagementModes.PreventSystemSleep) != 0)
        Interlocked.Increment(ref preventSystemSleepCounter);
      // The execution state is recalculated from the new counter values before the mode is
      // recorded.
      UpdateApplicationExecutionState();
      activatedMode = mode;
    }

    public void Dispose()
    {
      if ((activatedMode & PowerManagementModes.PreventScreensaver) != 0)
        Interlocked.Decrement(ref preventScreensaverCounter);
      if ((activatedMode & PowerManagementModes.PreventScreenSleep) != 0)
        Interlocked.Decrement(ref preventScreenSleepCounter);
      if ((activatedMode & PowerManagementModes.PreventShutdown) != 0)
        Interlocked.Decrement(ref preventShutdownCounter);
      if ((activatedMode & PowerManagementModes.PreventSystemSleep) != 0)
        Interlocked.Decrement(ref preventSystemSleepCounter);
      UpdateApplicationExecutionState();
      activatedMode = PowerManagementModes.None;
    }

    private static void RegisterWindowHook(Visual window)
    {
      if (window == null)
        return;

      // A visual without an HwndSource gets no hook and returns silently.
      HwndSource source = PresentationSource.FromVisual(window) as HwndSource;
      if (source != null)
        source.AddHook(new HwndSourceHook(WndProc));
    }

    /// <summary>
    /// Returns zero in every case. Setting handled to true for a screen-saver or monitor-power
    /// system command stops default processing while the matching counter is above zero. A suspend
    /// broadcast only raises SystemSuspending and leaves handled unchanged.
    /// </summary>
    private static IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
      if (msg == NativeMethods.WM_SYSCOMMAND && wParam == (IntPtr)NativeMethods.SC_SCREENSAVE)
      {
        handled = preventScreensaverCounter > 0;
      }
      else if (msg == NativeMethods.WM_SYSCOMMAND && wParam == (IntPtr)NativeMethods.SC_MONITORPOWER)
      {
        handled = preventScreenSleepCounter > 0;
      }
      else if (msg == NativeMethods.WM_POWERBROADCAST && wParam == (IntPtr)NativeMethods.PBT_APMSUSPEND)
      {
        // Raised with a null sender, because the hook is static.
        if (SystemSuspending != null)
          SystemSuspending(null, new EventArgs());
      }
      return IntPtr.Zero;
    }

    /// <summary>
    /// Starts from ES_CONTINUOUS and adds flags. Example: an instance with PreventSystemSleep and
    /// PreventScreenSleep yields continuous plus system-required plus display-required. With both
    /// counters at zero only ES_CONTINUOUS is sent, which clears earlier requirements. The shutdown
    /// and screensaver counters play no part here.
    /// </summary>
    private static void UpdateApplicationExecutionState()
    {
      if (application != null)
      {
        NativeMethods.ExecutionState executionState = NativeMethods.ExecutionState.ES_CONTINUOUS;
        if (preventSystemSleepCounter > 0)
          executionState |= NativeMethods.ExecutionState.ES_SYSTEM_REQUIRED;
        if (preventScreenSleepCounter > 0)
          executionState |= NativeMethods.ExecutionState.ES_DISPLAY_REQUIRED;

        // setting the thread execution state must be run on the UI thread!
        application.Dispatcher.BeginInvoke(new Action(() =>
                              {
                                // The closure captures the value computed above, so later counter
                                // changes need their own call to take effect.
                                NativeMethods.SetThreadExecutionState(executionState);
                              }));
      }
    }

    /// <summary>
    /// Refreshes the cached application before hooking, in case it was null when the type was
    /// initialized.
    /// </summary>
    private static void Window_Loaded(object sender, RoutedEventArgs e)
    {
      application = Application.Current;
      RegisterWindowHook((Window)sender);
    }

    /// <summary>
    /// The only place the shutdown counter is exposed; the window hook does not act on it.
    /// </summary>
    public static bool IsShutdownBlocked
    {
      get { return preventShutdownCounter > 0; }
    }
  }

    /// <summary>
    /// Serializable project record. Version starts at "1.0" and both lists start empty rather than
    /// null.
    /// </summary>
    [System.Serializable]
    public class Project
    {
        private string version = "1.0";
        private List<MouseEventInfo> mouseEventInfo = new List<MouseEventInfo>();
        private List<DorleRex.Timeline.ViewModels.SerializableZoomItem> zoomItems = new List<DorleRex.Timeline.ViewModels.SerializableZoomItem>();
        public string ProjectName
        {
            get;
            set;
        }
        public string Version
        {
            get
            {
                return this.version;
            }
            set
            {
                // The comparison only guards the assignment and raises no notification, so this
                // behaves like a plain setter.
                if (this.version != value)
                {
                    this.version = value;
                }
            }
        }
        public bool IsTranslationStyleSameWithSubtitle { get; set; } = false;

        public List<MouseEventInfo> MouseEventInfo
        {
            get
            {
                return this.mouseEventInfo;
            }
            set
            {
                // Compares list references, not contents. A null assignment replaces the list, so
                // readers may then get null.
                if (this.mouseEventInfo != value)
                {
                    this.mouseEventInfo = value;
                }
            }
        }
        public List<DorleRex.Timeline.ViewModels.SerializableZoomItem> ZoomItems
        {
            get
            {
                return this.zoomItems;
            }
            set
            {
                if (this.zoomItems != value)
                {
                    this.zoomItems = value;
                }
            }
        }
        /// <summary>
        /// The timeline is kept as an opaque byte array; this class neither reads nor validates it.
        /// </summary>
        public byte[] Timeline
        {
            get;
            set;
        }
        public int AudioMixInfo
        {
            get;
            set;
        }
        public bool HasExtensionAudio { get; set; }
  }
}
