/*
 * Waveform producer events: none, progress, and completion of all work.
 */
namespace SelleVan.Editing
{
    public enum WaveformProducerEvent
    {
        None = 0,
        ProgressChanged = 1,
        AllWorkComplete = 2,
    }
}
