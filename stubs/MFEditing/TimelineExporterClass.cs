// Stand-in for MFEditing.TimelineExporterClass, the maker's exporter (COM). There is no encoder here and no GPU: it offers the software device only, no hardware encoder limits, codec ids made from the codec's name and the usual AAC profiles. Nothing can be exported: Create reports E_FAIL with the reason, and Start refuses.
using System;
using System.Security.Cryptography;
using System.Text;
using NEEPro;

namespace MFEditing
{
    public class TimelineExporterClass : ITimelineExporter
    {
        private const int E_FAIL = unchecked((int)0x80004005);
        private const string SoftwareDevice = "SOFTWARE";
        private const string NoEncoder = "There is no video encoder here: nothing can be exported.";
        private static readonly uint[] AacRates = { 44100, 48000 };

        private INeMFTimelineExporterEvent eventObject;

        public void SetTimeline(ITimeline timeline)
        {
        }

        public void SetTimeline(ITimeline timeline, int sourceType)
        {
            if (sourceType != (int)TranscodeSourceType.TS_TYPE_TIMELINE)
            {
                throw new ArgumentOutOfRangeException("sourceType");
            }
        }

        public void EnableHardwareDecoding(int enable)
        {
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

        /// <summary>Both containers are known; a non-zero answer means the container is taken.</summary>
        public int SetTranscodeContainer(TranscodeContainerType containerType)
        {
            return 1;
        }

        public void SetAudioVADCut(bool enable, int seconds)
        {
        }

        public void AddVideoStream(uint index, ref VideoProfile profile)
        {
        }

        public void AddAudioStream(uint index, ref AudioProfile profile)
        {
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
        }

        public void AddAudioStream(uint index, AudioProfile profile)
        {
        }

        /// <summary>There is no video encoder here: the create fails (E_FAIL) and says so.</summary>
        public void Create(string file)
        {
            if (eventObject != null)
            {
                eventObject.OnCreateFinished(E_FAIL, NoEncoder);
            }
        }

        public void Start()
        {
            throw new InvalidOperationException(NoEncoder);
        }

        /// <summary>Nothing is exported, so there is nothing to trim.</summary>
        public void SetTrim(long start, long end)
        {
        }

        public void Stop()
        {
        }

        public double GetProgressPercentage()
        {
            return 0;
        }
    }
}
