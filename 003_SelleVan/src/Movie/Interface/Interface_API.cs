/*
 * Declares movie-level codes: motion tracker states, item interaction actions, item kinds and
 * movie modes. Many members are aliases that share a value with an earlier member.
 */
using System.Windows;

namespace SelleVan.Movie.Interface
{
    /// <summary>
    /// Start to Completed are 0 to 3 and the aliases reuse those values; StartWithNothing follows
    /// TrackCompleted, so it is 4, and Failed is 5, with Error, Interrupted and Terminated equal to
    /// it.
    /// </summary>
    public enum MotionTrackerStatus
    {
        Start, 
        Cancel,
        ProgressChanged,
        Completed,
        // 040's names of the same states.
        TrackStarted = Start,
        CANCELED = Cancel,
        Cancelled = Cancel,
        TrackCanceled = Cancel,
        Stop = Cancel,
        Stopped = Cancel,
        StoppedByUser = Cancel,
        DONE = Completed,
        Finish = Completed,
        Finished = Completed,
        TrackCompleted = Completed,
        // 040's other states: started with no object to track; ended by a failure.
        StartWithNothing,
        Failed,
        Error = Failed,
        Interrupted = Failed,
        Terminated = Failed,
    }

    /// <summary>
    /// Implicit values run from DragStart 0 to DoubleClick 13; Trimming and ItemTrimmed reuse 11
    /// and 12, and the explicit numbers resume at Cur = 14.
    /// </summary>
    public enum ItemAction
    {
        DragStart,
        DragOver,
        DragEnd,
        CutOver,
        CutEnd,
        SlipOver,
        SlipEnd,
        RollLeftOver,
        RollRightOver,
        RollEnd,
        TrimStart,
        TrimOver,
        TrimEnd,
        DoubleClick,
        // 040's names of the same actions.
        Trimming = TrimOver,
        ItemTrimmed = TrimEnd,
        // 040's other item actions.
        Cur = 14,
        CurOver = 15,
        TrimLeft = 16,
        DragDropEnter = 17,
        DragDropExit = 18,
        DisplayTimeLine = 19,
        GetMainpulateItem = 20,
        ItemPositionChanging = 21,
        ItemPositionChanged = 22,
        MarkInMarkOutMove = 23,
        StartMarkInMarkOutMove = 24,
        ResetMarkIn = 25,
        Position = 26,
        SelectEffectChanging = 27,
        SelectEffectChanged = 28,
        Selected = 29,
    }

    /// <summary>
    /// VisualItem to CompositeItem take 0 to 10, which is why Idle starts at 11.
    /// </summary>
    public enum ItemType
    {
        VisualItem,
        SourceItem,
        EffectItem,
        TransitionItem,
        AudioItem,
        VideoItem,
        TextItem,
        ImageItem,
        SceneItem,
        PlaceholderItem,
        CompositeItem,
        // 040's names of the same kinds.
        Audio = AudioItem,
        Video = VideoItem,
        Image = ImageItem,
        Composite = CompositeItem,
        PlaceHolder = PlaceholderItem,
        // 040's other kinds.
        Idle = 11,
        FileItem = 12,
        Pip = 13,
        Callout = 14,
        ChapterMenu = 15,
        CommonGroup = 16,
        DrawingItem = 17,
        HeadPortrait = 18,
        MotionGraphics = 19,
        MultipImage = 20,
        OTItem = 21,
        ShapeItem = 22,
        StrokeItem = 23,
        SubMovie = 24,
        SubtitlingItem = 25,
    }

    /// <summary>
    /// Starts at 1, so default(MovieMode), which is 0, matches no named mode.
    /// </summary>
    public enum MovieMode
    {
        ExpressMode = 1,
        AdvancedMode = 2,
        DraftIntelligent = 3
    }
}
