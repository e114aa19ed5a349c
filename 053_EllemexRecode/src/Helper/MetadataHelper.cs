using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using FFMpegCore;
using NMTTranscoderLib;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Reads an item's meta information from the transcoder as text or numbers, and a file's
    /// metadata: its streams and their properties.
    /// </summary>
    public static class MetadataHelper
    {
        /// <summary>
        /// The groups of properties a file's metadata is read with.
        /// </summary>
        public enum PropertySets
        {
            All
        }

        private static readonly Dictionary<string, IObjectMetadata> _storedMetaData = new Dictionary<string, IObjectMetadata>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// The metadata of a file: the metadata stored for it when there is some, else what can be
        /// read from the file itself. A RIFF/WAVE file has one PCM audio stream (channels, sampling
        /// rate, bits per sample from its format chunk); any other file has the video, audio and
        /// subtitle streams ffprobe finds (through FFMpegCore), with their duration, a video's size
        /// and frame rate, an audio's codec and bits per sample and a subtitle's format, or none where
        /// ffprobe can't read it (its import fails). Null when the file does not exist.
        /// There is no thumbnail.
        /// </summary>
        public static IObjectMetadata GetFileMetaDataAndThumbnail(string path, PropertySets propertySets, out System.Drawing.Bitmap thumbnail)
        {
            thumbnail = null;
            IObjectMetadata stored;
            lock (_storedMetaData)
            {
                if (path != null && _storedMetaData.TryGetValue(path, out stored))
                {
                    return stored;
                }
            }
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            var metaData = new ObjectMetadata();
            metaData.GeneralMetadata.SetString(PropertyKeyFactory.Create(PredefinedPropertyKey.Title), Path.GetFileNameWithoutExtension(path));
            if (!ReadWave(path, metaData))
            {
                Probe(path, metaData);
            }
            return metaData;
        }

        /// <summary>
        /// Keeps the metadata of a source for a file made from it; later reads of the file give it.
        /// </summary>
        public static void StoreFileMetaData(string path, IObjectMetadata metaData)
        {
            if (string.IsNullOrEmpty(path) || metaData == null)
            {
                return;
            }
            lock (_storedMetaData)
            {
                _storedMetaData[path] = metaData;
            }
        }

        private static bool ReadWave(string path, ObjectMetadata metaData)
        {
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                if (reader.BaseStream.Length < 12 || new string(reader.ReadChars(4)) != "RIFF")
                {
                    return false;
                }
                reader.ReadInt32();
                if (new string(reader.ReadChars(4)) != "WAVE")
                {
                    return false;
                }
                int channels = 0, samplingRate = 0, bitsPerSample = 0;
                long dataSize = -1;
                while (reader.BaseStream.Length - reader.BaseStream.Position >= 8)
                {
                    string chunk = new string(reader.ReadChars(4));
                    long size = reader.ReadUInt32();
                    long next = reader.BaseStream.Position + size + (size & 1);
                    if (chunk == "fmt " && size >= 16)
                    {
                        reader.ReadInt16();
                        channels = reader.ReadInt16();
                        samplingRate = reader.ReadInt32();
                        reader.ReadInt32();
                        reader.ReadInt16();
                        bitsPerSample = reader.ReadInt16();
                    }
                    else if (chunk == "data")
                    {
                        dataSize = Math.Min(size, reader.BaseStream.Length - reader.BaseStream.Position);
                    }
                    if (next > reader.BaseStream.Length)
                    {
                        break;
                    }
                    reader.BaseStream.Position = next;
                }
                if (channels <= 0 || samplingRate <= 0 || bitsPerSample <= 0)
                {
                    return false;
                }
                var stream = metaData.AddStream();
                stream.SetString(PropertyKeyFactory.Create(PredefinedPropertyKey.ObjectMetadataStreamType), "AUDIO");
                stream.SetObject(PropertyKeyFactory.Create(PredefinedPropertyKey.AudioMetadataBitsPerSample), bitsPerSample);
                stream.SetObject(PropertyKeyFactory.Create(PredefinedPropertyKey.AudioChannelCount), channels);
                stream.SetObject(PropertyKeyFactory.Create(PredefinedPropertyKey.SamplingRate), samplingRate);
                if (dataSize >= 0)
                {
                    // Duration in 100 ns units: bytes / (bytes per second).
                    long duration = (long)(dataSize * 10000000.0 / (samplingRate * channels * (bitsPerSample / 8.0)));
                    stream.SetObject(PropertyKeyFactory.Create(PredefinedPropertyKey.Duration), duration);
                    metaData.GeneralMetadata.SetDouble(PropertyKeyFactory.Create(PredefinedPropertyKey.Duration), duration);
                }
                return true;
            }
        }

        /// <summary>
        /// Reads the file's video, audio and subtitle streams, in their order, by ffprobe; none when
        /// ffprobe is absent or can't read the file.
        /// </summary>
        private static void Probe(string path, ObjectMetadata metaData)
        {
            IMediaAnalysis analysis;
            try
            {
                analysis = FFProbe.Analyse(path);
            }
            catch (Exception)
            {
                return;
            }
            metaData.GeneralMetadata.SetDouble(PropertyKeyFactory.Create(PredefinedPropertyKey.Duration), analysis.Duration.Ticks);
            foreach (var probed in analysis.VideoStreams.Cast<MediaStream>().Concat(analysis.AudioStreams).Concat(analysis.SubtitleStreams).OrderBy(s => s.Index))
            {
                var stream = metaData.AddStream();
                var video = probed as VideoStream;
                stream.SetString(PropertyKeyFactory.Create(PredefinedPropertyKey.ObjectMetadataStreamType), video != null ? "VIDEO" : probed is AudioStream ? "AUDIO" : "SUBPICTURE");
                // In 100 ns units; a stream without a length of its own lasts as long as the file.
                stream.SetObject(PropertyKeyFactory.Create(PredefinedPropertyKey.Duration), (probed.Duration > TimeSpan.Zero ? probed.Duration : analysis.Duration).Ticks);
                if (video != null)
                {
                    stream.SetObject(PropertyKeyFactory.Create(PredefinedPropertyKey.SourceResolution), new Dimension { Width = video.Width ?? 0, Height = video.Height ?? 0 });
                    // Frames per second, ffprobe's avg_frame_rate (25/1, 24000/1001); 0 where it gives
                    // none (0/0, as a cover picture).
                    stream.SetDouble(PropertyKeyFactory.Create(PredefinedPropertyKey.FrameRate), video.AverageFrameRate > 0 ? video.AverageFrameRate : 0);
                }
                else if (probed is SubtitleStream)
                {
                    string format;
                    stream.SetString(PropertyKeyFactory.Create(PredefinedPropertyKey.CodecName), SubtitleFormats.TryGetValue(probed.CodecName ?? "", out format) ? format : probed.CodecName);
                }
                else
                {
                    var audio = (AudioStream)probed;
                    // PCM (pcm_s16le, ...) has no codec name, as a WAV file's stream: its bits make it Wave.
                    if (probed.CodecName == null || !probed.CodecName.StartsWith("pcm_", StringComparison.Ordinal))
                    {
                        stream.SetString(PropertyKeyFactory.Create(PredefinedPropertyKey.CodecName), probed.CodecName);
                    }
                    stream.SetObject(PropertyKeyFactory.Create(PredefinedPropertyKey.AudioMetadataBitsPerSample), BitsPerSample(analysis.Raw.Streams.First(s => s.Index == probed.Index)));
                    stream.SetObject(PropertyKeyFactory.Create(PredefinedPropertyKey.AudioChannelCount), audio.Channels);
                    stream.SetObject(PropertyKeyFactory.Create(PredefinedPropertyKey.SamplingRate), audio.SampleRateHz);
                }
            }
        }

        /// <summary>
        /// The subtitle formats (the names the file sources read) of ffprobe's subtitle codecs.
        /// </summary>
        private static readonly Dictionary<string, string> SubtitleFormats = new Dictionary<string, string>
        {
            { "subrip", "Text_Srt" }, { "srt", "Text_Srt" }, { "ssa", "Text_Ssa" }, { "ass", "Text_Ass" },
            { "text", "Text_Utf8" }, { "mov_text", "Text_Utf8" }, { "webvtt", "Text_Utf8" }, { "dvd_subtitle", "Dvd_Subpicture" }
        };

        /// <summary>
        /// The bits of an audio stream's samples: as stored, else as decoded (the sample format:
        /// u8, s16, s32, s64, flt or dbl, planar with a trailing p); 0 when unknown.
        /// </summary>
        private static int BitsPerSample(FFProbeStream stream)
        {
            System.Text.Json.JsonElement format;
            if (stream.BitsPerSample > 0 || stream.ExtensionData == null || !stream.ExtensionData.TryGetValue("sample_fmt", out format))
            {
                return stream.BitsPerSample;
            }
            string name = format.ToString().TrimEnd('p');
            int bits;
            return name == "flt" ? 32 : name == "dbl" ? 64 : name.Length > 1 && int.TryParse(name.Substring(1), out bits) ? bits : 0;
        }

        public static string GetMetaInfoStringValue(this INMTranscoderItemConfigurator configurator, string key)
        {
            return Convert.ToString(configurator.GetItemMetaInformation().GetValue(key), CultureInfo.InvariantCulture);
        }

        public static int GetMetaInfoIntValue(this INMTranscoderItemConfigurator configurator, string key)
        {
            return Convert.ToInt32(configurator.GetItemMetaInformation().GetValue(key), CultureInfo.InvariantCulture);
        }

        public static long GetMetaInfoLongValue(this INMTranscoderItemConfigurator configurator, string key)
        {
            return Convert.ToInt64(configurator.GetItemMetaInformation().GetValue(key), CultureInfo.InvariantCulture);
        }

        public static double GetMetaInfoDoubleValue(this INMTranscoderItemConfigurator configurator, string key)
        {
            return Convert.ToDouble(configurator.GetItemMetaInformation().GetValue(key), CultureInfo.InvariantCulture);
        }
    }
}
