/*
 * Flags for which media kinds to transcode; TranscodeImages | TranscodeVideos gives 5.
 */
namespace MediaController.PlayTo
{
    using System;

    [Flags]
    public enum TranscodeOptions : int
    {
        None = 0,
        TranscodeImages = 1,
        TranscodeMusic = 2,
        TranscodeVideos = 4
    }
}
