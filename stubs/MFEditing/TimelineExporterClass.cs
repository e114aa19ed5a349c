// Stand-in for MFEditing.TimelineExporterClass, the maker's exporter (COM). There is no encoder here and no GPU: it offers the software device only, no hardware encoder limits, codec ids made from the codec's name and the usual AAC profiles. Create makes the output file; Start writes one record per second of the timeline, or of the part SetTrim names (the streams' settings and the span it stands for), reporting progress from the timeline's duration, then reports the end of the transcode; Stop ends it early with E_ABORT.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using NEEPro;

namespace MFEditing
{
    public class TimelineExporterClass : ITimelineExporter
    {
        private const int E_ABORT = unchecked((int)0x80004004);
        private const int E_FAIL = unchecked((int)0x80004005);
        private const string SoftwareDevice = "SOFTWARE";
        private static readonly uint[] AacRates = { 44100, 48000 };

        private ITimeline timeline;
        private INeMFTimelineExporterEvent eventObject;
        private readonly Dictionary<uint, VideoProfile> videoStreams = new Dictionary<uint, VideoProfile>();
        private readonly Dictionary<uint, AudioProfile> audioStreams = new Dictionary<uint, AudioProfile>();
        private string outputFile;
        private volatile bool stopRequested;
        private double progress;
        private long trimStart;
        private long trimEnd;
        private Thread worker;

        public bool HardwareEncoding { get; private set; }

        public void SetTimeline(ITimeline timeline)
        {
            this.timeline = timeline;
        }

        public void SetTimeline(ITimeline timeline, int sourceType)
        {
            if (sourceType != (int)TranscodeSourceType.TS_TYPE_TIMELINE)
            {
                throw new ArgumentOutOfRangeException("sourceType");
            }
            this.timeline = timeline;
        }

        public bool HardwareDecoding { get; private set; }

        public void EnableHardwareDecoding(int enable)
        {
            HardwareDecoding = enable != 0;
        }

        /// <summary>There is no hardware encoder here: no profile can be hardware-encoded.</summary>
        public bool EncodeCapsCheck(uint index, ref VideoProfile profile)
        {
            return false;
        }

        /// <summary>The stand-in's range around its suggested rate: half of it to twice it.</summary>
        public void GetDefaultProfileBitrate(ref VideoProfile profile, ref uint min, ref uint max)
        {
            uint suggested = GetAVCSuggectedBitrate(ref profile);
            min = suggested / 2;
            max = suggested * 2;
        }

        public TranscodeContainerType? Container { get; private set; }

        /// <summary>Both containers are written; a non-zero answer means the container is taken.</summary>
        public int SetTranscodeContainer(TranscodeContainerType containerType)
        {
            Container = containerType;
            return 1;
        }

        public int AudioVADCutSeconds { get; private set; }

        public void SetAudioVADCut(bool enable, int seconds)
        {
            AudioVADCutSeconds = enable ? seconds : 0;
        }

        public void AddVideoStream(uint index, ref VideoProfile profile)
        {
            videoStreams[index] = profile;
        }

        public void AddAudioStream(uint index, ref AudioProfile profile)
        {
            audioStreams[index] = profile;
        }

        public void SetEventObject(INeMFTimelineExporterEvent eventObject)
        {
            this.eventObject = eventObject;
        }

        public uint GetGPUDeviceCount()
        {
            return 1;
        }

        public string GetGPUName(uint index)
        {
            return SoftwareDevice;
        }

        public ulong GetGPULUID(uint index)
        {
            return 0;
        }

        public void SetGPUDevice(uint index)
        {
            if (index >= GetGPUDeviceCount())
            {
                throw new ArgumentOutOfRangeException("index");
            }
        }

        public void EnableHardwareEncoding(int enable)
        {
            HardwareEncoding = enable != 0;
        }

