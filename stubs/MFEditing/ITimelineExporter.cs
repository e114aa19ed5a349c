// Stand-in for MFEditing.ITimelineExporter of the maker's editing engine (COM interop): the exporter that encodes a timeline into a file.
using System;
using NEEPro;

namespace MFEditing
{
    public interface ITimelineExporter
    {
        void SetTimeline(ITimeline timeline);

        void SetTimeline(ITimeline timeline, int sourceType);

        void EnableHardwareDecoding(int enable);

        bool EncodeCapsCheck(uint index, ref VideoProfile profile);

        void GetDefaultProfileBitrate(ref VideoProfile profile, ref uint min, ref uint max);

        int SetTranscodeContainer(TranscodeContainerType containerType);

        void SetAudioVADCut(bool enable, int seconds);

        void AddVideoStream(uint index, ref VideoProfile profile);

        void AddAudioStream(uint index, ref AudioProfile profile);

        void SetEventObject(INeMFTimelineExporterEvent eventObject);

        uint GetGPUDeviceCount();

        string GetGPUName(uint index);

        ulong GetGPULUID(uint index);

        void SetGPUDevice(uint index);

        void EnableHardwareEncoding(int enable);

        Guid GetCodecID(string codecName);

        void CheckAllEncLimits(Guid codecID);

        EncLimits GetEncLimits(ulong luid, Guid codecID, int index);

        uint GetAVCSuggectedBitrate(ref VideoProfile profile);

        uint EnumAudioProfile(Guid codecID);

        AudioProfile GetAudioProfile(Guid codecID, uint index);

        void SetTranscodePreviewSettings(int enable, int interval);

        void AddVideoStream(uint index, VideoProfile profile);

        void AddAudioStream(uint index, AudioProfile profile);

        void Create(string file);

        void Start();

        /// <summary>Exports only the part of the timeline from start to end (100 ns units).</summary>
        void SetTrim(long start, long end);

        void Stop();

        double GetProgressPercentage();
    }
}
