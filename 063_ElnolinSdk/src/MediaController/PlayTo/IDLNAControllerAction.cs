/*
 * One DLNA controller request: its action type, the player state it aims for, any exception, an
 * Ended call, and its age and time needed.
 */
namespace MediaController.PlayTo
{
    using System;
    using Elnolin.Features.Playback;

    public interface IDLNAControllerAction
    {
        DLNAControllerActionType Type { get; }

        MediaPlayerState TargetState { get; }

        Exception Exception { get; set; }

        void Ended();

        TimeSpan Age { get; }

        TimeSpan TimeNeeded { get; }
    }
}
