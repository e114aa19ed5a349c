/*
 * Looks up user-facing texts by key in the running WPF application's resources. When no usable
 * text exists it falls back to the key string, so a missing entry shows its id instead of
 * throwing. Key collects the ids as constants, so callers pass members rather than literal
 * strings.
 */
using System.Windows;

namespace Ellemex.Recode.Resources
{
    /// <summary>
    /// Loads the program's texts by id from the application's resources. An id with no text
    /// gives the id itself.
    /// </summary>
    public static class StringLoader
    {
        /// <summary>
        /// Ids of the texts that the code names by member.
        /// </summary>
        public static class Key
        {
            /// <summary>
            /// Each value is identical to its member name. A resource with exactly that key must
            /// exist for Load to find a text; otherwise the id itself is shown.
            /// </summary>
            public const string idsAudioSettings = "idsAudioSettings";
            public const string idsCorrectedResolutionForCurrentMedia = "idsCorrectedResolutionForCurrentMedia";
            public const string idsCropped = "idsCropped";
            public const string idsDlgCaptionMp3HdFileLimit = "idsDlgCaptionMp3HdFileLimit";
            public const string idsDlgCaptionTargetSizeExceeded = "idsDlgCaptionTargetSizeExceeded";
            public const string idsDlgCaptionTooManyAudioStreams = "idsDlgCaptionTooManyAudioStreams";
            public const string idsDlgCaptionTooManyAudioSubStreams = "idsDlgCaptionTooManyAudioSubStreams";
            public const string idsDlgCaptionTooManySubStreams = "idsDlgCaptionTooManySubStreams";
            public const string idsDlgMessageMp3HdFileLimit = "idsDlgMessageMp3HdFileLimit";
            public const string idsDlgMessageTargetSizeExceeded1 = "idsDlgMessageTargetSizeExceeded1";
            public const string idsDlgMessageTargetSizeExceeded2 = "idsDlgMessageTargetSizeExceeded2";
            public const string idsDlgMessageTooManyAudioStreams = "idsDlgMessageTooManyAudioStreams";
            public const string idsDlgMessageTooManyAudioStreamsNoSubtitles = "idsDlgMessageTooManyAudioStreamsNoSubtitles";
            public const string idsDlgMessageTooManyAudioSubStreams = "idsDlgMessageTooManyAudioSubStreams";
            public const string idsDlgMessageTooManyStreamsAutocorrect = "idsDlgMessageTooManyStreamsAutocorrect";
            public const string idsDlgMessageTooManySubStreams = "idsDlgMessageTooManySubStreams";
            public const string idsGoToSettings = "idsGoToSettings";
            public const string idsMissingAudioTracks = "idsMissingAudioTracks";
            public const string idsMissingVideoTracks = "idsMissingVideoTracks";
            public const string idsNotAvailable = "idsNotAvailable";
            public const string idsNotNow = "idsNotNow";
            public const string idsUnavailable = "idsUnavailable";
            public const string idsVideoSettings = "idsVideoSettings";
        }

        /// <summary>
        /// TryFindResource returns null instead of throwing when no resource has the key, so an
        /// unknown id never raises an exception here.
        /// </summary>
        public static string Load(string key)
        {
            // Application.Current is null when no WPF application is running, for example under a
            // test host. In that case the key itself is returned.
            var app = Application.Current;
            if (app != null)
            {
                // The as-cast also treats a resource that exists but is not a string, such as a
                // brush or a style, as missing. Such a key falls through to returning the id.
                var text = app.TryFindResource(key) as string;
                if (text != null)
                {
                    return text;
                }
            }
            return key;
        }
    }
}
