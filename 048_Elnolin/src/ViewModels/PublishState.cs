/*
 * States of the publishing workflow, with Empty as the zero default.
 */
namespace Elnolin.ViewModels
{
    public enum PublishState
    {
        Empty,
        Idle,
        ClearContentScope,
        Transcoding,
        Uploading,
        Canceling,
    }
}