        /// <summary>A fixed id per codec name (case-insensitive), made from the name.</summary>
        public Guid GetCodecID(string codecName)
        {
            using (MD5 md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes((codecName ?? string.Empty).ToUpperInvariant())));
            }
        }

        public void CheckAllEncLimits(Guid codecID)
        {
        }

        /// <summary>No hardware encoder is present: every device reports the codec unsupported.</summary>
        public EncLimits GetEncLimits(ulong luid, Guid codecID, int index)
        {
            EncLimits limits = new EncLimits();
            limits.luid = luid;
            limits.bSupport = 0;
            limits.bActiveMFT = 0;
            return limits;
        }

        /// <summary>0.1 bit per pixel per frame, the usual AVC streaming rate.</summary>
        public uint GetAVCSuggectedBitrate(ref VideoProfile profile)
        {
            double fps = profile.frameRate_denomerator == 0 ? 0 : profile.frameRate_numerator / (double)profile.frameRate_denomerator;
            return (uint)(profile.width * (double)profile.height * fps * 0.1);
        }

        public uint EnumAudioProfile(Guid codecID)
        {
            return codecID == GetCodecID("aac") ? (uint)(AacRates.Length * 2) : 0u;
        }

        /// <summary>AAC, 16 bits: mono and stereo at each rate, 96 kbit/s per channel.</summary>
        public AudioProfile GetAudioProfile(Guid codecID, uint index)
        {
            if (index >= EnumAudioProfile(codecID))
            {
                throw new ArgumentOutOfRangeException("index");
            }
            AudioProfile profile = new AudioProfile();
            profile.codecID = codecID;
            profile.channel = index % 2 + 1;
            profile.samplesPerSec = AacRates[index / 2];
            profile.bitsPerSample = 16;
            profile.avgBitrate = 96000 * profile.channel;
            profile.avgBytesPerSec = profile.avgBitrate / 8;
            profile.blockAlignment = 1;
            return profile;
        }

        public void SetTranscodePreviewSettings(int enable, int interval)
        {
        }

        public void AddVideoStream(uint index, VideoProfile profile)
        {
            videoStreams[index] = profile;
        }

        public void AddAudioStream(uint index, AudioProfile profile)
        {
            audioStreams[index] = profile;
        }

        /// <summary>Makes the output file and reports the result (E_FAIL with the reason when it can't be made).</summary>
        public void Create(string file)
        {
            int hr = 0;
            string message = string.Empty;
            try
            {
                if (timeline == null)
                {
                    throw new InvalidOperationException("No timeline is set.");
                }
                using (File.Create(file))
                {
                }
                outputFile = file;
            }
            catch (Exception ex)
            {
                hr = E_FAIL;
                message = ex.Message;
            }
            if (eventObject != null)
            {
                eventObject.OnCreateFinished(hr, message);
            }
        }

        public void Start()
        {
            if (outputFile == null)
            {
                throw new InvalidOperationException("Create has not made the output file.");
            }
            stopRequested = false;
            progress = 0;
            worker = new Thread(Transcode) { IsBackground = true, Name = "TimelineExporter" };
            worker.Start();
        }

        /// <summary>Exports only start..end of the timeline; an end not after the start exports all of it.</summary>
        public void SetTrim(long start, long end)
        {
            trimStart = Math.Max(0, start);
            trimEnd = end;
        }

        public void Stop()
        {
            stopRequested = true;
            Thread running = worker;
            if (running != null && running != Thread.CurrentThread)
            {
                running.Join();
            }
        }

        public double GetProgressPercentage()
        {
            return progress;
        }

        private void Transcode()
        {
            int hr = 0;
            string message = string.Empty;
            try
            {
                const ulong second = 10000000;
                ulong duration = timeline.GetVideoStream().GetDuration();
                using (StreamWriter writer = new StreamWriter(outputFile, false, Encoding.UTF8))
                {
                    foreach (KeyValuePair<uint, VideoProfile> video in videoStreams)
                    {
                        writer.WriteLine("video {0}: {1}x{2} {3}/{4} fps, {5} bit/s", video.Key, video.Value.width, video.Value.height,
                            video.Value.frameRate_numerator, video.Value.frameRate_denomerator, video.Value.averageBitrate);
                    }
                    foreach (KeyValuePair<uint, AudioProfile> audio in audioStreams)
                    {
                        writer.WriteLine("audio {0}: {1} ch {2} Hz, {3} bit/s", audio.Key, audio.Value.channel, audio.Value.samplesPerSec, audio.Value.avgBitrate);
                    }
                    ulong first = 0;
                    if (trimEnd > trimStart)
                    {
                        first = Math.Min((ulong)trimStart, duration);
                        duration = Math.Min((ulong)trimEnd, duration);
                    }
                    for (ulong position = first; position < duration; position += second)
                    {
                        if (stopRequested)
                        {
                            hr = E_ABORT;
                            break;
                        }
                        ulong end = Math.Min(position + second, duration);
                        writer.WriteLine("{0}-{1}", position, end);
                        progress = (end - first) * 100.0 / (duration - first);
                    }
                }
                if (hr == 0)
                {
                    progress = 100;
                }
            }
            catch (Exception ex)
            {
                hr = E_FAIL;
                message = ex.Message;
            }
            if (eventObject != null)
            {
                eventObject.OnTranscodeFinished(hr, message);
            }
        }
    }
}
