namespace SelleVan.Editing
{
    /// <summary>
    /// What a waveform cache file was made with: the audio stream and the block settings. A
    /// cache made with other settings is written again.
    /// </summary>
    public struct WaveformCacheHeader
    {
        public WaveformCacheHeader(byte audioStreamId, uint secondsPerGrabbing, uint samplesPerFrameMax, uint frameRateMax)
        {
            AudioStreamId = audioStreamId;
            SecondsPerGrabbing = secondsPerGrabbing;
            SamplesPerFrameMax = samplesPerFrameMax;
            FrameRateMax = frameRateMax;
        }

        public byte AudioStreamId;

        public uint SecondsPerGrabbing;

        public uint SamplesPerFrameMax;

        public uint FrameRateMax;
    }
}
