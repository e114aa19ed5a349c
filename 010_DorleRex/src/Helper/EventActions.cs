/*
 * Holds action label strings, one per user action such as the three recording modes, settings
 * changes, mutes, exit, pause, resume, stop, a recording error and manual subtitles. Values are
 * readable phrases with spaces, except RecordingError; as consts their text is copied into each
 * caller at build time, so changing one needs callers rebuilt.
 */
namespace DorleRex.Helper
{
    public static class EventActions
    {
        public const string FullScreenRecording = "Full Screen Recording";
        public const string FreeFormRecording = "Free Form Recording";
        public const string WindowRecording = "Window Recording";
        public const string ClickSettings = "Click Settings";
        public const string ChangeOutputPath = "Change Output Path";
        public const string ChangeQuality = "Change Quality";
        public const string ChangeCountDownTime = "Change Count Down Time";
        public const string ChangeVideoPrefix = "Change Video Prefix";
        public const string EnableHardwareAcceleration = "Enable Hardware Acceleration";
        public const string RunOnSystemStartup = "Run On System Startup";
        public const string RestoreDefault = "Restore Default";
        public const string MuteSystemSound = "Mute System Sound";
        public const string MuteMicrophone = "Mute Microphone";
        public const string Exit = "Exit";
        public const string RecordingError = "RecordingError";
        public const string Pause = "Pause";
        public const string Resume = "Resume";
        public const string Stop = "Stop";
        public const string ManuaSubtitle = "Manual subtitle";
    }
}
