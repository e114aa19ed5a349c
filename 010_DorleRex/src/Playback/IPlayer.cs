/*
 * Public contract of the media player. It covers single-item and playlist playback, seeking, speed
 * and frame stepping, video and audio settings, subtitles, and timeline editing with effects,
 * export, save and load. Capability properties such as CanSeek, CanFrameStepForward, CanSetVolume
 * and CanMute sit next to the matching operations so callers can check them first. Changes reach
 * callers through events: PropertyChanged, Setup, SetupFinished, PlaybackFailed,
 * OffsetSubtitleEvent, and the export events TranscodeFinished and CreateFinished. Instances come
 * from IPlayerFactory.CreatePlayer, which fixes the rendering target type.
 */
using DorleRex.Helper;
using DorleRex.Timeline;
using DorleRex.Timeline.ViewModels;
using DorleRex.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using NeMF;
using System.Windows.Media.Imaging;
using System.Threading;

namespace DorleRex.Playback
{
    public interface IPlayer :
        IDisposable
    {
        bool ShallUsePlayerSpeedsAsSpeedCycle { get; }

        IEnumerable<double> AvailableSpeeds { get; }

        /// <summary>
        /// Typed as plain EventArgs, which has no members of its own. Reading any error detail
        /// means casting to a concrete argument type.
        /// </summary>
        EventArgs LastError { get; }

        void CancelFrameStepping();

        bool CanFrameStepBackward { get; }

        bool CanFrameStepForward { get; }

        bool CanRotateVideo { get; }

        bool CanSeek { get; }

        bool CanPauseForSeeking { get; }

        int CurrentTrack { get; }

        Size DisplayArea { get; set; }

        TimeSpan Duration { get; }

        double FrameRate { get; }

        void FrameStepBackward();

        void FrameStepForward();

        void IncreasePositionBy(TimeSpan time);

        bool IsRepeatActive { get; set; }

        bool IsVideoRotated { get; }

        double LastRequestedSpeed { get; }

        double FileSize { get; }

        string CurrentAudioCodec { get; }

        string CurrentVideoCodec { get; }

        string AudioChannel { get; }

        double AudioBitRate { get; }

        double AudioBitsPerSample { get; }

        double VideoBitRate { get; }

        int Width { get; }

        int Height { get; }

        uint PixelAspectratioDenominator { get; }

        uint PixelAspectratioNumerator { get; }

        int VideoStreamNum { get; }

        int AudioStreamNum { get; }

        /// <summary>
        /// PlayPlaylist and SetPlaylist share one signature: a sequence of items plus an index into
        /// it.
        /// </summary>
        void PlayPlaylist(IEnumerable<IUIMediaItem> mediaItems, int index);

        void PlayPlaylistItem(int index);

        void Pause();

        void Play();
        /// <summary>
        /// Each Play overload adds parameters to the previous one. The two longest differ only in
        /// taking a Uri or an IUIMediaItem. Both carry rotation, upscale, frame-rate, color, HDR
        /// and super-resolution settings at start.
        /// </summary>
        void Play(Uri mediaUri);

        void Play(Uri mediaUri, TimeSpan startPosition);

        void Play(Uri mediaUri, TimeSpan startPosition, bool isPaused);

        void Play(Uri mediaUri, TimeSpan startPosition, bool isPaused, int videoRotation, bool isHighDefinitionUpscaleEnabled,
            bool isFrameRateOptimizationEnabled, bool isAutoColorEnabled, HDRMetaData HDRMetadata, bool isHDR, bool isPlaybackWithSuperResolution);

        void Play(IUIMediaItem mediaItem, TimeSpan startPosition, bool isPaused, int videoRotation, bool isHighDefinitionUpscaleEnabled,
            bool isFrameRateOptimizationEnabled, bool isAutoColorEnabled, HDRMetaData HDRMetadata, bool isHDR, bool isPlaybackWithSuperResolution);

        void Next();

        void Previous();

        void SetPlayMode(string playMode);

        void SetPlaylist(IEnumerable<IUIMediaItem> mediaItems, int index);

        event EventHandler<PlaybackFailedEventArgs> PlaybackFailed;
        event EventHandler<ExportEventArgs> TranscodeFinished;

        event EventHandler<ExportEventArgs> CreateFinished;

        TimeSpan Position { get; }

        /// <summary>
        /// Declared directly, because IPlayer does not inherit INotifyPropertyChanged. Code holding
        /// an IPlayer reference subscribes through this member.
        /// </summary>
        event PropertyChangedEventHandler PropertyChanged;

        string RenderingMode { get; }

        IEnumerable<string> RenderingModes { get; }

        ImageSource RenderingSurfaceSource { get; }

        void RequestSpeed(double newSpeed);

        void RotateVideo(bool clockwise);

        void Seek(TimeSpan newPosition);

        void SelectTrack(int index);

        void SetAudioOutputMode(AudioOutputMode mode);

        void SetAudioPostProcessing(bool isDisabled);

        void SetAutoColor(bool enabled);

        void SetDeinterlacingMode(string mode);

        void SetDynamicRangeControl(string mode, int level);

        void SetHardwareAcceleration(bool mode);

        void SetHighDefinitionUpscale(bool enabled);

        void SetReferenceResolution(Size size);

        void SetRenderingMode(string mode);

        event EventHandler<MediaPlayerSetupEventArgs> Setup;

        event EventHandler<EventArgs> SetupFinished;

        event EventHandler<EventArgs> OffsetSubtitleEvent;

        void SetVideoRenderer(string renderer);

        double Speed { get; }

        MediaPlayerState State { get; }

        /// <summary>
        /// Returns an EventWaitHandle the caller can wait on, like IPlaybackThread.BeginDispose.
        /// </summary>
        EventWaitHandle Stop();

        /// <summary>
        /// Elements are typed as object, so consumers must check element types themselves.
        /// </summary>
        ObservableCollection<object> Subtitles { get; }

        /// <summary>
        /// Only a getter here. The target type is the one passed to IPlayerFactory.CreatePlayer,
        /// while TargetWindow can be changed later.
        /// </summary>
        RenderingTargetType TargetType { get; }

        IntPtr TargetWindow { get; set; }

        bool IsBusy { get; }
        ObservableCollection<PlayerSettingViewModel>
            VideoLanguages { get; }

        int ThreadCountMaximum { get; }

        bool CanSetVolume { get; }

        bool HasVolume { get; }

        bool CanMute { get; }

        bool HasMute { get; }

        bool IsSuperResolutionSupported { get; }

        void SetSelectedSubtitle(int index);

        void OffsetSubtitle(int delayTime);

        bool HasExternalSubtitles();

        /// <summary>
        /// Has no isInit flag, unlike the IPlaybackThread method of the same name.
        /// </summary>
        bool LoadExternalSubpictures(string mediaPath);

        void ParserSubtitles();

        /// <summary>
        /// position is a long, while Seek and Position use TimeSpan. The value must be in the unit
        /// the implementation expects.
        /// </summary>
        void RestructureTimeline(IList<TrimItem> clips, long position);

        void RestructureAudio(IList<AudioItem> clips, long pos);

        void Export(string file, ExportSetting exportSetting);

        double GetProgressPercentage();

        /// <summary>
        /// Lets any holder of the player push an export result, an int named hr and a message, into
        /// it.
        /// </summary>
        void ReportTranscodeFinished(int hr, string msg);

        void ReportCreateFinished(int hr, string msg);

        void CancelExpot();
        void AddEffectItem(VisualItem visualItem);

        void AddEffectItems(List<VisualItem> visualItems);

        void RemoveEffectTrack(EffectType effectType);

        void DeleteEffectItem(VisualItem visualItem);

        /// <summary>
        /// Pairs the items to change with the EffectProperty values that apply to them.
        /// </summary>
        void UpdateEffect(List<VisualItem> visualItem, List<EffectProperty> properties);

        /// <summary>
        /// Returns an unmanaged pointer. datasize and count are the caller's only size information
        /// for reading it.
        /// </summary>
        IntPtr GetCharacterLayout(SubtitleItem subtitleItem, out int datasize, out int count);

        void ChangeEffectItemPosition(VisualItem visualItem);

        void IsTriming(bool isTriming);

        void ShowSubtitleEffectTrack(bool isSubtitleShow, bool isTranslateShow);

        VideoProfileInfo GetVideoProfileInfo(bool isAvcEncoder);

        AudioProfileInfo GetAudioProfileInfo();

        BitmapSource GetVideoSample(long position);
        /// <summary>
        /// Save returns a byte array. Load takes a byte array named timelineData plus a new path
        /// and reports success as a bool. LoadTimeline returns TimelineEffects instead.
        /// </summary>
        byte[] Save();

        bool Load(byte[] timelineData, string newPath);

        TimelineEffects LoadTimeline();
        /// <summary>
        /// Mouse effect members take recorded data as bytes, and cursor style, scale and animation
        /// as plain numbers whose meaning is set by the implementation.
        /// </summary>
        void SetMouseRecordData(byte[] mouseRecordData);
        void AddMouseEffect(uint cursorStyle , int cursorScale , uint animationStyle);
        void ShowMouseEffectTrack(bool isShow);
        void SetSystemVolume(int volume);
        void SetMicrophoneVolume(int volume);
        void SetExtensionAudioTrackVolume(int volume);
        /// <summary>
        /// Levels come back through out parameters, one per channel.
        /// </summary>
        void ReadAudioLevel(out float left, out float right);
    }
}
