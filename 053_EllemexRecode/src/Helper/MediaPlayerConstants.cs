/*
 * Groups playback types: an interface exposing a GenericPlaybackController, enums for skip-to
 * notices, rendering mode and target, audio dynamic range control, audio output and target media,
 * plus string classes holding rendering mode and renderer ids. Where an enum member carries a
 * DescriptionAttribute, its text is an id or a label string, so the enum value can be turned into
 * that string by reading the attribute through reflection.
 */
using System;
using System.ComponentModel;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Gives other code access to a view model's playback controller without depending on the
    /// concrete view model type.
    /// </summary>
    public interface IPlaybackViewModel
    {
        GenericPlaybackController Controller { get; }
    }

    /// <summary>
    /// Unknown is 0, so an unset PlaybackSkipToAction reads as Unknown rather than as either kind
    /// of change.
    /// </summary>
    public enum PlaybackSkipToAction
    {
        Unknown,
        CanSkipToChanged,
        TitleChanged
    }

    /// <summary>
    /// - Types of video rendering modes playback (<see cref="GenericPlaybackController"/>) might apply.
    /// </summary>
    public enum PlayerRenderingMode
    {
        /// <summary>
        /// Each Description text here equals the RenderingModeType constant of the same name, so a
        /// mode and its id string must be edited in both places; Stretch = 0 also makes Stretch the
        /// default value.
        /// </summary>
        [Description("NMPC.RenderingMode.Stretch..{B571BEB6-EABD-49AD-B6FB-37236A312E1E}")]
        Stretch = 0,
        [Description("NMPC.RenderingMode.StretchNonlinear..{DC9A548B-DBF6-4303-9E63-722951A2DEE2}")]
        StretchNonlinear,
        [Description("NMPC.RenderingMode.StretchFreeAr..{41BE1B72-984D-4082-96F8-B9E5FA0D336A}")]
        StretchFree,
        [Description("NMPC.RenderingMode.StretchAuto..{CAF8B9D2-CED1-4889-83E0-F5E9F608D171}")]
        StretchAuto,
        [Description("NMPC.RenderingMode.Free..{D43F5B11-8F6F-4bd5-B67F-947594732211}")]
        Free,
        [Description("NMPC.RenderingMode.SourceSize..{9687460E-5820-41DB-9251-28205B47D191}")]
        SourceSize,
        [Description("NMPC.RenderingMode.SourceSizeFlexible..{484970C7-9736-49B6-95CC-AEEC093D9164}")]
        SourceSizeFlexible,
        [Description("NMPC.RenderingMode.SourceSizeFlexibleFreeAr..{4BDD8DFD-EA33-4320-B3CA-A7045093F887}")]
        SourceSizeFlexibleFreeAspectRatio,
        /// <summary>
        /// Undefined takes the next implicit value, 8, and has no Description, so reading its
        /// attribute yields null instead of an id.
        /// </summary>
        Undefined
    }

    
    /// <summary>
    /// Same ids as the PlayerRenderingMode descriptions but in a different order, so match entries
    /// by name, never by position.
    /// </summary>
    public static class RenderingModeType
    {
        public const string SourceSizeFlexibleFreeAspectRatio = "NMPC.RenderingMode.SourceSizeFlexibleFreeAr..{4BDD8DFD-EA33-4320-B3CA-A7045093F887}";
        public const string StretchFree = "NMPC.RenderingMode.StretchFreeAr..{41BE1B72-984D-4082-96F8-B9E5FA0D336A}";
        public const string StretchNonlinear = "NMPC.RenderingMode.StretchNonlinear..{DC9A548B-DBF6-4303-9E63-722951A2DEE2}";
        public const string Free = "NMPC.RenderingMode.Free..{D43F5B11-8F6F-4bd5-B67F-947594732211}";
        public const string SourceSize = "NMPC.RenderingMode.SourceSize..{9687460E-5820-41DB-9251-28205B47D191}";
        public const string SourceSizeFlexible = "NMPC.RenderingMode.SourceSizeFlexible..{484970C7-9736-49B6-95CC-AEEC093D9164}";
        public const string Stretch = "NMPC.RenderingMode.Stretch..{B571BEB6-EABD-49AD-B6FB-37236A312E1E}";
        public const string StretchAuto = "NMPC.RenderingMode.StretchAuto..{CAF8B9D2-CED1-4889-83E0-F5E9F608D171}";
    }

    /// <summary>
    /// Renderer id strings. VMR7, VMR7MixingMode and VMR7NormalMode hold one identical string, as
    /// do the three VMR9 constants, so comparing a stored id against any of them matches all three
    /// in its group.
    /// </summary>
    public static class VideoRenderer
    {
        public const string Default = "NMPC.Settings.Value.Selected.Renderer.Default..{F19081A0-9AE0-482F-ADB3-D2243EE64A66}";
        public const string EnhancedVideo = "NMPC.Settings.Value.Selected.Renderer.Enhanced.Video.Renderer..{84C50BA1-E121-4688-8F54-B0EDCF6893D0}";
        public const string VMR7 = "NMPC.Settings.Value.Selected.Renderer.Video.Mixing.Renderer.7..{C4BD9401-FF75-4592-AEF4-2EC3818FF5EC}";
        public const string VMR7MixingMode = "NMPC.Settings.Value.Selected.Renderer.Video.Mixing.Renderer.7..{C4BD9401-FF75-4592-AEF4-2EC3818FF5EC}";
        public const string VMR7NormalMode = "NMPC.Settings.Value.Selected.Renderer.Video.Mixing.Renderer.7..{C4BD9401-FF75-4592-AEF4-2EC3818FF5EC}";
        public const string VMR9 = "NMPC.Settings.Value.Selected.Renderer.Video.Mixing.Renderer.9..{5498CF23-2B1A-4399-A3EF-BA3DE0F112EE}";
        public const string VMR9MixingMode = "NMPC.Settings.Value.Selected.Renderer.Video.Mixing.Renderer.9..{5498CF23-2B1A-4399-A3EF-BA3DE0F112EE}";
        public const string VMR9NormalMode = "NMPC.Settings.Value.Selected.Renderer.Video.Mixing.Renderer.9..{5498CF23-2B1A-4399-A3EF-BA3DE0F112EE}";
    }

    /// <summary>
    /// - Types of video rendering targets playback (<see cref="GenericPlaybackController"/>) might apply.
    /// </summary>
    public enum RenderingTargetType
    {
        /// <summary>
        /// Explicit values 0 to 2, with D3DImage as the default.
        /// </summary>
        D3DImage = 0,
        WinHandle = 1,
        Windowless = 2
    }

    public enum DynamicRangeControlType
    {
        /// <summary>
        /// Auto = 0 is the default, and On and Off follow as 1 and 2; each Description holds that
        /// member's setting id string.
        /// </summary>
        [Description("NMPC.Settings.Value.Mode.Audio.Dynamic.Range.Control.Auto..{DA3862F3-4F3C-4452-A4E4-6EA71B56F9D4}")]
        Auto = 0,

        [Description("NMPC.Settings.Value.Mode.Audio.Dynamic.Range.Control.On..{BABD6357-5B5D-49C0-8C54-019F08620A3A}")]
        On,

        [Description("NMPC.Settings.Value.Mode.Audio.Dynamic.Range.Control.Off..{8F369D30-E7A3-4F3A-AE9C-931D13351A4B}")]
        Off,
    }

    public enum AudioOutputMode
    {
        /// <summary>
        /// UseWindowsAudioSettings = 0 is the default, and the rest count up implicitly to Mono =
        /// 9, so reordering changes every stored number.
        /// </summary>
        UseWindowsAudioSettings = 0,
        EllemexSurround20,
        AC3SurroundCompatible20,
        EllemexSurround51,
        AC3ProLogic51,
        EllemexSurround71,
        AC3EX71,
        SPDIF,
        Stereo,
        Mono
    }

    public enum TargetMediaType
    {
        /// <summary>
        /// Every member has an explicit value from VCD = 0 to VideoAndAudio = 10, so stored numbers
        /// survive reordering. Description holds a readable label, and VideoAndAudio has none.
        /// </summary>
        [Description("VCD")]
        VCD = 0,

        [Description("DVD-Video")]
        DVD_Video = 1,

        [Description("DVD-Mini")]
        DVD_Mini = 2,

        [Description("DVD-Editable")]
        DVD_Editable = 3,

        [Description("AVCHD-DVD")]
        AVCHD_DVD = 4,

        [Description("AVCHD-HardDisc")]
        AVCHD_HardDisc = 5,

        [Description("AVCHD-MemoryStick")]
        AVCHD_MemoryStick = 6,

        [Description("AVCHD-SDCard")]
        AVCHD_SDCard = 7,

        [Description("Blu-ray")]
        Blu_ray = 8,

        [Description("Edit And Export")]
        EditAndExport = 9,

        /// <summary>
        /// Both the video and the audio of the media (the media as it is).
        /// </summary>
        VideoAndAudio = 10
    }
}
