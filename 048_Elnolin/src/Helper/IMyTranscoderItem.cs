namespace Elnolin.Helper
{
    /// <summary>
    /// One job of a <see cref="IMyTranscoder"/>: its source, the profile and the output file name it is made with,
    /// handed to the engine's transcoder when the run starts.
    /// </summary>
    public interface IMyTranscoderItem
    {
        void SetProfile(NMTTranscoderLib.INMTranscoderProfileGeneric profile);

        void SetOutputFileName(string fileName);

        void AddToTranscoder(NMTTranscoderLib.INMTranscoder transcoder);
    }
}
