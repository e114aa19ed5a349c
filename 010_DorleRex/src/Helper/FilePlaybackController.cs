/*
 * Wraps a lazily created media player object and exposes its playback, seeking, frame stepping,
 * export, effect, subtitle and audio operations to the UI as a playback controller. The player is
 * built on first access to MediaPlayer or RenderingSurface, using the factory given to the
 * constructor or a default PlayerFactory. The controller then subscribes to the player's property,
 * failure, transcode, create and setup events. mediaPlayer_PropertyChanged translates player
 * changes into this controller's MediaPlayerState, derived flags and property notifications, some
 * of them posted to the dispatcher. An item requested while the player is busy waits in
 * pendingItem until the player reports a thread count change or a stop, and Dispose detaches the
 * events before disposing the player on a worker thread.
 */
using EllemexWebEngine;
using DorleRex;
using DorleRex.Playback;
using DorleRex.Resources;
using DorleRex.ViewModels;
using DorleRex.Timeline;
using DorleRex.Timeline.ViewModels;
using Ellemex.Library.Helper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace DorleRex.Helper
{
	public class FilePlaybackController : PlaybackController
	{
		private IPlayerFactory mediaPlayerFactory; // we allow it to be null, and when null a default is created.
		private IPlayer mediaPlayer;
		private RenderingSurface surface;
		private ICollectionView playerVideoLanguages;
		private ICollectionView playerSubtitles;
		/// <summary>
		/// Item requested through Play(IUIMediaItem) while IsPlayerBusy was true. Only the latest
		/// request is kept; the "ThreadCount" and stop-transition branches of
		/// mediaPlayer_PropertyChanged start it and clear it.
		/// </summary>
		private IUIMediaItem pendingItem;
		/// <summary>
		/// Bound to this object's "IsPaused" property so that a pause change also raises
		/// CanRotateVideo, whose getter depends on IsPaused.
		/// </summary>
		private PropertyBinding<bool> isPaused;
		/// <summary>
		/// Set right after Play(IUIMediaItem) hands an item to the player. It is cleared by the
		/// first of: a playback failure, an Error state, a Stop/Starting to Play transition, or a
		/// Play/Pause/Starting to Stop transition, and each clear calls TryCloseBusyDialog.
		/// </summary>
		private bool isInitializing;
		private string titleString;
		private bool beGoingToPaused;
		private bool isPlayVisible;
		private double _volume;
		private bool _isMuted;

		protected bool ToggleHDR { get; set; }

		public event EventHandler<PlaybackFailedEventArgs> PlaybackFailed;
		public event EventHandler<ExportEventArgs> TranscodeFinished;
		public event EventHandler<ExportEventArgs> CreateFinished;
		public event EventHandler<EventArgs> SetupFinished;

		protected TimeSpan repeatA = TimeSpan.Zero;
		protected TimeSpan repeatB = TimeSpan.Zero;
		private TimeSpan _lastPosition = TimeSpan.MinValue;
		/// <summary>
		/// Value the Position getter reports once while IsForceUpdatePosition is set, so a seek
		/// target can be shown before the player catches up. It is reset to zero on the next
		/// forwarded player Position change.
		/// </summary>
		private TimeSpan _seekPosition = TimeSpan.Zero;
		private bool canSeek = true;

		public FilePlaybackController()
		{
			// Only this constructor creates the isPaused binding; the other two leave it null, and
			// the null check in Dispose covers that case.
			isPaused = new PropertyBinding<bool>(this, "IsPaused");
			isPaused.ValueChanged += isPaused_ValueChanged;
		}

		private void MediaPlayer_SetupFinished(object sender, EventArgs e)
		{
			// Setup counts as finished only when loading was not canceled. The event is forwarded
			// with this controller as sender and null arguments.
			IsSetupFinished = !IsLoadingCanceled;
			if (SetupFinished != null)
			{
				SetupFinished.Invoke(this, null);
			}
		}

		private void isPaused_ValueChanged(object sender, PropertyChangedEventArgs<bool> e)
		{
			OnPropertyChanged("CanRotateVideo");
		}

		public FilePlaybackController(RenderingTargetType type) : base(type)
		{
		}

		/// <summary>
		/// A null factory is accepted here; InitializePlayer then creates a default PlayerFactory
		/// on first use.
		/// </summary>
		public FilePlaybackController(IPlayerFactory playerFactory, RenderingTargetType mode) : base(mode)
		{
			mediaPlayerFactory = playerFactory;
		}

		public bool IsSetupFinished { get; set; }

		public bool IsStartAsPause { get; set; }

		public TimeSpan StartPosition { get; set; }

		public override TimeSpan Duration
		{
			// This and the other pass-through properties read MediaPlayer, so reading any of them
			// creates and wires the player if it does not exist yet.
			get { return MediaPlayer.Duration; }
		}

		public string Resolution
		{
			// For a 1920 by 1080 stream this yields "1920 X 1080".
			get { return MediaPlayer.Width.ToString() + " X " + MediaPlayer.Height.ToString(); }
		}

		public int Width
		{
			get { return MediaPlayer.Width; }
		}

		public int Height
		{
			get { return MediaPlayer.Height; }
		}

		public string CurrentAudioCodec
		{
			get { return MediaPlayer.CurrentAudioCodec; }
		}

		public string CurrentVideoCodec
		{
			get { return MediaPlayer.CurrentVideoCodec; }
		}

		public double AudioBitRate
		{
			get { return MediaPlayer.AudioBitRate; }
		}

		public double AudioBitsPerSample
		{
			get { return MediaPlayer.AudioBitsPerSample; }
		}

		public double VideoBitRate
		{
			get { return MediaPlayer.VideoBitRate; }
		}

		public string FileSize
		{
			get
			{
				// A size of zero or less is shown as the localized unknown text instead of a
				// formatted size.
				if (MediaPlayer.FileSize > 0)
				{
					return FormatValueHelper.FormatFileSize((long)MediaPlayer.FileSize);
				}
				return StringLoader.LoadString("IDS_UNKNOWN");
			}
		}

		public string TitleString
		{
			get { return titleString; }
			set
			{
				if (titleString != value)
				{
					titleString = value;
					OnPropertyChanged("TitleString");
				}
			}
		}

		public bool IsVideoFile { get; set; }

		public bool IsEnableSubtitle { get; set; }

		public override TimeSpan Position
		{
			get
			{
				// One-shot override: the flag is cleared on read, so only the first read after a
				// forced seek returns _seekPosition. Later reads return the player's own position.
				if (IsForceUpdatePosition)
				{
					IsForceUpdatePosition = false;
					return _seekPosition;
				}
				return MediaPlayer.Position;
			}
			set
			{
				// Every assignment marks positions as worth forwarding, so the player's next
				// Position change is re-raised by mediaPlayer_PropertyChanged.
				IsUpdatePosition = true;
				beGoingToPaused = true;

				// Only values past the end are clamped; a negative value is passed to the player
				// unchanged.
				if (value > Duration)
				{
					value = Duration;
				}

				// A concrete Player is sought through its two-argument overload; any other IPlayer
				// uses the plain Seek.
				Player player = MediaPlayer as Player;
				if (player != null)
				{
					player.Seek(value, false);
				}
				else
				{
					MediaPlayer.Seek(value);
				}

				// Pairs with the getter: the target is cached and announced only when the caller
				// set IsForceUpdatePosition before assigning.
				if (IsForceUpdatePosition)
				{
					_seekPosition = value;
					OnPropertyChanged("Position");
				}
			}
		}

		public bool Canseek
		{
			get { return canSeek; }
			set
			{
				if (canSeek != value)
				{
					canSeek = value;
					OnPropertyChanged("Canseek");
				}
			}
		}

		public override double FrameRate
		{
			get { return MediaPlayer.FrameRate; }
		}

		public override bool IsRepeatActive
		{
			get { return MediaPlayer.IsRepeatActive; }
			set { MediaPlayer.IsRepeatActive = value; }
		}

		public double Speed
		{
			get { return MediaPlayer.Speed; }
		}

		public int AudioStreamNum
		{
			get { return MediaPlayer.AudioStreamNum; }
		}

		public long TotalFrameCount
		{
			// Duration is turned into 100 ns ticks (10,000,000 per second) before RefTime converts
			// it to frames. For example, 10 s becomes 100,000,000 ticks and is passed with the
			// current FrameRate.
			get { return RefTime.DurationToFrameCount((long)(Duration.TotalSeconds * 10000000), FrameRate); }
		}

		protected RenderingSurface RenderingSurface
		{
			get
			{
				// Accessing the surface triggers player creation. It stays null when the factory
				// returns something other than a Player, because only that type gets a surface.
				if (surface == null)
				{
					InitializePlayer();
				}
				return surface;
			}
		}

		public double RatioValue
		{
			get
			{
				int width = MediaPlayer.Width;
				int height = MediaPlayer.Height;
				// For example, 1920 by 1080 gives about 1.778. A zero height does not throw,
				// because double division yields infinity or NaN.
				return width * 1d / height;
			}
		}

		public IPlayer MediaPlayer
		{
			get
			{
				// The first access creates the player and subscribes to its events; later accesses
				// return the same instance.
				if (mediaPlayer == null)
				{
					InitializePlayer();
				}
				return mediaPlayer;
			}
		}

		/// <summary>
		/// Set by play, seek and frame-step calls. While true, player Position changes are
		/// forwarded as this controller's Position notifications.
		/// </summary>
		public bool IsUpdatePosition { get; set; }

		public bool IsForceUpdatePosition { get; set; }

		public void IsTriming(bool isTriming)
		{
			MediaPlayer.IsTriming(isTriming);
		}

		public void Export(string file, ExportSetting exportSetting)
		{
			MediaPlayer.Export(file, exportSetting);
		}

		public VideoProfileInfo GetVideoProfileInfo(bool isAvcEncoder)
		{
			return MediaPlayer.GetVideoProfileInfo(isAvcEncoder);
		}

		public AudioProfileInfo GetAudioProfileInfo()
		{
			return MediaPlayer.GetAudioProfileInfo();
		}

		public double GetProgressPercentage()
		{
			return MediaPlayer.GetProgressPercentage();
		}

		public void CancelExpot()
		{
			MediaPlayer.CancelExpot();
		}

		public void AddEffectItem(VisualItem visualItem)
		{
			MediaPlayer.AddEffectItem(visualItem);
		}

		public void AddEffectItems(List<VisualItem> visualItems)
		{
			MediaPlayer.AddEffectItems(visualItems);
		}

		public void UpdateEffect(List<VisualItem> visualItem, List<EffectProperty> properties)
		{
			MediaPlayer.UpdateEffect(visualItem, properties);
		}

		public void RemoveEffectTrack(EffectType effectType)
		{
			MediaPlayer.RemoveEffectTrack(effectType);
		}

		public void DeleteEffectItem(VisualItem visualItem)
		{
			MediaPlayer.DeleteEffectItem(visualItem);
		}

		public void ChangeEffectItemPosition(VisualItem visualItem)
		{
			MediaPlayer.ChangeEffectItemPosition(visualItem);
		}

		public IntPtr GetCharacterLayout(SubtitleItem subtitleItem, out int datasize, out int count)
		{
			return MediaPlayer.GetCharacterLayout(subtitleItem, out datasize, out count);
		}

		public void ShowSubtitleEffectTrack(bool isSubtitleShow, bool isTranslateShow)
		{
			MediaPlayer.ShowSubtitleEffectTrack(isSubtitleShow, isTranslateShow);
		}

		public void AddMouseEffect(uint cursorStyle, int cursorScale, uint animationStyle)
		{
			MediaPlayer.AddMouseEffect(cursorStyle, cursorScale, animationStyle);
		}

		public void SetMouseRecordData(byte[] mouseRecordData)
		{
			MediaPlayer.SetMouseRecordData(mouseRecordData);
		}

		public void ShowMouseEffectTrack(bool isShow)
		{
			MediaPlayer.ShowMouseEffectTrack(isShow);
		}

		public void SetSystemVolume(int volume)
		{
			MediaPlayer.SetSystemVolume(volume);
		}

		public void SetMicrophoneVolume(int volume)
		{
			MediaPlayer.SetMicrophoneVolume(volume);
		}

		public void SetExtensionAudioTrackVolume(int volume)
		{
			MediaPlayer.SetExtensionAudioTrackVolume(volume);
		}

		public void ReadAudioLevel(out float left, out float right)
		{
			MediaPlayer.ReadAudioLevel(out left, out right);
		}

		public BitmapSource GetVideoSample(long position)
		{
			return MediaPlayer.GetVideoSample(position);
		}

		public byte[] SaveTimeline()
		{
			return MediaPlayer.Save();
		}

		public string GetUsedVideoPath(byte[] timelineData)
		{
			// Static call on Player, so it works without creating this controller's player.
			return Player.GetUsedVideoPath(timelineData);
		}

		public bool LoadProject(byte[] timelineData, string newPath)
		{
			return MediaPlayer.Load(timelineData, newPath);
		}

		private void InitializePlayerFactory()
		{
			mediaPlayerFactory = new PlayerFactory();
		}

		private void InitializePlayer()
		{
			// Returns at once if a player exists, so repeated lazy accesses create only one player
			// and subscribe only once.
			if (mediaPlayer != null)
			{
				return;
			}
			if (mediaPlayerFactory == null)
			{
				InitializePlayerFactory();
			}
			// All five handlers are attached before the field is assigned, so the player is fully
			// wired when MediaPlayer first returns it.
			IPlayer player = mediaPlayerFactory.CreatePlayer(RenderingTarget);
			player.PropertyChanged += mediaPlayer_PropertyChanged;
			player.PlaybackFailed += mediaPlayer_PlaybackFailed;
			player.TranscodeFinished += Player_TranscodeFinished;
			player.CreateFinished += Player_CreateFinished;
			player.SetupFinished += MediaPlayer_SetupFinished;
			mediaPlayer = player;
			// MediaPlayer now returns the field just assigned, so this check does not re-enter
			// InitializePlayer.
			if (surface == null && MediaPlayer is Player)
			{
				surface = new RenderingSurface(MediaPlayer as Player);
			}
		}

		public override bool CanFastBackward()
		{
			// True when not stopped and either some negative speed exists, or the last requested
			// speed is above 1 and a lower speed is available. For example, with speeds {0.5, 1,
			// 2, 4} and 2 requested, the decrement list is {1, 0.5}, so the result is true.
			return !IsStopped && (HasFastBackwardSpeeds || MediaPlayer.LastRequestedSpeed > 1d && AvailableSpeedsForDecrement.Any());
		}

		protected bool HasFastBackwardSpeeds
		{
			get
			{
				if (AvailableSpeeds != null)
				{
					// Any negative entry counts as a rewind speed.
					return AvailableSpeeds.Where(speed => speed < 0d).Any();
				}
				return false;
			}
		}

		protected bool HasFastForwardSpeeds
		{
			get
			{
				if (AvailableSpeeds != null)
				{
					// Any entry above normal speed counts as a fast-forward speed.
					return AvailableSpeeds.Where(speed => speed > 1d).Any();
				}
				return false;
			}
		}

		protected IEnumerable<double> AvailableSpeeds
		{
			get { return MediaPlayer.AvailableSpeeds; }
		}

		protected IEnumerable<double> AvailableSpeedsForIncrement
		{
			get
			{
				if (AvailableSpeeds != null)
				{
					// SkipWhile stops at the first entry above the last requested speed, so the
					// result is correct for an ascending list. For example, {-2, -1, 1, 2} with -1
					// requested yields {1, 2}.
					return AvailableSpeeds.SkipWhile(availableSpeed => availableSpeed <= MediaPlayer.LastRequestedSpeed);
				}
				// A player without a speed list yields an empty sequence, so Any() in the callers
				// is false.
				return new double[0];
			}
		}

		protected IEnumerable<double> AvailableSpeedsForDecrement
		{
			get
			{
				if (AvailableSpeeds != null)
				{
					// The list is walked from the end, so with an ascending list this yields the
					// speeds below the current one, nearest first. For example, {0.5, 1, 2, 4}
					// with 2 requested yields {1, 0.5}.
					return AvailableSpeeds.Reverse().SkipWhile(availableSpeed => availableSpeed >= MediaPlayer.LastRequestedSpeed);
				}
				return new double[0];
			}
		}

		public override bool CanFastForward()
		{
			// Mirror of CanFastBackward: either a speed above 1 exists, or the player is currently
			// rewinding and a higher speed is available.
			return !IsStopped && (HasFastForwardSpeeds || MediaPlayer.LastRequestedSpeed < 0d && AvailableSpeedsForIncrement.Any());
		}

		public override void CancelFrameStepping()
		{
			MediaPlayer.CancelFrameStepping();
		}

		/// <summary>
		/// Hook for subclasses, run after the current item's error state is set and before
		/// PlaybackFailed subscribers are called.
		/// </summary>
		protected virtual void OnPlaybackFailedPrePropagate(PlaybackFailedEventArgs playbackErrorEvent)
		{
		}

		/// <summary>
		/// Hook for subclasses, run after all PlaybackFailed subscribers have returned.
		/// </summary>
		protected virtual void OnPlaybackFailedPostPropagate(PlaybackFailedEventArgs playbackErrorEvent)
		{
		}

		public static ErrorState PlaybackErrorToErrorState(PlaybackError playbackError)
		{
			// Start-time and running variants of the same problem map to one state. Any error not
			// listed here stays NoError.
			ErrorState errorState = ErrorState.NoError;
			switch (playbackError)
			{
				case PlaybackError.PlaybackStartAccessDenied:
					errorState = ErrorState.AccessDenied;
					break;
				case PlaybackError.PlaybackStartFileNotFound:
				case PlaybackError.PlaybackRunningFileNotFound:
					errorState = ErrorState.FileNotFound;
					break;
				case PlaybackError.PlaybackStartFileCorrupt:
				case PlaybackError.PlaybackRunningFileCorrupt:
					errorState = ErrorState.FileCorrupt;
					break;
				case PlaybackError.PlaybackStartFileLocked:
					errorState = ErrorState.FileLocked;
					break;
			}
			return errorState;
		}

		private void mediaPlayer_PlaybackFailed(object sender, PlaybackFailedEventArgs e)
		{
			// The busy state is ended before the null check, so even a failure without arguments
			// ends initialization.
			if (isInitializing)
			{
				isInitializing = false;
				TryCloseBusyDialog();
			}

			if (e == null)
			{
				return;
			}

			ErrorState errorState = PlaybackErrorToErrorState(e.PlaybackError);

			// Only errors that refer to the current item change an item's state; a missing current
			// item is traced rather than thrown.
			if (e.RefersToCurrentItem && CurrentItem == null)
			{
				Trace.TraceWarning("current item is null, cannot set error state!");
			}
			else if (e.RefersToCurrentItem)
			{
				CurrentItem.SetErrorState(errorState);
			}

			OnPlaybackFailedPrePropagate(e);
			if (PlaybackFailed != null)
			{
				// The player is passed on as sender, unlike the create and transcode events, which
				// use this controller.
				PlaybackFailed.Invoke(sender, e);
			}

			OnPlaybackFailedPostPropagate(e);
		}

		private void Player_CreateFinished(object sender, ExportEventArgs e)
		{
			if (CreateFinished != null)
			{
				// Re-raised with this controller as sender, keeping the player's arguments.
				CreateFinished.Invoke(this, e);
			}
		}

		private void Player_TranscodeFinished(object sender, ExportEventArgs e)
		{
			if (TranscodeFinished != null)
			{
				// Re-raised with this controller as sender, keeping the player's arguments.
				TranscodeFinished.Invoke(this, e);
			}
		}

		public override ICollectionView PlayerVideoLanguages
		{
			get
			{
				if (playerVideoLanguages == null)
				{
					// The default view is built once from the player's collection and reused on
					// every later read.
					playerVideoLanguages = CollectionViewSource.GetDefaultView(MediaPlayer.VideoLanguages);
				}

				return playerVideoLanguages;
			}
		}

		public override ICollectionView PlayerSubtitles
		{
			get
			{
				if (playerSubtitles == null)
				{
					// Same caching as PlayerVideoLanguages, applied to the subtitle collection.
					playerSubtitles = CollectionViewSource.GetDefaultView(MediaPlayer.Subtitles);
				}

				return playerSubtitles;
			}
		}

		protected RenderingSurface Surface
		{
			get { return this.RenderingSurface; }
		}

		protected bool IsTerminated { get; private set; }

		private void mediaPlayer_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (MediaPlayer == null)
			{
				MediaPlayerState = MediaPlayerState.Stop;
				CommandManager.InvalidateRequerySuggested();
				return;
			}

			// A thread count change is treated as the moment a queued item may start, but only
			// once the player no longer reports itself busy.
			if (e.PropertyName == "ThreadCount")
			{
				if (mediaPlayer != null && pendingItem != null && !IsPlayerBusy)
				{
					// The field is cleared before Play so that Play cannot find and restart the
					// same item.
					IUIMediaItem item = pendingItem;
					pendingItem = null;
					Play(item);
				}
			}
			else if (e.PropertyName == "State")
			{
				// oldState is the state recorded by the previous UpdatePlayerState call, which
				// assigns it synchronously for this comparison.
				MediaPlayerState oldState = MediaPlayerState;
				MediaPlayerState newState = oldState;
				IsTerminated = false;

				// Terminate is reported as Stop, with IsTerminated set, so the transition rules
				// below treat it as an ordinary stop.
				if (MediaPlayer.State == MediaPlayerState.Terminate)
				{
					IsTerminated = true;
					newState = MediaPlayerState.Stop;
				}
				else
				{
					newState = MediaPlayer.State;
				}

				if (newState == MediaPlayerState.Error)
				{
					if (isInitializing)
					{
						isInitializing = false;
						TryCloseBusyDialog();
					}
					OnError();
				}
				else if (newState == MediaPlayerState.Starting)
				{
					OnItemStarting();
				}
				else
				{
					// Entering Play from Stop or Starting means the item has begun. The early
					// return keeps the shared UpdatePlayerState call at the end from running a
					// second time.
					if ((oldState == MediaPlayerState.Stop || oldState == MediaPlayerState.Starting) && newState == MediaPlayerState.Play)
					{
						if (isInitializing)
						{
							isInitializing = false;
							TryCloseBusyDialog();
						}
						OnItemStarted();
						UpdatePlayerState(newState);
						return;
					}
					// On a stop, a queued item takes precedence over finish handling: it is
					// started and OnItemFinished is not called.
					if ((oldState == MediaPlayerState.Play || oldState == MediaPlayerState.Pause || oldState == MediaPlayerState.Starting) && newState == MediaPlayerState.Stop)
					{
						if (isInitializing)
						{
							isInitializing = false;
							TryCloseBusyDialog();
						}
						UpdatePlayerState(newState);
						if (pendingItem != null)
						{
							IUIMediaItem item = pendingItem;
							pendingItem = null;
							Play(item);
							return;
						}
						OnItemFinished();
						return;
					}
					// OnItemPaused fires only on entering Pause, not on repeated Pause reports.
					if (oldState != MediaPlayerState.Pause && newState == MediaPlayerState.Pause)
					{
						OnItemPaused();
					}
				}
				UpdatePlayerState(newState);
			}
			else if (e.PropertyName == "Position")
			{
				// Player position changes reach the UI only after a play, seek or frame-step call
				// has set IsUpdatePosition. Forwarding also discards any forced seek value.
				if (IsUpdatePosition)
				{
					_seekPosition = TimeSpan.Zero;
					OnPositionChanged();
					OnPropertyChanged(e.PropertyName);

					MainWindow mw = Application.Current.MainWindow as MainWindow;
					// A running timeline drag is ended once the player reports the new position.
					if (mw != null && mw.TimelineViewModel != null && mw.TimelineViewModel.IsDragging)
					{
						mw.TimelineViewModel.IsDragging = false;
					}
				}
			}
			else if (e.PropertyName == "Duration")
			{
				// The new duration is copied onto the current item. The cast throws
				// InvalidCastException if the item is another IUIMediaItem type.
				if (CurrentItem != null)
				{
					((GenericMediaItem)CurrentItem).Duration = Duration;
					OnDurationChanged();
					OnPropertyChanged(e.PropertyName);
					OnPropertyChanged("TotalFrameCount");
				}
			}
			else if (e.PropertyName == "FrameRate")
			{
				OnPropertyChanged("FrameRate");
			}
			else if (e.PropertyName == "Speed")
			{
				// Posted asynchronously to the UI thread, so the Speed notification arrives after
				// this handler returns.
				this.Dispatcher.BeginInvoke(new Action(() =>
				{
					OnPropertyChanged("Speed");
				}));
			}
			else if (e.PropertyName == "IsVideoRotated")
			{
				OnPropertyChanged(e.PropertyName);
			}
			else if (e.PropertyName == "FileSize")
			{
				OnPropertyChanged("FileSize");
			}
			else if (e.PropertyName == "Width" || e.PropertyName == "Height")
			{
				OnPropertyChanged("Resolution");
				OnPropertyChanged("RatioValue");
			}
			else if (e.PropertyName == "CurrentAudioCodec")
			{
				OnPropertyChanged("CurrentAudioCodec");
			}
			else if (e.PropertyName == "CurrentVideoCodec")
			{
				OnPropertyChanged("CurrentVideoCodec");
			}
			else if (e.PropertyName == "AudioChannel")
			{
				OnPropertyChanged("AudioChannel");
			}
			else if (e.PropertyName == "AudioBitRate")
			{
				OnPropertyChanged("AudioBitRate");
			}
			else if (e.PropertyName == "VideoStreamNum")
			{
				MediaKind mediaKind = MediaKind.Video;
				// A player reporting no video streams is treated as audio, which turns off the
				// video and subtitle flags through ResetMediaKind.
				if (MediaPlayer.VideoStreamNum > 0)
				{
					mediaKind = MediaKind.Video;
				}
				else
				{
					mediaKind = MediaKind.Music;
				}
				ResetMediaKind(mediaKind);
			}
		}

		private void UpdatePlayerState(MediaPlayerState newState)
		{
			// The state is stored at once, but the derived flags are set later on the dispatcher
			// from whatever MediaPlayerState holds then. For example, Pause gives IsPlaying and
			// IsPaused both true, and Error gives IsPlaying false and IsInErrorState true.
			MediaPlayerState = newState;
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				OnPropertyChanged("MediaPlayerState");
				IsStopped = MediaPlayerState == MediaPlayerState.Stop;
				IsPlaying = MediaPlayerState != MediaPlayerState.Stop && !(MediaPlayerState == MediaPlayerState.Error);
				IsPaused = MediaPlayerState == MediaPlayerState.Pause;
				IsStarting = MediaPlayerState == MediaPlayerState.Starting;
				IsInErrorState = MediaPlayerState == MediaPlayerState.Error;
				CommandManager.InvalidateRequerySuggested();
			}));
		}

		public override void OffsetSubtitle(int delayTime)
		{
			MediaPlayer.OffsetSubtitle(delayTime);
		}

		public override bool HasExternalSubtitles()
		{
			return MediaPlayer.HasExternalSubtitles();
		}

		public override void SetHardwareAcceleration(bool mode)
		{
			MediaPlayer.SetHardwareAcceleration(mode);
		}

		// Overwrites
		public override EventWaitHandle Stop()
		{
			// Without a player, Trace.Fail reports the problem and no wait handle is returned.
			if (MediaPlayer == null)
			{
				Trace.Fail("Internal media player was null");
				return null;
			}

			// The state is set to Stop before the player is asked to stop, so command checks
			// re-evaluated now already see a stopped controller.
			MediaPlayerState = MediaPlayerState.Stop;
			CommandManager.InvalidateRequerySuggested();

			// The player's handle is returned unchanged so callers can wait for the stop to
			// complete.
			EventWaitHandle handle = MediaPlayer.Stop();
			OnPropertyChanged("Position");
			OnPropertyChanged("Duration");

			IsEnableSubtitle = false;
			OnPropertyChanged("IsEnableSubtitle");

			TryCloseBusyDialog();

			return handle;
		}

		public override void Play()
		{
			IsUpdatePosition = true;
			if (MediaPlayer == null)
			{
				return;
			}

			try
			{
				// While trimming or adding a visual item, playback starts from the timeline's
				// current frame. The frame is converted to ticks and sought, and the calling
				// thread then sleeps 200 ms before playing.
				TimelineViewModel tlvm = (Application.Current.MainWindow as MainWindow).TimelineViewModel;
				if (tlvm.IsTrimming || tlvm.IsAddingVisualItem)
				{
					TimeSpan ts = TimeSpan.FromTicks(RefTime.FrameCountToDuration(tlvm.CurrentTime, FrameRate));
					MediaPlayer.Seek(ts);
					IsUpdatePosition = true;
					Thread.Sleep(200);
				}
				MediaPlayer.Play();
			}
			catch (Exception ex)
			{
				// Any failure, including a main window that is not a MainWindow, is logged and
				// swallowed, so Play never throws.
				MHStackTrace.Instance.Trace(ex);
			}
		}

		public bool CanPlay()
		{
			return CanExecutePlay();
		}

		public bool CanPause()
		{
			return CanExecutePause();
		}

		public EventArgs LastError
		{
			get
			{
				EventArgs ret = null;
				IPlayer player = MediaPlayer;
				if (player != null)
				{
					ret = player.LastError;
				}
				return ret;
			}
		}

		public void GetMeidaInfo(string filePath, ref PlaybackError errorCode)
		{
			Player.GetMeidaInfo(filePath, ref errorCode);
		}

		/// <summary>
		/// Static flag on Player, shared by all controllers. SetupFinished reads it to decide
		/// IsSetupFinished.
		/// </summary>
		public bool IsLoadingCanceled
		{
			get { return Player.IsLoadingCanceled; }
			set { Player.IsLoadingCanceled = value; }
		}

		public override void PlayFromBegin()
		{
			// Play creates the player if needed, so the field is set before the seek to zero runs.
			Play();
			mediaPlayer.Seek(TimeSpan.Zero);
		}

		public override void Play(IUIMediaItem item)
		{
			IsUpdatePosition = true;
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			// Only video items set the video and subtitle flags here; other kinds keep the earlier
			// values until ResetMediaKind changes them.
			if (item.MediaKind == MediaKind.Video)
			{
				IsVideoFile = true;
				IsEnableSubtitle = true;
			}
			OnPropertyChanged("IsVideoFile");
			OnPropertyChanged("IsEnableSubtitle");

			// A busy player gets the item queued instead; a later request replaces an earlier
			// queued one.
			if (IsPlayerBusy)
			{
				pendingItem = item;
				return;
			}

			// reset error state.
			item.SetErrorState(ErrorState.NoError);

			bool avSyncAudioLead = false;
			bool autoScalingSubtitle = false;
			bool isUseExternalSubtitle = false;
			// The sync, subtitle scaling and external subtitle options are always off, and default
			// HDR metadata is passed.
			MediaPlayer.Play(item.Uri,
							StartPosition,
							IsStartAsPause,
							item.PostProcessingRotation,
							avSyncAudioLead,
							autoScalingSubtitle,
							isUseExternalSubtitle,
							new NeMF.HDRMetaData(),
							false, false);
			isInitializing = true;

			// The start position and start-paused flag apply to one Play call only and are reset
			// afterward.
			IsStartAsPause = false;
			StartPosition = TimeSpan.Zero;
		}

		public override void Pause()
		{
			MediaPlayer.Pause();
		}

		public override bool PauseForSeeking()
		{
			// Returns whether it actually paused, so the caller knows whether playback must resume
			// after the seek.
			if (MediaPlayerState == MediaPlayerState.Play && MediaPlayer.CanPauseForSeeking)
			{
				MediaPlayer.Pause();
				return true;
			}
			return false;
		}

		public override void MoveRenderingSurfaceTo(Panel panel)
		{
			if (this.RenderingSurface != null)
			{
				this.RenderingSurface.MoveTo(panel);
			}
		}

		protected override bool CanExecutePlay()
		{
			MainWindow mw = Application.Current.MainWindow as MainWindow;
			// Play is offered only for a loaded item with positive duration, while paused,
			// starting, or at a non-normal speed, and never while subtitles are being processed.
			// At normal speed in Play state it is false.
			if (Duration.Ticks > 0L && IsPlayEnabled)
			{
				if (MediaPlayerState == MediaPlayerState.Pause || MediaPlayer.Speed != 1d || MediaPlayerState == MediaPlayerState.Starting)
				{
					return mw != null && !mw.SubtitleViewModel.IsSubtitleInprogress;
				}
			}
			return false;
		}

		public bool IsPlayerBusy
		{
			get { return MediaPlayer.IsBusy; }
		}

		public bool IsPlayVisible
		{
			get { return isPlayVisible; }
			set
			{
				if (value != isPlayVisible)
				{
					isPlayVisible = value;
					OnPropertyChanged("IsPlayVisible");
				}
			}
		}

		protected override bool CanExecutePause()
		{
			// Pause is possible only while playing at normal speed. The Play button is made
			// visible exactly when pause is not possible, so this check also drives that button.
			bool ret = Duration.Ticks > 0L && MediaPlayerState == MediaPlayerState.Play && MediaPlayer.Speed == 1d;
			IsPlayVisible = !ret;
			return ret;
		}

		protected override bool CanExecuteStop()
		{
			// Any state other than Stop, including Error, allows Stop.
			return MediaPlayerState != MediaPlayerState.Stop;
		}

		protected override bool CanExecuteNext()
		{
			return false;
		}

		protected override bool CanExecutePrevious()
		{
			return false;
		}

		public override void Next()
		{
		}

		public override void Previous()
		{
		}

		public override bool CanExecuteFirstFrame()
		{
			// This and the other three frame commands are enabled whenever play or pause is.
			return CanPlay() || CanPause();
		}

		public override bool CanExecuteLastFrame()
		{
			return CanPlay() || CanPause();
		}

		public override bool CanExecutePreviousFrame()
		{
			return CanPlay() || CanPause();
		}

		public override bool CanExecuteNextFrame()
		{
			return CanPlay() || CanPause();
		}

		public override void FirstFrame()
		{
			IsUpdatePosition = true;
			// This and the other frame steps pause first if playing, so the player shows a still
			// frame.
			if (MediaPlayer.State == MediaPlayerState.Play)
			{
				Pause();
			}
			// Frame 0 is converted to ticks via RefTime before seeking.
			mediaPlayer.Seek(TimeSpan.FromTicks(RefTime.FrameCountToDuration(0L, FrameRate)));
		}

		public override void LastFrame()
		{
			IsUpdatePosition = true;
			if (MediaPlayer.State == MediaPlayerState.Play)
			{
				Pause();
			}
			// Seeks to the position of frame number TotalFrameCount.
			mediaPlayer.Seek(TimeSpan.FromTicks(RefTime.FrameCountToDuration(TotalFrameCount, FrameRate)));
		}

		public override void PreviousFrame()
		{
			IsUpdatePosition = true;
			if (MediaPlayer.State == MediaPlayerState.Play)
			{
				Pause();
			}
			TimelineViewModel tlvm = (Application.Current.MainWindow as MainWindow).TimelineViewModel;
			if (tlvm != null)
			{
				// The timeline's current frame is round-tripped through ticks to a frame count in
				// the player's frame rate. For example, frame 10 seeks to frame 9, and frame 0
				// does not seek at all.
				TimeSpan ts = TimeSpan.FromTicks(RefTime.FrameCountToDuration(tlvm.CurrentTime, FrameRate));
				long frameCount = RefTime.DurationToFrameCount((long)(ts.TotalSeconds * 10000000), FrameRate);
				if (frameCount - 1L >= 0L)
				{
					mediaPlayer.Seek(TimeSpan.FromTicks(RefTime.FrameCountToDuration(frameCount - 1L, FrameRate)));
				}
			}
		}

		public override void NextFrame()
		{
			IsUpdatePosition = true;
			if (MediaPlayer.State == MediaPlayerState.Play)
			{
				Pause();
			}
			TimelineViewModel tlvm = (Application.Current.MainWindow as MainWindow).TimelineViewModel;
			if (tlvm != null)
			{
				TimeSpan ts = TimeSpan.FromTicks(RefTime.FrameCountToDuration(tlvm.CurrentTime, FrameRate));
				long frameCount = RefTime.DurationToFrameCount((long)(ts.TotalSeconds * 10000000), FrameRate);
				// The step is skipped when it would pass TotalFrameCount; for example, at the last
				// frame nothing happens.
				if (frameCount + 1L <= TotalFrameCount)
				{
					mediaPlayer.Seek(TimeSpan.FromTicks(RefTime.FrameCountToDuration(frameCount + 1L, FrameRate)));
				}
			}
		}

		public override bool CanRotateVideo
		{
			// Rotation is unavailable without a player and while paused; isPaused_ValueChanged
			// keeps this notification current.
			get { return mediaPlayer != null && mediaPlayer.CanRotateVideo && !IsPaused; }
		}

		public bool IsVideoRotated
		{
			get { return mediaPlayer != null && mediaPlayer.IsVideoRotated; }
		}

		public override void RotateVideo(bool clockwise)
		{
			IUIMediaItem currentItem = CurrentItem;
			if (currentItem != null)
			{
				// Clockwise cycles 0, 90, 180, 270, 0 and counter-clockwise runs the other way.
				// Any other stored angle is left unchanged, but the player is still rotated below.
				if (clockwise)
				{
					if (currentItem.PostProcessingRotation == 0) currentItem.SetPostProcessingRotation(90);
					else if (currentItem.PostProcessingRotation == 90) currentItem.SetPostProcessingRotation(180);
					else if (currentItem.PostProcessingRotation == 180) currentItem.SetPostProcessingRotation(270);
					else if (currentItem.PostProcessingRotation == 270) currentItem.SetPostProcessingRotation(0);
				}
				else
				{
					if (currentItem.PostProcessingRotation == 0) currentItem.SetPostProcessingRotation(270);
					else if (currentItem.PostProcessingRotation == 90) currentItem.SetPostProcessingRotation(0);
					else if (currentItem.PostProcessingRotation == 180) currentItem.SetPostProcessingRotation(90);
					else if (currentItem.PostProcessingRotation == 270) currentItem.SetPostProcessingRotation(180);
				}
			}

			mediaPlayer.RotateVideo(clockwise);
		}

		public void LoadExternalSubpictures(IEnumerable<string> filePaths)
		{
			if (filePaths == null)
			{
				return;
			}

			bool loadSubtitle = false;
			foreach (string filePath in filePaths)
			{
				// Null or empty paths are skipped. Subtitles are parsed once, after all files, and
				// only if at least one file loaded.
				if (!string.IsNullOrEmpty(filePath) && MediaPlayer.LoadExternalSubpictures(filePath))
				{
					loadSubtitle = true;
				}
			}

			if (loadSubtitle)
			{
				MediaPlayer.ParserSubtitles();
			}
		}

		private void TryOpenBusyDialog()
		{
		}

		private void TryCloseBusyDialog()
		{
		}

		public void ResetMediaKind(MediaKind mediaKind)
		{
			if (mediaKind == MediaKind.Video)
			{
				IsVideoFile = true;
				IsEnableSubtitle = true;
			}
			else
			{
				// For a non-video kind with no current item, the flags keep their values and no
				// notification is raised.
				if (CurrentItem == null)
				{
					return;
				}
				IsVideoFile = false;
				IsEnableSubtitle = false;
			}
			OnPropertyChanged("IsVideoFile");
			OnPropertyChanged("IsEnableSubtitle");
		}

		public override bool CanSetVolume
		{
			// Volume and mute support are reported unconditionally.
			get { return true; }
		}

		public override bool CanMute
		{
			get { return true; }
		}

		public override bool HasVolume
		{
			get { return true; }
		}

		public override bool HasIsMuted
		{
			get { return true; }
		}

		public override double Volume
		{
			// Backed by _volume, which changes only through InternalVolume.
			get { return _volume; }
		}

		private double InternalVolume
		{
			set
			{
				// Volume is notified only on a real change.
				if (_volume != value)
				{
					_volume = value;
					OnPropertyChanged("Volume");
				}
			}
		}

		public override bool Mute
		{
			get { return _isMuted; }
		}

		private bool InternalMute
		{
			set
			{
				// Mute is notified only on a real change.
				if (value != _isMuted)
				{
					_isMuted = value;
					OnPropertyChanged("Mute");
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Resources are released in order: pause binding, surface, factory, then player.
				// Each field is cleared so a second Dispose skips it.
				if (isPaused != null)
				{
					isPaused.ValueChanged -= isPaused_ValueChanged;
					isPaused.Dispose();
					isPaused = null;
				}
				if (surface != null)
				{
					surface.Dispose();
					surface = null;
				}
				IPlayerFactory factory = mediaPlayerFactory;
				if (factory != null)
				{
					mediaPlayerFactory = null;
					IDisposable disposableFactory = factory as IDisposable;
					if (disposableFactory != null)
					{
						disposableFactory.Dispose();
					}
				}

				// The player's handlers are detached on this thread first, so late player events
				// no longer reach this controller. The player itself is disposed on a
				// SimpleTaskThreadPool work item.
				IPlayer oldPlayer = mediaPlayer;
				if (oldPlayer != null)
				{
					mediaPlayer = null;
					oldPlayer.PropertyChanged -= mediaPlayer_PropertyChanged;
					oldPlayer.PlaybackFailed -= mediaPlayer_PlaybackFailed;
					oldPlayer.TranscodeFinished -= Player_TranscodeFinished;
					oldPlayer.CreateFinished -= Player_CreateFinished;
					oldPlayer.SetupFinished -= MediaPlayer_SetupFinished;
					SimpleTaskThreadPool.QueueUserWorkItem("IPlayer.Dispose", new Action(() =>
					{
						oldPlayer.Dispose();
					}), true);
				}
			}
			base.Dispose(disposing);
		}
	}
}
