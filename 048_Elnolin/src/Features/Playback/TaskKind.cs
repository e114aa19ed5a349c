namespace Elnolin.Features.Playback
{
    /// <summary>
    /// What a task posted to the playback thread does; frame-stepping tasks are tracked so they can
    /// be cancelled (HDRPlaybackThread). Undefined is the default value of 0.
    /// </summary>
    internal enum TaskKind
    {
        Undefined,
        FrameStepping
    }
}
