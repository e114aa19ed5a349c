/*
 * Task lifecycle states, with Idle as 0 and the default; done and aborted results also have
 * audio-format variants.
 */
namespace Ellemex.Recode.Helper.JobProcessing
{
    public enum TaskState
    {
        Idle,   
        Running,
        Paused,
        Done,
        Failed,
        Aborted,
        DoneWithUnkwownAudioFormat,
        DoneWithUnsupportAudioFormat,
        AbortedWithUnkwownAudioFormat,
        AbortedWithUnsupportAudioFormat
    }
}
