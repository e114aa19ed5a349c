/*
 * Internal contract for the object that carries out playback work. It covers renderer, audio and
 * display settings, transport requests, subtitle loading, timeline and audio restructuring, effect
 * editing, export with progress, timeline save and load, and audio level reading. Many members
 * match IPlayer members by name and signature. The differences are an isInit flag on subtitle
 * loading and parsing, and a BeginDispose that returns a wait handle. It extends IDisposable, so
 * whoever owns an instance must also dispose it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using DorleRex.Helper;
using DorleRex.Timeline;
using DorleRex.Timeline.ViewModels;

namespace DorleRex.Playback
{
    internal interface IPlaybackThread : IDisposable
    {
        bool IsRepeatActive { get; set; }
        PlaybackThreadEvents EventsLog { get; }
        int MainSubtitleCount { get; }
        void SetReferenceResolution(Size size);
        void SetDisplayArea(Size size);
        void SetRenderingMode(string mode);
        void SetVolume(double volume);
        void SetMute(bool mute);
        void SetDynamicRangeControl(string mode, int compressionLevel);
        void SetAudioOutputMode(AudioOutputMode mode);
        void SetAudioPostProcessing(bool isDisabled);
        void SetVideoRenderer(string renderer);
        void SetVideoWindow(IntPtr handle);
        void BeginPlay();
        void Play();
        void BeginPause();
        void BeginSetSpeed(double speed);
        void BeginSeek(TimeSpan position);
        void AddPostUpdatePositionAction(Action action);
        void IncreasePositionBy(TimeSpan delta);
        void BeginCancelFrameStepping();
        void BeginFrameStepGoForward();
        void BeginFrameStepGoBackward();
        void BeginRotateVideo(bool clockwise);
        void BeginSetAutoColor(bool enabled);
        void BeginSetHighDefinitionUpscale(bool enabled);
        void SelectVideoLanguage(int index);
        void Run();
        void Setup(MediaPlayerSetupEventArgs e);
        void SetHardwareAcceleration(bool mode);
        void SetFrameRateOptimization(bool enabled);
        void SetDeinterlacing(string mode);
        void OffsetSubtitle(int delayTime);
        void SelectSubtitle(int index);
        void SetNoSubtitle();
        void SetCurrentTrack(int track);
        /// <summary>
        /// Returns an EventWaitHandle the caller can wait on. Which step of teardown sets it is
        /// left to the implementation.
        /// </summary>
        EventWaitHandle BeginDispose();
        void ReleaseAllPlaybackResources();
        /// <summary>
        /// Unlike IPlayer.LoadExternalSubpictures, this takes isInit, and ParserSubtitles takes the
        /// same flag. Callers pass whether the call is part of initial setup.
        /// </summary>
        bool LoadExternalSubpictures(string mediaPath, bool isInit);
        void ParserSubtitles(bool isInit);
        /// <summary>
        /// pos is a long, while BeginSeek takes a TimeSpan. Callers must pass it in the unit the
        /// implementation expects.
        /// </summary>
        void RestructureTimeline(IList<TrimItem> clips, long pos);
        void RestructureAudio(IList<AudioItem> clips, long pos);
        void Export(string file, ExportSetting exportSetting);
        double GetProgressPercentage();
        void CancelExpot();
        void AddEffectItem(VisualItem visualItem);
        void AddEffectItems(List<VisualItem> visualItems);
        void RemoveEffectTrack(EffectType effectType);
        void DeleteEffectItem(VisualItem visualItem);
        void UpdateEffect(List<VisualItem> visualItem, List<EffectProperty> properties);
        /// <summary>
        /// Returns a raw pointer. datasize and count are the only size information the caller gets
        /// for reading the block behind it.
        /// </summary>
        IntPtr GetCharacterLayout(SubtitleItem subtitleItem, out int datasize, out int count);
        void ChangeEffectItemPosition(VisualItem visualItem);
        void IsTriming(bool isTriming);
        void ShowSubtitleEffectTrack(bool isSubtitleShow, bool isTranslateShow);
        VideoProfileInfo GetVideoProfileInfo(bool isAvcEncoder);
        AudioProfileInfo GetAudioProfileInfo();
        BitmapSource GetVideoSample(long position);
        byte[] Save();
        bool Load(byte[] timelineData, string newPath);
        TimelineEffects LoadTimeline();
        void SetMouseRecordData(byte[] mouseRecordData);
        void AddMouseEffect(uint cursorStyle, int cursorScale, uint animationStyle);
        void ShowMouseEffectTrack(bool isShow);
        void SetSystemVolume(int volume);
        void SetMicrophoneVolume(int volume);
        void SetExtensionAudioTrackVolume(int volume);
        void ReadAudioLevel(out float left, out float right);
    }
}
