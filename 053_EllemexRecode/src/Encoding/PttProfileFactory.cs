/*
 * Chooses a transcoder profile for a target container, or returns null when the combination is not
 * handled. The video encoding only decides which table applies: None selects an audio-only profile
 * and any other value a video profile. The audio encoding matters only for MP3. Each profile is
 * created from a fixed profile type id through TranscodeHelper.CreateProfileNG.
 */
using System.Text;
using Ellemex.Framework.Toolkit;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Helper;
using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding
{
    public static class PttProfileFactory
    {
        /// <summary>
        /// Example: CreateProfile(MKV, AAC, VideoEncoding.None) finds no MKV case in the audio-only
        /// table, so it logs the warning and returns null. The same call with any video encoding
        /// returns the generic video profile.
        /// </summary>
        public static INMTranscoderProfileGeneric CreateProfile(ContainerFormats container,
                                                                AudioEncoding audio,
                                                                VideoEncoding video)
        {
            if (video == VideoEncoding.None)
            {
                switch (container)
                {
                    case ContainerFormats.MP3:
                        {
                            // Wave audio into MP3 selects the Mp3Hd profile type; every other
                            // audio encoding gets the plain Mp3 one.
                            if (AudioEncoding.Wave == audio)
                            {
                                return
                                    TranscodeHelper.CreateProfileNG(
                                        "NMT.ProfileType.Audio.Mp3Hd..{5FFFC79B-AFA7-48C9-8295-6A8353A18A3A}");
                            }
                            
                            return
                                TranscodeHelper.CreateProfileNG(
                                    "NMT.ProfileType.Audio.Mp3..{14B282E9-A688-40d0-B2F9-6267C93ED5FF}");
                        }
                    case ContainerFormats.OGG:
                        {
                            return
                                TranscodeHelper.CreateProfileNG(
                                    "NMT.ProfileType.Audio.OGG.Vorbis..{990E624F-78F5-4861-A5AA-B9BA28DFE609}");
                        }
                    case ContainerFormats.AIFF:
                        {
                            return
                                TranscodeHelper.CreateProfileNG(
                                    "NMT.ProfileType.Audio.AIFF..{B6EE74E4-0402-452a-87A0-79A739C31579}");
                        }
                    case ContainerFormats.APE:
                        {
                            return
                                TranscodeHelper.CreateProfileNG(
                                    "NMT.ProfileType.Audio.Ape..{C61C6AE2-9C0B-40D2-9E37-C45E339576C3}");
                        }
                    case ContainerFormats.FLAC:
                        {
                            return
                                TranscodeHelper.CreateProfileNG(
                                    "NMT.ProfileType.Audio.Flac..{108BA89D-6003-44ea-927C-8A8C9DC25B08}");
                        }
                    // WMA uses the same Windows Media profile type id as WMV does in the video
                    // table.
                    case ContainerFormats.WMA:
                        {
                            return
                                TranscodeHelper.CreateProfileNG(
                                    "NMT.ProfileType.WindowsMedia.Generic..{C541A5C6-985F-4266-8D6B-BDD107D24900}");
                        }
                    // AAC and M4A share one profile type here.
                    case ContainerFormats.AAC:
                    case ContainerFormats.M4A:
                        {
                            return
                                TranscodeHelper.CreateProfileNG(
                                    "NMT.ProfileType.Audio.AAC..{2BCD688E-F531-40d3-9431-577B4ECD3454}");
                        }
                    case ContainerFormats.WAV:
                        {
                            return
                                TranscodeHelper.CreateProfileNG(
                                    "NMT.ProfileType.Audio.Wave..{19307486-26A9-4515-A8BF-D1B9A299B41C}");
                        }
                }
            }
            else
            {
                switch (container)
                {
                    case ContainerFormats.MP4:
                    case ContainerFormats.AVI:
                    case ContainerFormats.IsoFile:
                    // M4A appears in both tables: with a video encoding it gets the generic video
                    // profile, and without one it gets the AAC profile.
                    case ContainerFormats.M4A:
                    case ContainerFormats.VOB:
                    case ContainerFormats.MKV:
                        {
                            return
                                TranscodeHelper.CreateProfileNG(
                                    "NMT.ProfileType.EllemexDigital.Generic..{3A1C53C4-A946-4218-939F-B744F03318F3}");
                        }
                    case ContainerFormats.MPG:
                        {
                            return TranscodeHelper.CreateProfileNG("NMT.ProfileType.Video.MPEG..{8A09E08B-3357-4107-96EE-31A8418A33F6}");
                        }
                    case ContainerFormats.WMV:
                        {
                            return
                                TranscodeHelper.CreateProfileNG(
                                    "NMT.ProfileType.WindowsMedia.Generic..{C541A5C6-985F-4266-8D6B-BDD107D24900}");
                        }
                }
            }
            // Reached for any container missing from the table that applies, including video
            // containers requested without video, so callers must handle a null result.
            Logger.Warn("Not able to create a transcoder profile! Unknown container: " + container);
            return null;
        }

    }
}
