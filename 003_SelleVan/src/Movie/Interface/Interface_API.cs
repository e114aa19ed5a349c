using System.Windows;

namespace SelleVan.Movie.Interface
{
    public enum MotionTrackerStatus
    {
        Start, 
        Cancel,
        ProgressChanged,
        Completed
    }

    /// <summary>
    /// Most edits arrive as Over/End pairs. RollLeftOver and RollRightOver share one RollEnd.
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
        DoubleClick
    }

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
    }

    public enum MovieMode
    {
        /// <summary>
        /// Numbering starts at 1, so default(MovieMode), 0, matches no member.
        /// </summary>
        ExpressMode = 1,
        AdvancedMode = 2,
        DraftIntelligent = 3
    }
}
