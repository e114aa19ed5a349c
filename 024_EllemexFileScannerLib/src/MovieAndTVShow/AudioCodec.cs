/*
 * Detects an audio codec, an optional codec profile and a channel layout from a file name by
 * handing regex pattern tables to PropertyDetectHelper. DetectAudioCodec drives the work: it picks
 * the best codec candidate, then calls GetAudioProfile on copies of the name masked or cut around
 * that match, and finally scans the whole name for channels. The profile step reads Codec, so
 * Codec has to be set first; the channel step does not depend on the codec at all.
 */
using Ellemex.Framework.MediaLibrary.Helper;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    /// <summary>
    /// Info for audio codec. 
    /// 1. Audio Codec: AC3, MP3, DTS, AAC and so on;
    /// 2. Audio Profile: HD;
    /// </summary>
    public class AudioCodec
    {
        private string fileName;

        /// <summary>
        /// Shared by the codec table key and the comparison in GetAudioProfile. The key takes only
        /// the first character, so the two agree only while this stays one character long.
        /// </summary>
        const string HDA1 = "D";

        /// <summary>
        /// Filled in the constructor because its keys and patterns are built from the constructor's
        /// local constants. Each key names a group of alternative patterns. GetAudioProfile
        /// compares Codec.Value against these keys, so renaming a key changes which profile table
        /// is used.
        /// </summary>
        List<KeyValuePair<string, List<string>>> audioCodecPatterns;
        /// <summary>
        /// Profile table used only when Codec.Value equals HDA1 + TS. Its 2.0 and 1.0 entries
        /// repeat the channel patterns, so a stereo or mono token can be returned as the Profile as
        /// well as the Channel.
        /// </summary>
        List<KeyValuePair<string, List<string>>> NBEX_Audio_HD_ProfilePatterns = new List<KeyValuePair<string, List<string>>>()
        {
            #region HD

            new KeyValuePair<string, List<string>>("HD", new List<string>()
                {
                    "HD",
                }
            ),
            new KeyValuePair<string, List<string>>("HDMA", new List<string>()
                {
                    "HD[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?MA",
                }
            ),
            new KeyValuePair<string, List<string>>("2.0", new List<string>()
                {
                    "(2[\\W_]0(?:ch)?)(?:[^\\d]|$)",
                    "2ch",
                    "stereo",
                }
            ),
            new KeyValuePair<string, List<string>>("1.0", new List<string>()
                {
                    "1ch",
                    "mono",
                }
            ),

            #endregion
        };
        List<KeyValuePair<string, List<string>>> AACAudioProfilePatterns = new List<KeyValuePair<string, List<string>>>()
        {
            #region AAC
            new KeyValuePair<string, List<string>>("HE", new List<string>()
                {
                    "HE",
                }
            ),
            new KeyValuePair<string, List<string>>("LC", new List<string>()
                {
                    "LC",
                }
            ),
            #endregion
        };
        /// <summary>
        /// Used for the AC3 key: an HQ token in the searched text gives a candidate under the key
        /// AC3.
        /// </summary>
        List<KeyValuePair<string, List<string>>> AC3AudioProfilePatterns = new List<KeyValuePair<string, List<string>>>()
        {
            #region AC3
            new KeyValuePair<string, List<string>>("AC3", new List<string>()
                {
                    "HQ",
                }
            ),
            #endregion
        };



        /// <summary>
        /// In the 5.1 and 7.1 patterns the separator may be any non-word character or an
        /// underscore, and the second digit may be 0 or 1. The closing group requires a non-digit
        /// or the end of the name. For example, 5.1ch matches, while 5.10 fails at that position
        /// because a digit follows.
        /// </summary>
        List<KeyValuePair<string, List<string>>> audioChannelsPatterns = new List<KeyValuePair<string, List<string>>>()
        {
            new KeyValuePair<string, List<string>>("7.1", new List<string>()
                {
                    "(7[\\W_][01](?:ch)?)(?:[^\\d]|$)",
                    "7ch",
                    "8ch"
                }
            ),
            new KeyValuePair<string, List<string>>("5.1", new List<string>()
                {
                    "(5[\\W_][01](?:ch)?)(?:[^\\d]|$)",
                    "5ch",
                    "6ch"
                }
            ),
            new KeyValuePair<string, List<string>>("2.0", new List<string>()
                {
                    "(2[\\W_]0(?:ch)?)(?:[^\\d]|$)",
                    "2ch",
                    "stereo",
                }
            ),
            new KeyValuePair<string, List<string>>("1.0", new List<string>()
                {
                    "1ch",
                    "mono",
                }
            ),
        };

        public AudioCodec(string fileName)
        {
            this.fileName = fileName;

            const string dol = "Dol";
            const string HD = "HD";
            const string TS = "TS";
            const string Digital = "Digital";
            const string by = "by";
            const string True = "True";

            #region audioCodecPatterns

            // AC3D? also accepts a trailing D. The longer LAME pattern takes digit runs joined by
            // an optional hyphen.
            audioCodecPatterns = new List<KeyValuePair<string, List<string>>>()
            {
                new KeyValuePair<string, List<string>>("MP3", new List<string>()
                    {
                        "MP3",
                        "LAME",
                        "LAME(?:\\d)+-?(?:\\d)+",
                    }
                ),
                new KeyValuePair<string, List<string>>(dol + by + Digital, new List<string>()
                    {
                        dol + by,
                        dol + by + Digital,
                        dol + by + "-" + Digital,
                        "DD"
                    }
                ),
                new KeyValuePair<string, List<string>>(dol + by + "Atmos", new List<string>()
                    {
                        dol + by + "Atmos",
                        dol + by + "[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]Atmos",
                        "Atmos"
                    }
                ),
                new KeyValuePair<string, List<string>>("AAC", new List<string>()
                    {
                        "AAC",
                    }
                ),
                new KeyValuePair<string, List<string>>("AC3", new List<string>()
                    {
                        "AC3D?",
                    }
                ),
                new KeyValuePair<string, List<string>>("FLAC", new List<string>()
                    {
                        "Flac",
                    }
                ),
                new KeyValuePair<string, List<string>>(HDA1.Substring(0,1) + TS, new List<string>()
                    {
                        HDA1.Substring(0,1) + TS,
                    }
                ),
                new KeyValuePair<string, List<string>>(True.Substring(0,4) + HD, new List<string>()
                    {
                        True.Substring(0,4) + "[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?" + HD,
                    }
                ),
            };

            #endregion
        }

        /// <summary>
        /// All three stay null until DetectAudioCodec runs. Profile is left as it was when the
        /// codec has no profile table.
        /// </summary>
        public MovieProperty Codec { get; set; }
        public MovieProperty Profile { get; set; }
        public MovieProperty Channel { get; set; }


        public void DetectAudioCodec()
        {
            IList<MovieProperty> audioCodecs = Ellemex.FileScannerLib.MovieAndTVShow.PropertyDetectHelper.Detect(fileName, "AudioCodec", audioCodecPatterns);
            var codec = Ellemex.FileScannerLib.MovieAndTVShow.PropertyDetectHelper.GetTheBestPropertyValue(fileName, audioCodecs);
            this.Codec = codec;
            // get profile for dts or ac3
            if (this.Codec != null)
            {
                // The profile is searched first after the codec match, then before it. The tail
                // copy replaces every character up to the end of the match with backslashes, so it
                // stays as long as fileName and match positions still line up with the original
                // name. For Movie.AC3.HQ.mkv the codec is at index 6 with length 3, which gives
                // nine backslashes followed by .HQ.mkv.
                int codecIndex = codec.ValueGroup.Index;
                int codecLength = codec.ValueGroup.Length;
                string lastName = new string('\\', codecIndex + codecLength) + this.fileName.Substring(codecIndex + codecLength);
                GetAudioProfile(lastName);
                if (this.Profile == null)
                {
                    // The fallback prefix runs up to and including the codec's first character.
                    // For HQ.AC3 the codec is at index 3, so the searched text is HQ.A.
                    lastName = this.fileName.Substring(0, codecIndex + 1);
                    GetAudioProfile(lastName);
                }
            }

            // Channels are searched on the full name, whether or not a codec was found.
            var audioChannels = Ellemex.FileScannerLib.MovieAndTVShow.PropertyDetectHelper.Detect(fileName, "AudioChannel", audioChannelsPatterns);
            var audioChannel = Ellemex.FileScannerLib.MovieAndTVShow.PropertyDetectHelper.GetTheBestPropertyValue(fileName, audioChannels);
            this.Channel = audioChannel;
        }

        /// <summary>
        /// Precondition: Codec must be non-null, because Codec.Value is read without a check. The
        /// comparisons are exact and case-sensitive, so only the three keys compared below select a
        /// table. Each selected branch overwrites Profile, possibly with null, and a null Profile
        /// is what makes DetectAudioCodec run its second search.
        /// </summary>
        public void GetAudioProfile(string subName)
        {
            const string TS = "TS";

            //get profile for dts or ac3
            if (this.Codec.Value == HDA1 + TS)
            {
                var audioProfiles = Ellemex.FileScannerLib.MovieAndTVShow.PropertyDetectHelper.Detect(subName, "AudioProfile", NBEX_Audio_HD_ProfilePatterns);
                var audioProfile = Ellemex.FileScannerLib.MovieAndTVShow.PropertyDetectHelper.GetTheBestPropertyValue(subName, audioProfiles);
                this.Profile = audioProfile;
            }
            else if (this.Codec.Value == "AC3")
            {
                var audioProfiles = Ellemex.FileScannerLib.MovieAndTVShow.PropertyDetectHelper.Detect(subName, "AudioProfile", AC3AudioProfilePatterns);
                var audioProfile = Ellemex.FileScannerLib.MovieAndTVShow.PropertyDetectHelper.GetTheBestPropertyValue(subName, audioProfiles);
                this.Profile = audioProfile;
            }
            else if (this.Codec.Value == "AAC")
            {
                var audioProfiles = Ellemex.FileScannerLib.MovieAndTVShow.PropertyDetectHelper.Detect(subName, "AudioProfile", AACAudioProfilePatterns);
                var audioProfile = Ellemex.FileScannerLib.MovieAndTVShow.PropertyDetectHelper.GetTheBestPropertyValue(subName, audioProfiles);
                this.Profile = audioProfile;
            }
        }
    }
}
