/*
 * Declares preview codes: the three phases of a slider seek, playback navigation commands and
 * pre-trim results, with aliases reusing earlier values.
 */
using System.Windows.Media.Animation;
using System.Windows;
using SelleVan.Editing.Interface;
using SelleVan.AssetsManager;
using SelleVan.Editing;
using SelleVan.Common;
using SelleVan.Utilities.UndoRedo;
using SelleVan.Movie.Interface;
using SelleVan.Movie;

namespace SelleVan.Preview.Interface
{
    public enum PreviewSliderSeekAction
    {
        SlideSeekStart,
        SlideSeeking,
        SlideSeekEnd,
        // 040's names of the same phases.
        StartSliderSeek = SlideSeekStart,
        SliderSeek = SlideSeeking,
    }

    /// <summary>
    /// Values run from JumpToPreviousCut 0 to JumpToLastFrame 6, with Stop at 4; each alias equals
    /// one of these, so a switch may list either name, not both.
    /// </summary>
    public enum PlaybackCommand
    {
        JumpToPreviousCut,
        JumpToNextCut,
        SeekToPreviousFrame,
        SeekToNextFrame,
        Stop,
        JumpToFirstFrame,
        JumpToLastFrame,
        // 040's names of the same commands.
        PreviousEdit = JumpToPreviousCut,
        NextEdit = JumpToNextCut,
        BackwardOneFrame = SeekToPreviousFrame,
        ForwardOneFrame = SeekToNextFrame,
        GotoFirstFrame = JumpToFirstFrame,
        GotoLastFrame = JumpToLastFrame,
    }

    public enum PreTrimAction
    {
        SubClipGenerated,
        ImageLenChanged,
        ClipTrimed,
    }
}
