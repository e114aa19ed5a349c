// Stand-in for the NMT transcoder COM library: the progress of a running transcode, with one
// child progress per item that is written.
namespace NMTTranscoderLib
{
    public interface INMTranscoderProgress
    {
        double GetProgress();

        NMT_PROGRESS_JOBSTATE GetJobState();

        int GetChildProgressCount();

        INMTranscoderProgress GetChildProgress(int index);

        INMTranscoderOptions GetProgressOptions();
    }
}
